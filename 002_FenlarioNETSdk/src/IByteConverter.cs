using System.IO;
using System.Text.Json.Nodes;

namespace Fenlario.NET.Sdk.Properties
{
    /// <summary>
    /// Converts between a GNP or HID payload and JSON.
    /// </summary>
    internal interface IByteConverter
    {
        /// <summary>
        /// A null result means a nested value could not be produced; the shown converters pass it
        /// on as null.
        /// </summary>
        JsonNode Deserialize(BinaryReader buffer);

        void Serialize(JsonNode value, BinaryWriter buffer);
    }
}
