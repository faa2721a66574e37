/*
 * Parses version strings that may have more than three numeric parts, keeping only the first three
 * parts before the prerelease suffix.
 */
using System.Linq;
using NuGet.Versioning;

namespace Fenlario.NET.Sdk.Core
{
    internal class VersionParser : IVersionParser
    {
        public SemanticVersion Parse(string versionString)
        {
            var prereleaseParts = versionString.Split('-', 2);
            var major = string.Join(".", prereleaseParts[0].Split('.').Take(3));
            versionString = major;
            if (prereleaseParts.Length > 1)
            {
                versionString += $"-{prereleaseParts[1]}";
            }

            return SemanticVersion.Parse(versionString);
        }
    }
}
