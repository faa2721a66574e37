/*
 * Checks core SDK rules by building each object directly. ConfigValidator logs warnings for absent
 * or malformed configuration and throws InitException for app ids and names it rejects. A
 * DeviceCallLock refuses a device that never gains a connection. ObservableCollection removes an
 * item as soon as that item signals a disconnect.
 */
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.Modules.CallControl.CallLock;
using Fenlario.NET.Sdk.ToolsAndHelpers;
using Xunit;

namespace Fenlario.NET.Sdk.Tests;

public class CoreRulesTests
{
    [Fact]
    public void ConfigValidatorWarnsAboutMissingOrInvalidPartnerKey()
    {
        var logger = new SubjectLogger(LogLevel.Debug);
        var validator = new ConfigValidator(logger);

        // The two Validate calls run in this order, so the first warning belongs to the null
        // config and the second to the bad partner key.
        validator.Validate(null);
        validator.Validate(new Config("0000-not-a-key", "my-app", "My App"));

        // Take(2) with Wait blocks until two entries have been logged, and only those two are
        // checked.
        var warnings = logger.Events.Take(2).ToList().Wait();
        Assert.All(warnings, w => Assert.Equal(LogLevel.Warning, w.Level));
        Assert.StartsWith("No SDK configuration provided.", warnings[0].Message);
        Assert.StartsWith("Invalid PartnerKey.", warnings[1].Message);
    }

    [Fact]
    public void ConfigValidatorAppIdAndAppNameRules()
    {
        var validator = new ConfigValidator(NullLogger.Instance);

        // These two values pass. The throws below mark what fails: a two-character id, a
        // 101-character id, an id with a space, a name with a non-ASCII letter, and a name
        // starting with a hyphen.
        validator.ValidateAppId("my-app_1");
        validator.ValidateAppName("My App & Co");
        Assert.Throws<NullReferenceException>(() => validator.ValidateAppId(""));
        Assert.Throws<InitException>(() => validator.ValidateAppId("ab"));
        Assert.Throws<InitException>(() => validator.ValidateAppId(new string('a', 101)));
        Assert.Throws<InitException>(() => validator.ValidateAppId("my app"));
        Assert.Throws<InitException>(() => validator.ValidateAppName("Café"));
        Assert.Throws<InitException>(() => validator.ValidateAppName("-My App"));
    }

    [Fact]
    public async Task CallLockOnADeviceWithoutConnectionsIsRefused()
    {
        // Observable.Never gives the device no connection at any time, which is the case the lock
        // must refuse.
        var device = new Device(null, 0x0B0E, 9201, "HS65-000123", "Evolve 65", DeviceType.Headset, null, Observable.Never<IConnectionInternal>(), NullLogger.Instance);

        // StandIn.Timeout makes a lock attempt that never answers fail the test instead of hanging
        // it.
        Assert.False(await new DeviceCallLock(null, device, NullLogger.Instance).TryTakeCallLock().Timeout(StandIn.Timeout));
    }

    [Fact]
    public void ObservableCollectionDropsAnItemWhenItDisconnects()
    {
        var source = new Subject<Item>();
        // Items join the collection as the subject emits them. The test then expects
        // first.Disconnect() alone to remove first, report it through ItemRemoved, and leave
        // second in place.
        var collection = new ObservableCollection<Item>(source, null);
        var removed = new List<Item>();
        collection.ItemRemoved.Subscribe(removed.Add);
        var first = new Item();
        var second = new Item();

        source.OnNext(first);
        source.OnNext(second);
        first.Disconnect();

        Assert.Equal(new[] { second }, collection.GetValue());
        Assert.Equal(new[] { first }, removed);
    }

    /// <summary>
    /// Disconnect sets IsConnected to false before emitting on OnDisconnect, so a listener that
    /// checks IsConnected on that signal sees false. Equality is by reference, so two new Items
    /// never count as equal.
    /// </summary>
    public sealed class Item : IDisconnectable
    {
        private readonly Subject<Unit> disconnect = new();
        public bool IsConnected { get; private set; } = true;
        public IObservable<Unit> OnDisconnect => this.disconnect;
        public void Disconnect() { this.IsConnected = false; this.disconnect.OnNext(Unit.Default); }
        public bool IsEqual(IDisconnectable other) => ReferenceEquals(this, other);
        public bool Equals(IDisconnectable other) => this.IsEqual(other);
    }
}
