/*
 * Watches a DataTable of quotes and turns its column changes into DataTick events for chosen
 * symbols and fields. Callers register fields and symbols. A change to a registered field, on a
 * row whose SYMBOL is registered, raises a tick that carries the current value of every registered
 * field for that row. AddSymbol also raises one tick immediately if the table already holds that
 * symbol's row.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace MarketDataEngine
{
    public class NVP
    {
        public NVP(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }

        public void Assign(NVP other)
        {
            Value = other.Value;
        }
    }

    public class DataTickEventArgs : EventArgs
    {
        public DataTickEventArgs(Dictionary<string, NVP> values)
        {
            Values = values;
        }

        public Dictionary<string, NVP> Values { get; private set; }
    }

    public delegate void DataTickEventHandler(DataTickEventArgs e);

    public class MarketDataReader
    {
        private readonly DataTable _table;
        private readonly List<string> _fields = new List<string>();
        /// <summary>
        /// Symbols are matched case-insensitively, and so are field names in TableColumnChanged.
        /// </summary>
        private readonly HashSet<string> _symbols = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public MarketDataReader(DataTable table)
        {
            _table = table;
            _table.ColumnChanged += TableColumnChanged;
        }

        public event DataTickEventHandler DataTick;

        public void AddField(string field)
        {
            _fields.Add(field);
        }

        public void AddSymbol(string symbol)
        {
            _symbols.Add(symbol);
            // Rows.Find looks rows up by the table's primary key, so the table needs a primary key
            // on the symbol.
            var row = _table.Rows.Find(symbol);
            if (row != null)
                RaiseDataTick(row);
        }

        public void RemoveAllSymbols()
        {
            _symbols.Clear();
        }

        private void TableColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            string symbol = e.Row["SYMBOL"] as string;
            if (symbol != null && _symbols.Contains(symbol)
                && _fields.Exists(f => string.Equals(f, e.Column.ColumnName, StringComparison.OrdinalIgnoreCase)))
                RaiseDataTick(e.Row);
        }

        private void RaiseDataTick(DataRow row)
        {
            var handler = DataTick;
            if (handler == null)
                return;
            // A new dictionary is built for each tick, keyed by each field name as it was
            // registered, with each cell value wrapped in an NVP.
            var values = new Dictionary<string, NVP>();
            foreach (string field in _fields)
                values[field] = new NVP(row[field]);
            handler(new DataTickEventArgs(values));
        }
    }
}
