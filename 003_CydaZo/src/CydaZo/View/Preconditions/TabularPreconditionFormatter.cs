/*
 * Prints OK when no precondition failed; otherwise prints a two-column table of each exit code's
 * name and the text of its Description attribute.
 */
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace CydaZo.View.Preconditions
{
    internal class TabularPreconditionFormatter : IPreconditionFormatter
    {
        public string Format(PreconditionStatusView statusView)
        {
            if (!statusView.ExitCodes.Any())
            {
                return "OK";
            }

            var tableConfiguration = new ColumnConfiguration<ExitCode>
            {
                {"Exit Code", e => e},
                {"Description", e => GetExitCodeDescription(e)}
            };
            var printer = new TablePrinter();
            return printer.PrintTable(statusView.ExitCodes, tableConfiguration);
        }

        private string GetExitCodeDescription(ExitCode exitCode)
        {
            // Looks up the enum member by name, so every ExitCode shown here needs a Description
            // attribute; a missing one yields null and the Description access throws.
            return typeof(ExitCode).GetMember(exitCode.ToString()).First()
                .GetCustomAttribute<DescriptionAttribute>().Description;
        }
    }
}
