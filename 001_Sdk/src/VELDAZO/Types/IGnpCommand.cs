namespace Fenlario.NET.Sdk.VELDAZO.Types
{
    /// <summary>
    /// The command and subcommand that identify a GNP request.
    /// </summary>
    internal interface IGnpCommand
    {
        byte Command { get; }
        byte SubCommand { get; }
    }
}
