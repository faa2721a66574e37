namespace Fenlario.NET.Sdk.ToolsAndHelpers
{
    /// <summary>
    /// Callbacks that do nothing.
    /// </summary>
    internal static class Noop
    {
        /// <summary>
        /// Does nothing; usable as <see cref="System.Action"/>.
        /// </summary>
        public static void Void()
        {
        }

        /// <summary>
        /// Ignores its argument; usable as <see cref="System.Action{T}"/>.
        /// </summary>
        public static void Param<T>(T _)
        {
        }
    }
}
