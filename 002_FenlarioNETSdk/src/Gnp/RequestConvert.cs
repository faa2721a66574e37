/*
 * Holds a read's requestConvert settings: the input name, the compiled converter and the source
 * JSON. GnpOperationCompiler attaches one to a GnpRead when the definition has one.
 */
using System;
using System.Reactive.Linq;
using System.Text.Json.Nodes;

namespace Fenlario.NET.Sdk.Properties.Gnp
{
    internal class RequestConvert
    {
        public RequestConvert(string inputName, IByteConverter convert, JsonNode srcJson)
        {
            InputName = inputName;
            Convert = convert;
            SrcJson = srcJson;
        }

        public string InputName { get; }
        public IByteConverter Convert { get; }
        public JsonNode SrcJson { get; }
    }
}
