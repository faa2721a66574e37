/*
 * Serializes a precondition status view to indented JSON with camelCase names. The exit codes
 * appear under an exitCodes property, written as numbers because no enum converter is set.
 */
using System.Text.Json;

namespace CydaZo.View.Preconditions
{
    internal class JsonPreconditionFormatter : IPreconditionFormatter
    {
        public string Format(PreconditionStatusView statusView)
        {
            return JsonSerializer.Serialize(statusView, SerializeOptions);
        }

        private static readonly JsonSerializerOptions SerializeOptions = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            WriteIndented = true
        };
    }
}
