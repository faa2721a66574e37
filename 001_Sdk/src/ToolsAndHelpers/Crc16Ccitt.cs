/*
 * Computes CRC-16 checksums from a 256-entry table that each instance builds once from the
 * polynomial, then folds each input byte through it, starting from the chosen initial value.
 */
namespace Fenlario.NET.Sdk.ToolsAndHelpers
{
    /// <summary>
    /// CRC-16/CCITT (polynomial 0x1021, no reflection, no final XOR).
    /// </summary>
    internal class Crc16Ccitt
    {
        private const ushort Polynomial = 0x1021;

        private readonly ushort[] table = new ushort[256];
        private readonly ushort initialValue;

        public Crc16Ccitt(InitialCrcValue initialValue)
        {
            this.initialValue = (ushort)initialValue;

            for (var i = 0; i < this.table.Length; i++)
            {
                // Each entry is the CRC of one byte placed in the high 8 bits and shifted through
                // 8 polynomial steps; for i = 1, 0x0100 reaches 0x8000 after 7 shifts and the 8th
                // gives 0x1021.
                var value = (ushort)(i << 8);
                for (var bit = 0; bit < 8; bit++)
                {
                    value = (value & 0x8000) != 0
                        ? (ushort)((value << 1) ^ Polynomial)
                        : (ushort)(value << 1);
                }

                this.table[i] = value;
            }
        }

        /// <summary>
        /// Computes the checksum of the bytes.
        /// </summary>
        public ushort ComputeChecksum(byte[] bytes)
        {
            var crc = this.initialValue;
            foreach (var b in bytes)
            {
                // The top byte of the running CRC, XORed with the input byte, picks the table
                // entry, and the low byte moves up.
                crc = (ushort)((crc << 8) ^ this.table[(crc >> 8) ^ b]);
            }

            // For empty input, the initial value comes back unchanged.
            return crc;
        }
    }
}
