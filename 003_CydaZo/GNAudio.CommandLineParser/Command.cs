namespace GNAudio.CommandLineParser
{
    /// <summary>
    /// A command the <see cref="CommandLine{TExit}"/> can run. Derive from <see cref="Command{TExit,TSettings}"/>.
    /// </summary>
    public abstract class Command<TExit>
    {
        internal abstract TExit Execute(object settings, string[] args);
    }
}
