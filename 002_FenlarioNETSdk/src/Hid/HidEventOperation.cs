using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Comm.Hid;
using Fenlario.NET.Sdk.Core.Types;

namespace Fenlario.NET.Sdk.Properties.Hid
{
    /// <summary>
    /// Emits the context once for every HID input report of the device with one of the given usages, with the
    /// report's data converted into the variable <c>variableName</c>.
    /// </summary>
    internal class HidEventOperation : IOperation
    {
        private readonly Usage[] usages;
        private readonly IByteConverter convert;
        private readonly string variableName;

        public HidEventOperation(Usage[] usages, IByteConverter convert, string variableName)
        {
            this.usages = usages;
            this.convert = convert;
            this.variableName = variableName;
        }

        public IObservable<Context> Perform(Context ctx, IDeviceInternal device)
        {
            // Switch drops the report streams of a replaced connection list, so reports come only
            // from the current connections.
            return device.InternalConnectionList
                .Select(connections => connections
                    .SelectChannel<IHidChannel>()
                    .Select(channel => channel.InputReports)
                    .Merge())
                .Switch()
                .Where(report => usages.Contains(report.Usage))
                .Select(report =>
                {
                    // The same context instance is mutated and emitted for every report. A
                    // subscriber that keeps an earlier emission sees later values.
                    ctx[variableName] = convert.Deserialize(report.Data);
                    return ctx;
                });
        }

        public IEnumerable<IOperation> Flatten()
        {
            return new[] { this };
        }
    }
}
