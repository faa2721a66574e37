namespace Fenlario.NET.Sdk.Modules.CallControl.Signals
{
    /// <summary>
    /// Call control signals: the HID usage ids of usage page 0xFF30.
    /// </summary>
    internal enum SignalType
    {
        /// <summary>
        /// Not a HID usage; stands for any usage id not listed here.
        /// </summary>
        UnknownSignal = -1,
        HookSwitch = 0x20,
        Flash = 0x21,
        Feature = 0x22,
        Hold = 0x23,
        Redial = 0x24,
        Transfer = 0x25,
        Drop = 0x26,
        PhoneMute = 0x2F
    }
}
