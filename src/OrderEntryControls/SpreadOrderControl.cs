/*
 * Presents one spread order as a single row of editors and feeds the user's choices back into the
 * spread. SpreadOrderControl owns a SpreadOrderViewModel, whose SpreadOrderDataModel holds the
 * spread, the order settings and the underlying name. A change to the settings, the underlying or
 * the assigned spread raises Changed, and the bar redraws every editor. A change to the spread's
 * Bid, Ask or Mid raises QuotesChanged, and only the three quote labels update. Place copies the
 * editors into the spread and raises PlaceOrder; Clear raises ClearOrder. Both events pass the
 * spread to the host.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace OrderEntryControls
{
    /// <summary>
    /// Passes the sender together with the spread being placed or cleared.
    /// </summary>
    public delegate void SpreadEventHandler(object sender, ISpreadInfo spread);

    public class SpreadOrderControl : DevExpress.XtraEditors.XtraUserControl
    {
        private readonly SpreadOrderDataModel _model;
        private readonly Label _description;
        private readonly ComboBox _account;
        private readonly NumericUpDown _quantity;
        private readonly ComboBox _type;
        private readonly NumericUpDown _limit;
        private readonly NumericUpDown _stop;
        private readonly ComboBox _duration;
        private readonly ComboBox _route;
        private readonly Label _bid;
        private readonly Label _ask;
        private readonly Label _mid;
        private readonly Button _place;
        private readonly Button _clear;
        /// <summary>
        /// X position for the next field. Add advances it after each field, so the fields line up
        /// from left to right.
        /// </summary>
        private int _left = 4;

        public SpreadOrderControl()
        {
            BackColor = Color.Black;
            ForeColor = Color.White;
            ViewModel = new SpreadOrderViewModel();
            _model = ViewModel.DataModel;
            // Fields are laid out in the order they are added. The first starts at x=4 and is 135
            // wide, so the second begins at 143.
            _description = Add(new Label { AutoEllipsis = true }, "Order", 135);
            _account = Add(NewCombo(), "Account", 95);
            _quantity = Add(NewNumber(1, 1000000, 0), "Quantity", 60);
            _type = Add(NewCombo(), "Type", 85);
            _limit = Add(NewNumber(-100000, 100000, 2), "Limit", 70);
            _stop = Add(NewNumber(-100000, 100000, 2), "Stop", 70);
            _duration = Add(NewCombo(), "Duration", 65);
            _route = Add(NewCombo(), "Route", 70);
            _bid = Add(new Label(), "Bid", 50);
            _ask = Add(new Label(), "Ask", 50);
            _mid = Add(new Label(), "Mid", 50);
            _place = Add(NewButton("Place", Color.DarkGreen), "", 55);
            _clear = Add(NewButton("Clear", Color.FromArgb(64, 64, 64)), "", 55);
            // Handlers are wired only after every editor exists. HookMouseDown runs after all
            // children are added, so each of them raises LayoutClicked. ShowModel then fills the
            // editors from the default model.
            _type.SelectedIndexChanged += TypeSelectedIndexChanged;
            _place.Click += PlaceClick;
            _clear.Click += ClearClick;
            _model.Changed += ModelChanged;
            _model.QuotesChanged += ModelQuotesChanged;
            HookMouseDown(this);
            ShowModel();
        }

        public event EventHandler LayoutClicked;

        public SpreadOrderViewModel ViewModel { get; private set; }

        /// <summary>
        /// Places a gray caption at y=2 above the control at y=18, both the given width. Buttons
        /// get height 23 and other controls 21; labels are turned white.
        /// </summary>
        private T Add<T>(T control, string caption, int width) where T : Control
        {
            var label = new Label();
            label.Text = caption;
            label.Location = new Point(_left, 2);
            label.Size = new Size(width, 14);
            label.ForeColor = Color.Gray;
            Controls.Add(label);
            control.Location = new Point(_left, 18);
            control.Size = new Size(width, control is Button ? 23 : 21);
            if (control is Label)
                control.ForeColor = Color.White;
            Controls.Add(control);
            _left += width + 4;
            return control;
        }

        private static ComboBox NewCombo()
        {
            var combo = new ComboBox();
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.FlatStyle = FlatStyle.Flat;
            combo.BackColor = Color.FromArgb(32, 32, 32);
            combo.ForeColor = Color.White;
            return combo;
        }

        /// <summary>
        /// Editors with decimal places step by 0.05, and whole-number editors step by 1.
        /// </summary>
        private static NumericUpDown NewNumber(decimal minimum, decimal maximum, int decimals)
        {
            var number = new PTAControls.NumberBox();
            number.Minimum = minimum;
            number.Maximum = maximum;
            number.DecimalPlaces = decimals;
            number.Increment = decimals > 0 ? 0.05m : 1m;
            number.BackColor = Color.FromArgb(32, 32, 32);
            number.ForeColor = Color.White;
            return number;
        }

        private static Button NewButton(string text, Color backColor)
        {
            var button = new Button();
            button.Text = text;
            button.FlatStyle = FlatStyle.Flat;
            button.BackColor = backColor;
            button.ForeColor = Color.White;
            return button;
        }

        /// <summary>
        /// Hooks the control and all of its children recursively. Only controls that exist when
        /// this runs are hooked.
        /// </summary>
        private void HookMouseDown(Control control)
        {
            control.MouseDown += ControlMouseDown;
            foreach (Control child in control.Controls)
                HookMouseDown(child);
        }

        /// <summary>
        /// A mouse press anywhere on the bar raises LayoutClicked, with the bar itself as the
        /// sender.
        /// </summary>
        private void ControlMouseDown(object sender, MouseEventArgs e)
        {
            var handler = LayoutClicked;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private void ModelChanged(object sender, EventArgs e)
        {
            ShowModel();
        }

        private void ModelQuotesChanged(object sender, EventArgs e)
        {
            ShowQuotes();
        }

        /// <summary>
        /// Refills every editor from the spread and the settings. Quantity shows the absolute
        /// spread quantity, held between 1 and the editor's maximum: -3 shows as 3 and 0 shows as
        /// 1. Prices are clamped to the editor's range because NumericUpDown throws when Value is
        /// set outside Minimum..Maximum.
        /// </summary>
        private void ShowModel()
        {
            var spread = _model.Spread;
            var settings = _model.OrderSettings;
            // Trim drops the two separator spaces when either part is empty.
            _description.Text = (_model.Underlying.Name + "  " + spread.ShortDescription).Trim();
            Fill(_account, settings.Accounts, spread.Account);
            Fill(_type, settings.OrderTypes, spread.Type);
            Fill(_duration, settings.Durations, spread.Duration);
            Fill(_route, settings.Routes, spread.Route);
            // An increment below 1 is raised to 1.
            _quantity.Increment = Math.Max(1, settings.QuantityIncrement);
            _quantity.Value = Math.Min(_quantity.Maximum, Math.Max(1, Math.Abs(spread.Quantity)));
            _limit.Value = Clamp(_limit, spread.LimitPrice);
            _stop.Value = Clamp(_stop, spread.StopPrice);
            EnableEditors();
            ShowQuotes();
        }

        private void ShowQuotes()
        {
            var spread = _model.Spread;
            _bid.Text = spread.Bid.ToString("0.00");
            _ask.Text = spread.Ask.ToString("0.00");
            _mid.Text = spread.Mid.ToString("0.00");
        }

        private static decimal Clamp(NumericUpDown number, double value)
        {
            return Math.Min(number.Maximum, Math.Max(number.Minimum, (decimal)value));
        }

        /// <summary>
        /// Replaces the items and selects value when it is present. Otherwise Math.Min(0, Count-1)
        /// selects the first item, or -1 (no selection) for an empty list. BeginUpdate and
        /// EndUpdate prevent a redraw for each added item.
        /// </summary>
        private static void Fill(ComboBox combo, BindingList<string> items, string value)
        {
            combo.BeginUpdate();
            combo.Items.Clear();
            if (items != null)
                combo.Items.AddRange(items.Cast<object>().ToArray());
            combo.SelectedIndex = value != null && combo.Items.Contains(value) ? combo.Items.IndexOf(value) : Math.Min(0, combo.Items.Count - 1);
            combo.EndUpdate();
        }

        private void TypeSelectedIndexChanged(object sender, EventArgs e)
        {
            EnableEditors();
        }

        /// <summary>
        /// All editors and both buttons follow OrderSettings.Activate. Limit is enabled only for
        /// 'Limit' and 'Stop Limit', and Stop only for 'Stop Market' and 'Stop Limit', so any other
        /// type leaves both off. Runs on every type change and from ShowModel.
        /// </summary>
        private void EnableEditors()
        {
            bool active = _model.OrderSettings.Activate;
            var type = _type.SelectedItem as string;
            foreach (var control in new Control[] { _account, _quantity, _type, _duration, _route, _place, _clear })
                control.Enabled = active;
            _limit.Enabled = active && (type == "Limit" || type == "Stop Limit");
            _stop.Enabled = active && (type == "Stop Market" || type == "Stop Limit");
        }

        /// <summary>
        /// Writes the editor values back into the spread before raising PlaceOrder, so handlers see
        /// the edited values.
        /// </summary>
        private void PlaceClick(object sender, EventArgs e)
        {
            var spread = _model.Spread;
            spread.Account = _account.SelectedItem as string;
            int quantity = (int)_quantity.Value;
            // Current number of spreads, at least 1. Example: legs of 1 and 2 on a spread quantity
            // of 1, with 3 entered, become 3 and 6.
            int units = Math.Max(1, Math.Abs(spread.Quantity));
            // the bar's quantity is the number of spreads: each leg keeps its ratio to it
            foreach (PTAControls.OrderInfo.OrderLeg leg in spread.Legs)
                leg.Quantity = leg.Quantity / units * quantity;
            // The sign of the spread quantity is kept: a quantity of -2 with 5 entered becomes -5.
            spread.Quantity = (spread.Quantity < 0 ? -1 : 1) * quantity;
            spread.Type = _type.SelectedItem as string;
            spread.LimitPrice = (double)_limit.Value;
            spread.StopPrice = (double)_stop.Value;
            spread.Duration = _duration.SelectedItem as string;
            spread.Route = _route.SelectedItem as string;
            _model.OnPlaceOrder(this);
        }

        private void ClearClick(object sender, EventArgs e)
        {
            _model.OnClearOrder(this);
        }
    }

    /// <summary>
    /// Holds only the data model, which the bar reads through ViewModel.DataModel.
    /// </summary>
    public class SpreadOrderViewModel
    {
        public SpreadOrderViewModel()
        {
            DataModel = new SpreadOrderDataModel();
        }

        public SpreadOrderDataModel DataModel { get; private set; }
    }

    /// <summary>
    /// Owns the spread and the parts that describe it, and merges their change notices into Changed
    /// and QuotesChanged for the bar.
    /// </summary>
    public class SpreadOrderDataModel
    {
        /// <summary>
        /// Starts with an empty OrderInfo, so Spread is never null.
        /// </summary>
        private ISpreadInfo _spread = new PTAControls.OrderInfo();

        public SpreadOrderDataModel()
        {
            OrderSettings = new SpreadOrderSettings();
            Underlying = new SpreadUnderlying();
            OrderSettings.Changed += PartChanged;
            Underlying.Changed += PartChanged;
            _spread.PropertyChanged += SpreadPropertyChanged;
        }

        public event SpreadEventHandler PlaceOrder;
        public event SpreadEventHandler ClearOrder;
        /// <summary>
        /// The internal events serve the bar; the public events go to the host.
        /// </summary>
        internal event EventHandler Changed;
        internal event EventHandler QuotesChanged;

        public SpreadOrderSettings OrderSettings { get; private set; }
        public SpreadUnderlying Underlying { get; private set; }

        public ISpreadInfo Spread
        {
            get { return _spread; }
            // Moves the PropertyChanged subscription to the new spread, so quotes from a replaced
            // spread no longer reach the bar. Null is replaced by a fresh, empty OrderInfo.
            // Changed is raised even when the same spread is set again.
            set
            {
                _spread.PropertyChanged -= SpreadPropertyChanged;
                _spread = value ?? new PTAControls.OrderInfo();
                _spread.PropertyChanged += SpreadPropertyChanged;
                OnChanged();
            }
        }

        internal void OnPlaceOrder(object sender)
        {
            var handler = PlaceOrder;
            if (handler != null)
                handler(sender, _spread);
        }

        internal void OnClearOrder(object sender)
        {
            var handler = ClearOrder;
            if (handler != null)
                handler(sender, _spread);
        }

        private void OnChanged()
        {
            var handler = Changed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private void PartChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        /// <summary>
        /// Only Bid, Ask and Mid changes are forwarded here. Other spread properties reach the bar
        /// only when Changed fires.
        /// </summary>
        private void SpreadPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var handler = QuotesChanged;
            if (handler != null && (e.PropertyName == "Bid" || e.PropertyName == "Ask" || e.PropertyName == "Mid"))
                handler(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Every setter, and every change inside any of the lists, raises Changed, so the bar redraws
    /// after each edit. Accounts, Durations and Routes start as null, and the bar then shows those
    /// combos empty.
    /// </summary>
    public class SpreadOrderSettings
    {
        private bool _activate;
        private int _quantityIncrement = 1;
        private BindingList<string> _accounts;
        private BindingList<string> _durations;
        private BindingList<string> _routes;

        public SpreadOrderSettings()
        {
            OrderTypes = new OrderTypeList();
            OrderTypes.ListChanged += ListChanged;
        }

        internal event EventHandler Changed;

        public OrderTypeList OrderTypes { get; private set; }

        public bool Activate
        {
            get { return _activate; }
            set { _activate = value; OnChanged(); }
        }

        public int QuantityIncrement
        {
            get { return _quantityIncrement; }
            set { _quantityIncrement = value; OnChanged(); }
        }

        public BindingList<string> Accounts
        {
            get { return _accounts; }
            set { SetList(ref _accounts, value); }
        }

        public BindingList<string> Durations
        {
            get { return _durations; }
            set { SetList(ref _durations, value); }
        }

        public BindingList<string> Routes
        {
            get { return _routes; }
            set { SetList(ref _routes, value); }
        }

        /// <summary>
        /// Unsubscribes from the old list before subscribing to the new one, so a replaced list no
        /// longer triggers redraws. Changed is raised even when the new value is null.
        /// </summary>
        private void SetList(ref BindingList<string> field, BindingList<string> value)
        {
            if (field != null)
                field.ListChanged -= ListChanged;
            field = value;
            if (field != null)
                field.ListChanged += ListChanged;
            OnChanged();
        }

        private void ListChanged(object sender, ListChangedEventArgs e)
        {
            OnChanged();
        }

        private void OnChanged()
        {
            var handler = Changed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Add and Insert both pass through InsertItem, so an order type already in the list is skipped
    /// rather than added a second time.
    /// </summary>
    public class OrderTypeList : BindingList<string>
    {
        protected override void InsertItem(int index, string item)
        {
            if (!Contains(item))
                base.InsertItem(index, item);
        }
    }

    /// <summary>
    /// Name is never null, because null is stored as an empty string. Each set raises Changed, even
    /// when the value is unchanged.
    /// </summary>
    public class SpreadUnderlying
    {
        private string _name = "";

        internal event EventHandler Changed;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value ?? "";
                var handler = Changed;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }
    }
}
