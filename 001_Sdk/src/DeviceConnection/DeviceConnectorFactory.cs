/*
 * Starts the Device Connector executable the locator points to, with a hidden window and all three
 * standard streams redirected. The running process is then wrapped in a DeviceConnector.
 */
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
            // Called outside the try block, so a lookup failure such as the OS locator's
            // InitException reaches the caller as is, not wrapped again.
            var deviceConnectorInfo = this.locator.GetDeviceConnectorInfo();

            try
            {
                // UseShellExecute must be false for redirection to work, and the redirected
                // streams are what DeviceConnector reads from and writes to.
                var deviceConnectorProcess = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = deviceConnectorInfo.Path,
                        Arguments = deviceConnectorInfo.Arguments,
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        RedirectStandardOutput = true,
                        RedirectStandardInput = true,
                        RedirectStandardError = true
                    }
                };

                deviceConnectorProcess.Start();

                return new DeviceConnector(deviceConnectorProcess, deviceConnectorInfo.StdErrIsDebug);
            }
            catch (Exception e)
            {
                // Any failure while creating or starting the process, such as a missing or
                // non-executable file, becomes an InitException that keeps the original as its
                // inner exception.
                throw new InitException("Something went wrong when initializing the Fenlario Device Connector", e);
            }
        }
    }
}
