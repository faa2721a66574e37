namespace Fenlario.NET.Sdk.ToolsAndHelpers
{
    /// <summary>
    /// Combines hash codes into one, starting from a fixed seed.
    /// </summary>
    internal class HashCodeGenerator
    {
        private const int Multiplier = -1521134295;

        private readonly int seed;

        public HashCodeGenerator(int seed)
        {
            this.seed = seed;
        }

        /// <summary>
        /// Combines the hash codes, in order, with the seed.
        /// </summary>
        public int CombineHashCodes(params int[] hashCodes)
        {
            unchecked
            {
                var hash = this.seed;
                foreach (var hashCode in hashCodes)
                {
                    hash = (hash * Multiplier) + hashCode;
                }

                return hash;
            }
        }
    }
}
