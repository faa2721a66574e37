using System.Text.Json.Nodes;

namespace Fenlario.NET.Sdk.Properties.Compiler
{
    /// <summary>
    /// Compiles a JSON declaration; returns null when the declaration is not of its kind.
    /// </summary>
    internal interface ICompiler<T>
    {
        /// <summary>
        /// A null result means the declaration belongs to another compiler, not that it failed.
        /// </summary>
        T Compile(JsonNode declaration);
    }
}
