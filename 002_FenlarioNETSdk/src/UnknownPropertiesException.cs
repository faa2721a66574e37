using System;
using System.Collections.Generic;

namespace Fenlario.NET.Sdk.Properties
{
    /// <summary>
    /// Properties were asked for that the definition does not hold.
    /// </summary>
    [Serializable]
    public class UnknownPropertiesException : PropertyException
    {
        public UnknownPropertiesException(IEnumerable<string> propertyIds)
            : base("Unknown properties: " + string.Join(", ", propertyIds))
        {
        }
    }
}
