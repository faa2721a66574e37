using System.Linq;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.Properties.Compiler;
using Fenlario.NET.Sdk.Properties.Internal;

namespace Fenlario.NET.Sdk.Properties.Utilities
{
    internal static class OperationCompilerExtensions
    {
        /// <summary>
        /// Compiles the declared operations on first use, into one operation that runs them in sequence.
        /// </summary>
        public static IOperation CompileSequenceLazy(this ICompiler<IOperation> compiler, JsonArray declarations)
        {
            // ToArray compiles all declarations in one pass when the factory runs, so the sequence
            // is not recompiled while it runs.
            return new LazyOperation(() => new SequenceOperation(compiler.CompileRange(declarations).ToArray()));
        }
    }
}
