/*
 * Selects the output layout. Tabular is 0, so default(OutputFormat) is Tabular and Json is 1.
 */
namespace CydaZo.Output
{
    public enum OutputFormat
    {
        Tabular = 0,
        Json
    }
}
