// Stand-in for DevExpress (DevExpress.XtraBars.Docking): dock manager, dock panels with caption, tabs and
// close button, auto-hide containers and a plain XML layout, written from the product's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Docking
{
    public enum DockingStyle
    {
        /// <summary>
        /// Has no Top, unlike DevExpress DockingStyle, so no panel can be docked to the top edge in
        /// this stub.
        /// </summary>
        Float, Bottom, Left, Right, Fill
    }

    public enum DockVisibility
    {
        Visible, Hidden, AutoHide
    }

    public enum TabsPosition
    {
        /// <summary>
        /// Only Top exists here, and the stub draws tabs at the top whatever TabsPosition says;
        /// DevExpress also offers Bottom, Left and Right.
        /// </summary>
        Top
    }

    public delegate void ActivePanelChangedEventHandler(object sender, ActivePanelChangedEventArgs e);

    public delegate void DockPanelCancelEventHandler(object sender, DockPanelCancelEventArgs e);

    public delegate void EndDockingEventHandler(object sender, EndDockingEventArgs e);

    public delegate void DockPanelEventHandler(object sender, DockPanelEventArgs e);

    public class ActivePanelChangedEventArgs : DockPanelEventArgs
    {
        public ActivePanelChangedEventArgs(DockPanel panel) : base(panel)
        {
        }
    }

    public class DockPanelCancelEventArgs : CancelEventArgs
    {
        public DockPanelCancelEventArgs(DockPanel panel)
        {
            Panel = panel;
        }

        public DockPanel Panel { get; }
    }

    public class EndDockingEventArgs : EventArgs
    {
    }

    public class DockPanelEventArgs : EventArgs
    {
        public DockPanelEventArgs(DockPanel panel)
        {
            Panel = panel;
        }

        public DockPanel Panel { get; }
    }

    /// <summary>
    /// ShowCaptionImage is stored but ignored: this stub draws no caption images, unlike
    /// DevExpress, which shows the panel's image in its caption when set.
    /// </summary>
    public class DockingOptions
    {
        public bool ShowCaptionImage { get; set; }
    }

    /// <summary>
    /// Of these options, only ShowCloseButton has any effect in this stub. The Allow flags and
    /// FloatOnDblClick are ignored because panels cannot be dragged or floated, and no auto-hide or
    /// maximize buttons are drawn. DevExpress honours all of them.
    /// </summary>
    public class DockPanelOptions
    {
        public bool AllowDockBottom { get; set; } = true;
        public bool AllowDockLeft { get; set; } = true;
        public bool AllowDockRight { get; set; } = true;
        public bool AllowDockTop { get; set; } = true;
        public bool AllowDockFill { get; set; } = true;
        public bool AllowFloating { get; set; } = true;
        public bool FloatOnDblClick { get; set; } = true;
        public bool ShowAutoHideButton { get; set; } = true;
        public bool ShowCloseButton { get; set; } = true;
        public bool ShowMaximizeButton { get; set; } = true;
    }

    // Knows the panels (RootPanels with their descendants and the panels of AutoHideContainers; EndInit
    // links them), raises ActivePanelChanged when a click or the focus goes into a panel, and saves/restores
    // each panel's ID, Visibility, Dock and Size as plain XML. Panels cannot be dragged, so StartDocking and
    // EndDocking never fire.
    public class DockManager : Component, ISupportInitialize, IMessageFilter
    {
        private bool _filtering;

        public event ActivePanelChangedEventHandler ActivePanelChanged;
        public event DockPanelCancelEventHandler StartDocking;
        public event EndDockingEventHandler EndDocking;

        public ContainerControl Form { get; set; }
        public List<DockPanel> RootPanels { get; } = new List<DockPanel>();
        public List<AutoHideContainer> AutoHideContainers { get; } = new List<AutoHideContainer>();
        /// <summary>
        /// Filled but never read in this stub; DevExpress keeps the listed controls from being
        /// overlapped by dock panels.
        /// </summary>
        public List<string> TopZIndexControls { get; } = new List<string>();
        public DockingOptions DockingOptions { get; } = new DockingOptions();
        /// <summary>
        /// Only written into the saved layout. RestoreLayoutFromStream never compares it, unlike
        /// DevExpress, which treats a differing version as a layout upgrade.
        /// </summary>
        public string LayoutVersion { get; set; }

        internal DockPanel ActivePanel { get; private set; }

        internal List<DockPanel> Panels
        {
            get
            {
                var list = new List<DockPanel>();
                RootPanels.ForEach(p => p.CollectPanels(list));
                AutoHideContainers.ForEach(c => c.Panels.ForEach(p => p.CollectPanels(list)));
                return list;
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Panels.ForEach(p => p.Manager = this);
            if (!_filtering)
            {
                Application.AddMessageFilter(this);
                _filtering = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (_filtering)
            {
                Application.RemoveMessageFilter(this);
                _filtering = false;
            }
            base.Dispose(disposing);
        }

        internal void Activate(DockPanel panel)
        {
            if (panel == ActivePanel)
            {
                return;
            }
            if (ActivePanel != null)
            {
                ActivePanel.InvalidateCaption();
            }
            ActivePanel = panel;
            panel.InvalidateCaption();
            var handler = ActivePanelChanged;
            if (handler != null)
            {
                handler(this, new ActivePanelChangedEventArgs(panel));
            }
        }

        // Sees every mouse button press of the application: closes open auto-hide panels when the press is
        // elsewhere in their window, and activates the panel pressed in.
        public bool PreFilterMessage(ref Message m)
        {
            Control clicked = m.Msg == 0x201 || m.Msg == 0x204 || m.Msg == 0x207 ? Control.FromChildHandle(m.HWnd) : null;
            if (clicked == null)
            {
                return false;
            }
            AutoHideContainers.ForEach(c => c.CloseUnlessIn(clicked));
            for (Control c = clicked; c != null; c = c.Parent)
            {
                var panel = c as DockPanel;
                if (panel != null && panel.Manager == this)
                {
                    if (panel.ChildPanels.Count == 0)
                    {
                        Activate(panel);
                    }
                    break;
                }
            }
            return false;
        }

        public void SaveLayoutToXml(string path)
        {
            using (FileStream stream = File.Create(path))
            {
                SaveLayoutToStream(stream);
            }
        }

        public void RestoreLayoutFromXml(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                RestoreLayoutFromStream(stream);
            }
        }

        // Writes from the stream's position on and leaves the stream open.
        public void SaveLayoutToStream(Stream stream)
        {
            var layout = new XElement("DockLayout", new XAttribute("Version", LayoutVersion ?? ""), Panels.Select(p => new XElement(
                "Panel",
                new XAttribute("ID", p.ID),
                new XAttribute("Name", p.Name ?? ""),
                new XAttribute("Visibility", p.Visibility),
                new XAttribute("Dock", p.Dock),
                new XAttribute("Width", p.Width),
                new XAttribute("Height", p.Height),
                new XAttribute("ActiveChild", p.Tabbed && p.ActiveChild != null ? p.ActiveChild.ID.ToString() : ""))));
            layout.Save(stream);
        }

        // Reads from the stream's position on and leaves the stream open; panels not in the layout keep their state.
        public void RestoreLayoutFromStream(Stream stream)
        {
            List<DockPanel> panels = Panels;
            foreach (XElement element in XElement.Load(stream).Elements("Panel"))
            {
                DockPanel panel = panels.Find(p => p.ID == (Guid)element.Attribute("ID"));
                if (panel != null)
                {
                    panel.Dock = (DockingStyle)Enum.Parse(typeof(DockingStyle), (string)element.Attribute("Dock"));
                    panel.Size = new Size((int)element.Attribute("Width"), (int)element.Attribute("Height"));
                    panel.Visibility = (DockVisibility)Enum.Parse(typeof(DockVisibility), (string)element.Attribute("Visibility"));
                    panel.ActiveChild = panels.Find(p => p.ID.ToString() == (string)element.Attribute("ActiveChild")) ?? panel.ActiveChild;
                }
            }
        }
    }

    // A panel either holds a ControlContainer (below a caption bar with Text and the close button), or child
    // panels: Tabbed shows them as tabs (only ActiveChild visible), otherwise side by side (one above the
    // other when docked Left or Right). A container whose children are all hidden is not shown.
    public class DockPanel : Control
    {
        private const int StripHeight = 20;
        private const int MinSize = 40;
        private static readonly Color ActiveBack = Color.FromArgb(29, 90, 172);
        private readonly List<KeyValuePair<Rectangle, DockPanel>> _tabs = new List<KeyValuePair<Rectangle, DockPanel>>();
        private DockingStyle _dock;
        private DockVisibility _visibility;
        private DockVisibility _shownVisibility;
        private DockPanel _activeChild;
        private bool _tabbed;
        private Rectangle _closeRect;

        public DockPanel()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            base.BackColor = Color.FromArgb(32, 32, 32);
            ForeColor = Color.White;
            ID = Guid.NewGuid();
        }

        public event DockPanelEventHandler ClosedPanel;

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public DockPanelOptions Options { get; } = new DockPanelOptions();
        public Guid ID { get; set; }
        /// <summary>
        /// FloatSize, FloatVertical, OriginalSize, SavedDock and SavedIndex are only stored here.
        /// DevExpress uses them to size floating panels and to put a panel back where it was
        /// docked.
        /// </summary>
        public Size FloatSize { get; set; }
        public bool FloatVertical { get; set; }
        public Size OriginalSize { get; set; }
        public DockingStyle SavedDock { get; set; }
        public int SavedIndex { get; set; }
        public TabsPosition TabsPosition { get; set; }

        public DockPanel ParentPanel
        {
            get { return Parent as DockPanel; }
        }

        internal DockManager Manager { get; set; }
        internal AutoHideContainer AutoHideOwner { get; set; }

        public override Color BackColor
        {
            get { return Appearance.Options.UseBackColor ? Appearance.BackColor : base.BackColor; }
            set { base.BackColor = value; }
        }

        // Maps onto Control.Dock for a panel docked in the host; Float leaves it where it is.
        public new DockingStyle Dock
        {
            get { return _dock; }
            set
            {
                // Float only clears Control.Dock in this stub, whereas DevExpress moves a floating
                // panel into its own float form sized by FloatSize.
                _dock = value;
                ApplyDock();
                Relayout();
            }
        }

        // In an AutoHideContainer, Visible counts as AutoHide; elsewhere AutoHide counts as Visible.
        public DockVisibility Visibility
        {
            get { return _visibility; }
            set
            {
                if (_visibility == value)
                {
                    return;
                }
                _visibility = value;
                _shownVisibility = value == DockVisibility.Hidden ? _shownVisibility : value;
                Relayout();
            }
        }

        public bool Tabbed
        {
            get { return _tabbed; }
            set
            {
                _tabbed = value;
                Relayout();
            }
        }

        // The shown child set last as active, else the first shown child.
        public DockPanel ActiveChild
        {
            get
            {
                List<DockPanel> shown = ChildPanels.FindAll(p => p.IsShown);
                return shown.Contains(_activeChild) ? _activeChild : shown.Count > 0 ? shown[0] : null;
            }
            set
            {
                _activeChild = value;
                PerformLayout();
                Invalidate();
            }
        }

        internal List<DockPanel> ChildPanels
        {
            get { return Controls.OfType<DockPanel>().ToList(); }
        }

        internal bool IsShown
        {
            get { return _visibility != DockVisibility.Hidden && (ChildPanels.Count == 0 || ChildPanels.Exists(p => p.IsShown)); }
        }

        // A caption bar for a panel holding controls (unless it is a tab), a tab strip for a tabbed panel.
        private bool HasStrip
        {
            get { return ChildPanels.Count == 0 ? !(ParentPanel != null && ParentPanel.Tabbed) : _tabbed; }
        }

        private Rectangle StripRect
        {
            get { return new Rectangle(0, 0, Width, HasStrip ? StripHeight : 0); }
        }

        // Shows a hidden panel again where it was, makes a tab the active one and opens an auto-hide panel.
        public new void Show()
        {
            if (_visibility == DockVisibility.Hidden)
            {
                Visibility = _shownVisibility;
            }
            if (ParentPanel != null && ParentPanel.Tabbed)
            {
                ParentPanel.ActiveChild = this;
            }
            if (AutoHideOwner != null)
            {
                AutoHideOwner.Open(this);
            }
        }

        public new void Hide()
        {
            Visibility = DockVisibility.Hidden;
        }

        internal void CollectPanels(List<DockPanel> list)
        {
            list.Add(this);
            ChildPanels.ForEach(p => p.CollectPanels(list));
        }

        internal void InvalidateCaption()
        {
            Invalidate();
            if (ParentPanel != null)
            {
                ParentPanel.Invalidate();
            }
        }

        // Brings the visible state of the whole tree this panel belongs to up to date.
        internal void Relayout()
        {
            DockPanel top = this;
            while (top.ParentPanel != null)
            {
                top = top.ParentPanel;
            }
            if (top.AutoHideOwner != null)
            {
                top.AutoHideOwner.UpdatePanels();
            }
            else
            {
                top.Visible = top.IsShown;
            }
            top.LayoutTree();
        }

        private void LayoutTree()
        {
            PerformLayout();
            Invalidate();
            ChildPanels.ForEach(p => p.LayoutTree());
        }

        private void ApplyDock()
        {
            bool placedByOthers = Parent is DockPanel || Parent is AutoHideContainer || AutoHideOwner != null;
            base.Dock = placedByOthers ? DockStyle.None : ToDockStyle(_dock);
        }

        private static DockStyle ToDockStyle(DockingStyle style)
        {
            return style == DockingStyle.Float ? DockStyle.None : (DockStyle)Enum.Parse(typeof(DockStyle), style.ToString());
        }

        // A root panel asked for less than MinSize (e.g. Width = 0) keeps its size.
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (ParentPanel == null)
            {
                width = width < MinSize ? Math.Max(Width, MinSize) : width;
                height = height < MinSize ? Math.Max(Height, MinSize) : height;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            ApplyDock();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            InvalidateCaption();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (AutoHideOwner != null && AutoHideOwner.OpenPanel == this)
            {
                AutoHideOwner.PlaceOpenPanel();
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            if (Manager != null && ChildPanels.Count == 0)
            {
                Manager.Activate(this);
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            var r = new Rectangle(0, StripRect.Height, ClientSize.Width, ClientSize.Height - StripRect.Height);
            List<DockPanel> children = ChildPanels;
            foreach (Control control in Controls)
            {
                if (control is ControlContainer && children.Count == 0)
                {
                    control.Bounds = r;
                }
            }
            List<DockPanel> shown = _tabbed ? new List<DockPanel> { ActiveChild } : children.FindAll(p => p.IsShown);
            bool vertical = _dock == DockingStyle.Left || _dock == DockingStyle.Right;
            int total = vertical ? r.Height : r.Width;
            foreach (DockPanel child in children)
            {
                int i = shown.IndexOf(child);
                child.Visible = i >= 0;
                int size = total / Math.Max(1, shown.Count);
                int length = i == shown.Count - 1 ? total - i * size : size - 2;
                if (i >= 0)
                {
                    child.Bounds = vertical ? new Rectangle(r.X, r.Y + i * size, r.Width, length) : new Rectangle(r.X + i * size, r.Y, length, r.Height);
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            _tabs.Clear();
            _closeRect = Rectangle.Empty;
            Rectangle strip = StripRect;
            if (strip.Height == 0)
            {
                return;
            }
            bool leaf = ChildPanels.Count == 0;
            DockPanel shownPanel = leaf ? this : ActiveChild;
            bool active = Manager != null && shownPanel != null && Manager.ActivePanel == shownPanel;
            using (var brush = new SolidBrush(leaf && active ? ActiveBack : Color.FromArgb(64, 64, 64)))
            {
                g.FillRectangle(brush, strip);
            }
            if (shownPanel != null && shownPanel.Options.ShowCloseButton)
            {
                _closeRect = new Rectangle(strip.Right - 18, strip.Y + 2, 16, 16);
                g.DrawLine(Pens.White, _closeRect.Left + 4, _closeRect.Top + 4, _closeRect.Right - 4, _closeRect.Bottom - 4);
                g.DrawLine(Pens.White, _closeRect.Left + 4, _closeRect.Bottom - 4, _closeRect.Right - 4, _closeRect.Top + 4);
            }
            if (leaf)
            {
                var caption = new Rectangle(strip.X + 4, strip.Y, strip.Width - 26, strip.Height);
                TextRenderer.DrawText(g, Text, Font, caption, active ? Color.Gold : ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
                return;
            }
            int x = strip.X + 2;
            foreach (DockPanel child in ChildPanels.FindAll(p => p.IsShown))
            {
                var tab = new Rectangle(x, strip.Y + 2, TextRenderer.MeasureText(child.Text, Font).Width + 16, strip.Height - 2);
                using (var brush = new SolidBrush(child != shownPanel ? Color.Transparent : active ? ActiveBack : Color.FromArgb(96, 96, 96)))
                {
                    g.FillRectangle(brush, tab);
                }
                TextRenderer.DrawText(g, child.Text, Font, tab, child == shownPanel ? Color.Gold : Color.Silver, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
                _tabs.Add(new KeyValuePair<Rectangle, DockPanel>(tab, child));
                x = tab.Right + 2;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            if (_closeRect.Contains(e.Location))
            {
                (ChildPanels.Count == 0 ? this : ActiveChild).ClosePanel();
                return;
            }
            DockPanel tab = _tabs.Find(t => t.Key.Contains(e.Location)).Value;
            if (tab != null)
            {
                ActiveChild = tab;
            }
            if (_tabbed && Manager != null && ActiveChild != null)
            {
                Manager.Activate(ActiveChild);
            }
        }

        private void ClosePanel()
        {
            Visibility = DockVisibility.Hidden;
            var handler = ClosedPanel;
            if (handler != null)
            {
                handler(this, new DockPanelEventArgs(this));
            }
        }
    }

    // Holds a panel's controls; the panel sizes it below its caption.
    public class ControlContainer : Control
    {
    }

    // Shows a button for each panel put in it (Controls.Add) that is not hidden. A click on a button opens
    // the panel over the host at this edge, sized by the panel's Width (Left/Right) or Height (Top/Bottom);
    // a second click, or a click elsewhere in the window, closes it. Shown only while it has such panels.
    public class AutoHideContainer : Control
    {
        private readonly List<KeyValuePair<Rectangle, DockPanel>> _buttons = new List<KeyValuePair<Rectangle, DockPanel>>();

        public AutoHideContainer()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            BackColor = Color.FromArgb(40, 40, 40);
            SizeChanged += BoundsChanged;
            LocationChanged += BoundsChanged;
        }

        internal List<DockPanel> Panels { get; } = new List<DockPanel>();
        internal DockPanel OpenPanel { get; private set; }

        internal void UpdatePanels()
        {
            if (OpenPanel != null && OpenPanel.Visibility == DockVisibility.Hidden)
            {
                OpenPanel = null;
            }
            Panels.ForEach(p => p.Visible = p == OpenPanel);
            Visible = Panels.Exists(p => p.Visibility != DockVisibility.Hidden);
            Invalidate();
        }

        // The panel moves into the host (this container's parent) on top of the other controls.
        internal void Open(DockPanel panel)
        {
            if (Parent == null || panel.Visibility == DockVisibility.Hidden)
            {
                return;
            }
            Close();
            OpenPanel = panel;
            if (panel.Parent != Parent)
            {
                Parent.Controls.Add(panel);
            }
            PlaceOpenPanel();
            panel.Visible = true;
            panel.BringToFront();
            panel.PerformLayout();
            Invalidate();
            if (panel.Manager != null)
            {
                panel.Manager.Activate(panel);
            }
        }

        internal void Close()
        {
            if (OpenPanel != null)
            {
                OpenPanel.Visible = false;
                OpenPanel = null;
                Invalidate();
            }
        }

        // Closes the open panel unless the press is in it, in this container or in another window.
        internal void CloseUnlessIn(Control clicked)
        {
            if (OpenPanel == null || clicked.TopLevelControl != TopLevelControl)
            {
                return;
            }
            for (Control c = clicked; c != null; c = c.Parent)
            {
                if (c == OpenPanel || c == this)
                {
                    return;
                }
            }
            Close();
        }

        internal void PlaceOpenPanel()
        {
            DockPanel panel = OpenPanel;
            if (panel == null || Parent == null)
            {
                return;
            }
            int w = Math.Min(panel.Width, Dock == DockStyle.Left ? Parent.Width - Right : Left);
            int h = Math.Min(panel.Height, Dock == DockStyle.Top ? Parent.Height - Bottom : Top);
            panel.Bounds = Dock == DockStyle.Right ? new Rectangle(Left - w, Top, w, Height)
                : Dock == DockStyle.Left ? new Rectangle(Right, Top, w, Height)
                : Dock == DockStyle.Top ? new Rectangle(Left, Bottom, Width, h)
                : new Rectangle(Left, Top - h, Width, h);
        }

        private void BoundsChanged(object sender, EventArgs e)
        {
            PlaceOpenPanel();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            var panel = e.Control as DockPanel;
            if (panel != null && !Panels.Contains(panel))
            {
                Panels.Add(panel);
                panel.AutoHideOwner = this;
                UpdatePanels();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            _buttons.Clear();
            bool vertical = Dock == DockStyle.Left || Dock == DockStyle.Right;
            int position = 4;
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                foreach (DockPanel panel in Panels.FindAll(p => p.Visibility != DockVisibility.Hidden))
                {
                    int length = (int)g.MeasureString(panel.Text, Font).Width + 16;
                    Rectangle r = vertical ? new Rectangle(1, position, Width - 3, length) : new Rectangle(position, 1, length, Height - 3);
                    g.FillRectangle(panel == OpenPanel ? Brushes.SteelBlue : Brushes.DimGray, r);
                    g.DrawRectangle(Pens.Gray, r);
                    GraphicsState state = g.Save();
                    g.TranslateTransform(vertical ? r.Right : r.Left, r.Top);
                    g.RotateTransform(vertical ? 90 : 0);
                    g.DrawString(panel.Text, Font, Brushes.White, new RectangleF(0, 0, length, vertical ? r.Width : r.Height), format);
                    g.Restore(state);
                    _buttons.Add(new KeyValuePair<Rectangle, DockPanel>(r, panel));
                    position += length + 4;
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            DockPanel panel = _buttons.Find(b => b.Key.Contains(e.Location)).Value;
            if (panel != null && panel == OpenPanel)
            {
                Close();
            }
            else if (panel != null)
            {
                Open(panel);
            }
        }
    }
}
