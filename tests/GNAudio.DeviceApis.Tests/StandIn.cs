using System.Text.Json;
using Xunit;

namespace GNAudio.DeviceApis.Tests;

/// <summary>
/// Points the Fenlario SDK and the other stand-ins at a simulated-hardware file: fenlario.config.json beside
/// the SDK assembly. Tests that use it share that file, so they run one at a time.
/// </summary>
internal static class StandIn
{
    /// <summary>
    /// Overwrites the one config file shared by all tests. Callers belong to the StandIn collection
    /// so they never run at the same time.
    /// </summary>
    public static void Configure(string hardware)
    {
        var settings = new { DeviceConnector = new { Path = Path.Combine(AppContext.BaseDirectory, "fenlario-device-connector"), Arguments = hardware } };
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "fenlario.config.json"), JsonSerializer.Serialize(settings));
    }
}

/// <summary>
/// DisableParallelization keeps this collection from running alongside any other collection, not
/// just within itself.
/// </summary>
[CollectionDefinition(nameof(StandIn), DisableParallelization = true)]
public class StandInCollection
{
}
