namespace Fenlario.NET.Sdk.ToolsAndHelpers
{
    /// <summary>
    /// The kind of error a <see cref="FenlarioException"/> reports.
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// An error that was not expected.
        /// </summary>
        UnexpectedError,

        /// <summary>
        /// The device failed or is gone.
        /// </summary>
        DeviceError,

        /// <summary>
        /// The device does not support the feature.
        /// </summary>
        FeatureNotSupported,

        /// <summary>
        /// The SDK could not be initialized.
        /// </summary>
        InitError,

        /// <summary>
        /// The SDK was used in a way it does not allow.
        /// </summary>
        SdkUsageError
    }
}
