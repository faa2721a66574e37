/*
 * Identifies a HID usage page by numeric id and display name, and keeps nine known pages in a
 * private list. Get returns the known instance for an id, or a new one named by its hex id.
 * Equality and hashing use only Id, so such a new page still equals a known page with the same id.
 */
using System.Linq;

namespace Fenlario.NET.Sdk.Comm.Hid
{
    public class UsagePage : System.IEquatable<UsagePage>
    {
        /// <summary>
        /// An unnamed page shows its id in four-digit hex, for example 0x20 as "0x0020".
        /// </summary>
        public UsagePage(int id) : this(id, $"0x{id:X4}")
        {
        }

        public UsagePage(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public static readonly UsagePage Led = new(0x08, "LED");
        public static readonly UsagePage Button = new(0x09, "Button");
        public static readonly UsagePage Telephony = new(0x0b, "Telephony");
        public static readonly UsagePage Consumer = new(0x0c, "Consumer");
        public static readonly UsagePage GnProtocol = new(0xFF00, "GN Protocol");
        public static readonly UsagePage GnConsumer = new(0xFF20, "GN Consumer");
        public static readonly UsagePage GnTelephony = new(0xFF30, "GN Telephony");
        public static readonly UsagePage GnLed = new(0xFF40, "GN LED");
        public static readonly UsagePage GnExtButtons = new(0xFF50, "GN ext. buttons");

        private static readonly UsagePage[] All = new[] {Led, Button, Telephony, Consumer, GnProtocol, GnConsumer, GnTelephony, GnLed, GnExtButtons};
        /// <summary>
        /// Get(0x0b) returns Telephony, while Get(0x20) returns a fresh page named "0x0020" on
        /// every call.
        /// </summary>
        public static UsagePage Get(int usagePageId) => All.FirstOrDefault(p => p.Id == usagePageId) ?? new UsagePage(usagePageId);

        public int Id { get; }
        public string Name { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as UsagePage);
        }

        public bool Equals(UsagePage other)
        {
            return other != null && Id == other.Id;
        }

        public static bool operator ==(UsagePage a, UsagePage b)
        {
            return a?.Equals(b) ?? b is null;
        }

        public static bool operator !=(UsagePage a, UsagePage b) => !(a == b);

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
