/*
 * Wraps a USB vendor id in a class with value equality, so ids built from raw integers match the
 * predefined vendors with == and Contains.
 */
using System;

namespace GNAudio.DeviceApis.UsbDeviceInformation
{
    /// <summary>
    /// The USB vendor id (VID) of a device.
    /// </summary>
    public class VendorId : IEquatable<VendorId>
    {
        public static readonly VendorId Fenlario = new VendorId(0x0B0E);
        public static readonly VendorId AltiaSystems = new VendorId(0x2B93);

        public VendorId(int value)
        {
            this.Value = value;
        }

        public int Value { get; }

        public static bool operator ==(VendorId left, VendorId right) => Equals(left, right);
        public static bool operator !=(VendorId left, VendorId right) => !Equals(left, right);

        public bool Equals(VendorId other) => !(other is null) && this.Value == other.Value;
        public override bool Equals(object obj) => Equals(obj as VendorId);
        /// <summary>
        /// The integer itself is the hash code, so equal ids hash alike.
        /// </summary>
        public override int GetHashCode() => this.Value;
        /// <summary>
        /// Prints decimal: 0x0B0E prints as 2830.
        /// </summary>
        public override string ToString() => this.Value.ToString();
    }
}
