/*
 * Reads the serial numbers behind a GNP address. It first requests external serial numbers from
 * the address itself and from the connectable headset addresses. It falls back to a single serial
 * number read with backoff when that yields nothing or fails with a GnpException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Commands;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.ConnectionDetection;

internal class SerialNumberReader : ISerialNumberReader
{
    private static readonly IReadOnlyList<GnpAddress> ConnectableChildGnpAddresses = new[]
    {
        GnpAddress.Hs1Addr, GnpAddress.Headset2
    };

    public IObservable<IReadOnlyList<string>> ReadSerialNumbers(IConnectionGnpChannel gnpChannel, GnpAddress address)
    {
        // FirstAsync takes the first non-empty list, so the single read after Concat runs only
        // when the connectable list is empty. Catch covers both parts, so a GnpException from
        // either one switches to a fresh single read.
        return Observable.Defer(() => ReadConnectableSerialNumbers(gnpChannel, address) // Attempt to read serial
                .Concat(Observable.Defer(() => ReadSingleSerialNumber(gnpChannel, address)))
                .Catch<IReadOnlyList<string>, GnpException>(
                    _ => ReadSingleSerialNumber(gnpChannel, address))
                .FirstAsync(ids => ids.Any())
        );
    }

    private IObservable<IReadOnlyList<string>> ReadSingleSerialNumber(IConnectionGnpChannel gnpChannel,
        GnpAddress address)
    {
        return gnpChannel.ReadWithExponentialBackoff(VELDAZO.Commands.GnpCommands.GnpSerialNumber, address)
            .Select(serialNumber => new[]
            {
                serialNumber
            });
    }

    private IObservable<IReadOnlyList<string>> ReadConnectableSerialNumbers(IConnectionGnpChannel gnpChannel,
        GnpAddress addr,
        IEnumerable<GnpAddress>? serialNumberAddresses = null)
    {
        // For example, BaseAddr gives BaseAddr, Hs1Addr, Headset2, while Hs1Addr gives only
        // Hs1Addr, Headset2 after Distinct.
        serialNumberAddresses ??= new[]
        {
            addr
        }.Concat(ConnectableChildGnpAddresses).Distinct();

        return serialNumberAddresses.ToObservable()
            .SelectMany(serialAddr =>
                gnpChannel.ReadWithParams(GnpCommands.GnpExternalSerialNumber, serialAddr, addr)
                    .Catch<string, IllegalParamException>(_ => Observable.Empty<string>()))
            .ToArray()
            .FirstAsync();
    }
}
