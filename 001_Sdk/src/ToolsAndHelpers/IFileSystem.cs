namespace Fenlario.NET.Sdk.ToolsAndHelpers
{
    /// <summary>
    /// File access the SDK needs.
    /// </summary>
    internal interface IFileSystem
    {
        /// <summary>
        /// Resolves <paramref name="path"/> against the directory of the SDK assembly (an absolute path stays as it is).
        /// </summary>
        string GetPathRelativeToAssembly(string path);

        /// <summary>
        /// Appends the text to the file, creating the file if needed.
        /// </summary>
        void AppendAllText(string path, string text);
    }
}
