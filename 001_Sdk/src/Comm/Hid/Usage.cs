/*
 * Models a HID usage as a usage page plus a numeric id, with a display name, and keeps a catalog
 * of named usages grouped by page in the nested static classes. Their All arrays are joined into
 * one private lookup list. Get scans that list to map raw page and usage ids back to a catalog
 * instance, and falls back to a new instance named by its hex id. Equality and the == operator
 * compare page and id only, so catalog and fallback instances with the same numbers match. Each
 * page and id pair appears once in the catalog, because every nested class uses a different page
 * and no page repeats an id.
 */
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace Fenlario.NET.Sdk.Comm.Hid
{
    public class Usage
    {
        /// <summary>
        /// Without a name, the id is shown in hex padded to at least four digits, so id 0xe2 is
        /// named "0x00E2" and 0x1ffff becomes "0x1FFFF".
        /// </summary>
        public Usage(UsagePage usagePage, int id) : this(usagePage, id, $"0x{id:X4}")
        {
        }

        /// <summary>
        /// Name is read only by ToString and plays no part in equality or hashing.
        /// </summary>
        public Usage(UsagePage usagePage, int id, string name)
        {
            UsagePage = usagePage;
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Catalog searched by Get. It is built once, when the Usage type is first initialized, by
        /// concatenating each nested class's All array. A usage added to a nested class but not to
        /// that class's All array is never returned by Get. No nested class here uses the
        /// GnExtButtons page, so lookups on that page always fall back to a new instance.
        /// </summary>
        private static readonly Usage[] All =
            Button.All.Concat(Consumer.All)
                .Concat(GnConsumer.All)
                .Concat(GnProtocol.All)
                .Concat(Led.All)
                .Concat(GnLed.All)
                .Concat(Telephony.All)
                .Concat(GnTelephony.All)
                .ToArray();

        /// <summary>
        /// Does a linear search on the raw page id and usage id, and on a miss builds an uncached
        /// Usage whose page comes from UsagePage.Get. For example, Get(0x0b, 0x20) returns
        /// Telephony.HookSwitch. Get(0x0b, 0x99) returns a new Usage whose ToString is
        /// "Telephony.0x0099", and Get(0x1234, 5) gives "0x1234.0x0005". Each miss allocates a
        /// separate object, so compare results with == or Equals, not by reference.
        /// </summary>
        public static Usage Get(int usagePageId, int usageId) => All.FirstOrDefault(usage => usage.UsagePage.Id==usagePageId && usage.Id==usageId) ?? new Usage(UsagePage.Get(usagePageId), usageId);
        public UsagePage UsagePage { get; }

        public int Id { get; }
        public string Name { get; }

        /// <summary>
        /// Any object that is not a Usage, including null, becomes null through the as cast and so
        /// compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as Usage);
        }

        /// <summary>
        /// Two usages are equal when their page ids and usage ids match; names are ignored, so new
        /// Usage(UsagePage.Telephony, 0x20, "x") equals Telephony.HookSwitch. The other != null
        /// check runs through the overloaded operators, which call other.Equals(null). In that
        /// nested call the operator's null-conditional short-circuits on the null argument and it
        /// returns false, so the recursion ends after one level.
        /// </summary>
        public bool Equals(Usage other)
        {
            return other != null && UsagePage==other.UsagePage && Id==other.Id;
        }

        /// <summary>
        /// Null-aware comparison: two nulls are equal, a null and a non-null are not, and otherwise
        /// it defers to Equals(Usage).
        /// </summary>
        public static bool operator ==(Usage a, Usage b)
        {
            return a?.Equals(b) ?? b is null;
        }

        public static bool operator !=(Usage a, Usage b) => !(a==b);

        /// <summary>
        /// Hashes only the usage id, so usages with the same id on different pages, such as
        /// Consumer.Mute and GnConsumer.Mute at 0xe2, share a hash. This stays consistent with
        /// Equals because equal usages always share an id.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// Joins the page name and the usage name, for example "Consumer.Volume up", or
        /// "LED.0x0040" for an uncataloged LED usage 0x40 returned by Get.
        /// </summary>
        public override string ToString()
        {
            return UsagePage.Name + "." + Name;
        }

        /// <summary>
        /// Named usages on the Button page. Each nested class pairs its fields with an internal All
        /// array that feeds the catalog, and a field left out of All cannot be found by Get.
        /// </summary>
        public static class Button
        {
            public static readonly Usage PhoneKeyClear = new(UsagePage.Button, 7, "Phone key clear");
            internal static readonly Usage[] All = [PhoneKeyClear];
        }

        /// <summary>
        /// Consumer-page controls. GnConsumer repeats the same ids and names on its own page, and
        /// because the pages differ the two sets never compare equal.
        /// </summary>
        public static class Consumer
        {
            public static readonly Usage Mute = new(UsagePage.Consumer, 0xe2, "Mute");
            public static readonly Usage VolumeUp = new(UsagePage.Consumer, 0xe9, "Volume up");
            public static readonly Usage VolumeDown = new(UsagePage.Consumer, 0xea, "Volume down");
            public static readonly Usage FireAlarm = new(UsagePage.Consumer, 0x107, "Fire alarm");
            internal static readonly Usage[] All = [Mute, VolumeUp, VolumeDown, FireAlarm];
        }

        public static class GnConsumer
        {
            public static readonly Usage Mute = new(UsagePage.GnConsumer, 0xe2, "Mute");
            public static readonly Usage VolumeUp = new(UsagePage.GnConsumer, 0xe9, "Volume up");
            public static readonly Usage VolumeDown = new(UsagePage.GnConsumer, 0xea, "Volume down");
            public static readonly Usage FireAlarm = new(UsagePage.GnConsumer, 0x107, "Fire alarm");
            internal static readonly Usage[] All = [Mute, VolumeUp, VolumeDown, FireAlarm];
        }

        /// <summary>
        /// The 0xffff id here also appears on Telephony and GnTelephony; the different page ids
        /// keep the three distinct.
        /// </summary>
        public static class GnProtocol
        {
            public static readonly Usage GnData = new(UsagePage.GnProtocol, 1, "GN Data");
            public static readonly Usage ProprietaryTelephonyControl = new(UsagePage.GnProtocol, 0xffff, "Proprietary telephony control");

            internal static readonly Usage[] All = [GnData, ProprietaryTelephonyControl];
        }

        /// <summary>
        /// LED-page usages; the ids are not contiguous, so each one must be matched exactly.
        /// </summary>
        public static class Led
        {
            public static readonly Usage Mute = new (UsagePage.Led, 0x09, "Mute");
            public static readonly Usage OffHook = new(UsagePage.Led, 0x17, "Off hook");
            public static readonly Usage Ring = new(UsagePage.Led, 0x18, "Ring");
            public static readonly Usage Speaker = new(UsagePage.Led, 0x1e, "Speaker");
            public static readonly Usage Hold = new(UsagePage.Led, 0x20, "Hold");
            public static readonly Usage MicMute = new(UsagePage.Led, 0x21, "Mic mute");
            public static readonly Usage Online = new(UsagePage.Led, 0x2a, "Online");
            public static readonly Usage PseudoHookSwitch = new(UsagePage.Led, 0xfffb, "Pseudo hook switch");

             internal static readonly Usage[] All =
                 [Mute, OffHook, Ring, Speaker, Hold, MicMute, Online, PseudoHookSwitch];
        }

        /// <summary>
        /// Same ids and names as Led, but on the GnLed page.
        /// </summary>
        public static class GnLed
        {
            public static readonly Usage Mute = new Usage(UsagePage.GnLed, 9, "Mute");
            public static readonly Usage OffHook = new Usage(UsagePage.GnLed, 0x17, "Off hook");
            public static readonly Usage Ring = new Usage(UsagePage.GnLed, 0x18, "Ring");
            public static readonly Usage Speaker = new Usage(UsagePage.GnLed, 0x1e, "Speaker");
            public static readonly Usage Hold = new Usage(UsagePage.GnLed, 0x20, "Hold");
            public static readonly Usage MicMute = new Usage(UsagePage.GnLed, 0x21, "Mic mute");
            public static readonly Usage Online = new Usage(UsagePage.GnLed, 0x2a, "Online");
            public static readonly Usage PseudoHookSwitch = new Usage(UsagePage.GnLed, 0xfffb, "Pseudo hook switch");

            internal static readonly Usage[] All =
                [Mute, OffHook, Ring, Speaker, Hold, MicMute, Online, PseudoHookSwitch];
        }

        /// <summary>
        /// Telephony usages, including phone keys: digits 0 to 9 occupy 0xb0 through 0xb9, then
        /// star is at 0xba and pound at 0xbb. The ids in All are not in numeric order, which does
        /// not matter because Get matches exact values.
        /// </summary>
        public static class Telephony
        {
            public static readonly Usage HookSwitch = new(UsagePage.Telephony, 0x20, "Hook switch");
            public static readonly Usage Flash = new(UsagePage.Telephony, 0x21, "Flash");
            public static readonly Usage Redial = new(UsagePage.Telephony, 0x24, "Redial");
            public static readonly Usage SpeedDial = new(UsagePage.Telephony, 0x50, "Speed dial");
            public static readonly Usage Online = new(UsagePage.Telephony, 0x2a, "Online");
            public static readonly Usage SpeakerPhone = new(UsagePage.Telephony, 0x2b, "Speaker phone");
            public static readonly Usage PhoneMute = new(UsagePage.Telephony, 0x2f, "Phone mute");
            public static readonly Usage VoiceMail = new(UsagePage.Telephony, 0x70, "Voice mail");
            public static readonly Usage LineBusy = new(UsagePage.Telephony, 0x97, "Line busy");
            public static readonly Usage Ringer = new(UsagePage.Telephony, 0x9e, "Ringer");
            public static readonly Usage PseudoHookSwitch = new(UsagePage.Telephony, 0xfffb, "Pseudo hook switch");
            public static readonly Usage OutOfRange = new(UsagePage.Telephony, 0xfffc, "Out of range");
            public static readonly Usage RejectCall = new(UsagePage.Telephony, 0xfffd, "Reject call");
            public static readonly Usage ProprietaryTelephonyControl = new(UsagePage.Telephony, 0xffff, "Proprietary telephony control");

            public static readonly Usage PhoneKey0 = new(UsagePage.Telephony, 0xb0, "Phone key 0");
            public static readonly Usage PhoneKey1 = new(UsagePage.Telephony, 0xb1, "Phone key 1");
            public static readonly Usage PhoneKey2 = new(UsagePage.Telephony, 0xb2, "Phone key 2");
            public static readonly Usage PhoneKey3 = new(UsagePage.Telephony, 0xb3, "Phone key 3");
            public static readonly Usage PhoneKey4 = new(UsagePage.Telephony, 0xb4, "Phone key 4");
            public static readonly Usage PhoneKey5 = new(UsagePage.Telephony, 0xb5, "Phone key 5");
            public static readonly Usage PhoneKey6 = new(UsagePage.Telephony, 0xb6, "Phone key 6");
            public static readonly Usage PhoneKey7 = new(UsagePage.Telephony, 0xb7, "Phone key 7");
            public static readonly Usage PhoneKey8 = new(UsagePage.Telephony, 0xb8, "Phone key 8");
            public static readonly Usage PhoneKey9 = new(UsagePage.Telephony, 0xb9, "Phone key 9");
            public static readonly Usage PhoneKeyStar = new(UsagePage.Telephony, 0xba, "Phone key *");
            public static readonly Usage PhoneKeyPound = new(UsagePage.Telephony, 0xbb, "Phone key #");

             /// <summary>
             /// Lists all 26 fields of this class, 14 controls followed by 12 phone keys.
             /// </summary>
             internal static readonly Usage[] All =
                 [
                     HookSwitch, Flash, Redial, SpeedDial, Online, SpeakerPhone, PhoneMute, VoiceMail, LineBusy,
                     Ringer, PseudoHookSwitch, OutOfRange, RejectCall, ProprietaryTelephonyControl, PhoneKey0,
                     PhoneKey1, PhoneKey2, PhoneKey3, PhoneKey4, PhoneKey5, PhoneKey6, PhoneKey7, PhoneKey8,
                     PhoneKey9, PhoneKeyStar, PhoneKeyPound
                 ];
        }

        /// <summary>
        /// Same ids and names as Telephony, but on the GnTelephony page.
        /// </summary>
        public static class GnTelephony
        {
            public static readonly Usage HookSwitch = new(UsagePage.GnTelephony, 0x20, "Hook switch");
            public static readonly Usage Flash = new(UsagePage.GnTelephony, 0x21, "Flash");
            public static readonly Usage Redial = new(UsagePage.GnTelephony, 0x24, "Redial");
            public static readonly Usage SpeedDial = new(UsagePage.GnTelephony, 0x50, "Speed dial");
            public static readonly Usage Online = new(UsagePage.GnTelephony, 0x2a, "Online");
            public static readonly Usage SpeakerPhone = new(UsagePage.GnTelephony, 0x2b, "Speaker phone");
            public static readonly Usage PhoneMute = new(UsagePage.GnTelephony, 0x2f, "Phone mute");
            public static readonly Usage VoiceMail = new(UsagePage.GnTelephony, 0x70, "Voice mail");
            public static readonly Usage LineBusy = new(UsagePage.GnTelephony, 0x97, "Line busy");
            public static readonly Usage Ringer = new(UsagePage.GnTelephony, 0x9e, "Ringer");
            public static readonly Usage PseudoHookSwitch = new(UsagePage.GnTelephony, 0xfffb, "Pseudo hook switch");
            public static readonly Usage OutOfRange = new(UsagePage.GnTelephony, 0xfffc, "Out of range");
            public static readonly Usage RejectCall = new(UsagePage.GnTelephony, 0xfffd, "Reject call");
            public static readonly Usage ProprietaryTelephonyControl = new(UsagePage.GnTelephony, 0xffff, "Proprietary telephony control");

            public static readonly Usage PhoneKey0 = new(UsagePage.GnTelephony, 0xb0, "Phone key 0");
            public static readonly Usage PhoneKey1 = new(UsagePage.GnTelephony, 0xb1, "Phone key 1");
            public static readonly Usage PhoneKey2 = new(UsagePage.GnTelephony, 0xb2, "Phone key 2");
            public static readonly Usage PhoneKey3 = new(UsagePage.GnTelephony, 0xb3, "Phone key 3");
            public static readonly Usage PhoneKey4 = new(UsagePage.GnTelephony, 0xb4, "Phone key 4");
            public static readonly Usage PhoneKey5 = new(UsagePage.GnTelephony, 0xb5, "Phone key 5");
            public static readonly Usage PhoneKey6 = new(UsagePage.GnTelephony, 0xb6, "Phone key 6");
            public static readonly Usage PhoneKey7 = new(UsagePage.GnTelephony, 0xb7, "Phone key 7");
            public static readonly Usage PhoneKey8 = new(UsagePage.GnTelephony, 0xb8, "Phone key 8");
            public static readonly Usage PhoneKey9 = new(UsagePage.GnTelephony, 0xb9, "Phone key 9");
            public static readonly Usage PhoneKeyStar = new(UsagePage.GnTelephony, 0xba, "Phone key *");
            public static readonly Usage PhoneKeyPound = new(UsagePage.GnTelephony, 0xbb, "Phone key #");

            internal static readonly Usage[] All =
                [
                    HookSwitch, Flash, Redial, SpeedDial, Online, SpeakerPhone, PhoneMute, VoiceMail, LineBusy,
                    Ringer, PseudoHookSwitch, OutOfRange, RejectCall, ProprietaryTelephonyControl, PhoneKey0,
                    PhoneKey1, PhoneKey2, PhoneKey3, PhoneKey4, PhoneKey5, PhoneKey6, PhoneKey7, PhoneKey8,
                    PhoneKey9, PhoneKeyStar, PhoneKeyPound
                ];
        }
    }
}
