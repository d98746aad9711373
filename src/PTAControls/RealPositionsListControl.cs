/*
 * Shows the RealPositions table of a PositionsDataSet in a grid through a DataView filtered by
 * underlier, account and whether flat positions show. Selecting a row, or changing the quantity of
 * a selected one, is passed on through RealPositionListDataChanged, and GetSelectedItems turns the
 * visible rows into a Spread. The Close button builds an order that closes one position and offers
 * it through OnSendOrder.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using OptionsComplex2010;

namespace PTAControls
{
    public class RealPositionsListControl : DevExpress.XtraEditors.XtraUserControl
    {
        public delegate void RealPositionListDataChangeEventHandler(object sender, DataColumnChangeEventArgs e);

        private readonly DataGridView _grid;
        private readonly GridLayout _layout;
        private PositionsDataSet _dataSet;
        private DataView _view;
        private string _underlier = "";
        /// <summary>
        /// An empty account means no account filter, while the underlier is filtered even when
        /// empty.
        /// </summary>
        private string _account = "";
        /// <summary>
        /// True shows rows whose quantity is zero or null.
        /// </summary>
        private bool _showFlat = true;

        public RealPositionsListControl()
        {
            BackColor = Color.Black;
            OrderBarLegId = -1;
            _grid = PositionListControl.CreateGrid("RealPositions");
            // Only the Selected column is made editable here.
            PositionListControl.AddColumn(_grid, new DataGridViewCheckBoxColumn(), "Selected", "RP_SELECTED", null, 30).ReadOnly = false;
            PositionListControl.AddColumn(_grid, new DataGridViewTextBoxColumn(), "Account", "RP_Account", null, 90);
            PositionListControl.AddColumn(_grid, new DataGridViewTextBoxColumn(), "Symbol", "RP_Symbol", null, 150);
            PositionListControl.AddColumn(_grid, new DataGridViewTextBoxColumn(), "Quantity", "RP_Quantity", "0", 60);
            PositionListControl.AddColumn(_grid, new DataGridViewTextBoxColumn(), "Avg Price", "RP_AvgPrice", "0.00", 70);
            PositionListControl.AddColumn(_grid, new DataGridViewTextBoxColumn(), "Open P/L", "RP_OpenPL", "0.00", 80);
            PositionListControl.AddColumn(_grid, new DataGridViewTextBoxColumn(), "% Change", "RP_PercentChange", "P2", 70);
            PositionListControl.AddButton(_grid, "Close");
            _grid.CellFormatting += GridCellFormatting;
            _grid.CellContentClick += GridCellContentClick;
            Controls.Add(_grid);
            _layout = new GridLayout(_grid);
        }

        /// <summary>
        /// Unhooks the table event so the data set stops calling into a disposed control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _dataSet != null)
                _dataSet.RealPositions.ColumnChanged -= RealPositionsColumnChanged;
            base.Dispose(disposing);
        }

        #region Public members

        public event RealPositionListDataChangeEventHandler RealPositionListDataChanged;
        public event PositionListControl.PositionListSendOrderEventHandler OnSendOrder;

        public long OrderBarLegId { get; set; }

        public PositionsDataSet DataSet
        {
            get { return _dataSet; }
            set
            {
                // The old table is unhooked before the new view is made, and the filter is set
                // before binding so the grid never shows unfiltered rows.
                if (_dataSet != null)
                    _dataSet.RealPositions.ColumnChanged -= RealPositionsColumnChanged;
                _dataSet = value;
                _view = value == null ? null : new DataView(value.RealPositions);
                if (value != null)
                    value.RealPositions.ColumnChanged += RealPositionsColumnChanged;
                ApplyFilter();
                _grid.DataSource = _view;
            }
        }

        /// <summary>
        /// Only rows passing the current filter are read. With all false only checked rows count;
        /// rows with no symbol, no quantity or a zero quantity are skipped, and a missing average
        /// price becomes 0.
        /// </summary>
        public Spread GetSelectedItems(bool all)
        {
            var spread = new Spread { Description = "Real positions", USymbol = _underlier };
            if (_view == null)
                return spread;
            foreach (DataRowView item in _view)
            {
                var row = (PositionsDataSet.RealPositionsRow)item.Row;
                if ((all || row.RP_SELECTED) && !row.IsRP_SymbolNull() && !row.IsRP_QuantityNull() && row.RP_Quantity != 0)
                    spread.AddLeg(row.RP_Symbol, row.RP_Quantity, row.IsRP_AvgPriceNull() ? 0 : row.RP_AvgPrice);
            }
            return spread;
        }

        public void SetUnderlier(string symbol)
        {
            _underlier = symbol ?? "";
            ApplyFilter();
        }

        public void SetAccountFilter(string account)
        {
            // Null becomes empty, which ApplyFilter takes as no account filter.
            _account = account ?? "";
            ApplyFilter();
        }

        public void SetFlatFilter(bool showFlat)
        {
            _showFlat = showFlat;
            ApplyFilter();
        }

        public void SaveLayout(string file)
        {
            _layout.Save(file);
        }

        public void RestoreLayout(string file)
        {
            _layout.Restore(file);
        }

        public void RestoreDefaultLayout()
        {
            _layout.RestoreDefault();
        }

        #endregion

        #region Private members

        private void ApplyFilter()
        {
            if (_view == null)
                return;
            // Filter builds each clause; with an account set and flat rows hidden, the result is
            // the underlier clause AND the account clause AND a nonzero quantity test.
            string filter = PositionListControl.Filter("RP_USYMBOL", _underlier);
            if (_account.Length > 0)
                filter += " AND " + PositionListControl.Filter("RP_Account", _account);
            // ISNULL counts a missing quantity as 0, so those rows hide with the flat ones.
            if (!_showFlat)
                filter += " AND ISNULL(RP_Quantity, 0) <> 0";
            _view.RowFilter = filter;
        }

        private void RealPositionsColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            var handler = RealPositionListDataChanged;
            // Detached rows are ignored; a quantity change matters only for a selected row, as
            // only those enter the spread of GetSelectedItems(false).
            if (handler != null && e.Row.RowState != DataRowState.Detached
                && (e.Column.ColumnName == "RP_SELECTED" || (e.Column.ColumnName == "RP_Quantity" && (bool)e.Row["RP_SELECTED"])))
                handler(this, e);
        }

        private void GridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Negative open P/L is drawn in tomato, and zero or more in green.
            if (_grid.Columns[e.ColumnIndex].Name == "Open P/L" && e.Value is double)
                e.CellStyle.ForeColor = (double)e.Value < 0 ? Color.Tomato : Color.LimeGreen;
        }

        private void GridCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            var row = PositionListControl.RowAt(_grid, e.RowIndex) as PositionsDataSet.RealPositionsRow;
            // BeginInvoke runs ClosePosition after the grid's click handling returns.
            if (row != null && e.ColumnIndex >= 0 && _grid.Columns[e.ColumnIndex].Name == "Close")
                BeginInvoke(new Action<PositionsDataSet.RealPositionsRow>(ClosePosition), row);
        }

        private void ClosePosition(PositionsDataSet.RealPositionsRow row)
        {
            // The row is checked again because the call is deferred and the row may have been
            // deleted or zeroed meanwhile.
            if (row.RowState == DataRowState.Detached || row.RowState == DataRowState.Deleted
                || row.IsRP_SymbolNull() || row.IsRP_QuantityNull() || row.RP_Quantity == 0)
                return;
            // The order size is the absolute holding: −3 and 3 both give 3, and the side tells
            // them apart.
            int quantity = Math.Abs(row.RP_Quantity);
            var order = new OrderInfo(_dataSet);
            order.Account = row.IsRP_AccountNull() ? null : row.RP_Account;
            order.BaseSymbol = row.RP_USYMBOL;
            order.Symbol = row.RP_Symbol;
            order.Quantity = quantity;
            order.ShortDescription = "Close " + row.RP_Symbol;
            var leg = new OrderInfo.OrderLeg();
            // A long position gets SHORTPEND, and a short one FLATPEND.
            leg.Side = row.RP_Quantity > 0 ? Side.SHORTPEND : Side.FLATPEND;
            leg.Quantity = quantity;
            leg.Symbol = row.RP_Symbol;
            leg.BaseSymbol = row.RP_USYMBOL;
            leg.Instrument = (InstrumentType)row.RP_InstrumentType;
            leg.StrikePrice = row.RP_STRIKE;
            // PutOrCall is 1 for a put and 0 otherwise.
            leg.PutOrCall = row.RP_OTYPE == OptionType.Put ? 1 : 0;
            if (!row.IsNull("RP_EXPIRATION"))
                leg.ExpirationDate = row.RP_EXPIRATION;
            order.Legs.Add(leg);
            // The calculator starts before the event and is stopped again when no handler sets
            // Handeled.
            order.DataCalculator.Start();
            var args = new SendOrderEventArg(order);
            var handler = OnSendOrder;
            if (handler != null)
                handler(this, args);
            if (!args.Handeled)
                order.DataCalculator.Stop();
        }

        #endregion
    }
}
