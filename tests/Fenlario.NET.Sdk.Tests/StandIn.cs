/*
 * Starts the SDK against a local connector executable. CopyHardware gives each run its own copy of
 * the sample hardware file. Create writes the connector and transport-log settings to a config
 * file in the base directory, then calls Init.InitManualSdk, so those settings must be written
 * before that call. Until polls a condition, and KillConnector ends one connector process.
 */
using System.Diagnostics;
using System.Text.Json;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Xunit;

namespace Fenlario.NET.Sdk.Tests;

/// <summary>
/// Points the SDK at the Device Connector stand-in, on a fresh copy of the sample simulated-hardware file.
/// </summary>
internal static class StandIn
{
    /// <summary>
    /// Shared by Until and by the tests' Rx timeouts, so changing it changes how long every failing
    /// wait takes.
    /// </summary>
    public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(15);

    public static string CopyHardware()
    {
        // A GUID in the name keeps copies apart, so a test can edit its copy without touching
        // others.
        var path = Path.Combine(Path.GetTempPath(), $"simulated-hardware-{Guid.NewGuid():N}.json");
        File.Copy(Path.Combine(AppContext.BaseDirectory, "simulated-hardware.json"), path);
        return path;
    }

    public static IManualApi Create(Config config = null, string hardware = null, string transportLog = null)
    {
        // The hardware path becomes the connector's arguments, and a fresh copy is made when none
        // is given. LogPath is empty when transport logging is off.
        var settings = new
        {
            DeviceConnector = new { Path = Path.Combine(AppContext.BaseDirectory, "fenlario-device-connector"), Arguments = hardware ?? CopyHardware() },
            TransportLogging = new { Enabled = transportLog != null, LogPath = transportLog ?? "" }
        };
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "fenlario.config.json"), JsonSerializer.Serialize(settings));
        return Init.InitManualSdk(config);
    }

    public static async Task Until(Func<bool> condition)
    {
        // The condition is checked before the deadline, so one already met returns at once.
        // Otherwise the loop polls every 50 ms and fails through Assert.True once the deadline has
        // passed.
        var deadline = DateTime.UtcNow + Timeout;
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < deadline, "Timed out waiting for the condition");
            await Task.Delay(50);
        }
    }

    /// <summary>
    /// Ends the stand-in that simulates the given hardware file, and no other test's.
    /// </summary>
    public static void KillConnector(string hardware)
    {
        // Processes are matched by name first. Then each one's command line is read from /proc,
        // and only those whose arguments contain the given hardware path are kept.
        foreach (var process in Process.GetProcessesByName("fenlario-device-connector")
                     .Where(p => File.ReadAllText($"/proc/{p.Id}/cmdline").Contains(hardware)))
        {
            process.Kill();
        }
    }
}
