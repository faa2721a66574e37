/*
 * Checks the SDK configuration's partner key, app id and app name, and reports problems as log
 * warnings instead of stopping start-up. Validate calls the three checks in order, and each one
 * throws on its first failed rule, so a missing partner key means the app id and name are never
 * checked. A missing value surfaces as NullReferenceException and is logged as a warning. A
 * FenlarioException is logged as a warning only when its Type is InitError; otherwise it is logged
 * and rethrown.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core
{
    internal class ConfigValidator
    {
        private readonly ILogger logger;

        public ConfigValidator(ILogger logger)
        {
            this.logger = logger;
        }

        public void Validate(Config config)
        {
            try
            {
                // A null config only logs the long how-to warning, and no further checks run.
                if (config == null)
                {
                    ILoggerExtensions.Write(logger, GenerateWarning("No SDK configuration provided.", true),
                        LogLevel.Warning, StackLayer.NetLib);
                    return; // we do not need to validate nulls any further.
                }

                ValidatePartnerKey(config.PartnerKey);
                ValidateAppId(config.AppId);
                ValidateAppName(config.AppName);
            }
            catch (NullReferenceException ex)
            {
                ILoggerExtensions.Write(logger, ex.Message, LogLevel.Warning, StackLayer.NetLib);
            }
            catch (FenlarioException ex)
            {
                // Only InitError exceptions are downgraded to warnings; every other
                // FenlarioException is written through WriteException and rethrown to the caller.
                if (ex.Type == ErrorType.InitError)
                {
                    ILoggerExtensions.Write(logger, ex.Message, LogLevel.Warning, StackLayer.NetLib);
                }
                else
                {
                    ILoggerExtensions.WriteException(logger, ex, StackLayer.NetLib);
                    throw;
                }
            }
        }

        public void ValidatePartnerKey(string partnerKey)
        {
            // A null or empty key throws NullReferenceException, which Validate reports as a
            // warning rather than rethrowing.
            if (string.IsNullOrEmpty(partnerKey))
            {
                throw new NullReferenceException(GenerateWarning("No PartnerKey provided.", true));
            }

            if (!ValidateCrc(partnerKey))
            {
                throw new InitException(GenerateWarning("Invalid PartnerKey.", true));
            }
        }

        /// <summary>
        /// The key's first dash-separated part is the checksum, and the remaining parts, rejoined
        /// with dashes, are the checked data. For "ABCD-foo-bar", the CRC-16 CCITT of the ASCII
        /// bytes of "foo-bar" must format to "ABCD" as four hex digits, compared without regard to
        /// case.
        /// </summary>
        private static bool ValidateCrc(string key)
        {
            var keyParts = key.Split('-');
            var keyChecksum = keyParts[0];
            var testData = string.Join("-", keyParts.Skip(1));

            var crc = new Crc16Ccitt(InitialCrcValue.NonZero1);

            // compute the crc value
            var bytes = crc.ComputeChecksum(Encoding.ASCII.GetBytes(testData));
            var crcValue = bytes.ToString("X4").PadLeft(4, '0');

            return string.Equals(keyChecksum, crcValue, StringComparison.InvariantCultureIgnoreCase);
        }

        public void ValidateAppId(string appId)
        {
            if (string.IsNullOrEmpty(appId))
            {
                throw new NullReferenceException(GenerateWarning("No AppId provided.", true));
            }

            // The length must be 3 to 100 characters inclusive: "ab" fails and "abc" passes.
            if (appId.Length < 3)
            {
                throw new InitException(GenerateWarning("AppId should be minimum 3 characters."));
            }

            if (appId.Length > 100)
            {
                throw new InitException(GenerateWarning("AppId should be no longer than 100 characters."));
            }

            // Only letters, digits, dashes and underscores are allowed, so "my-app_1" passes and
            // "my app" fails.
            var r = new Regex("^[A-Za-z0-9\\-_]+$");
            if (!r.IsMatch(appId))
            {
                throw new InitException(
                    GenerateWarning("AppId is invalid. Should consist of letters, numbers, underscores or dashes."));
            }
        }

        public void ValidateAppName(string appName)
        {
            if (string.IsNullOrEmpty(appName))
            {
                throw new NullReferenceException(
                    GenerateWarning("No AppName provided. Will fallback to using AppId as name."));
            }

            if (appName.Length > 100)
            {
                throw new InitException(GenerateWarning("AppName should be no longer than 100 characters."));
            }

            // The first rule rejects any character outside the 0x20 to 0x7F range, such as
            // accented letters or tabs.
            var r = new Regex("^[\x20-\x7F]*$");
            if (!r.IsMatch(appName))
            {
                throw new InitException(GenerateWarning("AppName can only contain ASCII characters"));
            }

            // The second rule needs a leading letter or digit, followed only by letters, digits,
            // spaces, ampersands or dashes: "My App & Co" passes and "-App" fails.
            r = new Regex("^[A-Za-z0-9]+[A-Za-z0-9 &-]*$");
            if (!r.IsMatch(appName))
            {
                throw new InitException(GenerateWarning("AppName is invalid. Name should consist of letters, " +
                                                        "numbers, spaces, ampersands and dashes. Name should not " +
                                                        "begin with spaces, ampersands or dashes."));
            }
        }

        /// <summary>
        /// When showLongMessage is set, the shared how-to text is appended after a newline.
        /// </summary>
        private static string GenerateWarning(string message, bool showLongMessage = false)
        {
            const string longMessage =
                @"
                Add keys to the config object on initialization.
                E.g. var config = new Config(
                    partnerKey: 'my-partner-key-from-developer-zone',
                    appId: 'my-self-chosen-app-id',
                    appName: 'My App Name'
                );

                Please obtain a valid partner key from https://developer.vendor.example.
                The key will ensure interoperability with other Fenlario apps and services, and mitigate
                some co-existence issues with other softphone applications.

                The package will continue to work without the keys, but we do not recommend production release
                without it. Read more on the Developer Zone.
            ";

            if (showLongMessage)
            {
                message += '\n' + longMessage;
            }

            return message;
        }
    }
}
