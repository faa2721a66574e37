/*
 * Converts single-byte payloads to and from bool.
 */
namespace Fenlario.NET.Sdk.VELDAZO.Serialization
{
    internal static class BoolSerialization
    {
        public static bool ParseBool(byte[] input)
        {
            // Only the first byte is read, and any extra bytes are ignored; an empty array throws
            // IndexOutOfRangeException, and bytes other than 0x00 and 0x01 throw
            // InvalidPayloadException.
            switch (input[0])
            {
                case 0x00:
                    return false;
                case 0x01:
                    return true;
                default:
                    throw new InvalidPayloadException(
                        $"Deserializing bool: expected either 0x00 or 0x01, but found: 0x{input[0]:X02}");
            }
        }

        public static bool ParseBool(GnpPacket packet) => ParseBool(packet.Payload);

        public static byte[] SerializeBool(bool input) => new byte[] {(byte) (input ? 0x01 : 0x00)};
    }
}
