/*
 * Picks an IDeviceInfoFormatter for the requested OutputFormat value.
 */
namespace CydaZo.Output
{
    public interface IDeviceInfoFormatterFactory
    {
        IDeviceInfoFormatter Create(OutputFormat outputFormat);
    }
}
