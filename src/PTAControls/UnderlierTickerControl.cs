using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace PTAControls
{
    /// <summary>
    /// A one-row strip with the current underlier's symbol, description and quote, bound to its row
    /// of the Underliers table, so it updates whenever the row changes.
    /// </summary>
    public class UnderlierTickerControl : DevExpress.XtraEditors.XtraUserControl
    {
        private readonly DataGridView _grid;
        private readonly GridLayout _layout;
        private PositionsDataSet _dataSet;
        private DataView _view;
        private string _symbol = "";

        public UnderlierTickerControl()
        {
            BackColor = Color.Black;
            _grid = new DataGridView
            {
                Name = "Underlier",
                Dock = DockStyle.Fill,
                AutoGenerateColumns = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                ReadOnly = true,
                ScrollBars = ScrollBars.None,
                BackgroundColor = Color.Black,
                GridColor = Color.FromArgb(64, 64, 64),
                BorderStyle = BorderStyle.None,
                EnableHeadersVisualStyles = false,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
                ColumnHeadersHeight = 18
            };
            _grid.RowTemplate.Height = 20;
            _grid.DefaultCellStyle.BackColor = Color.Black;
            _grid.DefaultCellStyle.ForeColor = Color.White;
            _grid.DefaultCellStyle.SelectionBackColor = Color.Black;
            _grid.DefaultCellStyle.SelectionForeColor = Color.White;
            _grid.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(32, 32, 32);
            _grid.ColumnHeadersDefaultCellStyle.ForeColor = Color.Silver;
            _grid.ColumnHeadersDefaultCellStyle.SelectionBackColor = Color.FromArgb(32, 32, 32);
            _grid.DataError += (sender, e) => e.ThrowException = false;
            AddColumn("SYMBOL", "Symbol", null, 80);
            AddColumn("DESCRIPTION", "Description", null, 260);
            AddColumn("LAST", "Last", "0.00", 80);
            AddColumn("BID", "Bid", "0.00", 80);
            AddColumn("ASK", "Ask", "0.00", 80);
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
                _view = value == null ? null : new DataView(value.Underliers);
                ApplyFilter();
                _grid.DataSource = _view;
            }
        }

        public void SetUnderlier(string symbol)
        {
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

        private void AddColumn(string property, string header, string format, int width)
        {
            var column = new DataGridViewTextBoxColumn
            {
                Name = property,
                HeaderText = header,
                DataPropertyName = property,
                Width = width,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            column.DefaultCellStyle.Format = format ?? "";
            if (format != null)
                column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            _grid.Columns.Add(column);
        }

        private void ApplyFilter()
        {
            if (_view != null)
                _view.RowFilter = string.Format("SYMBOL = '{0}'", _symbol.Replace("'", "''"));
        }
    }
}
