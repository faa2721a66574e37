using System;

namespace GNAudio.CommandLineParser
{
    /// <summary>
    /// The title and description of a command in the help text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CommandInfoAttribute : Attribute
    {
        public CommandInfoAttribute(string title)
        {
            this.Title = title;
        }

        internal string Title { get; }

        public string Description { get; set; }
    }
}
