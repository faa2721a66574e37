namespace Fenlario.NET.Sdk.Modules.CallControl.Signals
{
    /// <summary>
    /// A call control signal sent by the device.
    /// </summary>
    internal interface ICallControlSignal
    {
        /// <summary>
        /// UnknownSignal for usage ids not in SignalType.
        /// </summary>
        SignalType Type { get; }

        /// <summary>
        /// True when the report value is above zero.
        /// </summary>
        bool Value { get; }

        ValueChangeType ValueChangeType { get; }
    }
}
