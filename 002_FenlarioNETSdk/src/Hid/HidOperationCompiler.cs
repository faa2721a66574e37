/*
 * Compiles the hidInputReport definition into a HidEventOperation built from a list of usages, an
 * optional payload converter and a context variable name that defaults to "return".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.Comm.Hid;
using Fenlario.NET.Sdk.Properties.Compiler;
using Fenlario.NET.Sdk.Properties.Converters;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Properties.Hid
{
    internal class HidOperationCompiler : SwitchCompiler<IOperation>
    {
        private static ICompiler<IOperation>? lazyInstance;

        public HidOperationCompiler(ICompiler<IByteConverter> converterCompiler) :
            base(new Dictionary<string, Func<JsonNode, IOperation>>
            {
                { "hidInputReport", json => CreateHidInputReport(json.AsObject(), converterCompiler) }
            }, "typeName")
        {
        }

        public static IOperation CreateHidInputReport(JsonObject json, ICompiler<IByteConverter> converterCompiler)
        {
            // The single usage is paired with each entry of usagePages, so usage 1 with pages [1,
            // 12] yields two Usage values.
            var usage = json["usage"].AsInt(json);
            var usages = json["usagePages"].AsArray()
                .Select(page => Usage.Get(page.AsInt(json), usage))
                .ToArray();
            return new HidEventOperation(usages,
                json.DoWithDefault("convert", conv => converterCompiler.Compile(conv), new EmptyByteConverter()),
                json.GetWithDefault("variableName", "return").GetValue<string>());
        }

        /// <summary>
        /// Built on first access with the shared converter compiler and reused afterwards.
        /// </summary>
        public static ICompiler<IOperation> Instance => lazyInstance ??= new HidOperationCompiler(ByteConverterCompiler.Instance);
    }
}
