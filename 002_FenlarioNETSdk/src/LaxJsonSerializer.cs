using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Fenlario.NET.Sdk.Properties
{
    /// <summary>
    /// A JSON serializer and deserializer with rules that allow certain kinds of malformed JSON as seen in property declarations like /etc/fenlario/props_oem.json as well as properties-schema.json.
    /// </summary>
    ///
    /// <remarks>
    /// A lax serializer is not necessarily a polyglot serializer. If we later want full compliance (lax or not), a .NET native serializer should be used, e.g. System.Text.Json or Newtonsoft.Json
    /// </remarks>
    internal static class LaxJsonSerializer
    {
        /// <summary>
        /// The native .NET Json Serializer option settings that allow common malformations
        /// </summary>
        public static readonly JsonSerializerOptions jsonSerializerOpts = new JsonSerializerOptions {ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true, WriteIndented = true};

        /// <summary>
        /// The native .NET Json Document Deserializer option settings that allow common malformations
        /// </summary>
        public static readonly JsonDocumentOptions jsonDocumentOpts = new JsonDocumentOptions {CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true};

        /// <summary>
        /// Reads a JSON Document from a byte stream
        /// </summary>
        /// <param name="stream">The stream the <see cref="JsonDocument" /> is read from.</param>
        /// <returns>A <see cref="Task{TResult}" /> that represents the asynchronous read operation. The TResult contains a <see cref="JsonDocument"/> representation of the JSON value.</returns>
        public static Task<JsonDocument> ReadJsonDocument(Stream stream)
        {
            // Comments are skipped and a trailing comma before a closing bracket is accepted. The
            // caller owns the returned JsonDocument and must dispose it.
            return JsonDocument.ParseAsync(stream, jsonDocumentOpts);
        }
        
        /// <summary>Parses text representing a single JSON value into a <see cref="System.Text.Json.JsonDocument" />.</summary>
        /// <param name="text">JSON text to parse.</param>
        /// <returns>A JSON document representation of the provided text.</returns>
        public static JsonDocument ReadJsonDocumentFromText(string text)
        {
            // Uses the same document options as the stream overload, so text and stream input
            // accept the same malformations.
            return JsonDocument.Parse(text, jsonDocumentOpts);
        }

        /// <summary>
        /// Reads the UTF-8 encoded text representing a single JSON value into a T.
        /// </summary>
        /// <typeparam name="T">The type to deserialize the JSON value into.</typeparam>
        /// <param name="stream">JSON data to parse.</param>
        /// <returns>The deserialized T.</returns>
        public static ValueTask<T> Read<T>(Stream stream)
        {
            // Uses the serializer options, which match the document options for reading. The
            // stream is left open for the caller to dispose.
            return JsonSerializer.DeserializeAsync<T>(stream, jsonSerializerOpts);
        }

        /// <summary>Reads one JSON value (including objects or arrays) from the provided text and converts it into an instance of the specified type.</summary>
        /// <typeparam name="T">The type to return.</typeparam>
        /// <param name="text">Text to parse into a JSON value.</param>
        /// <returns>A T representation of the value.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="text" /> is <see langword="null" />.</exception>
        /// <remarks>
        /// When reading JSON objects, the deserializer will automatically map these to properties with matching names. When reading JSON arrays, the deserializer will automatically map them to types that implement <see cref="System.Collections.Generic.IEnumerable" /> such as arrays and <see cref="List{T}" />.
        /// </remarks>
        public static T ReadFromText<T>(string text)
        {
            return JsonSerializer.Deserialize<T>(text, jsonSerializerOpts);
        }

        /// <summary>
        /// The StreamReader is used only for its BaseStream, so its encoding detection plays no
        /// part. The raw bytes go to the deserializer, which expects UTF-8.
        /// </summary>
        public static async ValueTask<T> ReadFromFile<T>(string fileName)
        {
            using var reader = new StreamReader(fileName);
            // The await keeps the reader, and with it the file, open until deserializing ends.
            // Returning the ValueTask directly would dispose the reader first.
            return await Read<T>(reader.BaseStream);
        }

        /// <summary>Converts the value of a type specified by a generic type parameter into a JSON string.</summary>
        /// <param name="value">The value to convert.</param>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <returns>A JSON string representation of the value.</returns>
        public static string Write<T>(T value)
        {
            // Serializes as the declared type T, not the runtime type. For a derived instance,
            // only members declared on T are written. Output is indented because of WriteIndented.
            return JsonSerializer.Serialize(value, typeof(T), jsonSerializerOpts);
        }
    }
}
