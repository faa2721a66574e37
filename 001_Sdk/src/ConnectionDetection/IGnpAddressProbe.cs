/*
 * Picks a preferred GnpAddress through a connection's GnpChannel. The candidate addresses and the
 * cancellation token are optional and default to null and none.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.ConnectionDetection
{
    interface IGnpAddressProbe
    {
        Task<GnpAddress> GetPreferredGnpAddress(IConnectionGnpChannel gnpChannel, IEnumerable<GnpAddress> candidateAddresses = null,
            CancellationToken cancellationToken = default);
    }
}
