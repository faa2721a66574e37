/*
 * Holds a named vendor id constant, 0x0B0E, for use across the SDK.
 */
namespace Fenlario.NET.Sdk.Core
{
    static class VendorId
    {
        public const int Fenlario = 0x0B0E;
    }
}
