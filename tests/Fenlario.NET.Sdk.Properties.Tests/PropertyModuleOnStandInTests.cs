using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.Properties;
using Fenlario.NET.Sdk.Tests;
using Fenlario.NET.Sdk.ToolsAndHelpers;
using NuGet.Versioning;
using Xunit;

namespace Fenlario.NET.Sdk.Properties.Tests;

/// <summary>
/// The properties module's jobs, through <see cref="PropertyModule"/> on the Device Connector stand-in's devices
/// and the shipped property definitions.
/// </summary>
[Collection(nameof(StandIn))]
public class PropertyModuleOnStandInTests
{
    private static readonly JsonPropertyValue German = new(JsonValue.Create("german"));

    /// <summary>
    /// Waiting for a list of exactly four devices, limited by StandIn.Timeout, keeps property
    /// creation from starting before discovery is done. Single throws unless exactly one device has
    /// the serial number. The caller must dispose the returned API.
    /// </summary>
    private static async Task<(IManualApi Api, IPropertyModule Module, IPropertyMap Map)> Start(string hardware, string serialNumber = "HS65-000123")
    {
        var api = StandIn.Create(hardware: hardware);
        await api.Start();
        var devices = await api.DeviceList.FirstAsync(list => list.Count == 4).Timeout(StandIn.Timeout);
        var module = new PropertyModule(api);
        var factory = await module.CreatePropertyFactory();
        return (api, module, await factory.CreateProperties(devices.Single(d => d.SerialNumber == serialNumber)));
    }

    /// <summary>
    /// Reads the settings of the first node of the first device from the hardware file as currently
    /// saved.
    /// </summary>
    private static JsonNode Settings(string hardware) => JsonNode.Parse(File.ReadAllText(hardware))!["devices"]![0]!["nodes"]![0]!["settings"];

    /// <summary>
    /// ToTask subscribes at once, so a value pushed by an action that runs after this call but
    /// before the await is still caught.
    /// </summary>
    private static Task<T> First<T>(IObservable<T> source) => source.FirstAsync().Timeout(StandIn.Timeout).ToTask();

    [Fact]
    public async Task GetsTheSchemaVersionFromTheShippedSchemaFile()
    {
        using var api = StandIn.Create();

        Assert.Equal(new SemanticVersion(1, 0, 0), await new PropertyModule(api).GetPropertySchemaVersion());
    }

    [Fact]
    public async Task CreatesFactoriesFromShippedTextAndFileDefinitionsAndReloadsThem()
    {
        using var api = StandIn.Create();
        var module = new PropertyModule(api);
        var file = Path.GetTempFileName();
        // The file contains a comment and a trailing comma, which the file loader is expected to
        // accept.
        File.WriteAllText(file, "{ \"b\": {}, // comments and trailing commas are allowed in files\n }");

        var shipped = await module.CreatePropertyFactory();
        var fromText = await module.CreatePropertyFactoryFromText("{ \"a\": {} }");
        var fromFile = await module.CreatePropertyFactoryFromFile(file);
        // Reloading replaces the whole definition, so this factory ends up with only c.
        await fromText.ReloadDefinitionFromText("{ \"c\": {} }");

        Assert.Equal(["firmwareVersion", "sidetone", "language", "toggleMicMute", "micMute", "phoneMute"], shipped.PropertyNames);
        Assert.Equal(("c", "b"), (Assert.Single(fromText.PropertyNames), Assert.Single(fromFile.PropertyNames)));
        Assert.Equal(new SemanticVersion(1, 0, 0), fromFile.SchemaVersion);
        // The exception message names the unknown property.
        Assert.Contains("nope", (await Assert.ThrowsAsync<UnknownPropertiesException>(() => shipped.CreateProperties(null, ["sidetone", "nope"]))).Message);
        // A property declared with an event block is rejected when the definition is created.
        await Assert.ThrowsAsync<PropertyDeclarationException>(() => module.CreatePropertyFactoryFromText("{ \"x\": { \"event\": {} } }"));
    }

    [Fact]
    public async Task GetsSetsExecutesAndWatchesPropertiesOfASimulatedDevice()
    {
        var hardware = StandIn.CopyHardware();
        var (api, _, map) = await Start(hardware);
        using var _ = api;
        // Both watches are subscribed before toggleMicMute runs, so its changes are not missed.
        var micMute = First(map["micMute"].Watch);
        var phoneMute = First(map["phoneMute"].Watch);

        Assert.Equal("1.4.2", (await map["firmwareVersion"].Get()).ToString());
        await map["sidetone"].Set(new IntegerPropertyValue(3));
        await map["toggleMicMute"].Execute();

        Assert.Equal(new IntegerPropertyValue(3), await map["sidetone"].Get());
        // Executing toggleMicMute sets both micMute and phoneMute to true; the file then holds
        // MicMute 1.
        Assert.Equal((BooleanPropertyValue.True, BooleanPropertyValue.True), (await micMute, await phoneMute));
        Assert.Equal(BooleanPropertyValue.True, await map["micMute"].Get());
        // Sidetone 9 is refused with an "Invalid value" message, and the file keeps 3.
        var refused = await Assert.ThrowsAsync<SdkUsageException>(() => map["sidetone"].Set(new IntegerPropertyValue(9)));
        Assert.StartsWith("Invalid value", refused.Message);
        Assert.Equal((3, 1), ((int)Settings(hardware)!["Sidetone"]!, (int)Settings(hardware)!["MicMute"]!));
    }

