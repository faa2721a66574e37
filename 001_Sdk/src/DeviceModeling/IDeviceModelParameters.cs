using System;
using Fenlario.NET.Sdk.Core;

namespace Fenlario.NET.Sdk.DeviceModeling
{
    /// <summary>
    /// The parameters that identify the model of a device.
    /// </summary>
    public interface IDeviceModelParameters
    {
        /// <summary>
        /// The firmware version the device runs.
        /// </summary>
        Version FirmwareVersion { get; }

        /// <summary>
        /// The USB product id of the device.
        /// </summary>
        int ProductId { get; }

        /// <summary>
        /// The device variant.
        /// </summary>
        DeviceVariant Variant { get; }
    }
}
