/*
 * Requests and releases a device lock over the transport and turns the granted lock into a
 * disposable scope. The constructor maps every lock event from the transport to its token and
 * shares that one stream among all acquire calls. Each acquire sends a request carrying a new
 * token and then waits for the event with the same token. CreateGnpLockContext waits for that
 * grant and returns an object whose Dispose sends the matching release.
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.VELDAZO;

internal class GnpLock : IGnpLock
{
    private readonly IObservable<string> gnpLockAcquired;
    private readonly ITransport transport;

    public GnpLock(ITransport transport)
    {
        this.transport = transport;
        // Only the token is kept from each lock event, so grants are told apart by token alone.
        gnpLockAcquired = transport.DeviceConnectorEvents.OfType<EventResponseGnpLock>().Select(r => r.Token)
            .ShareReplayHot(1);
    }

    public IObservable<string> AcquireGnpLock(string transportId)
    {
        // A fresh GUID per call lets concurrent requests on the same transport recognise their own
        // grant.
        var token = Guid.NewGuid().ToString();

        var action = new ActionRequestGnpLock
        {
            Id = transportId,
            Token = token
        };

        // The query is built before the action is written, but it only listens once the caller
        // subscribes; it completes after the first event with this token.
        var observable = gnpLockAcquired.Where(i => i == token).Take(1);

        transport.WriteAction(action);

        return observable;
    }

    public void ReleaseGnpLock(string transportId, string token)
    {
        var action = new ActionReleaseGnpLock
        {
            Id = transportId,
            Token = token
        };

        transport.WriteAction(action);
    }

    public async Task<IDisposable> CreateGnpLockContext(string transportId)
    {
        // There is no timeout here, so this waits until a grant with the matching token arrives.
        var token = await AcquireGnpLock(transportId).FirstAsync();

        return new GnpLockContext(this, transportId, token);
    }

    /// <summary>
    /// Holds the token that acquired the lock; each Dispose call writes a release action with it.
    /// </summary>
    private sealed class GnpLockContext : IDisposable
    {
        private GnpLock gnpLock;
        private string transportId;
        private readonly string token;

        public GnpLockContext(GnpLock gnpLock, string transportId, string token)
        {
            this.gnpLock = gnpLock;
            this.transportId = transportId;
            this.token = token;
        }

        public void Dispose()
        {
            gnpLock.ReleaseGnpLock(transportId, token);
        }
    }
}
