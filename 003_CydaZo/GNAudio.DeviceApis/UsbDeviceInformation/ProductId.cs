/*
 * Wraps a USB product id in a class that compares, hashes and prints by its integer value, with
 * two predefined ids.
 */
using System;

namespace GNAudio.DeviceApis.UsbDeviceInformation
{
    /// <summary>
    /// The USB product id (PID) of a device; <see cref="ToString"/> gives the decimal value.
    /// </summary>
    public class ProductId : IEquatable<ProductId>
    {
        public static readonly ProductId MotionOffice = new ProductId(0x0431);
        public static readonly ProductId MotionOfficeMs = new ProductId(0x0432);

        public ProductId(int value)
        {
            this.Value = value;
        }

        public int Value { get; }

        public static bool operator ==(ProductId left, ProductId right) => Equals(left, right);
        public static bool operator !=(ProductId left, ProductId right) => !Equals(left, right);

        /// <summary>
        /// Instances with the same value are equal, so an id built from a raw integer matches a
        /// predefined one with ==.
        /// </summary>
        public bool Equals(ProductId other) => !(other is null) && this.Value == other.Value;
        public override bool Equals(object obj) => Equals(obj as ProductId);
        public override int GetHashCode() => this.Value;
        /// <summary>
        /// Prints decimal, not hex: 0x0431 prints as 1073.
        /// </summary>
        public override string ToString() => this.Value.ToString();
    }
}
