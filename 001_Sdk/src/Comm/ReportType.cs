/*
 * The three kinds of HID report: input, output and feature.
 */
namespace Fenlario.NET.Sdk.Comm
{
    public enum ReportType
    {
        Input,
        Output,
        Feature
    }
}
