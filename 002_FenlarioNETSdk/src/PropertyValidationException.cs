using System;
using System.Text.Json.Nodes;

namespace Fenlario.NET.Sdk.Properties
{
    /// <summary>
    /// An error in a property definition or value, pointing at the JSON that caused it.
    /// </summary>
    [Serializable]
    public class PropertyValidationException : PropertyException
    {
        public PropertyValidationException(string message, JsonNode definitionSource)
            : base(definitionSource == null ? message : $"{message} At: {definitionSource.ToJsonString()}")
        {
        }
    }
}
