using System;

namespace Fenlario.NET.Sdk.Core.Annotations.Assertions
{
    /// <summary>
    /// Marks a method that code coverage leaves out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class DotNetCoverageIgnoreAttribute : Attribute
    {
    }
}
