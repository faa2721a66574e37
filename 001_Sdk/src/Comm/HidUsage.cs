/*
 * Immutable description of one usage in a device's HID descriptor: page, usage, report direction,
 * relative or absolute value type, and report size. Deserialize copies the protocol DTO of the
 * same name field by field.
 */
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;

namespace Fenlario.NET.Sdk.Comm
{
    public class HidUsage
    {
        public int UsagePage { get; }
        public int Usage { get; }
        public ReportType ReportType { get; }
        /// <summary>
        /// HidChannel uses this to decide whether a zero or repeated input is dropped.
        /// </summary>
        public HidValueType HidValueType { get; }
        public int ReportSize { get; }

        public HidUsage(int usagePage, int usage, ReportType reportType, HidValueType hidValueType, int reportSize)
        {
            UsagePage = usagePage;
            Usage = usage;
            ReportType = reportType;
            HidValueType = hidValueType;
            ReportSize = reportSize;
        }

        public override string ToString() => $"UsagePage: {UsagePage}, Usage: {Usage}, ReportType: {ReportType}, HidValueType: {HidValueType}, ReportSize: {ReportSize}";

        public static HidUsage Deserialize(DeviceConnector.Protocol.Events.HidUsage dto) => new(dto.UsagePage, dto.Usage, dto.ReportType, dto.HidValueType, dto.ReportSize);
    }
}
