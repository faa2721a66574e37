namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    /// <summary>
    /// Reason carried in the subcommand of a NACK (command 0xFE) reply.
    /// </summary>
    internal enum NackSubcommand : byte
    {
        UnknownCmd = 0xF0,
        UnknownSubCmd = 0xF1,
        IllegalParam = 0xF2,
        BadState = 0xF3,
        TransmitFailed = 0xF4,
        AccessDenied = 0xF6
    }
}
