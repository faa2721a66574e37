/*
 * Tracks whether the softphone is in focus and registers the application with Fenlario Direct.
 * SoftphoneInFocus starts from the first install flag: if Fenlario Direct is not installed it
 * begins with true, otherwise with false, and then follows each EventSoftphoneInFocus from the
 * transport. SetSharedSoftphoneInfo checks the config, derives an application id and name, and
 * writes a single ActionSetSoftphoneInfo to the transport.
 */
using System;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.Core;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions;
using Fenlario.NET.Sdk.DeviceConnector.Protocol.Events;
using Fenlario.NET.Sdk.ToolsAndHelpers;
using Config = Fenlario.NET.Sdk.Core.Config;

namespace Fenlario.NET.Sdk.Modules.CallControl
{
    internal class Softphone
    {
        private readonly ITransport transport;

        private readonly ILogger logger;

        public IObservable<bool> SoftphoneInFocus { get; }

        public Softphone(ITransport transport, IObservable<bool> isFenlarioDirectInstalled,
            ILogger logger)
        {
            this.transport = transport;
            this.logger = logger;

            SoftphoneInFocus = isFenlarioDirectInstalled
                .Take(1)
                .SelectMany(isInstalled => transport
                    .DeviceConnectorEvents
                    .OfType<EventSoftphoneInFocus>()
                    .Select(e => e.InFocus)
                    .StartWith(!isInstalled))
                .ShareReplayHot(1);
        }

        /// <summary>
        /// Register softphone info with Fenlario Direct, using an id derived from PartnerKey and AppId.
        /// </summary>
        public void SetSharedSoftphoneInfo(Config config = null)
        {
            // PartnerKey and AppId are both required; missing either logs a warning and sends
            // nothing.
            if (config?.PartnerKey == null)
            {
                logger.Write("Unable to register with Fenlario Direct: PartnerKey missing in Config.",
                    LogLevel.Warning);
                return;
            }

            if (config?.AppId == null)
            {
                logger.Write("Unable to register with Fenlario Direct: AppId missing in Config.", LogLevel.Warning);
                return;
            }

            var generateGuid = config.PartnerKey + config.AppId;
            // The id comes from plain concatenation, so PartnerKey "ab" with AppId "c" gives the
            // same input as PartnerKey "a" with AppId "bc".
            var appGuid = GuidUtility.Create(GuidUtility.IsoOidNamespace, generateGuid);
            // Only a null AppName falls back to AppId; an empty AppName is sent as empty, though
            // the warning below fires for both.
            var appName = config.AppName ?? config.AppId;

            if (string.IsNullOrEmpty(config.AppName))
            {
                logger.Write("AppName missing in Config. Falling back to use AppId as AppName.",
                    LogLevel.Warning);
            }

            var action = new ActionSetSoftphoneInfo(appGuid.ToString(), appName);
            transport.WriteAction(action);
        }
    }
}
