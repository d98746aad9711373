/*
 * Shows a read-only grid over the Underliers table of a PositionsDataSet, filtered to a single
 * symbol. Setting DataSet builds a new DataView, applies the current symbol filter and binds the
 * grid; SetUnderlier changes only the filter. Column layout is saved and restored through
 * GridLayout.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace PTAControls
{
    public class UnderlierTickerControl : DevExpress.XtraEditors.XtraUserControl
    {
        private readonly DataGridView _grid;
        private readonly GridLayout _layout;
        private PositionsDataSet _dataSet;
        private DataView _view;
        /// <summary>
        /// Empty until SetUnderlier is called; the row filter is rebuilt from it each time.
        /// </summary>
        private string _symbol = "";

        public UnderlierTickerControl()
        {
            BackColor = Color.Black;
            _grid = PositionListControl.CreateGrid("Underlier");
            _grid.ReadOnly = true;
            _grid.ScrollBars = ScrollBars.None;
            _grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            _grid.ColumnHeadersHeight = 18;
            _grid.RowTemplate.Height = 20;
            _grid.DefaultCellStyle.SelectionBackColor = Color.Black;
            PositionListControl.AddColumn(_grid, new DataGridViewTextBoxColumn(), "Symbol", "SYMBOL", null, 80);
            PositionListControl.AddColumn(_grid, new DataGridViewTextBoxColumn(), "Description", "DESCRIPTION", null, 260);
            PositionListControl.AddColumn(_grid, new DataGridViewTextBoxColumn(), "Last", "LAST", "0.00", 80);
            PositionListControl.AddColumn(_grid, new DataGridViewTextBoxColumn(), "Bid", "BID", "0.00", 80);
            PositionListControl.AddColumn(_grid, new DataGridViewTextBoxColumn(), "Ask", "ASK", "0.00", 80);
            Controls.Add(_grid);
            _layout = new GridLayout(_grid);
        }

        public object MenuManager { get; set; }

        public PositionsDataSet DataSet
        {
            get { return _dataSet; }
            set
            {
                _dataSet = value;
                // The filter is applied before binding so the grid is never bound to the
                // unfiltered view; a null value unbinds the grid.
                _view = value == null ? null : new DataView(value.Underliers);
                ApplyFilter();
                _grid.DataSource = _view;
            }
        }

        public void SetUnderlier(string symbol)
        {
            // Null is treated as empty. With no view yet, the symbol is kept and applied when
            // DataSet is set.
            _symbol = symbol ?? "";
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

        private void ApplyFilter()
        {
            // Before DataSet is set there is no view, so only the stored symbol changes.
            if (_view != null)
                _view.RowFilter = PositionListControl.Filter("SYMBOL", _symbol);
        }
    }
}
