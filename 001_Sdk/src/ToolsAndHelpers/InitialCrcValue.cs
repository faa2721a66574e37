namespace Fenlario.NET.Sdk.ToolsAndHelpers
{
    /// <summary>
    /// Start value of a <see cref="Crc16Ccitt"/> computation.
    /// </summary>
    internal enum InitialCrcValue : ushort
    {
        /// <summary>
        /// 0xFFFF, as in CRC-16/CCITT-FALSE.
        /// </summary>
        NonZero1 = 0xFFFF
    }
}
