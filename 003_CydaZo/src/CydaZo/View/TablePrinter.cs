/*
 * Builds a plain-text table. Widths come first from the column configuration, then a header line,
 * a dashed separator line and one line per row are written, with each cell padded so the columns
 * line up.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CydaZo.View
{
    internal class TablePrinter
    {
        public string PrintTable<TRow>(IReadOnlyList<TRow> rows, ColumnConfiguration<TRow> config)
        {
            var builder = new StringBuilder();

            // Widths are computed from all rows before anything is printed, so an empty row list
            // fails here in the configuration's Max call.
            var printColumns = config.GetPrintColumns(rows);


            PrintRow(builder, printColumns, c => c.PrintHeader());
            PrintRow(builder, printColumns, c => c.PrintHeaderSeparator());

            foreach (var row in rows)
            {
                PrintRow(builder, printColumns, c => c.Format(row));
            }

            return builder.ToString();
        }

        private void PrintRow<TRow>(StringBuilder builder, IEnumerable<PrintColumn<TRow>> printColumns,
            Func<PrintColumn<TRow>, string> getCellContent)
        {
            foreach (var column in printColumns)
            {
                builder.Append(getCellContent(column));
            }

            builder.AppendLine();
        }
    }
}
