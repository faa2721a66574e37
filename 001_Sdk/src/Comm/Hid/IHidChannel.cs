/*
 * Communication channel that exposes incoming HID reports as an observable stream.
 */
using System;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.Comm.Hid
{
    public interface IHidChannel : ICommunicationChannel
    {
        IObservable<Report> InputReports { get; }
    }
}
