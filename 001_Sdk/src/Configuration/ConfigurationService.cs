/*
 * Loads SDK settings from fenlario.config.json next to the assembly, and falls back to defaults
 * when the file is missing or anything fails. Property names match case-insensitively, and
 * GnpAddress values go through a read-only converter.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Configuration
{
    internal class ConfigurationService
    {
        private readonly ILogger logger;
        private readonly IFileSystem fileSystem;
        private readonly JsonSerializerOptions serializerOptions = new()
        {
            Converters = { new GnpAddressConverter() },
            PropertyNameCaseInsensitive = true
        };

        public ConfigurationService(ILogger logger, IFileSystem fileSystem)
        {
            this.logger = logger;
            this.fileSystem = fileSystem;
        }

        public SdkConfiguration ReadConfiguration()
        {
            try
            {
                var configurationFilePath = fileSystem.GetPathRelativeToAssembly("fenlario.config.json");
                if (!File.Exists(configurationFilePath))
                {
                    return GetDefaultConfiguration();
                }

                var jsonContent = File.ReadAllText(configurationFilePath);
                return ParseConfiguration(jsonContent);
            }
            catch (Exception e)
            {
                logger.WriteException(e);
                return GetDefaultConfiguration();
            }
        }

        internal SdkConfiguration ParseConfiguration(string content)
        {
            return JsonSerializer.Deserialize<SdkConfiguration>(content, serializerOptions);
        }

        private SdkConfiguration GetDefaultConfiguration() => new();
    }

    internal class GnpAddressConverter : JsonConverter<GnpAddress>
    {
        public override GnpAddress Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // A JSON null gives a null string here, so both null and "" map to PcAddr.
            var value = reader.GetString();

            if (string.IsNullOrEmpty(value))
                return GnpAddress.PcAddr; // default value

            // The prefix check is case-sensitive, so "0X1F" skips hex parsing and goes to
            // Enum.Parse.
            if (value.StartsWith("0x"))
            {
                return ParseHex(value.Substring(2)); // parse hex string
            }

            // Names match ignoring case, and Enum.Parse also accepts plain numeric strings such as
            // "31".
            return (GnpAddress)Enum.Parse(typeof(GnpAddress), value, true);
        }

        /// <summary>
        /// The cast through byte keeps only the low 8 bits. For example, "1FF" (511) becomes 0xFF.
        /// </summary>
        private static GnpAddress ParseHex(string input) => (GnpAddress)(byte)int.Parse(input, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);

        public override void Write(Utf8JsonWriter writer, GnpAddress value, JsonSerializerOptions options)
        {
            // Reading only: serializing a GnpAddress with these options throws.
            throw new NotSupportedException();
        }
    }
}
