/*
 * Builds the stream of call control signals from HID input reports. Reports on usage page 0xFF30
 * carrying exactly one value are paired with their input descriptor's value type and passed on in
 * two cases: HookSwitch and Redial reports while the softphone is in focus and the lock is not
 * held, and any report while the lock is held. Each passing report becomes a CallControlSignal
 * whose Value is true when its single value is positive.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Fenlario.NET.Sdk.Comm;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

#nullable enable

namespace Fenlario.NET.Sdk.Modules.CallControl.Signals
{
    internal class CallControlIncomingSignals
    {
        private readonly IHidChannel hidChannel;
        private readonly IObservable<bool> isSoftphoneInFocus;
        private readonly System.Reactive.Subjects.BehaviorSubject<bool> lockHeld;
        private readonly ILogger logger;

        public CallControlIncomingSignals(IHidChannel channel,
            IObservable<bool> isSoftphoneInFocus,
            System.Reactive.Subjects.BehaviorSubject<bool> lockHeld,
            ILogger logger)
        {
            hidChannel = channel;
            this.isSoftphoneInFocus = isSoftphoneInFocus;
            this.lockHeld = lockHeld;
            this.logger = logger;
        }

        public IObservable<ICallControlSignal> Setup()
        {
            return Filter().ShareHot();
        }

        private IObservable<ICallControlSignal> Filter()
        {
            var source = hidChannel
                .Input
                .Where(report => report.UsagePage == 0xFF30
                       && report.Values.Length == 1)
                .SelectMany(report =>
                {
                    var descriptor = hidChannel
                        .FindDescriptor(report.UsagePage, report.Usage, ReportType.Input);
                    // The null-forgiving operator assumes every such report has a matching input
                    // descriptor; if not, reading HidValueType throws and the Catch below ends the
                    // stream.
                    return Observable.Return((report, descriptor!.HidValueType));
                }).Share();


            int[] validWhenInFocus = new[] {(int)SignalType.HookSwitch, (int)SignalType.Redial};

            var sourceWhenFocus = source
                .TakeWhileObservable(isSoftphoneInFocus) // softphone is in focus
                .Where(report => validWhenInFocus.Contains(report.Item1.Usage) && !lockHeld.Value);

            var sourceWhenSomeoneElseInFocus = source
                .Where(report => lockHeld.Value);

            return Observable.Merge(sourceWhenFocus, sourceWhenSomeoneElseInFocus)
                .Select(report =>
                    new CallControlSignal(report.Item1.Usage, report.Item1.Values[0] > 0, report.Item2))
                .Catch((Exception ex) =>
                {
                    logger.WriteException(ex);
                    return Observable.Empty<ICallControlSignal>();
                });
        }
    }

    internal class CallControlSignal : ICallControlSignal
    {
        private readonly int signalType;

        public CallControlSignal(int signalType, bool value, HidValueType hidValueType)
        {
            this.signalType = signalType;
            Value = value;
            ValueChangeType = ConvertHidValueType(hidValueType);
            // Usages outside SignalType become UnknownSignal; the raw number stays in signalType
            // for ToString.
            Type = Enum.IsDefined(typeof(SignalType), signalType)
                ? (SignalType) signalType
                : SignalType.UnknownSignal;
        }

        public SignalType Type { get; }

        public bool Value { get; }

        public ValueChangeType ValueChangeType { get; }

        private static ValueChangeType ConvertHidValueType(HidValueType hidValueType)
        {
            // Matches enum names case-insensitively; if parsing fails, the discarded result leaves
            // parsedType at the enum's default value.
            _ = Enum.TryParse(hidValueType.ToString(), true, out ValueChangeType parsedType);
            return parsedType;
        }

        public override string ToString()
        {
            var textResult = Type == SignalType.UnknownSignal
                ? $"Unknown signal: type: {signalType}"
                : $"Signal: type: {Type}";

            return $"{textResult}, value: {Value}, valueChangeType: {ValueChangeType}";
        }
    }
}
