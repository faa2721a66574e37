using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Fenlario.NET.Sdk.Properties.Compiler
{
    /// <summary>
    /// Compiles a declaration with the function its type key names; an unknown name compiles to default(T).
    /// </summary>
    internal class SwitchCompiler<T> : ICompiler<T>
    {
        private readonly IDictionary<string, Func<JsonNode, T>> compilers;
        private readonly string typeKey;

        public SwitchCompiler(IDictionary<string, Func<JsonNode, T>> compilers, string typeKey)
        {
            this.compilers = compilers;
            this.typeKey = typeKey;
        }

        public T Compile(JsonNode declaration)
        {
            // A null declaration or a missing type key yields default(T). A type key holding a
            // non-string value throws instead.
            var typeName = declaration?[typeKey]?.GetValue<string>();
            return typeName != null && compilers.TryGetValue(typeName, out var compile) ? compile(declaration) : default;
        }
    }
}
