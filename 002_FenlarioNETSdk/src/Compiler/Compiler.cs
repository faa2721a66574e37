/*
 * Provides a compiler that tries several compilers in turn, plus extension helpers that compile
 * sequences and dictionaries of declarations with any ICompiler.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.Core;

namespace Fenlario.NET.Sdk.Properties.Compiler
{
    internal class CompositeCompiler<T> : ICompiler<T>
    {
        private readonly string resultName;
        private readonly IReadOnlyList<ICompiler<T>> compilers;

        public CompositeCompiler(string resultName, IReadOnlyList<ICompiler<T>> compilers)
        {
            this.resultName = resultName;
            this.compilers = compilers;
        }

        public CompositeCompiler(string resultName, params ICompiler<T>[] compilers)
            : this(resultName, (IReadOnlyList<ICompiler<T>>) compilers)
        {
        }

        /// <summary>
        /// Member compilers signal that a declaration is not theirs by returning null, and the
        /// first non-null result wins. If every compiler returns null, or the list is empty, the
        /// call throws SdkUsageException naming resultName and the declaration text.
        /// </summary>
        public T Compile(JsonNode declaration)
        {
            foreach (var compiler in compilers)
            {
                var value = compiler.Compile(declaration);
                if (value != null) return value;
            }

            throw new SdkUsageException(resultName + " not supported: " + declaration);
        }
    }

    internal static class CompilerExtensions
    {
        /// <summary>
        /// Select is deferred, so declarations are compiled, and their errors surface, only when
        /// the result is enumerated, and again on every enumeration.
        /// </summary>
        public static IEnumerable<T> CompileRange<T>(this ICompiler<T> compiler,
            IEnumerable<JsonNode> declList)
            => declList.Select(declNode => compiler.Compile(declNode));

        /// <summary>
        /// Unlike CompileRange, this compiles every value immediately and keeps the original keys.
        /// </summary>
        public static IDictionary<TKey, TValue> CompileDict<TKey,TValue>(this ICompiler<TValue> compiler,
            IDictionary<TKey, JsonNode> declMapping)
            => declMapping.ToDictionary(pair => pair.Key, pair => compiler.Compile(pair.Value));
    }
}
