/*
 * Fallback converter used when an operation declares no convert. Deserializing always throws,
 * while serializing writes nothing to the writer.
 */
using System.IO;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.Core;

namespace Fenlario.NET.Sdk.Properties.Converters
{
    internal class EmptyByteConverter : IByteConverter
    {
        public JsonNode? Deserialize(BinaryReader bytes)
        {
            throw new UnexpectedException("Cannot deserialize to empty." +
                                          "You are probably missing a converter declaration" +
                                          "in your property declaration");
        }

        public void Serialize(JsonNode? value, BinaryWriter bytes)
        {
        }
    }
}
