/*
 * Supplies two versions. The SDK's own version is read lazily from the informational version
 * attribute of the assembly holding Api. The device connector's version is taken from the first
 * ready event. Both go through IVersionParser, and a parse failure is logged as an InitException
 * and replaced by 0.0.0.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reflection;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;
using NuGet.Versioning;

namespace Fenlario.NET.Sdk.Core
{
    internal class VersionProvider
    {
        private readonly ILogger logger;
        private readonly IVersionParser versionParser;

        private SemanticVersion? sdkVersion;
        /// <summary>
        /// The field is filled on the first read. A 0.0.0 fallback is cached too, so a failed parse
        /// is logged once rather than on every read.
        /// </summary>
        public SemanticVersion SdkVersion => sdkVersion ?? (sdkVersion = GetSdkVersionOrDefault());
        public IObservable<SemanticVersion> DeviceConnectorVersion { get; }

        internal VersionProvider(IObservable<EventReady> readyEvent, ILogger logger, IVersionParser versionParser)
        {
            this.logger = logger;
            this.versionParser = versionParser;

            DeviceConnectorVersion = WaitForDeviceConnectorVersion(readyEvent);
        }

        private SemanticVersion GetSdkVersionOrDefault()
        {
            var sdkVersionStr = GetAssemblyVersion();
            try
            {
                 return versionParser.Parse(sdkVersionStr);
            }
            catch (Exception ex)
            {
                logger.WriteException(new InitException(ex.Message), StackLayer.NetLib);
                return new SemanticVersion(0, 0, 0);
            }
        }

        private string GetAssemblyVersion()
        {
            return typeof(Api)
                .GetTypeInfo()
                .Assembly
                .GetCustomAttributes<AssemblyInformationalVersionAttribute>()
                .FirstOrDefault()
                .InformationalVersion;
        }

        private IObservable<SemanticVersion> WaitForDeviceConnectorVersion(IObservable<EventReady> readyEvent)
        {
            return readyEvent
                .Take(1)
                .Select(e => versionParser.Parse(e.Version))
                .Catch((Exception ex) =>
                {
                    logger.WriteException(new InitException(ex.Message), StackLayer.NetLib);
                    return Observable.Return(new SemanticVersion(0, 0, 0));
                })
                .ShareReplayHot();
        }
    }
}
