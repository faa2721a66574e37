/*
 * Turns a version string into a NuGet SemanticVersion.
 */
using NuGet.Versioning;

namespace Fenlario.NET.Sdk.Core
{
    interface IVersionParser
    {
        SemanticVersion Parse(string versionString);
    }
}
