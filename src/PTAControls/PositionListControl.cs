/*
 * Shows and edits positions, each a row in Positions with its legs in Legs, in two stacked grids
 * over one PositionsDataSet that also holds the Options and Underliers quotes. The upper grid
 * lists the current underlier's positions, and the lower grid lists the legs of the current
 * position. Entry, Value, P/L and Mid are computed while cells are formatted, so a quote change
 * only needs a repaint. QuerySpreads builds spreads from the option chain, and SetSpread adds one
 * as a position. The Send and Delete buttons turn a position or a leg into an OrderInfo order or
 * remove it, and report the result through events.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OptionsComplex2010;

namespace PTAControls
{
    public class PositionListControl : DevExpress.XtraEditors.XtraUserControl
    {
        public delegate void PositionListDataChangeEventHandler(object sender, DataColumnChangeEventArgs e);
        public delegate void PositionListSendOrderEventHandler(object sender, SendOrderEventArg e);
        public delegate void PositionListDeleteRow(object sender, DeleteRowEventArg e);

        /// <summary>
        /// One brush shared by every button cell painted in GridCellPainting.
        /// </summary>
        private static readonly Brush ButtonBrush = new SolidBrush(Color.FromArgb(48, 48, 48));
        /// <summary>
        /// The index of a type in this list is the shape number used for the SpreadNames rows and
        /// the switch in QuerySpreads, so the two must keep the same order.
        /// </summary>
        private static readonly string[] SupportedSpreads = { "Single", "Straddle", "Strangle", "Butterfly", "Ratio Spread 1x2" };
        /// <summary>
        /// One row per shape: the first entry names the call spread and the second names the put
        /// spread. For straddles and strangles, the two are the long and the short version.
        /// </summary>
        private static readonly string[,] SpreadNames =
        {
            { "Call", "Put" }, { "Straddle", "Short Straddle" }, { "Strangle", "Short Strangle" },
            { "Call Butterfly", "Put Butterfly" }, { "Call Ratio 1x2", "Put Ratio 1x2" }
        };

        private readonly PositionsDataSet _dataSet = new PositionsDataSet();
        /// <summary>
        /// Kept separate from the live data and exposed only through TestDataSet.
        /// </summary>
        private readonly PositionsDataSet _testDataSet = new PositionsDataSet();
        private readonly DataView _positionsView;
        private readonly DataView _legsView;
        private readonly DataGridView _positionsGrid;
        private readonly DataGridView _legsGrid;
        private readonly GridLayout _layout;
        private string _underlier = "";
        private bool _canSelectLegs = true;

        public PositionListControl()
        {
            BackColor = Color.Black;
            // -1 means no position or leg has been sent to the order bar.
            OrderBarLegId = -1;
            OrderBarSpreadId = -1;
            // Shows only positions whose USYMBOL equals the current underlier, which starts empty.
            _positionsView = new DataView(_dataSet.Positions) { RowFilter = Filter("USYMBOL", _underlier) };
            // Shows no legs until a position is current; ShowLegs replaces this filter.
            _legsView = new DataView(_dataSet.Legs) { RowFilter = "POSITION_ID = -1" };

            _positionsGrid = CreateGrid("Positions");
            // AddColumn makes every column read-only, so only the check boxes and the quantities
            // are opened for editing.
            AddColumn(_positionsGrid, new DataGridViewCheckBoxColumn(), "Selected", "SELECTED", null, 30).ReadOnly = false;
            AddColumn(_positionsGrid, new DataGridViewTextBoxColumn(), "Description", "DESCRIPTION", null, 180);
            AddColumn(_positionsGrid, new DataGridViewTextBoxColumn(), "Quantity", "QUANTITY", "0", 60).ReadOnly = false;
            // Entry, Value and P/L have no data property; GridCellFormatting fills them.
            AddColumn(_positionsGrid, new DataGridViewTextBoxColumn(), "Entry", null, null, 70);
            AddColumn(_positionsGrid, new DataGridViewTextBoxColumn(), "Value", null, null, 70);
            AddColumn(_positionsGrid, new DataGridViewTextBoxColumn(), "P/L", null, null, 70);
            AddButton(_positionsGrid, "Send");
            AddButton(_positionsGrid, "Delete");
            _positionsGrid.DataSource = _positionsView;

            _legsGrid = CreateGrid("Legs");
            AddColumn(_legsGrid, new DataGridViewCheckBoxColumn(), "Selected", "SELECTED", null, 30).ReadOnly = false;
            AddColumn(_legsGrid, new DataGridViewTextBoxColumn(), "Symbol", "SYMBOL", null, 150);
            AddColumn(_legsGrid, new DataGridViewTextBoxColumn(), "Quantity", "QUANTITY", "0", 60).ReadOnly = false;
            AddColumn(_legsGrid, new DataGridViewTextBoxColumn(), "Price", "PRICE", "0.00", 70);
            AddColumn(_legsGrid, new DataGridViewTextBoxColumn(), "Mid", null, null, 70);
            AddButton(_legsGrid, "Send");
            AddButton(_legsGrid, "Delete");
            _legsGrid.DataSource = _legsView;

            var split = new SplitContainer();
            split.Dock = DockStyle.Fill;
            split.Orientation = Orientation.Horizontal;
            split.BackColor = Color.FromArgb(48, 48, 48);
            split.Panel1.Controls.Add(_positionsGrid);
            split.Panel2.Controls.Add(_legsGrid);
            Controls.Add(split);
            // Built after both grids have all their columns, so the default layout covers them.
            _layout = new GridLayout(_positionsGrid, _legsGrid);

            _positionsGrid.CellFormatting += GridCellFormatting;
            _legsGrid.CellFormatting += GridCellFormatting;
            _positionsGrid.CellContentClick += GridCellContentClick;
            _legsGrid.CellContentClick += GridCellContentClick;
            _positionsGrid.CurrentCellChanged += PositionsGridCurrentCellChanged;
            // Positions and Legs share one handler, which reports only SELECTED and QUANTITY
            // edits.
            _dataSet.Positions.ColumnChanged += PositionsColumnChanged;
            _dataSet.Legs.ColumnChanged += PositionsColumnChanged;
            // Any change to a quote row repaints both grids, so the computed cells are worked out
            // again.
            _dataSet.Options.RowChanged += QuotesRowChanged;
            _dataSet.Underliers.RowChanged += QuotesRowChanged;
        }

        #region Public members

        public event PositionListDataChangeEventHandler PositionListDataChanged;
        public event PositionListSendOrderEventHandler OnSendOrder;
        public event PositionListDeleteRow OnDeleteRow;

        public object MenuManager { get; set; }
        public long OrderBarLegId { get; set; }
        public long OrderBarSpreadId { get; set; }

        public PositionsDataSet DataSet
        {
            get { return _dataSet; }
        }

        public PositionsDataSet TestDataSet
        {
            get { return _testDataSet; }
        }

        public bool CanSelectLegs
        {
            get { return _canSelectLegs; }
            // Hiding the leg check boxes also makes GetSelectedVisibleSpreads take every leg of a
            // position, whatever its SELECTED value.
            set
            {
                _canSelectLegs = value;
                _legsGrid.Columns["Selected"].Visible = value;
            }
        }

        public string[] GetSupportedSpreads()
        {
            // Returns a copy, so callers cannot change the list the shape numbers depend on.
            return (string[])SupportedSpreads.Clone();
        }

        public string[] GetAllSymbols()
        {
            // Distinct leg symbols across the positions the filter currently shows, whether
            // selected or not.
            return VisiblePositions().SelectMany(p => p.GetLegsRows()).Select(l => l.SYMBOL).Distinct().ToArray();
        }

        public void SetUnderlier(string symbol)
        {
            _underlier = symbol ?? "";
            // The legs view is updated as well, because changing the filter may change the current
            // position.
            _positionsView.RowFilter = Filter("USYMBOL", _underlier);
            ShowLegs();
        }

        public IEnumerable<TwoSpreadsContainer> QuerySpreads(string type, string symbol, bool weeklys, bool quarterlys)
        {
            // 'Ratio/Back' is treated as 'Ratio Spread 1x2'. An unsupported type returns null
            // rather than an empty list.
            int shape = Array.IndexOf(SupportedSpreads, type == "Ratio/Back" ? SupportedSpreads[4] : type);
            if (shape < 0)
                return null;
            var containers = new SortedDictionary<double, TwoSpreadsContainer>();
            // Leaves out deleted rows, other underliers, options without an expiration, and stock
            // rows.
            var options = _dataSet.Options.Where(o => o.RowState != DataRowState.Deleted && o.USYMBOL == symbol
                && !o.IsNull("EXPIRATION") && o.OTYPE != (int)OptionType.Stock);
            foreach (var expiration in options.GroupBy(o => o.EXPIRATION.Date))
            {
                bool quarterly = IsQuarterly(expiration.Key);
                // Quarterly expirations appear only when quarterlys is set. Other dates appear
                // when weeklys is set or when the date is a third Friday. Example: with both flags
                // false, only third Fridays that are not quarterly remain.
                if (quarterly ? !quarterlys : !weeklys && !IsThirdFriday(expiration.Key))
                    continue;
                var calls = new Dictionary<double, PositionsDataSet.OptionsRow>();
                var puts = new Dictionary<double, PositionsDataSet.OptionsRow>();
                foreach (var option in expiration)
                    (option.OTYPE == (int)OptionType.Put ? puts : calls)[option.STRIKE] = option;
                // Strikes of both kinds are merged and sorted ascending, so the neighbors one step
                // up and one step down serve as a shape's wings.
                var strikes = calls.Keys.Union(puts.Keys).OrderBy(k => k).ToList();
                for (int i = 0; i < strikes.Count; i++)
                {
                    double strike = strikes[i];
                    // NaN marks a missing neighbor at either end of the strike list, so Find
                    // returns null there and any shape needing that neighbor is dropped at that
                    // strike.
                    double up = i + 1 < strikes.Count ? strikes[i + 1] : double.NaN;
                    double down = i > 0 ? strikes[i - 1] : double.NaN;
                    // The invariant culture keeps the month abbreviation and the decimal point
                    // fixed. A strike of 102.5 prints as 102.5, and 100 prints as 100.
                    string name = string.Format(CultureInfo.InvariantCulture, "{0} {1:ddMMMyy} {2:0.##} ", symbol, expiration.Key, strike);
                    string callName = name + SpreadNames[shape, 0];
                    string putName = name + SpreadNames[shape, 1];
                    var c = Find(calls, strike);
                    var p = Find(puts, strike);
                    Spread call;
                    Spread put;
                    // Shapes: 0 is a single call and a single put at the strike. 1 is a long and a
                    // short straddle. 2 is a long and a short strangle of the strike's put and the
                    // call one step up. 3 is a call and a put butterfly, 1/-2/1 over down, strike
                    // and up. 4 is long one at the strike and short two at the next strike, up for
                    // calls and down for puts.
                    switch (shape)
                    {
                        case 0:
                            call = MakeSpread(symbol, callName, new[] { c }, 1);
                            put = MakeSpread(symbol, putName, new[] { p }, 1);
                            break;
                        case 1:
                            call = MakeSpread(symbol, callName, new[] { c, p }, 1, 1);
                            put = MakeSpread(symbol, putName, new[] { c, p }, -1, -1);
                            break;
                        case 2:
                            call = MakeSpread(symbol, callName, new[] { p, Find(calls, up) }, 1, 1);
                            put = MakeSpread(symbol, putName, new[] { p, Find(calls, up) }, -1, -1);
                            break;
                        case 3:
                            call = MakeSpread(symbol, callName, new[] { Find(calls, down), c, Find(calls, up) }, 1, -2, 1);
                            put = MakeSpread(symbol, putName, new[] { Find(puts, down), p, Find(puts, up) }, 1, -2, 1);
                            break;
                        default:
                            call = MakeSpread(symbol, callName, new[] { c, Find(calls, up) }, 1, -2);
                            put = MakeSpread(symbol, putName, new[] { p, Find(puts, down) }, 1, -2);
                            break;
                    }
                    // A strike gets a container only if at least one side could be built.
                    // Containers are keyed by strike in a sorted dictionary, so the list comes
                    // back in ascending strike order, each container holding call and put spreads
                    // per expiration date.
                    if (call == null && put == null)
                        continue;
                    TwoSpreadsContainer container;
                    if (!containers.TryGetValue(strike, out container))
                        containers.Add(strike, container = new TwoSpreadsContainer(strike));
                    if (call != null)
                        container.CallSpreads[expiration.Key] = call;
                    if (put != null)
                        container.PutSpreads[expiration.Key] = put;
                }
            }
            return containers.Values.ToList();
        }

        public void SetSpread(Spread spread)
        {
            // A null spread or a spread with no legs is ignored.
            if (spread == null || spread.Legs.Count == 0)
                return;
            // The new position gets quantity 1, is selected, and takes the spread's underlier or,
            // if that is null, the current one.
            var position = _dataSet.Positions.NewPositionsRow();
            position.USYMBOL = spread.USymbol ?? _underlier;
            position.DESCRIPTION = spread.Description ?? "";
            position.QUANTITY = 1;
            position.SELECTED = true;
            _dataSet.Positions.Rows.Add(position);
            foreach (var item in spread.Legs)
            {
                int size;
                double mid = GetMid(_dataSet, item.Symbol, out size);
                var leg = _dataSet.Legs.NewLegsRow();
                // Legs are tied to the position by its ID, which is read after the position row is
                // in the table.
                leg.POSITION_ID = position.ID;
                leg.SYMBOL = item.Symbol;
                leg.QUANTITY = item.Quantity;
                // A leg is priced at the current mid when its symbol is loaded, and otherwise at
                // the price the spread carries.
                leg.PRICE = double.IsNaN(mid) ? item.Price : mid;
                leg.SELECTED = true;
                _dataSet.Legs.Rows.Add(leg);
            }
            // Moves the current cell to the new position so its legs show. The cell is set only
            // when it is visible, because the grid refuses an invisible current cell.
            var gridRow = _positionsGrid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => RowAt(_positionsGrid, r.Index) == position);
            if (gridRow != null && gridRow.Cells["Description"].Visible)
                _positionsGrid.CurrentCell = gridRow.Cells["Description"];
            ShowLegs();
        }

        /// <summary>
        /// With all true, every visible position counts; otherwise only selected positions count.
        /// Leg quantities are multiplied by the position quantity: a leg of -2 in a position of 3
        /// gives -6. Positions left with no legs are omitted.
        /// </summary>
        public Spread[] GetSelectedVisibleSpreads(bool all)
        {
            var spreads = new List<Spread>();
            foreach (var position in VisiblePositions().Where(p => all || p.SELECTED))
            {
                var spread = new Spread { Description = position.DESCRIPTION, USymbol = position.USYMBOL };
                foreach (var leg in position.GetLegsRows().Where(l => l.SELECTED || !_canSelectLegs))
                    spread.AddLeg(leg.SYMBOL, leg.QUANTITY * position.QUANTITY, leg.PRICE);
                if (spread.Legs.Count > 0)
                    spreads.Add(spread);
            }
            return spreads.ToArray();
        }

        public void SavePositions(string file)
        {
            // Only Positions and Legs are copied, so the quote tables are not written.
            var data = new PositionsDataSet();
            CopyPositions(_dataSet, data);
            data.WriteXml(file);
        }

        public void ReadPositions(string file)
        {
            // Reading into a separate set first leaves the current data untouched if the file
            // cannot be read.
            var data = new PositionsDataSet();
            using (var stream = File.OpenRead(file))
                data.ReadXml(stream);
            // Legs are cleared before positions, and CopyPositions imports positions before legs,
            // so a leg is never in the table without its position.
            _dataSet.Legs.Clear();
            _dataSet.Positions.Clear();
            CopyPositions(data, _dataSet);
            ShowLegs();
        }

        public void SaveLayout(string file)
        {
            _layout.Save(file);
        }

        public void RestoreLayout(string file)
        {
            _layout.Restore(file);
            // Restored visibility can override the leg check box column, so CanSelectLegs is
            // applied again afterwards.
            CanSelectLegs = _canSelectLegs;
        }

        public void RestoreDefaultLayout()
        {
            _layout.RestoreDefault();
            CanSelectLegs = _canSelectLegs;
        }

        #endregion

        #region Shared grid and quote helpers (used by the other list controls)

        internal static DataGridView CreateGrid(string name)
        {
            var grid = new DataGridView();
            grid.Name = name;
            grid.Dock = DockStyle.Fill;
            // Only columns added through AddColumn appear.
            grid.AutoGenerateColumns = false;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.RowHeadersVisible = false;
            grid.MultiSelect = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.BackgroundColor = Color.Black;
            grid.GridColor = Color.FromArgb(64, 64, 64);
            grid.BorderStyle = BorderStyle.None;
            grid.EnableHeadersVisualStyles = false;
            grid.DefaultCellStyle.BackColor = Color.Black;
            grid.DefaultCellStyle.ForeColor = Color.White;
            grid.DefaultCellStyle.SelectionBackColor = Color.FromArgb(40, 60, 100);
            grid.DefaultCellStyle.SelectionForeColor = Color.White;
            grid.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(32, 32, 32);
            grid.ColumnHeadersDefaultCellStyle.ForeColor = Color.Silver;
            grid.ColumnHeadersDefaultCellStyle.SelectionBackColor = Color.FromArgb(32, 32, 32);
            // These handlers are static and act on the sender, so every grid built here gets the
            // same check box, error and button behavior.
            grid.CurrentCellDirtyStateChanged += GridCurrentCellDirtyStateChanged;
            grid.CellMouseUp += GridCellMouseUp;
            grid.DataError += GridDataError;
            grid.CellPainting += GridCellPainting;
            return grid;
        }

        internal static DataGridViewColumn AddColumn(DataGridView grid, DataGridViewColumn column, string name, string property, string format, int width)
        {
            column.Name = name;
            // Check box columns get a blank header.
            column.HeaderText = column is DataGridViewCheckBoxColumn ? "" : name;
            column.DataPropertyName = property ?? "";
            column.DefaultCellStyle.Format = format ?? "";
            column.Width = width;
            column.ReadOnly = true;
            grid.Columns.Add(column);
            return column;
        }

        internal static void AddButton(DataGridView grid, string text)
        {
            // The column Name equals the button text, which is how GridCellContentClick recognizes
            // Send and Delete.
            AddColumn(grid, new DataGridViewButtonColumn { Text = text, UseColumnTextForButtonValue = true }, text, null, null, 50);
        }

        internal static DataRow RowAt(DataGridView grid, int index)
        {
            // Returns null for the header index -1, for out-of-range indexes, and for rows not
            // bound to a DataRowView.
            var item = index >= 0 && index < grid.Rows.Count ? grid.Rows[index].DataBoundItem as DataRowView : null;
            return item == null ? null : item.Row;
        }

        internal static string Filter(string column, string value)
        {
            // Builds a DataView filter with quotes doubled: O'X gives USYMBOL = 'O''X'. Null
            // counts as empty.
            return column + " = '" + (value ?? "").Replace("'", "''") + "'";
        }

        // NaN when the symbol is not loaded; an underlier's contract size is 1
        internal static double GetMid(PositionsDataSet dataSet, string symbol, out int contractSize)
        {
            var option = dataSet.GetOptionBySymbol(symbol);
            if (option != null)
            {
                contractSize = option.CONTRACTSIZE;
                return (option.BID + option.ASK) / 2;
            }
            var underlier = dataSet.GetUnderlierBySymbol(symbol);
            // An unknown symbol reports a contract size of 100.
            contractSize = underlier == null ? 100 : 1;
            if (underlier == null)
                return double.NaN;
            // An underlier whose bid plus ask is not above zero falls back to its last price.
            return underlier.BID + underlier.ASK > 0 ? (underlier.BID + underlier.ASK) / 2 : underlier.LAST;
        }

        #endregion

        #region Private members

        private static void GridCurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            var grid = (DataGridView)sender;
            // Check box edits are committed at once, so SELECTED reaches the row and
            // PositionsColumnChanged fires without leaving the cell.
            if (grid.CurrentCell is DataGridViewCheckBoxCell)
                grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private static void GridCellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            var grid = (DataGridView)sender;
            // Ends the edit when the mouse is released over a check box cell, completing the
            // commit above.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && grid.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn)
                grid.EndEdit();
        }

        private static void GridDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Errors from invalid cell input are absorbed here rather than raised by the grid.
            e.ThrowException = false;
        }

        private static void GridCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            var grid = (DataGridView)sender;
            var button = e.RowIndex < 0 || e.ColumnIndex < 0 ? null : grid.Columns[e.ColumnIndex] as DataGridViewButtonColumn;
            if (button == null)
                return;
            // Draws a flat dark button, inset 2 pixels with a gray border and white text, over a
            // black cell. Handled stops the default painting.
            var box = new Rectangle(e.CellBounds.X + 2, e.CellBounds.Y + 2, e.CellBounds.Width - 5, e.CellBounds.Height - 5);
            e.Graphics.FillRectangle(Brushes.Black, e.CellBounds);
            e.Paint(e.CellBounds, DataGridViewPaintParts.Border);
            e.Graphics.FillRectangle(ButtonBrush, box);
            e.Graphics.DrawRectangle(Pens.Gray, box);
            TextRenderer.DrawText(e.Graphics, button.Text, e.CellStyle.Font, box, Color.White);
            e.Handled = true;
        }

        private static Spread MakeSpread(string symbol, string description, PositionsDataSet.OptionsRow[] rows, params int[] quantities)
        {
            // A missing row, such as an absent strike or wing, voids the whole spread. Quantities
            // pair with rows by position, and each leg is priced at its row's bid-ask mid.
            if (rows.Any(r => r == null))
                return null;
            var spread = new Spread { USymbol = symbol, Description = description };
            for (int leg = 0; leg < rows.Length; leg++)
                spread.AddLeg(rows[leg].SYMBOL, quantities[leg], (rows[leg].BID + rows[leg].ASK) / 2);
            return spread;
        }

        private static bool IsQuarterly(DateTime date)
        {
            // Quarterly means the last weekday of March, June, September or December. A month
            // ending on a Sunday steps back two days to Friday.
            if (date.Month % 3 != 0)
                return false;
            var last = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
            while (last.DayOfWeek == DayOfWeek.Saturday || last.DayOfWeek == DayOfWeek.Sunday)
                last = last.AddDays(-1);
            return date == last;
        }

        private static bool IsThirdFriday(DateTime date)
        {
            // (Day-1)/7 equals 2 only for days 15 to 21, the only span that can hold the third
            // Friday.
            return date.DayOfWeek == DayOfWeek.Friday && (date.Day - 1) / 7 == 2;
        }

        private static PositionsDataSet.OptionsRow Find(Dictionary<double, PositionsDataSet.OptionsRow> options, double strike)
        {
            PositionsDataSet.OptionsRow option;
            return options.TryGetValue(strike, out option) ? option : null;
        }

        private static void CopyPositions(PositionsDataSet from, PositionsDataSet to)
        {
            foreach (DataRow row in from.Positions.Rows)
                to.Positions.ImportRow(row);
            foreach (DataRow row in from.Legs.Rows)
                to.Legs.ImportRow(row);
        }

        private IEnumerable<PositionsDataSet.PositionsRow> VisiblePositions()
        {
            // Copied into a list, so the result does not follow later changes to the view.
            return _positionsView.Cast<DataRowView>().Select(v => (PositionsDataSet.PositionsRow)v.Row).ToList();
        }

        private PositionsDataSet.PositionsRow CurrentPosition()
        {
            return _positionsGrid.CurrentRow == null ? null : RowAt(_positionsGrid, _positionsGrid.CurrentRow.Index) as PositionsDataSet.PositionsRow;
        }

        private void ShowLegs()
        {
            var position = CurrentPosition();
            // A missing or detached current position shows no legs. The filter is assigned only
            // when it differs, which avoids a needless refilter.
            string filter = "POSITION_ID = " + (position == null || position.RowState == DataRowState.Detached ? -1 : position.ID);
            if (_legsView.RowFilter != filter)
                _legsView.RowFilter = filter;
        }

        private void PositionsGridCurrentCellChanged(object sender, EventArgs e)
        {
            ShowLegs();
        }

        private void QuotesRowChanged(object sender, DataRowChangeEventArgs e)
        {
            _positionsGrid.Invalidate();
            _legsGrid.Invalidate();
        }

        private void PositionsColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            // Only SELECTED and QUANTITY changes on rows that belong to a table cause a repaint
            // and an event; detached rows are ignored.
            if (e.Row.RowState == DataRowState.Detached || (e.Column.ColumnName != "SELECTED" && e.Column.ColumnName != "QUANTITY"))
                return;
            _positionsGrid.Invalidate();
            _legsGrid.Invalidate();
            var handler = PositionListDataChanged;
            if (handler != null)
                handler(this, e);
        }

        private void GridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var grid = (DataGridView)sender;
            string name = grid.Columns[e.ColumnIndex].Name;
            var row = RowAt(grid, e.RowIndex);
            if (row == null || row.RowState == DataRowState.Detached || row.RowState == DataRowState.Deleted)
                return;
            double result;
            int size;
            var leg = row as PositionsDataSet.LegsRow;
            var position = row as PositionsDataSet.PositionsRow;
            // Leg rows fill Mid, and position rows fill Entry, Value and P/L; every other cell
            // keeps the default formatting.
            if (leg != null && name == "Mid")
            {
                result = GetMid(_dataSet, leg.SYMBOL, out size);
            }
            else if (position != null && (name == "Entry" || name == "Value" || name == "P/L"))
            {
                double entry = 0;
                double value = 0;
                foreach (var item in position.GetLegsRows())
                {
                    double mid = GetMid(_dataSet, item.SYMBOL, out size);
                    // Each leg counts quantity × contract size × price. Example: a leg of 1 with
                    // price 2.00, mid 2.50 and size 100, in a position of 2, gives Entry 400,
                    // Value 500 and P/L 200.
                    entry += item.QUANTITY * size * item.PRICE;
                    value += item.QUANTITY * size * mid;
                }
                result = position.QUANTITY * (name == "Entry" ? entry : name == "Value" ? value : value - entry);
                if (name == "P/L")
                    e.CellStyle.ForeColor = result < 0 ? Color.Tomato : Color.LimeGreen;
            }
            else
            {
                return;
            }
            // A NaN result, such as from a leg whose quote is not loaded, shows as an empty cell.
            e.Value = double.IsNaN(result) ? "" : result.ToString("0.00");
            e.FormattingApplied = true;
        }

        private void GridCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            var grid = (DataGridView)sender;
            var row = RowAt(grid, e.RowIndex);
            string name = e.ColumnIndex < 0 ? "" : grid.Columns[e.ColumnIndex].Name;
            if (row == null || (name != "Send" && name != "Delete"))
                return;
            // The action is queued through BeginInvoke, so rows are changed or removed only after
            // the grid has finished handling the click.
            BeginInvoke(new Action<DataRow, string>(RowButtonClick), row, name);
        }

        private void RowButtonClick(DataRow row, string name)
        {
            var leg = row as PositionsDataSet.LegsRow;
            // A leg row finds its position by POSITION_ID through Rows.Find. A row detached in the
            // meantime, or a leg whose position is gone, does nothing.
            var position = leg == null ? (PositionsDataSet.PositionsRow)row : _dataSet.Positions.Rows.Find(leg.POSITION_ID) as PositionsDataSet.PositionsRow;
            if (row.RowState == DataRowState.Detached || position == null)
                return;
            if (name == "Send")
                SendOrder(position, leg);
            else
                DeleteRow(position, leg);
        }

        private void SendOrder(PositionsDataSet.PositionsRow position, PositionsDataSet.LegsRow single)
        {
            // Sends the whole position, or only the one leg when single is given.
            var legs = single == null ? position.GetLegsRows() : new[] { single };
            if (legs.Length == 0)
                return;
            var order = new OrderInfo(_dataSet);
            order.BaseSymbol = position.USYMBOL;
            order.ShortDescription = single == null ? position.DESCRIPTION : single.SYMBOL;
            // The order quantity is unsigned; each leg's Side carries the direction.
            order.Quantity = Math.Abs(single == null ? position.QUANTITY : single.QUANTITY * position.QUANTITY);
            order.Symbol = legs[0].SYMBOL;
            foreach (var leg in legs)
            {
                int quantity = leg.QUANTITY * position.QUANTITY;
                var option = _dataSet.GetOptionBySymbol(leg.SYMBOL);
                var orderLeg = new OrderInfo.OrderLeg();
                // Leg quantity times position quantity gives the signed size. Zero or more is LONG
                // and negative is SHORT, and the size is stored as its absolute value.
                orderLeg.Side = quantity >= 0 ? Side.LONG : Side.SHORT;
                orderLeg.Quantity = Math.Abs(quantity);
                orderLeg.Symbol = leg.SYMBOL;
                orderLeg.BaseSymbol = position.USYMBOL;
                // A symbol not found in Options is sent as an equity, without expiration or
                // strike.
                orderLeg.Instrument = option == null ? InstrumentType.Equity : InstrumentType.Option;
                if (option != null)
                {
                    orderLeg.ExpirationDate = option.EXPIRATION;
                    orderLeg.StrikePrice = option.STRIKE;
                    orderLeg.PutOrCall = option.OTYPE == (int)OptionType.Put ? 1 : 0;
                }
                order.Legs.Add(orderLeg);
            }
            // Quotes start before the event is raised, so the handler already sees Bid, Ask and
            // Mid.
            order.DataCalculator.Start();
            var args = new SendOrderEventArg(order);
            var handler = OnSendOrder;
            if (handler != null)
                handler(this, args);
            // If no handler sets Handeled, the calculator is detached again and the order bar IDs
            // keep their previous values.
            if (!args.Handeled)
            {
                order.DataCalculator.Stop();
                return;
            }
            // Records which position, and which leg (-1 for the whole position), is now in the
            // order bar.
            OrderBarSpreadId = position.ID;
            OrderBarLegId = single == null ? -1 : single.ID;
        }

        private void DeleteRow(PositionsDataSet.PositionsRow position, PositionsDataSet.LegsRow leg)
        {
            // The ID is read before the rows leave the table.
            long id = leg == null ? position.ID : leg.ID;
            // Deleting a position removes all of its legs first, then the position itself.
            foreach (var item in leg == null ? position.GetLegsRows() : new[] { leg })
                _dataSet.Legs.Rows.Remove(item);
            if (leg == null)
                _dataSet.Positions.Rows.Remove(position);
            ShowLegs();
            var deleted = OnDeleteRow;
            if (deleted != null)
                deleted(this, new DeleteRowEventArg(leg != null, id));
            var changed = PositionListDataChanged;
            if (changed != null)
                changed(this, new DataColumnChangeEventArgs(leg ?? (DataRow)position, null, null));
        }

        #endregion
    }
}
