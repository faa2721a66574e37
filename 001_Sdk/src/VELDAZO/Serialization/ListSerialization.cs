/*
 * Turns a payload whose first byte counts the items after it into a list, converting each byte
 * separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenlario.NET.Sdk.VELDAZO.Serialization
{
    /// <summary>
    ///     The following deserializers decode a length prefixed list. This is a common pattern in VELDAZO
    /// </summary>
    internal static class ListSerialization
    {
        /// <summary>
        /// Example: payload [2, a, b, c] gives [convert(a), convert(b)], and the trailing c is
        /// ignored.
        /// </summary>
        public static Func<GnpPacket, List<T>> ParseList<T>(Func<byte, T> convert)
            => packet =>
            {
                CheckLength(packet);
                return packet.Payload.Skip(1).Take(packet.Payload[0]).Select(convert).ToList();
            };

        public static void CheckLength(byte[] bytes, byte? minimumLength = null)
        {
            var expectedLength = bytes[0];
            var actualLength = bytes.Length - 1;

            // A count of zero is rejected, so an empty list is never accepted. A payload with
            // fewer bytes than its count is also rejected.
            if (expectedLength < 1 || actualLength < expectedLength)
            {
                throw new InvalidPayloadException(
                    $"Length in VELDAZO payload prefix: {expectedLength}, actual: {actualLength}");
            }

            // minimumLength is checked against the prefix count, not the number of bytes actually
            // present.
            if (minimumLength.HasValue && expectedLength < minimumLength)
            {
                throw new InvalidPayloadException(
                    $"Expected length: {minimumLength}, actual: {actualLength}");
            }
        }

        public static void CheckLength(GnpPacket packet, byte? minimumLength = null) =>
            CheckLength(packet.Payload, minimumLength);
    }
}
