/*
 * Byte-backed subcommand numbers. Values run without gaps from FactoryDefault at 0x01 to MicMute
 * at 0x0F, then from Busy at 0x20 to ImageEnd at 0x2A; no member takes 0x10 to 0x1F.
 */
namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    /// <summary>
    /// GNP subcommand numbers; a subcommand is read together with its command.
    /// </summary>
    internal enum GnpSubCommand : byte
    {
        FactoryDefault = 0x01,
        Id = 0x02,
        Type = 0x03,
        Version = 0x04,
        Name = 0x05,
        ExternalSerialNum = 0x06,
        PrimaryHeadsetType = 0x07,
        EndConfigMode = 0x08,
        IdentGetAvailableSoftphones = 0x09,
        ConfigPreferredSoftphone = 0x0A,
        EventAttach = 0x0B,
        EventDetach = 0x0C,
        Sidetone = 0x0D,
        Language = 0x0E,
        MicMute = 0x0F,
        Busy = 0x20,
        CameraBusy = 0x21,
        Battery = 0x22,
        ChargingCaseBattery = 0x23,
        Docked = 0x24,
        DfuPid = 0x25,
        Protocols = 0x26,
        EnterUpdateMode = 0x27,
        ImageStart = 0x28,
        ImageData = 0x29,
        ImageEnd = 0x2A
    }
}
