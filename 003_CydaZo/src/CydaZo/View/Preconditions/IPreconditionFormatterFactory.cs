using CydaZo.Output;

namespace CydaZo.View.Preconditions
{
    /// <summary>
    /// GetFormatter may return null for an unmatched format, so callers must check the result
    /// before calling Format on it.
    /// </summary>
    public interface IPreconditionFormatterFactory
    {
        /// <summary>
        /// Gets the <see cref="IPreconditionFormatter"/> for the given <see cref="OutputFormat"/>.
        /// </summary>
        /// <param name="outputFormat">The output format.</param>
        /// <returns>A corresponding <see cref="IPreconditionFormatter"/>, or <c>null</c> if there is no <see cref="IPreconditionFormatter"/> that matches the given <see cref="OutputFormat"/>.</returns>
        IPreconditionFormatter GetFormatter(OutputFormat outputFormat);
    }
}
