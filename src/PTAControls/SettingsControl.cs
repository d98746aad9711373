/*
 * Builds a scrolling panel of labelled editors, each tied by name to a column of the single row in
 * a SettingsDataSet, and keeps editors and row in step in both directions. The constructor lays
 * out headings and editors top to bottom and registers each editor against its column. Editor
 * events call Commit to write the row, and row change events redraw the matching editor and raise
 * SettingsChanged. Three flags stop the loops this would cause, and the account list is rebuilt
 * from an optional positions table whose events may arrive off the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PTAControls
{
    /// <summary>
    /// The column is null after a whole-row load or reset, meaning every setting may have changed.
    /// </summary>
    public delegate void SettingsChangedEventHandler(object sender, DataColumn column);

    public class SettingsControl : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Shared fill colour for editors; checkboxes are set back to black after AddEditor applies
        /// it.
        /// </summary>
        private static readonly Color EditorBackColor = Color.FromArgb(32, 32, 32);

        /// <summary>
        /// The constructor adds the one Settings row that Row reads at index 0.
        /// </summary>
        private readonly SettingsDataSet _dataSet = new SettingsDataSet();
        private readonly Panel _panel;
        /// <summary>
        /// Each editor's Name is its column name, which ShowValue and the change handlers use to
        /// find the row cell.
        /// </summary>
        private readonly Dictionary<DataColumn, Control> _editors = new Dictionary<DataColumn, Control>();
        /// <summary>
        /// Parallel to the account combo's Items, with index 0 the empty string for all accounts.
        /// It is the combo's Tag and is refilled in place by RefreshAccounts, so the Tag reference
        /// stays valid.
        /// </summary>
        private readonly List<object> _accountValues = new List<object>();
        private readonly ComboBox _accounts;
        private PositionsDataSet.AccountsDataTable _accountsTable;
        /// <summary>
        /// Y position for the next heading or editor; AddHeading and AddEditor advance it, so the
        /// order of the Add calls sets the visual order.
        /// </summary>
        private int _top = 6;
        /// <summary>
        /// Set during LoadRow so per-column change events neither redraw nor raise SettingsChanged.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Set while ShowValues writes into editors; Commit then ignores the editor events those
        /// writes trigger.
        /// </summary>
        private bool _showing;
        /// <summary>
        /// Set while Commit writes the row, so SettingsColumnChanged does not redraw the editor the
        /// user is typing in.
        /// </summary>
        private bool _committing;
        /// <summary>
        /// Written by ColumnChanging and read by the following ColumnChanged; false means the
        /// proposed value equalled the old one.
        /// </summary>
        private bool _valueChanges;

        public SettingsControl()
        {
            BackColor = Color.Black;
            // The row must exist before the editors are filled below and before any Commit.
            _dataSet.Settings.Rows.Add(_dataSet.Settings.NewSettingsRow());
            // ColumnChanging is hooked as well, because it can still see the old value and record
            // whether the new one differs.
            _dataSet.Settings.ColumnChanging += SettingsColumnChanging;
            _dataSet.Settings.ColumnChanged += SettingsColumnChanged;
            _panel = new Panel();
            _panel.Dock = DockStyle.Fill;
            _panel.AutoScroll = true;
            _panel.BackColor = Color.Black;
            Controls.Add(_panel);

            AddHeading("Option chains");
            AddCheckBox("ShowWeekleys", "Show weeklys");
            AddCheckBox("ShowQuarterlys", "Show quarterlys");
            AddNumber("ProximityOnStrikes", "Strikes each side", 1, 50, 0);
            AddNumber("ProximityOnExpirations", "Expirations", 1, 20, 0);
            AddHeading("Pricing");
            AddEnum("PricingModel", "Pricing model", typeof(PricingModelId));
            AddNumber("InterestRateFixedValue", "Interest rate %", 0, 20, 2);
            // AddNumber gives whole-number editors a step of 1; this one steps by 100 instead.
            AddNumber("UpdateRate", "Update rate (ms)", 100, 60000, 0).Increment = 100;
            AddHeading("Graph");
            AddEnum("GraphType", "Graph type", typeof(ChartTypeId));
            AddEnum("OptVolatilityType", "Volatility", typeof(OptionVolatilityTypeId));
            AddNumber("OptVolatilityFixedValue", "Fixed volatility %", 1, 300, 1);
            AddNumber("OptVolatilityTrimValue", "Volatility trim %", -90, 300, 1);
            AddNumber("XShift", "X shift %", -100, 100, 1);
            AddNumber("XZoom", "X zoom %", 1, 100, 1);
            AddNumber("NumPlots", "Number of plots", 2, 4, 0);
            // Creates editors for Plot1Color to Plot4Color, matching the four colour columns.
            for (int i = 1; i <= 4; i++)
                AddColor("Plot" + i + "Color", "Plot " + i + " colour");
            AddEnum("GraphPositionsOfType", "Graph positions of type", typeof(GraphPositionsType));
            AddCheckBox("ShowCrossPoints", "Show cross points");
            AddCheckBox("ShowProbabilityCone", "Show probability cone");
            AddHeading("Real positions");
            // Kept in a field because ShowValue treats this combo specially; its items come from
            // RefreshAccounts, not from AddCombo.
            _accounts = AddCombo("ShowRealPositionsForAccount", "Account", _accountValues);
            AddCheckBox("ShowFlatRealPositions", "Show flat real positions");
            AddHeading("Workspace");
            AddCheckBox("WorkspaceSaveOnExit", "Save workspace on exit");
            // Fills every editor from the default row; _showing keeps these writes from committing
            // back.
            ShowValues(_editors.Values);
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

        /// <summary>
        /// Moves the three change handlers from the previous accounts table to the new one so only
        /// one table drives the account list; null detaches and leaves only the saved account
        /// choice. Then rebuilds the combo.
        /// </summary>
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
            ShowValues(new Control[] { _accounts });
        }

        public void SetDefaultAccounts(PositionsDataSet positions)
        {
            InitRealtimeData(positions);
        }

        /// <summary>
        /// Reads a file written by SaveSettings, with its schema, into a plain DataSet and copies
        /// its first Settings row into this row by column name. A missing or empty table, or a
        /// column absent from the file, gives the column default; extra columns in the file are
        /// ignored.
        /// </summary>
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
            // The schema is written with the data so LoadSettings can read typed values back with
            // ReadSchema.
            _dataSet.WriteXml(file, XmlWriteMode.WriteSchema);
        }

        public void LoadDefaultSettings()
        {
            LoadRow(column => column.DefaultValue);
        }

        /// <summary>
        /// Sets every column from the given function with _loading on, then redraws all editors
        /// once and raises one SettingsChanged with a null column. The finally block clears
        /// _loading even if an assignment throws, though the redraw and event are then skipped.
        /// </summary>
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
            ShowValues(_editors.Values);
            RaiseSettingsChanged(null);
        }

        private void SettingsColumnChanging(object sender, DataColumnChangeEventArgs e)
        {
            // Equals compares boxed values, so writing the same int or bool again counts as no
            // change.
            _valueChanges = !Equals(e.Row[e.Column], e.ProposedValue);
        }

        /// <summary>
        /// Unchanged values and loads are ignored. A change from an editor only raises the event; a
        /// change made directly on the row also redraws its editor, and columns without an editor
        /// just raise the event.
        /// </summary>
        private void SettingsColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            if (_loading || !_valueChanges)
                return;
            Control editor;
            if (!_committing && _editors.TryGetValue(e.Column, out editor))
                ShowValues(new[] { editor });
            RaiseSettingsChanged(e.Column);
        }

        private void ShowValues(IEnumerable<Control> editors)
        {
            _showing = true;
            try
            {
                foreach (var editor in editors)
                    ShowValue(editor);
            }
            finally
            {
                _showing = false;
            }
        }

        /// <summary>
        /// Reads the cell named after the editor and writes it into the control by control type.
        /// The account combo is tested first because it is also a ComboBox but needs its items
        /// rebuilt.
        /// </summary>
        private void ShowValue(Control editor)
        {
            object value = Row[editor.Name];
            if (editor == _accounts)
                RefreshAccounts();
            else if (editor is CheckBox)
                ((CheckBox)editor).Checked = value is bool && (bool)value;
            else if (editor is NumericUpDown)
            {
                var number = (NumericUpDown)editor;
                // A null cell leaves the editor unchanged; otherwise the value is clamped, so a
                // loaded XZoom of 150 shows as 100 while the row still holds 150, since Commit
                // ignores this write.
                if (value != DBNull.Value)
                    number.Value = Math.Max(number.Minimum, Math.Min(number.Maximum, Convert.ToDecimal(value)));
            }
            else if (editor is ComboBox)
                ((ComboBox)editor).SelectedIndex = ((List<object>)editor.Tag).IndexOf(value);
            else
                editor.BackColor = value == DBNull.Value ? Color.Black : Color.FromArgb((int)value);
        }

        private void RaiseSettingsChanged(DataColumn column)
        {
            // The local copy keeps the handler from changing between the null check and the call.
            var handler = SettingsChanged;
            if (handler != null)
                handler(this, column);
        }

        /// <summary>
        /// Every editor handler writes through here.
        /// </summary>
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
            // DataTable events may fire on the thread that changed the table; BeginInvoke re-posts
            // the call to the UI thread, where InvokeRequired is false and the combo is refreshed.
            if (InvokeRequired)
                BeginInvoke(new EventHandler(AccountsChanged), sender, e);
            else
                ShowValues(new Control[] { _accounts });
        }

        /// <summary>
        /// Rebuilds the combo from the non-deleted, named rows of the accounts table, sorted, with
        /// All accounts first mapping to the empty string. A saved account missing from the table
        /// is appended so the choice survives: table B, A and saved C give All accounts, A, B, C
        /// and index 3. Called only through ShowValue, so _showing stops the index change from
        /// committing.
        /// </summary>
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
            // Each heading takes 6 pixels of space before it and 22 for itself.
            _top += 6;
            var heading = new Label();
            heading.Text = text;
            heading.Location = new Point(6, _top);
            heading.Size = new Size(280, 18);
            heading.ForeColor = Color.Silver;
            heading.Font = new Font(Font, FontStyle.Bold);
            _panel.Controls.Add(heading);
            _top += 22;
        }

        /// <summary>
        /// Places a caption at x 12 and the editor at x 165 on the current row, names and registers
        /// the editor, then moves down 27 pixels. The column name must exist in Settings, or the
        /// lookup returns null and the dictionary throws.
        /// </summary>
        private T AddEditor<T>(string column, string label, T editor) where T : Control
        {
            var caption = new Label();
            caption.Text = label;
            caption.Location = new Point(12, _top + 3);
            caption.Size = new Size(150, 18);
            caption.ForeColor = Color.White;
            _panel.Controls.Add(caption);
            editor.Name = column;
            editor.Location = new Point(165, _top);
            editor.Width = 130;
            editor.BackColor = EditorBackColor;
            editor.ForeColor = Color.White;
            _panel.Controls.Add(editor);
            _editors[_dataSet.Settings.Columns[column]] = editor;
            _top += 27;
            return editor;
        }

        private void AddCheckBox(string column, string label)
        {
            var box = new CheckBox { Height = 20, BackColor = Color.Black };
            box.CheckedChanged += CheckBoxCheckedChanged;
            AddEditor(column, label, box).BackColor = Color.Black;
        }

        private NumericUpDown AddNumber(string column, string label, decimal minimum, decimal maximum, int decimals)
        {
            var number = new NumberBox();
            number.Minimum = minimum;
            number.Maximum = maximum;
            number.DecimalPlaces = decimals;
            // Editors with decimal places step by 0.1, others by 1.
            number.Increment = decimals > 0 ? 0.1m : 1m;
            number.ValueChanged += NumberValueChanged;
            // TextChanged commits typed text before the control validates it; ValueChanged covers
            // the arrows and validation.
            number.TextChanged += NumberTextChanged;
            return AddEditor(column, label, number);
        }

        private ComboBox AddCombo(string column, string label, List<object> values)
        {
            var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, FlatStyle = FlatStyle.Flat };
            combo.Tag = values;
            combo.SelectedIndexChanged += ComboSelectedIndexChanged;
            return AddEditor(column, label, combo);
        }

        private void AddEnum(string column, string label, Type enumType)
        {
            var values = Enum.GetValues(enumType).Cast<Enum>().ToList();
            // Tag holds the enum values as ints, matching the int columns, and Items hold their
            // descriptions in the same order, so index i in one maps to index i in the other.
            AddCombo(column, label, values.Select(v => (object)Convert.ToInt32(v)).ToList())
                .Items.AddRange(values.Select(v => (object)Enums.GetDescription(v)).ToArray());
        }

        private void AddColor(string column, string label)
        {
            var button = new Button { FlatStyle = FlatStyle.Flat, Height = 21 };
            button.Click += ColorClick;
            AddEditor(column, label, button);
        }

        private void CheckBoxCheckedChanged(object sender, EventArgs e)
        {
            var box = (CheckBox)sender;
            Commit(box.Name, box.Checked);
        }

        private void NumberValueChanged(object sender, EventArgs e)
        {
            var number = (NumericUpDown)sender;
            // Converts the decimal to the column's type, int or double.
            Commit(number.Name, Convert.ChangeType(number.Value, _dataSet.Settings.Columns[number.Name].DataType));
        }

        private void NumberTextChanged(object sender, EventArgs e)
        {
            var number = (NumericUpDown)sender;
            decimal value;
            // Only text that parses and lies in range is committed, rounded to the editor's
            // decimal places: 5.256 with two places commits 5.26. Partial or out-of-range text is
            // left to the control.
            if (decimal.TryParse(number.Text, out value) && value >= number.Minimum && value <= number.Maximum)
                Commit(number.Name, Convert.ChangeType(Math.Round(value, number.DecimalPlaces), _dataSet.Settings.Columns[number.Name].DataType));
        }

        private void ComboSelectedIndexChanged(object sender, EventArgs e)
        {
            var combo = (ComboBox)sender;
            // -1 follows clearing the items or showing an unknown value, and is not committed.
            if (combo.SelectedIndex >= 0)
                Commit(combo.Name, ((List<object>)combo.Tag)[combo.SelectedIndex]);
        }

        /// <summary>
        /// Opens the colour dialog seeded with the button's colour; on OK it commits the ARGB int
        /// and then paints the button itself, since _committing stops the row change from redrawing
        /// it.
        /// </summary>
        private void ColorClick(object sender, EventArgs e)
        {
            var button = (Button)sender;
            using (var dialog = new ColorDialog())
            {
                dialog.Color = button.BackColor;
                dialog.FullOpen = true;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Commit(button.Name, dialog.Color.ToArgb());
                    button.BackColor = dialog.Color;
                }
            }
        }
    }
}
