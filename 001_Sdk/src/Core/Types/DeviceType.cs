namespace Fenlario.NET.Sdk.Core.Types
{
    /// <summary>
    /// Identifies the type of the device. Can be used to separate devices that share the same
    /// USB product id.
    /// </summary>
    public enum DeviceType
    {
        Base = 0,
        Headset = 1,
        Deskstand = 2,
        Other = 3, 
        Dongle = 4,
        Pc = 5,
        Ehs = 6,
        Usb = 7,
        SpeakerPhone = 8,
        Indicator = 9,
        Mobile = 10,
        None = 11,
        Local = 12,
        Display = 13,
        HsCradle = 14,
        HsCradle2 = 15,
        MobileIap = 16,
        Cradle = 17,
        Video = 18,
        /// <summary>
        /// Explicit values pin the numbering. 252 to 255 sit apart from the concrete types, and the
        /// largest still fits in one byte.
        /// </summary>
        NotGn = 252,
        AnyGn = 253,
        NotInit = 254,
        Any = 255
    }
}
