using System.Collections.Generic;

namespace GNAudio.CommandLineParser.Help
{
    /// <summary>
    /// What the help text shows besides the commands: the application name, the examples and the footer.
    /// </summary>
    public class HelpInfo
    {
        public HelpInfo(string appName)
        {
            this.AppName = appName;
        }

        internal string AppName { get; }

        public IList<Example> Examples { get; } = new List<Example>();

        public string Footer { get; set; }
    }
}
