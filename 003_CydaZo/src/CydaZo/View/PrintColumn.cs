/*
 * Pads the header, separator and cell text for one table column to its width plus a margin, which
 * is two spaces by default.
 */
using System;

namespace CydaZo.View
{
    internal class PrintColumn<T>
    {
        public int Margin { get; set; } = 2;

        public PrintColumn(string header, Func<T, string> columnSelector, int width)
        {
            Header = header;
            ColumnSelector = columnSelector;
            Width = width;
        }

        public string Header { get; }

        public Func<T, string> ColumnSelector { get; }

        public int Width { get; }

        public string Format(T row)
        {
            return ColumnSelector(row).PadRight(Width + Margin);
        }

        public string PrintHeader()
        {
            return Header.PadRight(Width + Margin);
        }

        public string PrintHeaderSeparator()
        {
            // The dashes match the header's length, not the column width. Example: header "Exit
            // Code" (9 chars) in an 11-wide column gives 9 dashes padded to 13.
            return new string('-', Header.Length).PadRight(Width + Margin);
        }
    }
}
