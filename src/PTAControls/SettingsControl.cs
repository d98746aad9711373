using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PTAControls
{
    public delegate void SettingsChangedEventHandler(object sender, DataColumn column);

    /// <summary>
    /// Owns the analyzer's settings (one row of SettingsDataSet) and shows one labelled editor per
    /// column. Raises SettingsChanged for each column whose value changes, from an editor or from code,
    /// and with a null column once after the whole row is loaded.
    /// </summary>
    public class SettingsControl : DevExpress.XtraEditors.XtraUserControl
    {
        private static readonly Color EditorBackColor = Color.FromArgb(32, 32, 32);

        private readonly SettingsDataSet _dataSet = new SettingsDataSet();
        private readonly Panel _panel;
        private readonly Dictionary<DataColumn, Action> _showers = new Dictionary<DataColumn, Action>();
        private readonly List<object> _accountValues = new List<object>();
        private readonly ComboBox _accounts;
        private PositionsDataSet.AccountsDataTable _accountsTable;
        private int _top = 6;
        private bool _loading;
        private bool _showing;
        private bool _committing;
        private bool _valueChanges;

        public SettingsControl()
        {
            BackColor = Color.Black;
            _dataSet.Settings.Rows.Add(_dataSet.Settings.NewSettingsRow());
            _dataSet.Settings.ColumnChanging += (sender, e) => _valueChanges = !SameValue(e.Row[e.Column], e.ProposedValue);
            _dataSet.Settings.ColumnChanged += SettingsColumnChanged;
            _panel = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.Black };
            Controls.Add(_panel);

            AddHeading("Option chains");
            AddCheckBox("ShowWeekleys", "Show weeklys");
            AddCheckBox("ShowQuarterlys", "Show quarterlys");
            AddNumber("ProximityOnStrikes", "Strikes each side", 1, 50, 0);
            AddNumber("ProximityOnExpirations", "Expirations", 1, 20, 0);
            AddHeading("Pricing");
            AddEnum("PricingModel", "Pricing model", typeof(PricingModelId));
            AddNumber("InterestRateFixedValue", "Interest rate %", 0, 20, 2);
            AddNumber("UpdateRate", "Update rate (ms)", 100, 60000, 0).Increment = 100;
            AddHeading("Graph");
            AddEnum("GraphType", "Graph type", typeof(ChartTypeId));
            AddEnum("OptVolatilityType", "Volatility", typeof(OptionVolatilityTypeId));
            AddNumber("OptVolatilityFixedValue", "Fixed volatility %", 1, 300, 1);
            AddNumber("OptVolatilityTrimValue", "Volatility trim %", -90, 300, 1);
            AddNumber("XShift", "X shift %", -100, 100, 1);
            AddNumber("XZoom", "X zoom %", 1, 100, 1);
            AddNumber("NumPlots", "Number of plots", 2, 4, 0);
            for (int i = 1; i <= 4; i++)
                AddColor("Plot" + i + "Color", "Plot " + i + " colour");
            AddEnum("GraphPositionsOfType", "Graph positions of type", typeof(GraphPositionsType));
            AddCheckBox("ShowCrossPoints", "Show cross points");
            AddCheckBox("ShowProbabilityCone", "Show probability cone");
            AddHeading("Real positions");
            _accounts = AddCombo("ShowRealPositionsForAccount", "Account", _accountValues);
            _showers[_dataSet.Settings.ShowRealPositionsForAccountColumn] = RefreshAccounts;
            AddCheckBox("ShowFlatRealPositions", "Show flat real positions");
            AddHeading("Workspace");
            AddCheckBox("WorkspaceSaveOnExit", "Save workspace on exit");
            ShowValues(_showers.Values);
        }

        public event SettingsChangedEventHandler SettingsChanged;

        public object MenuManager { get; set; }

        public SettingsDataSet DataSet
        {
            get { return _dataSet; }
        }

        private SettingsDataSet.SettingsRow Row
        {
            get { return _dataSet.Settings[0]; }
        }

        public void InitRealtimeData(PositionsDataSet positions)
        {
            if (_accountsTable != null)
            {
                _accountsTable.RowChanged -= AccountsChanged;
                _accountsTable.RowDeleted -= AccountsChanged;
                _accountsTable.TableCleared -= AccountsChanged;
            }
            _accountsTable = positions == null ? null : positions.Accounts;
            if (_accountsTable != null)
            {
                _accountsTable.RowChanged += AccountsChanged;
                _accountsTable.RowDeleted += AccountsChanged;
                _accountsTable.TableCleared += AccountsChanged;
            }
            ShowValues(new Action[] { RefreshAccounts });
        }

        public void SetDefaultAccounts(PositionsDataSet positions)
        {
            InitRealtimeData(positions);
        }

        public void LoadSettings(string file)
        {
            var loaded = new DataSet();
            using (var stream = File.OpenRead(file))
                loaded.ReadXml(stream, XmlReadMode.ReadSchema);
            var table = loaded.Tables["Settings"];
            var source = table != null && table.Rows.Count > 0 ? table.Rows[0] : null;
            LoadRow(column => source != null && source.Table.Columns.Contains(column.ColumnName) ? source[column.ColumnName] : column.DefaultValue);
        }

        public void SaveSettings(string file)
        {
            _dataSet.WriteXml(file, XmlWriteMode.WriteSchema);
        }

        public void LoadDefaultSettings()
        {
            LoadRow(column => column.DefaultValue);
        }

        public override void Refresh()
        {
            ShowValues(_showers.Values);
            base.Refresh();
        }

        private void LoadRow(Func<DataColumn, object> value)
        {
            _loading = true;
            try
            {
                foreach (DataColumn column in _dataSet.Settings.Columns)
                    Row[column] = value(column);
            }
            finally
            {
                _loading = false;
            }
            ShowValues(_showers.Values);
            RaiseSettingsChanged(null);
        }

        private void SettingsColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            if (_loading || !_valueChanges)
                return;
            Action show;
            if (!_committing && _showers.TryGetValue(e.Column, out show))
                ShowValues(new[] { show });
            RaiseSettingsChanged(e.Column);
        }

        private void ShowValues(IEnumerable<Action> showers)
        {
            _showing = true;
            try
            {
                foreach (var show in showers)
                    show();
            }
            finally
            {
                _showing = false;
            }
        }

        private void RaiseSettingsChanged(DataColumn column)
        {
            var handler = SettingsChanged;
            if (handler != null)
                handler(this, column);
        }

        private static bool SameValue(object a, object b)
        {
            var x = a as byte[];
            var y = b as byte[];
            return Equals(a, b) || (x != null && y != null && x.SequenceEqual(y));
        }

        private void Commit(string column, object value)
        {
            if (_showing)
                return;
            _committing = true;
            try
            {
                Row[column] = value;
            }
            finally
            {
                _committing = false;
            }
        }

        private void AccountsChanged(object sender, EventArgs e)
        {
            Action refresh = () => ShowValues(new Action[] { RefreshAccounts });
            if (InvokeRequired)
                BeginInvoke(refresh);
            else
                refresh();
        }

        private void RefreshAccounts()
        {
            var table = _accountsTable;
            var current = Row.IsShowRealPositionsForAccountNull() ? "" : Row.ShowRealPositionsForAccount;
            var names = table == null ? new List<string>() : table.Rows.Cast<DataRow>()
                .Where(r => r.RowState != DataRowState.Deleted && !r.IsNull(table.AC_AccountNameColumn))
                .Select(r => (string)r[table.AC_AccountNameColumn]).OrderBy(n => n).ToList();
            if (current.Length > 0 && !names.Contains(current))
                names.Add(current);
            _accountValues.Clear();
            _accountValues.Add("");
            _accountValues.AddRange(names);
            _accounts.Items.Clear();
            _accounts.Items.Add("All accounts");
            _accounts.Items.AddRange(names.ToArray());
            _accounts.SelectedIndex = _accountValues.IndexOf(current);
        }

        private void AddHeading(string text)
        {
            _top += 6;
            _panel.Controls.Add(new Label
            {
                Text = text,
                Location = new Point(6, _top),
                Size = new Size(280, 18),
                ForeColor = Color.Silver,
                Font = new Font(Font, FontStyle.Bold)
            });
            _top += 22;
        }

        private T AddEditor<T>(string column, string label, T editor, Action show) where T : Control
        {
            _panel.Controls.Add(new Label { Text = label, Location = new Point(12, _top + 3), Size = new Size(150, 18), ForeColor = Color.White });
            editor.Location = new Point(165, _top);
            editor.Width = 130;
            editor.BackColor = EditorBackColor;
            editor.ForeColor = Color.White;
            _panel.Controls.Add(editor);
            _showers[_dataSet.Settings.Columns[column]] = show;
            _top += 27;
            return editor;
        }

        private void AddCheckBox(string column, string label)
        {
            var box = new CheckBox { Height = 20, BackColor = Color.Black };
            box.CheckedChanged += (sender, e) => Commit(column, box.Checked);
            AddEditor(column, label, box, () => box.Checked = !Row.IsNull(column) && (bool)Row[column]).BackColor = Color.Black;
        }

        private NumericUpDown AddNumber(string column, string label, decimal minimum, decimal maximum, int decimals)
        {
            var type = _dataSet.Settings.Columns[column].DataType;
            var number = new NumericUpDown { Minimum = minimum, Maximum = maximum, DecimalPlaces = decimals, Increment = decimals > 0 ? 0.1m : 1m };
            number.ValueChanged += (sender, e) => Commit(column, Convert.ChangeType(number.Value, type));
            number.TextChanged += (sender, e) =>
            {
                decimal value;
                if (decimal.TryParse(number.Text, out value) && value >= minimum && value <= maximum)
                    Commit(column, Convert.ChangeType(Math.Round(value, decimals), type));
            };
            return AddEditor(column, label, number, () =>
            {
                if (!Row.IsNull(column))
                    number.Value = Math.Max(minimum, Math.Min(maximum, Convert.ToDecimal(Row[column])));
            });
        }

        private ComboBox AddCombo(string column, string label, List<object> values)
        {
            var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, FlatStyle = FlatStyle.Flat };
            combo.SelectedIndexChanged += (sender, e) =>
            {
                if (combo.SelectedIndex >= 0)
                    Commit(column, values[combo.SelectedIndex]);
            };
            return AddEditor(column, label, combo, () => combo.SelectedIndex = values.IndexOf(Row[column]));
        }

        private void AddEnum(string column, string label, Type enumType)
        {
            var values = Enum.GetValues(enumType).Cast<Enum>().ToList();
            AddCombo(column, label, values.Select(v => (object)Convert.ToInt32(v)).ToList())
                .Items.AddRange(values.Select(v => (object)Enums.GetDescription(v)).ToArray());
        }

        private void AddColor(string column, string label)
        {
            var button = new Button { FlatStyle = FlatStyle.Flat, Height = 21 };
            button.Click += (sender, e) =>
            {
                using (var dialog = new ColorDialog { Color = button.BackColor, FullOpen = true })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        Commit(column, dialog.Color.ToArgb());
                        button.BackColor = dialog.Color;
                    }
                }
            };
            AddEditor(column, label, button, () => button.BackColor = Row.IsNull(column) ? Color.Black : Color.FromArgb((int)Row[column]));
        }
    }
}
