/*
 * Finds which GNP address on a channel answers a probe read by trying candidate addresses one at a
 * time and returning the first that replies. A caller's list replaces the built-in list.
 * Cancellation stops the search early. Running out of candidates or being cancelled both end in a
 * DeviceDisconnectedException that names every candidate.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.VELDAZO;
using Fenlario.NET.Sdk.VELDAZO.Commands;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.ConnectionDetection;

internal class GnpAddressProbe : IGnpAddressProbe
{
    /// <summary>
    /// Default probe order; when several addresses would reply, the earlier entry wins.
    /// </summary>
    private static readonly GnpAddress[] ProbeGnpAddresses =
    {
        GnpAddress.HsBtUsbAddr,
        GnpAddress.BaseAddr,
        GnpAddress.CradleAddr,
        GnpAddress.Hs1Addr,
        GnpAddress.HsCradleAddr
    };

    public async Task<GnpAddress> GetPreferredGnpAddress(
        IConnectionGnpChannel gnpChannel,
        IEnumerable<GnpAddress>? candidateAddresses = null,
        CancellationToken cancellationToken = default)
    {
        candidateAddresses ??= ProbeGnpAddresses;

        foreach (var address in candidateAddresses)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                break;
            }

            // Any exception, not only a missing reply, moves the search on to the next address.
            try
            {
                await gnpChannel.Read(GnpCommands.GnpProbeAddress, address, 500);
                return address;
            }
            catch (Exception)
            {
                // Ignore
            }
        }

        throw new
            DeviceDisconnectedException("No GNP address responded to probing. Tried: " +
                                        string.Join(",", candidateAddresses));
    }
}
