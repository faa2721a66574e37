/*
 * Wraps a running Device Connector process. Actions are written and events read through a stream
 * port built on that process, and lines of its standard error can be read separately. Disposing
 * kills the process and then releases it.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Fenlario.NET.Sdk.DeviceConnector.Protocol;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Port;

using Action = Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions.ActionBase;
using Event = Fenlario.NET.Sdk.DeviceConnector.Protocol.Events.EventBase;

#nullable enable

namespace Fenlario.NET.Sdk.DeviceConnection
{
    /// <summary>
    /// Provides a port for communicating with the Fenlario Device Connector.
    /// </summary>
    internal class DeviceConnector : IDeviceConnector
    {
        #region Internal

        /// <summary>
        /// Instance constructor.
        /// </summary>
        /// <param name="deviceConnectorProcess">The spawned Device Connector process.</param>
        /// <param name="stdErrIsDebug">Whether the standard error output carries debug output.</param>
        public DeviceConnector(Process deviceConnectorProcess, bool stdErrIsDebug)
        {
            // The port and the standard error reader both come from this process, which the
            // factory starts with input, output and error redirected before passing it in.
            this.port = new StreamSdkEndPort(deviceConnectorProcess);
            // StandardError is only available when error output was redirected at start; otherwise
            // accessing it throws.
            this.stdErr = deviceConnectorProcess.StandardError;
            this.deviceConnectorProcess = deviceConnectorProcess;
            this.StdErrIsDebug = stdErrIsDebug;
        }

        /// <inheritdoc/>
        public bool StdErrIsDebug { get; }

        /// <inheritdoc/>
        public Task<Event> ReadEvent(CancellationToken cancellationToken = default)
            => port.Read(cancellationToken);

        /// <inheritdoc/>
        public Task WriteAction(Action action, CancellationToken cancellationToken = default)
            => port.Write(action, cancellationToken);

        /// <inheritdoc/>
        public Task<string> ReadErrorAsync() => stdErr!.ReadLineAsync();

        /// <inheritdoc/>
        public void Dispose()
        {
            // Kill comes before Dispose so the connector process does not keep running after this
            // wrapper is released.
            this.deviceConnectorProcess?.Kill();
            this.deviceConnectorProcess?.Dispose();
        }

        #endregion Internal

        #region Implementation

        private readonly StreamProtocolPort<Event, Action> port;
        private readonly StreamReader? stdErr;
        private readonly Process deviceConnectorProcess;

        #endregion Implementation
    }
}
