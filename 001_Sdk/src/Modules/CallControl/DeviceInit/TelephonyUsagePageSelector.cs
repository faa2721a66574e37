/*
 * Turns on a telephony mode for a device, preferring a HID feature report and falling back to a
 * GNP setting. If the HID channel has a feature descriptor at usage page 0xFF30 with usage 0xFFFF,
 * writing 1 and reading it back decides the result. Otherwise, given a GNP channel and a primary
 * address, the preferred softphone is read and mapped through a table to a HID working state. If
 * it already maps to GnTelephony the result is true; if not, the first available softphone that
 * does is written as the new preference. Without either path the observable yields false.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.VELDAZO.Commands;
using Fenlario.NET.Sdk.VELDAZO.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Modules.CallControl.DeviceInit
{
    internal static class TelephonyUsagePageSelector
    {
        /// <summary>
        /// Maps each preferred-softphone value to the HID working state it puts the device in; a
        /// value missing from this table throws KeyNotFoundException on lookup.
        /// </summary>
        private static readonly Dictionary<DevicePreferredSoftphone, HidWorkingState>
            hidStateBySoftphone =
                new Dictionary<DevicePreferredSoftphone, HidWorkingState>
                {
                    {DevicePreferredSoftphone.Skype, HidWorkingState.GnTelephony},
                    {DevicePreferredSoftphone.Cisco, HidWorkingState.GnTelephony},
                    {DevicePreferredSoftphone.Avaya, HidWorkingState.GnTelephony},
                    {DevicePreferredSoftphone.Siemens, HidWorkingState.GnTelephony},
                    {DevicePreferredSoftphone.Ibm, HidWorkingState.GnTelephony},
                    {DevicePreferredSoftphone.Aastra, HidWorkingState.GnTelephony},
                    {DevicePreferredSoftphone.Fenlario, HidWorkingState.GnTelephony},
                    {DevicePreferredSoftphone.Nec, HidWorkingState.GnTelephony},
                    {DevicePreferredSoftphone.Shoretel, HidWorkingState.GnTelephony},
                    {DevicePreferredSoftphone.MsOc, HidWorkingState.StdTelephony},
                    {DevicePreferredSoftphone.Alcatel, HidWorkingState.StdTelephony},
                    {DevicePreferredSoftphone.Other, HidWorkingState.StdTelephony},
                    {DevicePreferredSoftphone.Nortel, HidWorkingState.Unknown},
                    {DevicePreferredSoftphone.Generic, HidWorkingState.Unknown}
                };



        #region Exposed

        /// <summary>
        ///     Set telephony feature either via Gnp if supported by device or via HID.
        /// </summary>
        /// <returns>False if neither GnpChannel nor HidChannel supports the feature, true if feature is set</returns>
        public static IObservable<bool> SetDefaultTelephonyFeature(IHidChannel hidChannel,
            Fenlario.NET.Sdk.VELDAZO.Types.IConnectionGnpChannel gnpChannel,
            GnpAddress? primaryAddress)
        {
            var hidFeature =
                hidChannel.FindDescriptor(0xFF30, 0xFFFF, ReportType.Feature);

            if (hidFeature != null)
            {
                // Defer postpones the write until subscription, so the feature is set once per
                // subscriber rather than when this method is called.
                return Observable.Defer(() =>
                {
                    hidChannel.SetFeatureReport(hidFeature.UsagePage, hidFeature.Usage, 1);
                    // Success is reported only when the value read back equals 1, the value just
                    // written.
                    return hidChannel.GetFeatureReport(hidFeature.UsagePage, hidFeature.Usage).Select(featureVal => featureVal == 1);
                });
            }

            if (gnpChannel != null && primaryAddress != null)
            {
                return SetHidWorkingStateViaGnp(gnpChannel, primaryAddress!.Value, HidWorkingState.GnTelephony);
            }

            return Observable.Return(false);
        }

        private static IObservable<bool> SetHidWorkingStateViaGnp(IConnectionGnpChannel gnpChannel,
            GnpAddress primaryAddress, HidWorkingState desiredState)
        {
            // Yields true when the current preference already gives the desired state.
            var readPrefSoftphone = gnpChannel
                .Read<DevicePreferredSoftphone>(GnpCommands.GnpPreferredSoftphone, primaryAddress)
                .Select(preferredSoftphone => hidStateBySoftphone[preferredSoftphone] == desiredState);

            // Deferred so the available-softphones read and any write happen only if this branch
            // is subscribed.
            var setValidPrefSoftphone = Observable.Defer(() =>
                gnpChannel.Read<List<DevicePreferredSoftphone>>(GnpCommands.GnpAvailableSoftphones, primaryAddress)
                    .Select(availableSoftphonesList =>
                        availableSoftphonesList.Cast<DevicePreferredSoftphone?>().FirstOrDefault(x => hidStateBySoftphone[x.Value] == desiredState))
                    .Select((softphoneWithMatchingWorkingState) => softphoneWithMatchingWorkingState == null
                        ? Observable.Return(false)
                        : gnpChannel.Write(GnpCommands.GnpPreferredSoftphone, softphoneWithMatchingWorkingState.Value,
                            primaryAddress))
                    .Switch()
                    .Catch(Observable.Return(false))
            );

            return RxHelpers.IifObservable(readPrefSoftphone, Observable.Return(true), setValidPrefSoftphone);
        }



        #endregion
    }
}
