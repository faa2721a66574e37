namespace CydaZo.View.Preconditions
{
    /// <summary>
    /// Renders one status view as text. IPreconditionFormatterFactory picks the implementation per
    /// OutputFormat.
    /// </summary>
    public interface IPreconditionFormatter
    {
        /// <summary>
        /// Formats the given <see cref="PreconditionStatusView"/>.
        /// </summary>
        /// <param name="statusView">The status view to format.</param>
        /// <returns>A formatted string based on the status view.</returns>
        string Format(PreconditionStatusView statusView);
    }
}
