// Stand-in for DevExpress (DevExpress.XtraBars): bar items, item links and the bar-and-docking controller's
// property tree, written from the product's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>
    /// Carries no data in this stub, while DevExpress's ItemClickEventArgs exposes the clicked Item
    /// and Link.
    /// </summary>
    public class ItemClickEventArgs : EventArgs
    {
    }

    /// <summary>
    /// DevExpress also defines OnlyInCustomizing and OnlyInRuntime, which this stub lacks.
    /// </summary>
    public enum BarItemVisibility
    {
        Always, Never
    }

    /// <summary>
    /// The Left alignment that DevExpress defines is missing here.
    /// </summary>
    public enum BarItemLinkAlignment
    {
        Default, Right
    }

    // An item shown by links in ribbon groups, page headers or the status bar. Changing what a link shows
    // raises Changed, which the showing control follows (from any thread).
    public class BarItem : Component
    {
        private string _caption = "";
        private BarItemVisibility _visibility;

        internal event EventHandler Changed;

        public event ItemClickEventHandler ItemClick;

        public string Caption
        {
            get { return _caption; }
            set { _caption = value ?? ""; OnChanged(); }
        }

        public BarItemVisibility Visibility
        {
            get { return _visibility; }
            set { _visibility = value; OnChanged(); }
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public object Tag { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Hint and Description are stored but never shown in this stub, unlike DevExpress, which
        /// shows the hint as a tooltip.
        /// </summary>
        public string Hint { get; set; }
        public int ImageIndex { get; set; } = -1;
        public int LargeImageIndex { get; set; } = -1;

        public virtual void PerformClick()
        {
            var handler = ItemClick;
            if (handler != null)
            {
                handler(this, new ItemClickEventArgs());
            }
        }

        internal void OnChanged()
        {
            var handler = Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    // A click toggles Checked; every change of Checked (also from code) raises CheckedChanged.
    public class BarCheckItem : BarItem
    {
        private bool _checked;

        public event ItemClickEventHandler CheckedChanged;

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value)
                {
                    return;
                }
                _checked = value;
                OnChanged();
                var handler = CheckedChanged;
                if (handler != null)
                {
                    handler(this, new ItemClickEventArgs());
                }
            }
        }

        public override void PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
        }
    }

    public class BarStaticItem : BarItem
    {
        public BarStaticItem()
        {
            Appearance.Changed += AppearanceChanged;
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public StringAlignment TextAlignment { get; set; }
        public int Width { get; set; }
        public BarItemLinkAlignment Alignment { get; set; }

        private void AppearanceChanged(object sender, EventArgs e)
        {
            OnChanged();
        }
    }

    /// <summary>
    /// A click here only raises ItemClick and opens no menu, while DevExpress shows the sub item's
    /// links in a drop-down menu.
    /// </summary>
    public class BarSubItem : BarItem
    {
        public List<LinkPersistInfo> LinksPersistInfo { get; } = new List<LinkPersistInfo>();
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; }
    }

    public class BarItemLink
    {
        public BarItemLink(BarItem item, bool beginGroup)
        {
            Item = item;
            BeginGroup = beginGroup;
        }

        public BarItem Item { get; }
        public bool BeginGroup { get; }
    }

    public class BarItemLinkCollection : List<BarItemLink>
    {
        public BarItemLink Add(BarItem item)
        {
            return Add(item, false);
        }

        // beginGroup: a separator comes before the link.
        public BarItemLink Add(BarItem item, bool beginGroup)
        {
            var link = new BarItemLink(item, beginGroup);
            Add(link);
            return link;
        }
    }

    // Property holder: the settings are kept, painting does not follow them.
    public class DefaultBarAndDockingController : Component
    {
        public BarAndDockingController Controller { get; } = new BarAndDockingController();
    }

    public class BarAndDockingController
    {
        public BarAppearances AppearancesBar { get; } = new BarAppearances();
        public DockingAppearances AppearancesDocking { get; } = new DockingAppearances();
        public RibbonAppearances AppearancesRibbon { get; } = new RibbonAppearances();
        public LookAndFeelSettings LookAndFeel { get; } = new LookAndFeelSettings();
        public string PaintStyleName { get; set; }
        public RibbonProperties PropertiesRibbon { get; } = new RibbonProperties();
    }

    public class BarAppearances
    {
        public AppearanceObject Bar { get; } = new AppearanceObject();
        public AppearanceObject Dock { get; } = new AppearanceObject();
        public AppearanceObject MainMenu { get; } = new AppearanceObject();
        public AppearanceObject StatusBar { get; } = new AppearanceObject();
        public SubMenuAppearances SubMenu { get; } = new SubMenuAppearances();
    }

    public class SubMenuAppearances
    {
        public AppearanceObject Menu { get; } = new AppearanceObject();
        public AppearanceObject MenuBar { get; } = new AppearanceObject();
        public AppearanceObject MenuCaption { get; } = new AppearanceObject();
        public AppearanceObject SideStrip { get; } = new AppearanceObject();
        public AppearanceObject SideStripNonRecent { get; } = new AppearanceObject();
    }

    public class DockingAppearances
    {
        public AppearanceObject ActiveTab { get; } = new AppearanceObject();
        public AppearanceObject FloatFormCaption { get; } = new AppearanceObject();
        public AppearanceObject FloatFormCaptionActive { get; } = new AppearanceObject();
        public AppearanceObject HideContainer { get; } = new AppearanceObject();
        public AppearanceObject HidePanelButton { get; } = new AppearanceObject();
        public AppearanceObject HidePanelButtonActive { get; } = new AppearanceObject();
        public AppearanceObject Panel { get; } = new AppearanceObject();
        public AppearanceObject PanelCaption { get; } = new AppearanceObject();
        public AppearanceObject PanelCaptionActive { get; } = new AppearanceObject();
        public AppearanceObject Tabs { get; } = new AppearanceObject();
    }

    public class RibbonAppearances
    {
        public AppearanceObject FormCaption { get; } = new AppearanceObject();
        public GalleryAppearances Gallery { get; } = new GalleryAppearances();
        public AppearanceObject Item { get; } = new AppearanceObject();
        public AppearanceObject ItemDescription { get; } = new AppearanceObject();
        public AppearanceObject ItemDescriptionDisabled { get; } = new AppearanceObject();
        public AppearanceObject ItemDisabled { get; } = new AppearanceObject();
        public AppearanceObject PageCategory { get; } = new AppearanceObject();
        public AppearanceObject PageGroupCaption { get; } = new AppearanceObject();
        public AppearanceObject PageHeader { get; } = new AppearanceObject();
    }

    public class GalleryAppearances
    {
        public AppearanceObject FilterPanelCaption { get; } = new AppearanceObject();
        public AppearanceObject GroupCaption { get; } = new AppearanceObject();
        public AppearanceObject ItemCaption { get; } = new AppearanceObject();
        public AppearanceObject ItemDescription { get; } = new AppearanceObject();
    }

    public class RibbonProperties
    {
        public bool ScaleIcons { get; set; }
    }
}
