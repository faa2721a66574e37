/*
 * Resolves paths beside the SDK assembly and appends text to files on disk.
 */
using System;
using System.IO;

namespace Fenlario.NET.Sdk.ToolsAndHelpers
{
    /// <summary>
    /// <see cref="IFileSystem"/> over the real file system.
    /// </summary>
    internal class FileSystem : IFileSystem
    {
        public string GetPathRelativeToAssembly(string path)
        {
            var assemblyLocation = typeof(FileSystem).Assembly.Location;
            // Location is empty for assemblies without a file of their own, such as single-file
            // bundles, so the app base directory stands in.
            var assemblyDirectory = string.IsNullOrEmpty(assemblyLocation)
                ? AppContext.BaseDirectory
                : Path.GetDirectoryName(assemblyLocation);

            return Path.Combine(assemblyDirectory, path);
        }

        public void AppendAllText(string path, string text)
        {
            File.AppendAllText(path, text);
        }
    }
}
