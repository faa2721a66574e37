/*
 * Builds a PropertyFactory from a JSON declaration that comes from the default file, a chosen
 * file, a stream or a string. Each route parses to a JsonNode, compiles its root object into
 * backend properties, logs how long compiling took and attaches the schema version. That version
 * is read from the schema file once and then cached.
 */
using System;
using System.Diagnostics;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.Properties.Compiler;
using NuGet.Versioning;

namespace Fenlario.NET.Sdk.Properties
{
    public class PropertyFactoryLoader : IPropertyFactoryLoader
    {
        private readonly ICompiler<IBackendProperty> compiler;
        private readonly ILogger logger;
        private SemanticVersion schemaVersion;

        /// <summary>
        /// This default constructor logs to NullLogger, so its compile-time messages are discarded.
        /// </summary>
        public PropertyFactoryLoader() : this(BackendPropertyCompiler.Instance, NullLogger.Instance)
        {
        }

        internal PropertyFactoryLoader(ICompiler<IBackendProperty> compiler, ILogger logger)
        {
            this.compiler = compiler;
            this.logger = logger;
        }

        private async Task<IPropertyFactory> Create(JsonNode declaration)
        {
            var stopwatch = Stopwatch.StartNew();
            // The declaration's root must be a JSON object; AsObject throws for arrays or scalars,
            // and a JSON null root gives a null node.
            var properties = compiler.CompileDict(declaration.AsObject());
            logger.Write($"Compiled property factory in {stopwatch.Elapsed}", LogLevel.Info, StackLayer.Sdk);
            return new PropertyFactory(compiler, properties, await GetSchemaVersion());
        }

        public Task<IPropertyFactory> Create()
        {
            var definitionPath = PropertyDefinitionLoader.GetPropertyDefinitionPath();
            return CreateFromFile(definitionPath);
        }

        public Task<IPropertyFactory> Create(System.IO.Stream definition)
        {
            // Stream input is parsed with the lax options, so comments are skipped and trailing
            // commas are allowed.
            var node = System.Text.Json.Nodes.JsonNode.Parse(definition, null, LaxJsonSerializer.jsonDocumentOpts);
            return Create(node);
        }

        public Task<IPropertyFactory> CreateFromText(string definition)
        {
            // This path passes no document options, so System.Text.Json defaults apply: a comment
            // or trailing comma in the text makes parsing throw.
            return Create(System.Text.Json.Nodes.JsonNode.Parse(definition));
        }

        public async Task<IPropertyFactory> CreateFromFile(string definitionPath)
        {
            using var fileStream = new System.IO.StreamReader(definitionPath);
            // Awaiting inside the using block keeps the file open until Create has finished with
            // the stream.
            return await Create(fileStream.BaseStream);
        }
        public async Task<SemanticVersion> GetSchemaVersion()
        {
            // The ??= stores the version from the first successful read; later calls return it
            // without reading the schema file again.
            return schemaVersion ??= (await PropertySchema.GetDefault()).GetSchemaVersion();
        }
    }
}
