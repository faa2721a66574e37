/*
 * Maps an output format choice to one of two formatter instances supplied through the constructor.
 * Callers get the same shared objects on every call rather than new ones.
 */
using System;

namespace CydaZo.Output
{
    public class DeviceInfoFormatterFactory : IDeviceInfoFormatterFactory
    {
        private readonly TabularDeviceInfoFormatter tabularFormatter;
        private readonly JsonDeviceInfoFormatter jsonFormatter;

        public DeviceInfoFormatterFactory(TabularDeviceInfoFormatter tabularFormatter,
            JsonDeviceInfoFormatter jsonFormatter)
        {
            this.tabularFormatter = tabularFormatter;
            this.jsonFormatter = jsonFormatter;
        }

        public IDeviceInfoFormatter Create(OutputFormat outputFormat)
        {
            switch (outputFormat)
            {
                case OutputFormat.Tabular:
                    return tabularFormatter;
                case OutputFormat.Json:
                    return jsonFormatter;
                default:
                    // Any enum value other than the two handled above, such as an integer cast
                    // outside the enum, ends here as an InvalidOperationException naming the
                    // value.
                    throw new InvalidOperationException($"Unknown output format: {outputFormat}");
            }
        }
    }
}
