/*
 * Compiles JSON operation definitions into GNP operations, choosing a factory by the definition's
 * typeName: gnpRead, gnpWrite, gnpEvent or gnpSendEvent. Every factory reads command and
 * subcommand as bytes, an optional address and an optional convert, and defaults variableName to
 * "return". Reads may also carry a requestConvert; events may carry a firstOnly flag and
 * knownBadPayloadConverts. Nested converters are compiled through the converter compiler passed to
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.Properties.Compiler;
using Fenlario.NET.Sdk.Properties.Converters;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Properties.Gnp
{
    internal class GnpOperationCompiler : SwitchCompiler<IOperation>
    {
        private static ICompiler<IOperation>? lazyInstance;

        public GnpOperationCompiler(ICompiler<IByteConverter> converterCompiler) :
            base(new Dictionary<string, Func<JsonNode, IOperation>>
            {
                { "gnpRead", json => CreateRead(json.AsObject(), converterCompiler) },
                { "gnpWrite", json => CreateWrite(json.AsObject(), converterCompiler) },
                { "gnpEvent", json => CreateEvent(json.AsObject(), converterCompiler) },
                { "gnpSendEvent", json => CreateSendEvent(json.AsObject(), converterCompiler) }
            }, "typeName")
        {
        }

        public static IOperation CreateRead(JsonObject json, ICompiler<IByteConverter> converterCompiler)
        {
            // GetValue<byte> fails when the value does not fit a byte, such as 256; a missing key
            // fails here too.
            var command = json["command"].GetValue<byte>();
            var subCommand = json["subcommand"].GetValue<byte>();
            // A missing address leaves the operation unaddressed, which disables NACK retries and,
            // for events, accepts packets from any source.
            var addressNode = json.GetWithDefault("address" , null!);
            
            var  address = addressNode is null ? (GnpAddress?)null : addressNode.ToGnpAddress();
            // Without a convert, EmptyByteConverter is used, whose Deserialize throws.
            // variableName, which defaults to "return", names the context entry the result is
            // written to.
            var op= new GnpRead(command, subCommand, address,
                json.DoWithDefault("convert", conv => converterCompiler.Compile(conv), new EmptyByteConverter()),
                json.GetWithDefault("variableName", "return").GetValue<string>(), json);
            
            
            // requestConvert is optional. When present, it must hold inputName and convert, and
            // its converter is compiled with the same compiler.
            if (json.ContainsKey("requestConvert"))
            {
                var requestConvert = json["requestConvert"];
                op.RequestConvert = new RequestConvert(requestConvert["inputName"].GetValue<string>(),
                    converterCompiler.Compile(requestConvert["convert"]), requestConvert);
            }
            
            return op;
        }

        public static IOperation CreateWrite(JsonObject json, ICompiler<IByteConverter> converterCompiler)
        {
            var command = json["command"].GetValue<byte>();
            var subCommand = json["subcommand"].GetValue<byte>();
                var addressNode = json.GetWithDefault("address" , null!);
            
            var  address = addressNode is null ? (GnpAddress?)null : addressNode.ToGnpAddress();
            
           // For writes, variableName names the context entry whose value is sent, not where a
           // result goes.
           return  new GnpWrite(command, subCommand, address,
                json.DoWithDefault("convert", conv => converterCompiler.Compile(conv), new EmptyByteConverter()),
                json.GetWithDefault("variableName", "return").GetValue<string>(), json);
        }

        public static IOperation CreateEvent(JsonObject json, ICompiler<IByteConverter> converterCompiler)
        {
            var command = json["command"].GetValue<byte>();
            var subCommand = json["subcommand"].GetValue<byte>();
            
                var addressNode = json.GetWithDefault("address" , null!);
            
            var  address = addressNode is null ? (GnpAddress?)null : addressNode.ToGnpAddress();
            // firstOnly defaults to false, so the event keeps updating the context for every
            // matching packet.
            var firstOnly = json.GetWithDefault("firstOnly", false).GetValue<bool>();
            // knownBadPayloadConverts is an optional array compiled into converters whose matches
            // are dropped. When absent, an empty array means no payload is rejected.
            return new GnpEvent(command, subCommand, address, firstOnly,
                json.DoWithDefault("convert", conv => converterCompiler.Compile(conv), new EmptyByteConverter()),
                json.GetWithDefault("variableName", "return").GetValue<string>(),
                json.DoWithDefault("knownBadPayloadConverts", converts =>
                    converterCompiler.CompileRange(converts.AsArray()).ToArray(), System.Array.Empty<IByteConverter>()), json);
        }

        public static IOperation CreateSendEvent(JsonObject json, ICompiler<IByteConverter> converterCompiler)
        {
            var command = json["command"].GetValue<byte>();
            var subCommand = json["subcommand"].GetValue<byte>();
            var addressNode = json.GetWithDefault("address" , null!);
            
            var  address = addressNode is null ? (GnpAddress?)null : addressNode.ToGnpAddress();
            // For send-events, variableName names the context entry whose value is sent.
            return new GnpSendEvent(command, subCommand,address ,
                json.DoWithDefault("convert", conv => converterCompiler.Compile(conv), new EmptyByteConverter()),
                json.GetWithDefault("variableName", "return").GetValue<string>(), json);
        }

        /// <summary>
        /// Built on first access with the shared converter compiler and reused afterwards.
        /// </summary>
        public static ICompiler<IOperation> Instance => lazyInstance ??= new GnpOperationCompiler(ByteConverterCompiler.Instance);
    }
}
