using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Port
{
    /// <summary>
    /// One end of the Device Connector protocol over a pair of text streams: one JSON object per line,
    /// camelCase property names, each object carrying its message tag.
    /// </summary>
    /// <typeparam name="TRead">The base class of the messages read; its concrete classes are found in its assembly.</typeparam>
    /// <typeparam name="TWrite">The base class of the messages written.</typeparam>
    public class StreamProtocolPort<TRead, TWrite>
    {
        #region Public

        /// <summary>
        /// Instance constructor.
        /// </summary>
        /// <param name="reader">The stream the other end writes to.</param>
        /// <param name="writer">The stream the other end reads from.</param>
        /// <param name="tagProperty">The name of the <typeparamref name="TRead"/> property holding the message tag.</param>
        /// <param name="unknownMessage">Makes the message returned for a tag no concrete class carries.</param>
        public StreamProtocolPort(TextReader reader, TextWriter writer, string tagProperty, Func<string, TRead> unknownMessage)
        {
            this.reader = reader;
            this.writer = writer;
            this.unknownMessage = unknownMessage;
            this.tagName = Options.PropertyNamingPolicy!.ConvertName(tagProperty);

            // Each concrete class returns a constant tag, so an instance made without a constructor gives it.
            var tagOf = typeof(TRead).GetProperty(tagProperty)!;
            this.typesByTag = typeof(TRead).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(TRead).IsAssignableFrom(t))
                .Select(t => (Type: t, Tag: (string)tagOf.GetValue(RuntimeHelpers.GetUninitializedObject(t))))
                .Where(x => x.Tag != null)
                .ToDictionary(x => x.Tag, x => x.Type);
        }

        /// <summary>
        /// Reads the next message.
        /// </summary>
        /// <exception cref="OtherEndClosedStreamException">The other end closed the stream.</exception>
        /// <exception cref="MissingMessageTagException">The line is no JSON object with a string tag.</exception>
        public async Task<TRead> Read(CancellationToken cancellationToken = default)
        {
            var line = await this.reader.ReadLineAsync(cancellationToken) ?? throw new OtherEndClosedStreamException();

            JsonObject message;
            try
            {
                message = JsonNode.Parse(line) as JsonObject;
            }
            catch (JsonException e)
            {
                throw new MissingMessageTagException(line, e);
            }

            if (message?[this.tagName] is not JsonValue tagValue || !tagValue.TryGetValue(out string tag))
            {
                throw new MissingMessageTagException(line);
            }

            return this.typesByTag.TryGetValue(tag, out var type)
                ? (TRead)message.Deserialize(type, Options)
                : this.unknownMessage(tag);
        }

        /// <summary>
        /// Writes a message as one line, with its tag and all members of its runtime type.
        /// </summary>
        public async Task Write(TWrite message, CancellationToken cancellationToken = default)
        {
            var line = JsonSerializer.Serialize(message, message!.GetType(), Options);

            await this.writeLock.WaitAsync(cancellationToken);
            try
            {
                await this.writer.WriteLineAsync(line.AsMemory(), cancellationToken);
                await this.writer.FlushAsync(cancellationToken);
            }
            finally
            {
                this.writeLock.Release();
            }
        }

        #endregion Public

        #region Implementation

        private static readonly JsonSerializerOptions Options = new() { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };

        private readonly TextReader reader;
        private readonly TextWriter writer;
        private readonly Func<string, TRead> unknownMessage;
        private readonly string tagName;
        private readonly Dictionary<string, Type> typesByTag;
        private readonly SemaphoreSlim writeLock = new(1, 1);

        #endregion Implementation
    }
}
