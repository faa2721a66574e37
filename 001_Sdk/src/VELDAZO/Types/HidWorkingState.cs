namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    /// <summary>
    /// The HID telephony usage page a device works on.
    /// </summary>
    internal enum HidWorkingState
    {
        Unknown,
        StdTelephony,
        GnTelephony
    }
}
