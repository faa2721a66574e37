/*
 * Device identifier exposed as a string Id, with equality and text overrides.
 */
namespace Fenlario.NET.Sdk.Core.Types
{
    public interface IDeviceId
    {
        string Id { get; }
        bool Equals(object obj);
        string ToString();

    }
}