    [Fact]
    public async Task CommitsATransactionWithConfigModeStepsBetweenEnterAndEndConfigMode()
    {
        var hardware = StandIn.CopyHardware();
        var (api, _, map) = await Start(hardware);
        using var _ = api;

        // Setting sidetone before language fails, and both are reported as uncommitted. The same
        // two sets with language first, followed by the execute, do commit.
        var failed = await Assert.ThrowsAsync<PropertyTransactionException>(() =>
            map.StartTransaction().Set("sidetone", new IntegerPropertyValue(7)).Set("language", German).Commit());
        var transaction = map.StartTransaction().Set("language", German).Set("sidetone", new IntegerPropertyValue(2)).Execute("toggleMicMute");
        Assert.True(transaction.MayResetDevice());
        await transaction.Commit();

        Assert.Equal(["sidetone", "language"], failed.UncommittedProperties.Select(p => p.Property.Name));
        Assert.Contains("Not committed: sidetone, language", failed.Message);
        // Only the second transaction's values reach the file: language 2, sidetone 2 and mic mute
        // 1; the sidetone 7 from the failed transaction does not.
        Assert.Equal((2, 2, 1), ((int)Settings(hardware)!["Language"]!, (int)Settings(hardware)!["Sidetone"]!, (int)Settings(hardware)!["MicMute"]!));
    }

    [Fact]
    public async Task AChangeOnTheDeviceReachesTheWatchersCaller()
    {
        var (api, module, map) = await Start(StandIn.CopyHardware());
        using var _ = api;
        var watcher = await module.CreatePropertyMapWatcher(map);
        // The filter and subscription are set up before the set, so the watcher's change is
        // caught.
        var change = First(watcher.Changes.Where(c => c.Property.Name == "sidetone"));

        await map["sidetone"].Set(new IntegerPropertyValue(0));

        Assert.Equal(new IntegerPropertyValue(0), (await change).Value);
    }

    [Fact]
    public async Task RefusesWhatTheDefinitionOrTheDeviceDoesNotAllow()
    {
        var (api, module, map) = await Start(StandIn.CopyHardware());
        using var _ = api;
        // A transaction on device HS85-000789 fails while entering config mode.
        var busy = await (await module.CreatePropertyFactory()).CreateProperties(api.CurrentDevices.Single(d => d.SerialNumber == "HS85-000789"));
        // x's skip converter has a byte count that is not a number, so Get fails validation. y's
        // match converter expects a value the device does not report, so Get returns null.
        var broken = await (await module.CreatePropertyFactoryFromText(
            "{ \"x\": { \"read\": [ { \"typeName\": \"gnpRead\", \"command\": 3, \"subcommand\": 4, \"convert\": { \"typeName\": \"skip\", \"byteCount\": \"two\" } } ] }, "
            + "\"y\": { \"read\": [ { \"typeName\": \"gnpRead\", \"command\": 9, \"subcommand\": 13, \"convert\": { \"typeName\": \"list\", \"fixedLength\": 1, \"convert\": { \"typeName\": \"match\", \"value\": 9 } } } ] } }"))
            .CreateProperties(map.Device);

        await Assert.ThrowsAnyAsync<FenlarioException>(() => map["language"].Set(German)); // outside config mode
        var notEntered = await Assert.ThrowsAsync<PropertyTransactionException>(() => busy.StartTransaction().Set("language", German).Commit());
        Assert.StartsWith("Failed to enter config mode.", notEntered.Message);
        Assert.NotNull(notEntered.InnerException);
        Assert.Equal("language", Assert.Single(notEntered.UncommittedProperties).Property.Name);
        await Assert.ThrowsAsync<SdkUsageException>(() => map["firmwareVersion"].Set(German));
        await Assert.ThrowsAsync<SdkUsageException>(() => map["sidetone"].Execute());
        await Assert.ThrowsAsync<PropertyValidationException>(() => broken["x"].Get());
        Assert.Null(await broken["y"].Get()); // the device's value does not match
    }

    [Fact]
    public async Task ReadsTheSchemaFileTheEnvironmentNames()
    {
        using var api = StandIn.Create();
        var schema = Path.GetTempFileName();
        // The version is taken from the path segment of $id, so a prerelease tag comes through.
        File.WriteAllText(schema, "{ \"$id\": \"https://fenlario.example/properties/2.3.4-beta.1/properties-schema.json\" }");
        Environment.SetEnvironmentVariable("FENLARIO_PROPERTY_SCHEMA_FILE", schema);
        try
        {
            Assert.Equal(SemanticVersion.Parse("2.3.4-beta.1"), await new PropertyModule(api).GetPropertySchemaVersion());
        }
        finally
        {
            // Clearing the variable in finally lets later tests read the shipped schema file
            // again.
            Environment.SetEnvironmentVariable("FENLARIO_PROPERTY_SCHEMA_FILE", null);
        }
    }

    [Fact]
    public void ValuesAreEqualByContentWithEqualHashCodes()
    {
        // Each call builds new instances, so the assertions test equality by content rather than
        // by reference.
        PropertyValue Make() => new ArrayPropertyValue(
            new JsonPropertyValue(JsonValue.Create("a")),
            new ObjectPropertyValue(new Dictionary<string, PropertyValue> { ["n"] = new NumberPropertyValue(0.5) }));

        Assert.Equal(Make(), Make());
        Assert.Equal(Make().GetHashCode(), Make().GetHashCode());
        Assert.NotEqual(Make(), new ArrayPropertyValue(new JsonPropertyValue(JsonValue.Create("a"))));
        Assert.Equal("null", new JsonPropertyValue(null).ToString());
    }
}

/// <summary>
/// Test classes marked with Collection(nameof(StandIn)) join this collection and run one at a time.
/// </summary>
[CollectionDefinition(nameof(StandIn), DisableParallelization = true)]
public class StandInCollection
{
}
