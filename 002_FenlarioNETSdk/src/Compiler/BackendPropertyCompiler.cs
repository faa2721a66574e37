/*
 * Turns a JSON property definition into an IBackendProperty by compiling its optional "read",
 * "write" and "execute" operation arrays, an optional "event" block, an optional "valueType" JSON
 * schema and a "needsConfigMode" flag. Each operation array goes to the injected operation
 * compiler through CompileSequenceLazy. The shared Instance wires in a composite that tries the
 * non-device, GNP and HID operation compilers in that order.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Properties.Gnp;
using Fenlario.NET.Sdk.Properties.Hid;
using Fenlario.NET.Sdk.Properties.NonDeviceOperations;
using Fenlario.NET.Sdk.Properties.Utilities;
using Json.More;
using Json.Schema;
using static Fenlario.NET.Sdk.ToolsAndHelpers.IDictionaryExtensions;

namespace Fenlario.NET.Sdk.Properties.Compiler
{
    internal class BackendPropertyCompiler : ICompiler<IBackendProperty>
    {
        private readonly ICompiler<IOperation> operationCompiler;

        public BackendPropertyCompiler(ICompiler<IOperation> operationCompiler)
        {
            this.operationCompiler = operationCompiler;
        }

        /// <summary>
        /// Any missing key yields a null operation, a null event, a null schema or false for config
        /// mode. A definition that is not a JSON object makes AsObject throw.
        /// </summary>
        public IBackendProperty Compile(JsonNode definition)
        {
            var jsonObj = definition.AsObject();

            var read = CompileOperationSequence(jsonObj, "read");
            var write = CompileOperationSequence(jsonObj, "write");
            var execute = CompileOperationSequence(jsonObj, "execute");

            var eventOperation = jsonObj.MapOrDefault("event", eventDef => CompileEventDef((JsonObject) eventDef), null);
            var valueType = jsonObj.MapOrDefault("valueType", valueType
                => LaxJsonSerializer.ReadFromText<JsonSchema>(valueType.ToJsonString()), null);
            bool requiresConfigMode = jsonObj.MapOrDefault("needsConfigMode", d => d.GetValue<bool>(), false);
            return new BackendProperty(read,write,execute,eventOperation, valueType, requiresConfigMode);
        }

        private IOperation CompileOperationSequence(JsonObject definition, string key) 
            => definition.MapOrDefault(key, opJson => operationCompiler.CompileSequenceLazy(opJson.AsArray()), null);

        /// <summary>
        /// "subscribe" falls back to EmptyOperation.Instance when absent, while "process" is
        /// required and its absence fails in GetRequiredProperty.
        /// </summary>
        private EventOperation CompileEventDef(JsonObject eventDefinition)
        {
            IOperation subscribe = eventDefinition.DoWithDefault("subscribe",
                subscription => operationCompiler.CompileSequenceLazy(subscription.AsArray()),
                EmptyOperation.Instance);
            IOperation process = operationCompiler.CompileSequenceLazy(
                eventDefinition.GetRequiredProperty("process").AsArray());

            return new EventOperation(subscribe, process);
        }

        /// <summary>
        /// The order matters, because CompositeCompiler returns the first non-null result, so an
        /// earlier compiler wins when several accept the same declaration.
        /// </summary>
        private static readonly IReadOnlyList<ICompiler<IOperation>> OperationCompilers = new ICompiler<IOperation>[]
        {
            NonDeviceOperationCompiler.Instance,
            GnpOperationCompiler.Instance,
            HidOperationCompiler.Instance,
        };

        private static ICompiler<IBackendProperty> lazyInstance;

        /// <summary>
        /// Built on first access and cached in lazyInstance for later calls.
        /// </summary>
        public static ICompiler<IBackendProperty> Instance => lazyInstance ?? (lazyInstance =
            new BackendPropertyCompiler(
                new CompositeCompiler<IOperation>("Operation", OperationCompilers)));
    }
}
