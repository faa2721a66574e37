/*
 * Reads model parameters over GNP for devices that support it and returns null for any other
 * device, so callers must handle a null result.
 */
using System;
using System.Threading.Tasks;

using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.DeviceModeling
{
    public class DeviceModelParametersProvider : IDeviceModelParametersProvider
    {
        public async Task<IDeviceModelParameters> GetDeviceModelParameters(IDevice device)
        {
            if (device.SupportsGnp())
            {
                return await GnpDeviceModelParameters.Create(device);
            }

            return null;
        }
    }
}
