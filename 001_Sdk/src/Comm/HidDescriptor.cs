/*
 * Keeps the HID usages a device declared when it attached, built from the EventAttach descriptor,
 * and answers lookups by usage page, usage and report type.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;

namespace Fenlario.NET.Sdk.Comm
{
    internal class HidDescriptor : IEnumerable<HidUsage>
    {
        private readonly IReadOnlyList<HidUsage> supportedUsages;

        public HidDescriptor(IReadOnlyList<HidUsage> supportedUsages)
        {
            this.supportedUsages = supportedUsages;
        }

        public static HidDescriptor From(EventAttach attach)
        {
            return new HidDescriptor(attach.Descriptor.Select(HidUsage.Deserialize).ToList());
        }

        internal HidUsage Find(int usagePage, int usage, ReportType type)
        {
            // The first match wins. Null comes back when nothing matches, which HidChannel logs as
            // an unknown usage.
            return supportedUsages.FirstOrDefault(d => d.UsagePage == usagePage && d.Usage == usage && d.ReportType == type);
        }

        public bool SupportsGnp()
        {
            // The GNP library can intercept GNP packets from input reports on HID usage 0xff00/0x0001
            return Find(0xFF00, 0x0001, ReportType.Output) != null;
        }

        public IEnumerator<HidUsage> GetEnumerator()
        {
            return supportedUsages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
