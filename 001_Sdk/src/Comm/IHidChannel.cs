/*
 * Internal HID access: input reports arrive as an observable, output and feature reports are
 * addressed by usage page and usage, and descriptors are looked up per report type.
 */
using System;

namespace Fenlario.NET.Sdk.Comm
{
    internal interface IHidChannel
    {
        public HidDescriptor Descriptor { get; }

        IObservable<HidReport> Input { get; }
        void Output(int usagePage, int usage, byte[] values);
        IObservable<int> GetFeatureReport(int usagePage, int usage);
        void SetFeatureReport(int usagePage, int usage, byte value);
        HidUsage FindDescriptor(int usagePage, int usage, ReportType type);


    }
}
