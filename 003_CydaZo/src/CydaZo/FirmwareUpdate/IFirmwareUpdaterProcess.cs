/*
 * Runs a firmware upgrade on one updateable device and reports the result as an ExitCode.
 */
using GNAudio.DeviceApis.FirmwareUpdate.Facade;

namespace CydaZo.FirmwareUpdate
{
    public interface IFirmwareUpdaterProcess
    {
        ExitCode PerformUpgrade(IUpdateableDevice device);
    }
}
