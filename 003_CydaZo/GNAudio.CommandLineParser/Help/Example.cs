namespace GNAudio.CommandLineParser.Help
{
    /// <summary>
    /// A sample command line (the arguments after the application name) and what it does.
    /// </summary>
    public class Example
    {
        public Example(string commandLine, string description)
        {
            this.CommandLine = commandLine;
            this.Description = description;
        }

        internal string CommandLine { get; }

        internal string Description { get; }
    }
}
