using System;
using System.Security.Cryptography;
using System.Text;

namespace Fenlario.NET.Sdk.ToolsAndHelpers
{
    /// <summary>
    /// Name-based GUIDs (RFC 4122, version 5).
    /// </summary>
    internal static class GuidUtility
    {
        /// <summary>
        /// The namespace for ISO OIDs (RFC 4122, appendix C).
        /// </summary>
        public static readonly Guid IsoOidNamespace = new Guid("6ba7b812-9dad-11d1-80b4-00c04fd430c8");

        /// <summary>
        /// Creates the version 5 (SHA-1) GUID of the UTF-8 encoded name in the namespace.
        /// </summary>
        public static Guid Create(Guid namespaceId, string name)
        {
            var namespaceBytes = namespaceId.ToByteArray(bigEndian: true);
            var nameBytes = Encoding.UTF8.GetBytes(name);

            var data = new byte[namespaceBytes.Length + nameBytes.Length];
            namespaceBytes.CopyTo(data, 0);
            nameBytes.CopyTo(data, namespaceBytes.Length);

            var hash = SHA1.HashData(data);
            var guidBytes = hash.AsSpan(0, 16).ToArray();
            guidBytes[6] = (byte)((guidBytes[6] & 0x0F) | 0x50);
            guidBytes[8] = (byte)((guidBytes[8] & 0x3F) | 0x80);

            return new Guid(guidBytes, bigEndian: true);
        }
    }
}
