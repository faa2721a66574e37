using System;

namespace GNAudio.DeviceApis.UsbDeviceInformation
{
    /// <summary>
    /// The electronic serial number (ESN) of a device. <see cref="Invalid"/> stands for a device that reports none.
    /// </summary>
    public class SerialNumber : IEquatable<SerialNumber>
    {
        public static readonly SerialNumber Invalid = new SerialNumber(string.Empty);

        private SerialNumber(string value)
        {
            this.Value = value;
        }

        public string Value { get; }

        /// <summary>
        /// Returns <see cref="Invalid"/> for an empty <paramref name="serialNumber"/>.
        /// </summary>
        public static SerialNumber Parse(string serialNumber)
        {
            return string.IsNullOrWhiteSpace(serialNumber) ? Invalid : new SerialNumber(serialNumber.Trim());
        }

        /// <summary>
        /// Whether this serial number starts with <paramref name="other"/>; never for <see cref="Invalid"/>.
        /// </summary>
        public bool StartsWith(SerialNumber other)
        {
            return !(other is null) && other != Invalid && this.Value.StartsWith(other.Value, StringComparison.Ordinal);
        }

        public static bool operator ==(SerialNumber left, SerialNumber right) => Equals(left, right);
        public static bool operator !=(SerialNumber left, SerialNumber right) => !Equals(left, right);

        public bool Equals(SerialNumber other) => !(other is null) && this.Value == other.Value;
        public override bool Equals(object obj) => Equals(obj as SerialNumber);
        public override int GetHashCode() => this.Value.GetHashCode();
        public override string ToString() => this.Value;
    }
}
