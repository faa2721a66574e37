/*
 * Byte-backed softphone codes numbered 0 to 13 without gaps, from Generic at 0 to Other at 13.
 */
namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    internal enum DevicePreferredSoftphone : byte
    {
        Generic = 0,
        Fenlario = 1,
        MsOc = 2,
        Skype = 3,
        Cisco = 4,
        Avaya = 5,
        Ibm = 6,
        Alcatel = 7,
        Aastra = 8,
        Nec = 9,
        Nortel = 10,
        Shoretel = 11,
        Siemens = 12,
        Other = 13
    }
}
