using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GNAudio.CommandLineParser.Help;

namespace GNAudio.CommandLineParser
{
    /// <summary>
    /// Chooses a command from the command line arguments, fills a new settings object from them and runs the command.
    /// Option names match case-insensitively.
    /// </summary>
    public class CommandLine<TExit>
    {
        private const string HelpSwitch = "-h";
        private const string VersionSwitch = "-version";

        private readonly CommandFactory<TExit> factory;
        private readonly List<Type> commands = new List<Type>();
        private Type defaultCommand;
        private HelpInfo helpInfo;
        private bool hasVersionCommand;

        public CommandLine(CommandFactory<TExit> factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The command that runs when the required options of no other command are given.
        /// </summary>
        public CommandLine<TExit> AddDefaultCommand<TCommand>()
            where TCommand : Command<TExit>
        {
            this.defaultCommand = typeof(TCommand);
            return this;
        }

        /// <summary>
        /// A command that runs when its [Required] options are given.
        /// </summary>
        public CommandLine<TExit> AddCommand<TCommand>()
            where TCommand : Command<TExit>
        {
            this.commands.Add(typeof(TCommand));
            return this;
        }

        /// <summary>
        /// <c>-version</c> prints the application's version.
        /// </summary>
        public CommandLine<TExit> AddVersionCommand()
        {
            this.hasVersionCommand = true;
            return this;
        }

        /// <summary>
        /// <c>-h</c> prints the help text: the commands with their options, then the examples and the footer of <paramref name="info"/>.
        /// </summary>
        public CommandLine<TExit> AddHelpCommand(HelpInfo info)
        {
            this.helpInfo = info;
            return this;
        }

        /// <summary>
        /// Runs the command chosen by <paramref name="args"/> and returns its result; help and version return <c>default</c>.
        /// </summary>
        /// <exception cref="MissingParameterException">A required option or value is missing.</exception>
        /// <exception cref="InvalidArgumentException">A value does not convert to its parameter's type.</exception>
        /// <exception cref="UnknownArgumentException">Arguments are no option of the chosen command.</exception>
        public TExit Invoke(string[] args)
        {
            // Help takes precedence over version and commands. Either switch may appear anywhere
            // among the arguments.
            if (this.helpInfo != null && args.Any(a => IsSwitch(a, HelpSwitch)))
            {
                HelpPrinter.Print(this.helpInfo, new[] { this.defaultCommand }.Concat(this.commands), this.hasVersionCommand);
                return default;
            }

            if (this.hasVersionCommand && args.Any(a => IsSwitch(a, VersionSwitch)))
            {
                // The entry assembly can be null, e.g. when called from unmanaged code. This
                // assembly's name is used then.
                var name = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName();
                Console.WriteLine($"{name.Name} {name.Version}");
                return default;
            }

            // The first added command whose required options are present wins, so the order of
            // AddCommand calls matters. With no match and no default this throws.
            var commandType = this.commands.FirstOrDefault(c => new CommandSettings(c).RequiredOptionsAreIn(args)) ?? this.defaultCommand
                ?? throw new MissingParameterException("the required option of a command");
            var settings = new CommandSettings(commandType);
            // Parsing happens before the try, so a parse error leaves the factory untouched.
            settings.Parse(args);

            try
            {
                var command = this.factory.Create(commandType, settings.Value);
                return command.Execute(settings.Value, args);
            }
            finally
            {
                this.factory.Cleanup();
                this.factory.DisposeRegistered();
            }
        }

        private static bool IsSwitch(string argument, string name)
        {
            // A whole-argument match ignoring case: "-H" matches, "--h" does not.
            return string.Equals(argument, name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
