/*
 * Converts an integer JSON node to a GNP address through a byte cast.
 */
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.Properties.Gnp
{
    internal static class JsonExtensions
    {
        public static GnpAddress ToGnpAddress(this JsonNode value) => (GnpAddress)(byte)(int)value;
    }
}
