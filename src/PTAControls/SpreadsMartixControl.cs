/*
 * Shows a strike-by-expiration matrix of spreads in a virtual-mode grid: one row per
 * TwoSpreadsContainer, a column per expiration for its call spreads, a strike column, then the
 * same expirations for puts. Cell text is pulled on demand as the net mid of a spread's legs. The
 * row whose strike is nearest the underlying price is highlighted and scrolled to, and clicking a
 * spread cell raises SpreadClick. Any option row change redraws the grid so the mids follow the
 * quotes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace PTAControls
{
    public class SpreadsMartixControl : DevExpress.XtraEditors.XtraUserControl
    {
        public class SpreadClickEventArgs : EventArgs
        {
            public SpreadClickEventArgs(Spread spread)
            {
                Spread = spread;
            }

            public Spread Spread { get; private set; }
        }

        public delegate void SpreadClickEventHandler(object sender, SpreadClickEventArgs e);

        private readonly DataGridView _grid;
        private readonly Font _boldFont;
        /// <summary>
        /// Row i of the grid is element i of this list.
        /// </summary>
        private List<TwoSpreadsContainer> _containers = new List<TwoSpreadsContainer>();
        private PositionsDataSet _dataSet;
        private double _underlyingPrice;
        /// <summary>
        /// −1 when no row is highlighted.
        /// </summary>
        private int _nearestRow = -1;
        private string _layoutFile;

        public SpreadsMartixControl()
        {
            BackColor = Color.Black;
            _grid = PositionListControl.CreateGrid("Matrix");
            _grid.ReadOnly = true;
            _grid.VirtualMode = true;
            _grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            _grid.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            _boldFont = new Font(_grid.Font, FontStyle.Bold);
            _grid.CellValueNeeded += GridCellValueNeeded;
            _grid.CellFormatting += GridCellFormatting;
            _grid.CellClick += GridCellClick;
            Controls.Add(_grid);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _dataSet != null)
                _dataSet.Options.RowChanged -= OptionsRowChanged;
            base.Dispose(disposing);
        }

        #region Public members

        public event SpreadClickEventHandler SpreadClick;

        public object MenuManager { get; set; }

        public PositionsDataSet DataSet
        {
            get { return _dataSet; }
            set
            {
                if (_dataSet != null)
                    _dataSet.Options.RowChanged -= OptionsRowChanged;
                _dataSet = value;
                if (_dataSet != null)
                    _dataSet.Options.RowChanged += OptionsRowChanged;
                // Invalidating makes the grid ask for every value again, now from the new data
                // set.
                _grid.Invalidate();
            }
        }

        public double UnderlyingPrice
        {
            get { return _underlyingPrice; }
            set
            {
                _underlyingPrice = value;
                int nearest = -1;
                // Strict < keeps the earlier row on a tie: strikes 95, 100, 105 and price 102 pick
                // row 1, and a price of 0 or less picks none.
                for (int i = 0; i < _containers.Count; i++)
                    if (value > 0 && (nearest < 0 || Math.Abs(_containers[i].Strike - value) < Math.Abs(_containers[nearest].Strike - value)))
                        nearest = i;
                if (nearest != _nearestRow)
                {
                    _nearestRow = nearest;
                    _grid.Invalidate();
                }
            }
        }

        public void SetSpreads(IEnumerable<TwoSpreadsContainer> spreads)
        {
            _containers = spreads.ToList();
            // Expirations from both calls and puts, in date order, make the columns.
            var expirations = _containers.SelectMany(c => c.CallSpreads.Keys.Concat(c.PutSpreads.Keys)).Distinct().OrderBy(d => d).ToList();
            _grid.RowCount = 0;
            _grid.Columns.Clear();
            // Column names carry the side in their first letter and the date as yyyyMMdd, and Tag
            // carries the DateTime that SpreadAt looks up; the strike column's Tag is null.
            foreach (var expiration in expirations)
                AddColumn("C" + expiration.ToString("yyyyMMdd"), expiration.ToString("dd MMM yy", CultureInfo.InvariantCulture) + " Call", expiration);
            AddColumn("Strike", "Strike", null).DefaultCellStyle.BackColor = Color.FromArgb(36, 36, 36);
            foreach (var expiration in expirations)
                AddColumn("P" + expiration.ToString("yyyyMMdd"), expiration.ToString("dd MMM yy", CultureInfo.InvariantCulture) + " Put", expiration);
            _grid.RowCount = _containers.Count;
            if (_layoutFile != null)
                new GridLayout(_grid).Restore(_layoutFile);
            // −2 matches no result of the nearest search, including −1, so the setter below always
            // invalidates.
            _nearestRow = -2;
            UnderlyingPrice = _underlyingPrice;
            // Centres the nearest row: row 40 with 20 rows showing scrolls to row 30.
            if (_nearestRow >= 0 && _grid.IsHandleCreated)
                _grid.FirstDisplayedScrollingRowIndex = Math.Max(0, _nearestRow - _grid.DisplayedRowCount(false) / 2);
        }

        public void SaveLayout(string file)
        {
            new GridLayout(_grid).Save(file);
        }

        // the columns are those of the chain: the layout is applied again each time SetSpreads makes them
        public void RestoreLayout(string file)
        {
            _layoutFile = file;
            new GridLayout(_grid).Restore(file);
        }

        public void RestoreDefaultLayout()
        {
            // Rebuilding the columns through SetSpreads gives them their default width and order
            // again.
            _layoutFile = null;
            SetSpreads(_containers);
        }

        #endregion

        #region Private members

        private DataGridViewColumn AddColumn(string name, string header, object expiration)
        {
            var column = new DataGridViewTextBoxColumn();
            column.Name = name;
            column.HeaderText = header;
            column.Tag = expiration;
            column.Width = 95;
            // Rows are tied to _containers by index and never sorted.
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            _grid.Columns.Add(column);
            return column;
        }

        private Spread SpreadAt(int row, int column)
        {
            // Returns null for rows out of range and for the strike column, whose Tag is not a
            // date; a container without a spread at that date also gives null.
            if (row < 0 || row >= _containers.Count || column < 0 || !(_grid.Columns[column].Tag is DateTime))
                return null;
            var spreads = _grid.Columns[column].Name[0] == 'C' ? _containers[row].CallSpreads : _containers[row].PutSpreads;
            Spread spread;
            return spreads.TryGetValue((DateTime)_grid.Columns[column].Tag, out spread) ? spread : null;
        }

        private void GridCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex >= _containers.Count)
                return;
            if (_grid.Columns[e.ColumnIndex].Tag == null)
            {
                // Strikes show up to two decimals, so 102.5 shows as 102.5 and 100 as 100.
                e.Value = _containers[e.RowIndex].Strike.ToString("0.##", CultureInfo.InvariantCulture);
                return;
            }
            var spread = SpreadAt(e.RowIndex, e.ColumnIndex);
            // NaN marks a missing spread and shows as an empty cell. Otherwise the legs sum
            // quantity times the value GetMid returns, so +1 at 3.20 and −1 at 1.70 give 1.50;
            // without a data set the legs' own prices are used.
            double mid = spread == null ? double.NaN : 0;
            if (spread != null)
            {
                foreach (var leg in spread.Legs)
                {
                    int size;
                    mid += leg.Quantity * (_dataSet == null ? leg.Price : PositionListControl.GetMid(_dataSet, leg.Symbol, out size));
                }
            }
            e.Value = double.IsNaN(mid) ? "" : mid.ToString("0.00");
        }

        private void GridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Only the nearest row gets the bold yellow style.
            if (e.RowIndex != _nearestRow)
                return;
            e.CellStyle.Font = _boldFont;
            e.CellStyle.BackColor = Color.FromArgb(70, 60, 0);
            e.CellStyle.ForeColor = Color.Yellow;
        }

        private void GridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            var spread = SpreadAt(e.RowIndex, e.ColumnIndex);
            var handler = SpreadClick;
            // Clicks on the strike column or an empty cell raise nothing.
            if (spread != null && handler != null)
                handler(this, new SpreadClickEventArgs(spread));
        }

        private void OptionsRowChanged(object sender, DataRowChangeEventArgs e)
        {
            _grid.Invalidate();
        }

        #endregion
    }
}
