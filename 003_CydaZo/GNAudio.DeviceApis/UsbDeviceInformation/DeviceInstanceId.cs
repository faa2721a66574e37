using System;

namespace GNAudio.DeviceApis.UsbDeviceInformation
{
    /// <summary>
    /// The device instance id of an attached USB device (compared ignoring case). <see cref="None"/> has no value.
    /// </summary>
    public class DeviceInstanceId : IEquatable<DeviceInstanceId>
    {
        public static readonly DeviceInstanceId None = new DeviceInstanceId(null);

        private DeviceInstanceId(string value)
        {
            this.Value = value;
        }

        public string Value { get; }

        /// <summary>
        /// Returns <see cref="None"/> for an empty <paramref name="deviceInstanceId"/>.
        /// </summary>
        public static DeviceInstanceId Parse(string deviceInstanceId)
        {
            return string.IsNullOrWhiteSpace(deviceInstanceId) ? None : new DeviceInstanceId(deviceInstanceId.Trim());
        }

        public static bool operator ==(DeviceInstanceId left, DeviceInstanceId right) => Equals(left, right);
        public static bool operator !=(DeviceInstanceId left, DeviceInstanceId right) => !Equals(left, right);

        public bool Equals(DeviceInstanceId other) =>
            !(other is null) && string.Equals(this.Value, other.Value, StringComparison.OrdinalIgnoreCase);
        public override bool Equals(object obj) => Equals(obj as DeviceInstanceId);
        public override int GetHashCode() => this.Value == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(this.Value);
        public override string ToString() => this.Value ?? string.Empty;
    }
}
