/*
 * On every power-resume notification, asks each connected dongle among the known devices to send a
 * GNP attach event. The subscription is made in the constructor and lasts until Dispose.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.ConnectionDetection;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Core
{
    internal sealed class PowerResumeEventHandler : IBackgroundService
    {
        private readonly IDisposable powerModeResumeSubscription;
        private readonly IObservableCollection<IDeviceInternal> deviceObservables;

        public PowerResumeEventHandler(IObservableCollection<IDeviceInternal> deviceObservables, IPowerModeChangeDetector powerChangeDetector)
        {
            this.deviceObservables = deviceObservables;

            powerModeResumeSubscription = powerChangeDetector.WhenIsResumed.Subscribe(x =>
            {
                EmitAttachEventOnPowerModeResume();
            });
        }

        private void EmitAttachEventOnPowerModeResume()
        {
            // Takes a snapshot of the collection at the moment of resume; devices added later are
            // not revisited.
            var connectedDongles = from device in deviceObservables.GetValue()
                where device.IsConnected && device.IsDongle()
                select device;

            foreach (var dongle in connectedDongles)
            {
                // The null-conditional skips dongles with no GNP channel. The event carries no
                // parameters and targets the channel's primary address.
                dongle.GnpChannel?.SendEvent(GnpCommands.GnpAttachEvent, Array.Empty<int>(), dongle.GnpChannel.PrimaryAddress);
            }
        }

        public void Dispose()
        {
            powerModeResumeSubscription.Dispose();
        }
    }
}
