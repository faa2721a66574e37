/*
 * Exception for a malformed property declaration; RequiredFieldMissing builds the message that
 * names the absent field.
 */
using System;

namespace Fenlario.NET.Sdk.Properties
{
    [Serializable]
    public class PropertyDeclarationException : PropertyException
    {
        public static PropertyDeclarationException RequiredFieldMissing(string fieldName)
        {
            return new PropertyDeclarationException($"The property definition is missing the required field '{fieldName}'");
        }

        public PropertyDeclarationException(string message) : base(message)
        {
        }
    }
}
