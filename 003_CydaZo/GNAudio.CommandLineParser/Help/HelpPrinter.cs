/*
 * Writes the help text to the console: the application name, then each non-null command type with
 * its title, description and visible options, then the fixed -h line and an optional -version
 * line, the examples and the footer. Options come from a fresh CommandSettings per command, so
 * each settings type is created just to list its options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GNAudio.CommandLineParser.Help
{
    /// <summary>
    /// Writes the help text to the console.
    /// </summary>
    internal static class HelpPrinter
    {
        public static void Print(HelpInfo info, IEnumerable<Type> commands, bool hasVersionCommand)
        {
            Console.WriteLine(info.AppName);
            foreach (var command in commands.Where(c => c != null))
            {
                var commandInfo = command.GetCustomAttribute<CommandInfoAttribute>();
                Console.WriteLine();
                // Falls back to the type name when the command has no CommandInfo attribute.
                Console.WriteLine(commandInfo?.Title ?? command.Name);
                if (!string.IsNullOrEmpty(commandInfo?.Description))
                {
                    Console.WriteLine(commandInfo.Description.TrimEnd());
                }

                // Hidden options are left out of the text but stay parseable.
                var options = new CommandSettings(command).Options.Where(o => !o.IsHidden);
                // Options outside any group share the null key and print without a heading; groups
                // keep the order of their first option.
                foreach (var group in options.GroupBy(o => o.Group))
                {
                    if (group.Key != null)
                    {
                        Console.WriteLine($"  {group.Key}:");
                    }

                    foreach (var option in group)
                    {
                        // E.g. names "o" and "out" on a parameter give "-o, -out <value>";
                        // switches get no suffix.
                        var usage = string.Join(", ", option.Names.Select(n => "-" + n)) + (option.TakesValue ? " <value>" : "");
                        PrintOption(usage, option.Description);
                    }
                }
            }

            Console.WriteLine();
            PrintOption("-h", "Show this help");
            if (hasVersionCommand)
            {
                PrintOption("-version", "Show the version");
            }

            if (info.Examples.Count > 0)
            {
                Console.WriteLine();
                Console.WriteLine("Examples:");
                foreach (var example in info.Examples)
                {
                    Console.WriteLine($"  {info.AppName} {example.CommandLine}");
                    Console.WriteLine($"      {example.Description}");
                }
            }

            if (!string.IsNullOrEmpty(info.Footer))
            {
                Console.WriteLine();
                Console.WriteLine(info.Footer);
            }
        }

        private static void PrintOption(string usage, string description)
        {
            // Usage is padded to 30 characters so descriptions line up, longer usage pushes its
            // description right; the trim removes trailing spaces when the description is empty.
            Console.WriteLine($"    {usage,-30} {description}".TrimEnd());
        }
    }
}
