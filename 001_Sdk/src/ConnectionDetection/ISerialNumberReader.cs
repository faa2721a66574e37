/*
 * Reads the list of serial numbers at a GnpAddress over a GnpChannel, returned as an observable.
 */
using System;
using System.Collections.Generic;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.ConnectionDetection
{
    interface ISerialNumberReader
    {
        IObservable<IReadOnlyList<string>> ReadSerialNumbers(IConnectionGnpChannel gnpChannel, GnpAddress address);
    }
}
