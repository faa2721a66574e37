using System;
using System.Diagnostics;

using Fenlario.NET.Sdk.Core;

namespace Fenlario.NET.Sdk.DeviceConnection
{
    internal class DeviceConnectorFactory : IDeviceConnectorFactory
    {
        private readonly IDeviceConnectorLocator locator;

        public DeviceConnectorFactory(IDeviceConnectorLocator locator)
        {
            this.locator = locator;
        }

        public IDeviceConnector Create()
        {
            var dci = this.locator.GetDeviceConnectorInfo();

            try
            {
                var dcp = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = dci.Path,
                        Arguments = dci.Arguments,
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        RedirectStandardOutput = true,
                        RedirectStandardInput = true,
                        RedirectStandardError = true
                    }
                };

                dcp.Start();

                return new DeviceConnector(dcp, dci.StdErrIsDebug);
            }
            catch (Exception e)
            {
                throw new InitException("Something went wrong when initializing the Fenlario Device Connector", e);
            }
        }
    }
}
