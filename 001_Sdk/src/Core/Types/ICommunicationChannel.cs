/*
 * Base for every channel type, giving each one a text description.
 */
namespace Fenlario.NET.Sdk.Core.Types
{
    public interface ICommunicationChannel
    {
        string Description { get; }
    }
}
