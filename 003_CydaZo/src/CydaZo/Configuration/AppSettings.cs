/*
 * Supplies the per-user local application data folder and, inside it, the firmware update info
 * folder that the firmware update settings interface asks for.
 */
using System;
using System.Configuration;
using System.IO;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.FirmwareUpdateInfo;
using GNAudio.DeviceApis.GnProtocol;
using GNAudio.DeviceApis.UsbDeviceInformation;

namespace CydaZo.Configuration
{
	public class AppSettings : IFirmwareUpdateInfoSettings
	{
		public string FirmwareUpdateInfoPath { get; } = Path.Combine(UserDataPath, "FirmwareUpdateInfo");

		public static string UserDataPath =
		Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Fenlario", "CydaZo");
	}
}
