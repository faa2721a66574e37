/*
 * Returns one of two precondition formatters supplied through the constructor, tabular or JSON,
 * for the requested output format. The same instances are handed back on each call.
 */
using System;
using CydaZo.Output;
using CydaZo.Preconditions;

namespace CydaZo.View.Preconditions
{
    internal class PreconditionFormatterFactory : IPreconditionFormatterFactory
    {
        private readonly JsonPreconditionFormatter jsonFormatter;
        private readonly TabularPreconditionFormatter tabularFormatter;

        public PreconditionFormatterFactory(JsonPreconditionFormatter jsonFormatter,
            TabularPreconditionFormatter tabularFormatter)
        {
            this.jsonFormatter = jsonFormatter;
            this.tabularFormatter = tabularFormatter;
        }

        public IPreconditionFormatter GetFormatter(OutputFormat outputFormat)
        {
            switch (outputFormat)
            {
                case OutputFormat.Tabular:
                    return tabularFormatter;
                case OutputFormat.Json:
                    return jsonFormatter;
                default:
                    // Output format values not handled above, such as an integer cast outside the
                    // enum, raise InvalidOperationException naming the value.
                    throw new InvalidOperationException($"Unknown output format: {outputFormat}");
            }
        }
    }
}
