/*
 * Holds an ordered list of table columns, each a header and a function turning a row into text,
 * filled through collection-initializer syntax. GetPrintColumns fixes each column's width as the
 * longer of its header and its widest cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CydaZo.View
{
    internal class ColumnConfiguration<T> : IEnumerable<PropertyColumn<T>>
    {
        private readonly List<PropertyColumn<T>> columns = new List<PropertyColumn<T>>();

        public void Add(string header, Func<T, string> columnSelector)
        {
            this.columns.Add(new PropertyColumn<T>(header, columnSelector));
        }

        public void Add<TCloumn>(string header, Func<T, TCloumn> columnSelector)
        {
            // Non-string values are turned into text with ToString, so enum values print as their
            // member names.
            this.columns.Add(new PropertyColumn<T>(header, r => columnSelector(r).ToString()));
        }

        public IEnumerable<string> GetHeaders()
        {
            return this.columns.Select(c => c.Header);
        }

        public IReadOnlyList<PrintColumn<T>> GetPrintColumns(IEnumerable<T> rows)
        {
            return this.columns
                .Select(c => new PrintColumn<T>(c.Header, c.ColumnSelector, Math.Max(c.Header.Length, rows.Max(row => c.ColumnSelector(row).Length))))
                .ToArray();
        }


        public IEnumerator<PropertyColumn<T>> GetEnumerator()
        {
            return this.columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
