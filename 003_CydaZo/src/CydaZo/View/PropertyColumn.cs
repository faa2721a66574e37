/*
 * Pairs a column header with the function that turns a row into its cell text; widths are worked
 * out later from these.
 */
using System;

namespace CydaZo.View
{
    internal class PropertyColumn<T>
    {
        public PropertyColumn(string header, Func<T, string> columnSelector)
        {
            Header = header;
            ColumnSelector = columnSelector;
        }

        public string Header { get; }
        public Func<T, string> ColumnSelector { get; }
    }
}
