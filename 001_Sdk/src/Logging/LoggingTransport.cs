/*
 * Wraps another transport and writes each incoming event and outgoing action to a log file, while
 * passing all traffic and fatal errors through unchanged. Each entry is indented camel-case JSON
 * holding the direction, the message and the time of day. Incoming events are captured by a
 * subscription made in the constructor, and outgoing actions are captured in WriteAction before
 * they are forwarded. Start must run before anything is logged, because it sets the log path and
 * logging stays off while that path is null. A failure while logging is reported to the logger and
 * does not stop the message from being forwarded.
 */
using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.Configuration;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Logging
{
    internal sealed class LoggingTransport : ITransport
    {
        public event EventHandler? FatalError;

        /// <summary>
        /// Static, so every LoggingTransport in the process shares one lock and their appends to
        /// the file are serialized.
        /// </summary>
        private static readonly object FileLock = new object();

        private static readonly JsonSerializerOptions JsonOptions =
            new JsonSerializerOptions{WriteIndented = true, PropertyNamingPolicy = JsonNamingPolicy.CamelCase};
        private readonly TransportLoggingConfiguration configuration;
        private readonly ITransport transport;
        private readonly ILogger logger;
        private readonly IFileSystem fileSystem;
        private readonly IDisposable subscription;
        private string? logPath;

        public LoggingTransport(TransportLoggingConfiguration configuration, ITransport transport, ILogger logger, IFileSystem fileSystem)
        {
            this.configuration = configuration;
            this.transport = transport;
            this.logger = logger;
            this.fileSystem = fileSystem;
            // Events arriving before Start are not written, because DoLog is false until logPath
            // is set. Errors on the event stream are ignored by the empty handler.
            subscription = transport.DeviceConnectorEvents.Subscribe(m=> TryWriteLog("in", m), _ => { });
            transport.FatalError += Transport_FatalError;
        }

        private void Transport_FatalError(object? sender, EventArgs e)
        {
            FatalError?.Invoke(this, EventArgs.Empty);
        }

        public IObservable<EventBase> DeviceConnectorEvents => transport.DeviceConnectorEvents;

        public void Start()
        {
            ConfigureLogging();
            transport.Start();
        }

        private void ConfigureLogging()
        {
            logPath = configuration.LogPath;

            if (string.IsNullOrWhiteSpace(logPath))
            {
                logPath = "transport.log";
            }

            logPath = fileSystem.GetPathRelativeToAssembly(logPath);
            logger.Write($"Transport logs will be written to {logPath}", LogLevel.Debug, StackLayer.NetLib);
        }

        public void WriteAction(ActionBase action)
        {
            // Logged before forwarding, so the entry is written even if the inner WriteAction then
            // throws.
            TryWriteLog("out", action);
            transport.WriteAction(action);
        }

        private void TryWriteLog<T>(string direction, T? message)
        {
            // Declared outside the try so the catch can include whatever JSON was already built.
            // It stays empty when serialization itself fails.
            string log = string.Empty;
            try
            {
                if (!DoLog)
                {
                    return;
                }

                var messageObject = new
                {
                    direction,
                    message = GetJsonMessage(message),
                    timestamp = DateTime.Now.ToString("HH:mm:ss.fff")
                };
                log = JsonSerializer.Serialize(messageObject, JsonOptions);
                log += Environment.NewLine;

                lock (FileLock)
                {
                    // Each entry is one JSON object followed by a newline. Because the output is
                    // indented, a single entry spans several lines of the file.
                    fileSystem.AppendAllText(logPath!, log);
                }
            }
            catch (Exception e)
            {
                var error = new StringBuilder();
                error.AppendLine("Failed to write transport log:");
                error.AppendLine(log);
                error.AppendLine(e.ToString());

                logger.Write(error.ToString(), LogLevel.Error, StackLayer.NetLib);
            }
        }

        private JsonNode? GetJsonMessage<T>(T? message)
        {
            // Serializes by runtime type so that properties of derived event and action types are
            // included. The result is then parsed back into a JsonNode so it nests as an object
            // rather than as an escaped string. A null message throws here, and the caller's catch
            // logs it.
            var json = JsonSerializer.Serialize(message, message!.GetType(), JsonOptions);
            return JsonNode.Parse(json);
        }

        public void Dispose()
        {
            subscription.Dispose();
            // Detaches the handler before the inner transport is disposed.
            transport.FatalError -= Transport_FatalError;
            transport.Dispose();
        }

        private bool DoLog => configuration.Enabled && logPath != null;
    }
}
