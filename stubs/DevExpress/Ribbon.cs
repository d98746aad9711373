// Stand-in for DevExpress (DevExpress.XtraBars.Ribbon): ribbon form, an owner-drawn ribbon and status bar,
// written from the product's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Ribbon
{
    /// <summary>
    /// Only two styles are defined in this stub, while DevExpress's RibbonControlStyle has more,
    /// such as Office2010.
    /// </summary>
    public enum RibbonControlStyle
    {
        Default, Office2007
    }

    /// <summary>
    /// This stub lacks the Above and Below locations that DevExpress defines, and the quick access
    /// toolbar is never painted here whatever the location.
    /// </summary>
    public enum RibbonQuickAccessToolbarLocation
    {
        Default, Hidden
    }

    /// <summary>
    /// Setting Ribbon or StatusBar here only stores the reference, unlike DevExpress, whose
    /// RibbonForm merges the assigned ribbon into its title bar.
    /// </summary>
    public class RibbonForm : Form
    {
        public RibbonControl Ribbon { get; set; }
        public RibbonStatusBar StatusBar { get; set; }
    }

    public class RibbonPage
    {
        public string Name { get; set; }
        public string Text { get; set; } = "";
        public List<RibbonPageGroup> Groups { get; } = new List<RibbonPageGroup>();
    }

    public class RibbonPageGroup
    {
        public string Name { get; set; }
        public string Text { get; set; } = "";
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
    }

    public class RibbonQuickAccessToolbar
    {
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public bool ShowCustomizeItem { get; set; }
    }

    // An owner-drawn control showing bar item links; it repaints when a shown item changes.
    public abstract class ItemLinksControl : Control
    {
        private readonly HashSet<BarItem> _watched = new HashSet<BarItem>();

        protected ItemLinksControl()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            ForeColor = Color.White;
        }

        protected void Watch(BarItem item)
        {
            if (_watched.Add(item))
            {
                item.Changed += OnItemChanged;
            }
        }

        protected int TextWidth(string text)
        {
            return TextRenderer.MeasureText(text, Font).Width;
        }

        protected static void Fill(Graphics g, Color color, Rectangle r)
        {
            using (var brush = new SolidBrush(color))
            {
                g.FillRectangle(brush, r);
            }
        }

        // Items may change on any thread.
        private void OnItemChanged(object sender, EventArgs e)
        {
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(Invalidate));
            }
        }
    }

    // Docks at the top: a header strip with the page headers and the page header links, below it the
    // selected page's groups with their links in columns of three. Minimized shows only the header strip;
    // a click on a page header then shows or hides the groups (the height changes, SizeChanged fires).
    public class RibbonControl : ItemLinksControl, ISupportInitialize
    {
        private const int HeaderHeight = 26;
        private const int GroupsHeight = 94;
        private const int RowHeight = 22;
        private static readonly Color HeaderBack = Color.FromArgb(24, 24, 24);
        private static readonly Color GroupsBack = Color.FromArgb(52, 52, 52);
        private static readonly Color CheckedBack = Color.FromArgb(29, 90, 172);
        private readonly List<KeyValuePair<Rectangle, object>> _hits = new List<KeyValuePair<Rectangle, object>>();
        private bool _minimized;
        private bool _expanded;
        private RibbonPage _selectedPage;

        public RibbonControl()
        {
            Dock = DockStyle.Top;
            BackColor = HeaderBack;
        }

        public string ApplicationButtonText { get; set; }
        public Image ApplicationIcon { get; set; }
        public BarItem ExpandCollapseItem { get; } = new BarButtonItem();
        public ImageCollection Images { get; set; }
        public List<BarItem> Items { get; } = new List<BarItem>();
        public int MaxItemId { get; set; }
        public BarItemLinkCollection PageHeaderItemLinks { get; } = new BarItemLinkCollection();
        public List<RibbonPage> Pages { get; } = new List<RibbonPage>();
        public RibbonControlStyle RibbonStyle { get; set; }
        public DefaultBoolean ShowExpandCollapseButton { get; set; }
        public bool ShowToolbarCustomizeItem { get; set; }
        public RibbonStatusBar StatusBar { get; set; }
        /// <summary>
        /// The quick access toolbar, ApplicationButtonText and ApplicationIcon are kept but never
        /// drawn in this stub, unlike DevExpress, which shows them in the ribbon.
        /// </summary>
        public RibbonQuickAccessToolbar Toolbar { get; } = new RibbonQuickAccessToolbar();
        public RibbonQuickAccessToolbarLocation ToolbarLocation { get; set; }

        /// <summary>
        /// When minimized, a page header click here grows the control to show the groups and
        /// shrinks the space left to other docked controls, whereas DevExpress shows the groups in
        /// a popup over the form.
        /// </summary>
        public bool Minimized
        {
            get { return _minimized; }
            set
            {
                _minimized = value;
                _expanded = false;
                UpdateHeight();
            }
        }

        private bool GroupsShown
        {
            get { return !_minimized || _expanded; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            UpdateHeight();
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBoundsCore(x, y, width, HeaderHeight + (GroupsShown ? GroupsHeight : 0), specified);
        }

        private void UpdateHeight()
        {
            Height = HeaderHeight + (GroupsShown ? GroupsHeight : 0);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            _hits.Clear();
            if (_selectedPage == null && Pages.Count > 0)
            {
                _selectedPage = Pages[0];
            }
            int x = 4;
            foreach (RibbonPage page in Pages)
            {
                var r = new Rectangle(x, 4, TextWidth(page.Text) + 24, HeaderHeight - 4);
                bool selected = page == _selectedPage && GroupsShown;
                if (selected)
                {
                    Fill(g, GroupsBack, r);
                }
                TextRenderer.DrawText(g, page.Text, Font, r, selected ? Color.Gold : ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                _hits.Add(new KeyValuePair<Rectangle, object>(r, page));
                x = r.Right + 2;
            }
            int right = Width - 4;
            for (int i = PageHeaderItemLinks.Count - 1; i >= 0; i--)
            {
                BarItem item = PageHeaderItemLinks[i].Item;
                Watch(item);
                if (item.Visibility != BarItemVisibility.Never)
                {
                    int w = ItemWidth(item);
                    DrawItem(g, item, new Rectangle(right - w, 3, w, HeaderHeight - 6));
                    right -= w + 4;
                }
            }
            if (GroupsShown && _selectedPage != null)
            {
                PaintGroups(g);
            }
        }

        private void PaintGroups(Graphics g)
        {
            Fill(g, GroupsBack, new Rectangle(0, HeaderHeight, Width, GroupsHeight));
            int x = 6;
            foreach (RibbonPageGroup group in _selectedPage.Groups)
            {
                int colLeft = x;
                int colWidth = 0;
                int row = 0;
                foreach (BarItemLink link in group.ItemLinks)
                {
                    Watch(link.Item);
                    if (link.Item.Visibility == BarItemVisibility.Never)
                    {
                        continue;
                    }
                    if (row == 3 || (link.BeginGroup && row > 0))
                    {
                        colLeft += colWidth + 4;
                        colWidth = 0;
                        row = 0;
                    }
                    if (link.BeginGroup && colLeft > x)
                    {
                        g.DrawLine(Pens.Gray, colLeft, HeaderHeight + 6, colLeft, HeaderHeight + 4 + 3 * RowHeight);
                        colLeft += 6;
                    }
                    int w = ItemWidth(link.Item);
                    DrawItem(g, link.Item, new Rectangle(colLeft, HeaderHeight + 4 + row * RowHeight, w, RowHeight - 2));
                    colWidth = Math.Max(colWidth, w);
                    row++;
                }
                int groupRight = Math.Max(colLeft + colWidth, x + TextWidth(group.Text)) + 6;
                var caption = new Rectangle(x, Height - 20, groupRight - x, 18);
                TextRenderer.DrawText(g, group.Text, Font, caption, Color.DarkGray, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                g.DrawLine(Pens.DimGray, groupRight, HeaderHeight + 4, groupRight, Height - 4);
                x = groupRight + 8;
            }
        }

        private int ItemWidth(BarItem item)
        {
            return TextWidth(item.Caption) + (item is BarCheckItem ? 30 : 14);
        }

        /// <summary>
        /// Only the caption is drawn, plus a check box for a BarCheckItem; ImageIndex,
        /// LargeImageIndex and Images are ignored here, while DevExpress draws item glyphs.
        /// </summary>
        private void DrawItem(Graphics g, BarItem item, Rectangle r)
        {
            var check = item as BarCheckItem;
            bool isChecked = check != null && check.Checked;
            if (isChecked)
            {
                Fill(g, CheckedBack, r);
            }
            if (check != null)
            {
                ControlPaint.DrawCheckBox(g, r.Left + 5, r.Top + (r.Height - 13) / 2, 13, 13, ButtonState.Flat | (isChecked ? ButtonState.Checked : ButtonState.Normal));
            }
            int textLeft = r.Left + (check != null ? 23 : 7);
            var textRect = new Rectangle(textLeft, r.Top, r.Right - textLeft, r.Height);
            TextRenderer.DrawText(g, item.Caption, Font, textRect, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
            _hits.Add(new KeyValuePair<Rectangle, object>(r, item));
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            object hit = _hits.Find(h => h.Key.Contains(e.Location)).Value;
            var page = hit as RibbonPage;
            if (page != null)
            {
                if (_minimized)
                {
                    _expanded = !(_expanded && page == _selectedPage);
                }
                _selectedPage = page;
                UpdateHeight();
            }
            var item = hit as BarItem;
            if (item != null)
            {
                item.PerformClick();
            }
        }
    }

    // Docks at the bottom and shows its items' captions in their Appearance.ForeColor, left to right;
    // items with Alignment Right from the right end. A BarStaticItem's Width, if set, is its width.
    public class RibbonStatusBar : ItemLinksControl
    {
        public RibbonStatusBar()
        {
            Dock = DockStyle.Bottom;
            Height = 24;
            BackColor = Color.FromArgb(24, 24, 24);
            ForeColor = Color.Silver;
        }

        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public RibbonControl Ribbon { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            int left = 4;
            int right = Width - 4;
            // Right-aligned items first, so that the others are cut where those begin.
            foreach (BarItem item in ItemLinks.Select(l => l.Item).OrderBy(item => IsRight(item) ? 0 : 1))
            {
                Watch(item);
                var staticItem = item as BarStaticItem;
                if (item.Visibility == BarItemVisibility.Never)
                {
                    continue;
                }
                int w = staticItem != null && staticItem.Width > 0 ? staticItem.Width : TextWidth(item.Caption) + 12;
                var r = IsRight(item) ? new Rectangle(right - w, 0, w, Height) : new Rectangle(left, 0, Math.Max(0, Math.Min(w, right - left)), Height);
                Color fore = staticItem != null && !staticItem.Appearance.ForeColor.IsEmpty ? staticItem.Appearance.ForeColor : ForeColor;
                TextRenderer.DrawText(e.Graphics, item.Caption, Font, r, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
                int separator = IsRight(item) ? r.Left - 2 : r.Right + 2;
                e.Graphics.DrawLine(Pens.DimGray, separator, 4, separator, Height - 4);
                right = IsRight(item) ? r.Left - 4 : right;
                left = IsRight(item) ? left : r.Right + 4;
            }
        }

        private static bool IsRight(BarItem item)
        {
            var staticItem = item as BarStaticItem;
            return staticItem != null && staticItem.Alignment == BarItemLinkAlignment.Right;
        }
    }
}
