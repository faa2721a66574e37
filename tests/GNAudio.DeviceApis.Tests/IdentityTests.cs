/*
 * Checks the parsing, equality and ordering rules of the identity value types, and what a
 * DeviceQuery's identifier keeps from the calls made on the query.
 */
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Matching;
using GNAudio.DeviceApis.UsbDeviceInformation;
using Xunit;

namespace GNAudio.DeviceApis.Tests;

public class IdentityTests
{
    [Fact]
    public void FirmwareVersionParsesAndCompares()
    {
        var version = FirmwareVersion.Parse("1.18.0");

        // A missing last part compares equal, so "1.18" and "1.18.0" are the same version.
        Assert.Equal(FirmwareVersion.Parse("1.18"), version);
        // Unparsable or empty text yields the shared Unknown instance instead of an exception.
        Assert.Same(FirmwareVersion.Unknown, FirmwareVersion.Parse("1.x"));
        Assert.True(FirmwareVersion.Parse("").IsUnknown);
        Assert.True(version.IsUpgradeFrom(FirmwareVersion.Parse("1.9.9")));
        Assert.True(version.IsDowngradeFrom(FirmwareVersion.Parse("2.0.0")));
        Assert.False(version.IsUpgradeFrom(version) || version.IsDowngradeFrom(version));
        // 1.18.0 counts as an upgrade from Unknown, yet Unknown is not a downgrade from it, so the
        // two checks are not mirror images.
        Assert.True(version.IsUpgradeFrom(FirmwareVersion.Unknown));
        Assert.False(FirmwareVersion.Unknown.IsDowngradeFrom(version));
    }

    [Fact]
    public void SerialNumberStartsWithAPrefixButNeverWithInvalid()
    {
        var serialNumber = SerialNumber.Parse("123456789ABC");

        Assert.True(serialNumber.StartsWith(SerialNumber.Parse("12345")));
        Assert.False(serialNumber.StartsWith(SerialNumber.Parse("2345")));
        // Invalid, which whitespace-only text also parses to, is not treated as a prefix.
        Assert.False(serialNumber.StartsWith(SerialNumber.Invalid));
        Assert.Same(SerialNumber.Invalid, SerialNumber.Parse(" "));
    }

    [Fact]
    public void DeviceQueryIdentifierHoldsWhatTheQueryWasGiven()
    {
        var query = new DeviceQuery();
        query.WithProductIds(new[] { new ProductId(0x245D) });
        query.WithDfuProductIds(new ProductId[0]);
        query.WithInstanceId(DeviceInstanceId.Parse(@"USB\VID_0B0E&PID_4001\1"));

        var identifier = query.GetIdentifier();

        var instanceIds = new List<DeviceInstanceId>();
        // WhenSome runs the action only when a value is present, so the serial-number callback
        // must not fire here.
        identifier.DeviceInstanceId.WhenSome(instanceIds.Add);
        identifier.SerialNumber.WhenSome(_ => Assert.Fail("no serial number was given"));
        // The expected id is in lower case, so instance ids compare equal across letter case.
        Assert.Equal(new[] { DeviceInstanceId.Parse(@"usb\vid_0b0e&pid_4001\1") }, instanceIds);
        Assert.Equal(new[] { new ProductId(0x245D) }, identifier.ProductIds);
        Assert.Empty(identifier.DfuProductIds);
    }
}
