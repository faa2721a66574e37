/*
 * Adapts the lower-level Comm HID channel into Report objects, resolving each input's usage page
 * and usage pair to a Usage through Usage.Get.
 */
using System;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.Comm.Hid
{
    internal class HidChannel : IHidChannel
    {
        public HidChannel(Comm.IHidChannel hidChannel)
        {
            InputReports = hidChannel.Input.Select(r => new Report(r.Id, Usage.Get(r.UsagePage, r.Usage), r.Values));
        }

        public string Description => "HID";
        
        public IObservable<Report> InputReports { get; }
    }
}
