/*
 * A symbol entry box built on a combo box. It upper-cases typing, refreshes its suggestions as the
 * text changes and raises NewSymbol when the user presses Enter or picks an item. Suggestions are
 * the recent symbols that start with the typed prefix, followed by what the market data provider
 * returns for that prefix. Each submitted symbol moves to the front of the recent list, capped at
 * MaxRecent. That list is written as XML to SymbolsFile and read back when the property is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using TradeStation.MarketData.Interop;

namespace SymbolLookup
{
    public class SymbolLookupControl : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Caps both the list read from SymbolsFile and the list kept after each submit.
        /// </summary>
        private const int MaxRecent = 20;

        private readonly ComboBox _combo;
        /// <summary>
        /// Most recent first. Submit trims and upper-cases what it adds, but entries read from the
        /// file are taken as written.
        /// </summary>
        private readonly List<string> _recent = new List<string>();
        private string _symbolsFile;

        public SymbolLookupControl()
        {
            BackColor = Color.Black;
            _combo = new ComboBox();
            _combo.Dock = DockStyle.Fill;
            _combo.DropDownStyle = ComboBoxStyle.DropDown;
            _combo.BackColor = Color.FromArgb(32, 32, 32);
            _combo.ForeColor = Color.White;
            _combo.MaxDropDownItems = 15;
            _combo.KeyPress += ComboKeyPress;
            _combo.KeyDown += ComboKeyDown;
            _combo.TextUpdate += ComboTextUpdate;
            _combo.SelectionChangeCommitted += ComboSelectionChangeCommitted;
            Controls.Add(_combo);
            Height = _combo.Height;
        }

        public event EventHandler<NewSymbolEventArgs> NewSymbol;

        public CALMarketDataProvider MarketDataProvider { get; set; }
        public object MenuManager { get; set; }
        public string Password { get; set; }
        public string UserId { get; set; }

        public string SymbolsFile
        {
            get { return _symbolsFile; }
            // Setting the path loads it at once. A missing or unreadable file keeps the current
            // list and any load error is dropped, while later submits still save to the new path.
            set
            {
                _symbolsFile = value;
                if (string.IsNullOrEmpty(value) || !File.Exists(value))
                    return;
                try
                {
                    using (var stream = File.OpenRead(value))
                    {
                        // Reads the Symbol children of the root, such as
                        // <Symbols><Symbol>ABC</Symbol></Symbols>, keeping at most the first 20.
                        var symbols = XDocument.Load(stream).Root.Elements("Symbol").Select(s => s.Value).Take(MaxRecent).ToList();
                        _recent.Clear();
                        _recent.AddRange(symbols);
                    }
                    FillItems("");
                }
                catch (Exception)
                {
                }
            }
        }

        private void ComboKeyPress(object sender, KeyPressEventArgs e)
        {
            // Upper-cases each character before the box inserts it, so the text stays in the case
            // used for matching.
            e.KeyChar = char.ToUpperInvariant(e.KeyChar);
        }

        private void ComboKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
                return;
            // Marking Enter handled and suppressed keeps the box from processing it further, so
            // only Submit acts on it.
            e.Handled = true;
            e.SuppressKeyPress = true;
            _combo.DroppedDown = false;
            Submit(_combo.Text);
        }

        private void ComboTextUpdate(object sender, EventArgs e)
        {
            FillItems(_combo.Text);
        }

        private void ComboSelectionChangeCommitted(object sender, EventArgs e)
        {
            Submit(_combo.SelectedItem as string);
        }

        private void Submit(string text)
        {
            var symbol = (text ?? "").Trim().ToUpperInvariant();
            if (symbol.Length == 0)
                return;
            // Remove then Insert moves a repeated symbol to the front instead of adding it twice.
            // For example, [A, B, C] with B submitted becomes [B, A, C]. Past 20 entries the
            // oldest are cut off.
            _recent.Remove(symbol);
            _recent.Insert(0, symbol);
            if (_recent.Count > MaxRecent)
                _recent.RemoveRange(MaxRecent, _recent.Count - MaxRecent);
            SaveRecent();
            // An empty prefix lists every recent symbol, plus whatever the provider returns for
            // "".
            FillItems("");
            _combo.Text = symbol;
            _combo.SelectAll();
            var handler = NewSymbol;
            if (handler != null)
                handler(this, new NewSymbolEventArgs(symbol));
        }

        private void SaveRecent()
        {
            if (string.IsNullOrEmpty(_symbolsFile))
                return;
            try
            {
                var folder = Path.GetDirectoryName(Path.GetFullPath(_symbolsFile));
                Directory.CreateDirectory(folder);
                // The folder is created first because XDocument.Save fails when it is missing. Any
                // write error is dropped, so a failed save still lets the submit finish.
                new XDocument(new XElement("Symbols", _recent.Select(s => new XElement("Symbol", s)))).Save(_symbolsFile);
            }
            catch (Exception)
            {
            }
        }

        // Changing Items while the user types resets the box's text and caret, so both are put back.
        private void FillItems(string typed)
        {
            var text = _combo.Text;
            var caret = _combo.SelectionStart;
            var prefix = typed.Trim().ToUpperInvariant();
            // Ordinal comparison against the upper-cased, trimmed prefix; an empty prefix matches
            // every entry.
            var symbols = _recent.Where(s => s.StartsWith(prefix, StringComparison.Ordinal)).ToList();
            try
            {
                // If the provider throws, the list holds only the recent matches.
                if (MarketDataProvider != null)
                    symbols.AddRange(MarketDataProvider.GetSymbols(prefix));
            }
            catch (Exception)
            {
            }
            _combo.BeginUpdate();
            _combo.Items.Clear();
            // Distinct keeps the first occurrence, so a symbol that is both recent and returned by
            // the provider keeps its recent position. At most 100 items are shown.
            _combo.Items.AddRange(symbols.Distinct().Take(100).Cast<object>().ToArray());
            _combo.EndUpdate();
            // Restores the text read before Items changed, upper-cased, and clamps the caret so
            // SelectionStart stays within it.
            _combo.Text = text.ToUpperInvariant();
            _combo.SelectionStart = Math.Min(caret, _combo.Text.Length);
            _combo.SelectionLength = 0;
        }

        public class NewSymbolEventArgs : EventArgs
        {
            public NewSymbolEventArgs(string symbol)
            {
                Symbol = symbol;
            }

            public string Symbol { get; private set; }
        }
    }
}
