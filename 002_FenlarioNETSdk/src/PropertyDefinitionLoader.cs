/*
 * Resolves where the property schema and property definition files live: both default to paths
 * under the executing assembly's directory, and only the schema path can be overridden by an
 * environment variable.
 */
using Fenlario.NET.Sdk.Core;
using System;
using System.IO;
using System.Reflection;

namespace Fenlario.NET.Sdk.Properties
{
    internal static class PropertyDefinitionLoader
    {
        private static readonly string DefaultSchemaFile = Path.Combine("Fenlario.Utilities", "Properties", "properties-schema.json");
        private static readonly string DefaultPropertyDefinitionFile = Path.Combine("Fenlario.Utilities", "Properties", "properties.json");
        private const string SchemaFileEnvironmentVariable = "FENLARIO_PROPERTY_SCHEMA_FILE";

        private static string GetAssemblyPath()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        private static string GetFilePath(string defaultFile, string environmentVariable)
        {
            string location = Environment.GetEnvironmentVariable(environmentVariable);

            // An unset variable returns null, which selects the default beneath the assembly
            // directory; a set value is used as given.
            return location ?? Path.Combine(GetAssemblyPath(), defaultFile);
        }

        internal static string PropertySchemaPath()
        {
            return GetFilePath(DefaultSchemaFile, SchemaFileEnvironmentVariable);
        }

        internal static string GetPropertyDefinitionPath()
        {
            // Unlike the schema path, this path has no environment override and always lies under
            // the assembly directory.
            return Path.Combine(GetAssemblyPath(), DefaultPropertyDefinitionFile);
        }
    }
}
