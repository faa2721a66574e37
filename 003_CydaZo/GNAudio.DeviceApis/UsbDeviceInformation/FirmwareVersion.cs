using System;

namespace GNAudio.DeviceApis.UsbDeviceInformation
{
    /// <summary>
    /// The firmware version of a device, 'major.minor.build'. <see cref="Unknown"/> is below every known version.
    /// </summary>
    public class FirmwareVersion : IEquatable<FirmwareVersion>
    {
        public static readonly FirmwareVersion Unknown = new FirmwareVersion(null);

        private FirmwareVersion(Version version)
        {
            this.Version = version;
        }

        /// <summary>
        /// The version; <c>null</c> when <see cref="IsUnknown"/>.
        /// </summary>
        public Version Version { get; }

        public bool IsUnknown => this.Version == null;

        /// <summary>
        /// Parses 'major.minor[.build[.revision]]'; returns <see cref="Unknown"/> on any other input.
        /// </summary>
        public static FirmwareVersion Parse(string version)
        {
            return System.Version.TryParse(version, out var parsed) ? From(parsed) : Unknown;
        }

        public static FirmwareVersion From(Version version)
        {
            if (version == null)
            {
                return Unknown;
            }

            return new FirmwareVersion(version.Revision > 0
                ? version
                : new Version(version.Major, version.Minor, Math.Max(version.Build, 0)));
        }

        /// <summary>
        /// Unknown is never an upgrade, while any known version is an upgrade from Unknown or from
        /// null.
        /// </summary>
        public bool IsUpgradeFrom(FirmwareVersion other) => !this.IsUnknown && this.Version.CompareTo(other?.Version) > 0;

        public bool IsDowngradeFrom(FirmwareVersion other) => !this.IsUnknown && this.Version.CompareTo(other?.Version) < 0;

        public static bool operator ==(FirmwareVersion left, FirmwareVersion right) => Equals(left, right);
        public static bool operator !=(FirmwareVersion left, FirmwareVersion right) => !Equals(left, right);

        public bool Equals(FirmwareVersion other) => !(other is null) && Equals(this.Version, other.Version);
        public override bool Equals(object obj) => Equals(obj as FirmwareVersion);
        public override int GetHashCode() => this.Version?.GetHashCode() ?? 0;
        public override string ToString() => this.IsUnknown ? "Unknown" : this.Version.ToString();
    }
}
