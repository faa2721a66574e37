/*
 * Produces connection events, delivered as an observable, from a connection, its GnpAddress, its
 * device type and a vendor id.
 */
using System;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.ConnectionDetection
{
    interface IConnectionEventFactory
    {
        IObservable<IConnectionEvent> CreateFrom(IConnectionInternal connection, GnpAddress address, DeviceType deviceType, int vendorId);
    }
}
