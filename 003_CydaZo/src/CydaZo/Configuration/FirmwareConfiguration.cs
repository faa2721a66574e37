/*
 * Command-line options for firmware configuration: display and tune region codes are plain
 * integers, while display and tune language codes are parsed as hex, so 0409 gives 1033.
 */
using System.Globalization;
using GNAudio.CommandLineParser.ParameterAttributes;

namespace CydaZo.Configuration
{
    public class FirmwareConfiguration
    {
        [Parameter(new[] { "region" }, Description = "Region code for display (1=EMEA/AU/NZ, 2=NA, 3=NA/Japan, 4=UK/APAC, 5=Korean, 6=EA/Oceania, 7=Global)")]
        public int Region { get; set; }

        [Parameter(new[] { "lang"}, Description = "Language code for display (Windows Culture ID, e.g. 0x0409=English)")]
        [NumberStyle(NumberStyles.HexNumber)]
        public int LanguageCode { get; set; }

        [Parameter(new[] { "tuneregion" }, Description = "Region code for tunes (1=EMEA/AU/NZ, 2=NA, 3=NA/Japan, 4=UK/APAC, 5=Korean, 6=EA/Oceania, 7=Global)")]
        public int TuneRegion { get; set; }
        
        /// <summary>
        /// Tune language code, parsed as hex like the display language code; this option has no
        /// description.
        /// </summary>
        [Parameter(new[] { "tunelang" })]
        [NumberStyle(NumberStyles.HexNumber)]
        public int TuneLanguageCode { get; set; }
    }
}
