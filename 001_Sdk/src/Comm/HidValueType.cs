/*
 * The two kinds of HID value: absolute or relative.
 */
namespace Fenlario.NET.Sdk.Comm;

public enum HidValueType
{
    Absolute,
    Relative
}
