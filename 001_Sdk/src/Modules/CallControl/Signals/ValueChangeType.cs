namespace Fenlario.NET.Sdk.Modules.CallControl.Signals
{
    /// <summary>
    /// Whether a signal's value is absolute or a relative change; named as <see cref="Comm.HidValueType"/>.
    /// </summary>
    internal enum ValueChangeType
    {
        /// <summary>
        /// Member names must match HidValueType names, because conversion goes by name.
        /// </summary>
        Absolute,
        Relative
    }
}
