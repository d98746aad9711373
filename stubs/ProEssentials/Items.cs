// Stand-in for Gigasoft ProEssentials (a chart renderer), written from the product's callers:
// the sparse indexers, the property groups shared by Pesgo and Pe3do (PeData, PeGrid, PeString, PeColor, ...),
// their common base control (custom popup menu, export/maximize) and Api.PEvsetW.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using Gigasoft.ProEssentials.Enums;
using Gigasoft.ProEssentials.EventArg;

namespace Gigasoft.ProEssentials
{
    /// <summary>Indexer X[i] of any size; reading an unset index gives the default.</summary>
    public class ItemArray<T>
    {
        private readonly Dictionary<int, T> _items = new Dictionary<int, T>();
        private readonly T _default;

        internal ItemArray(T defaultValue)
        {
            _default = defaultValue;
        }

        public T this[int index]
        {
            get
            {
                T value;
                return _items.TryGetValue(index, out value) ? value : _default;
            }
            set
            {
                _items[index] = value;
                Length = Math.Max(Length, index + 1);
            }
        }

        internal int Length { get; private set; }

        internal bool IsSet(int index)
        {
            return _items.ContainsKey(index);
        }
    }

    /// <summary>Indexer X[i, j] of any size; reading an unset cell gives the default.</summary>
    public class ItemArray2<T>
    {
        private readonly Dictionary<long, T> _items = new Dictionary<long, T>();
        private readonly T _default;

        internal ItemArray2(T defaultValue)
        {
            _default = defaultValue;
        }

        public T this[int i, int j]
        {
            get
            {
                T value;
                return _items.TryGetValue(((long)i << 32) | (uint)j, out value) ? value : _default;
            }
            set
            {
                _items[((long)i << 32) | (uint)j] = value;
            }
        }

        internal void Clear()
        {
            _items.Clear();
        }
    }

    public class DataItems
    {
        public int Subsets { get; set; }
        public int Points { get; set; }
        public ItemArray2<float> X { get; } = new ItemArray2<float>(0f);
        public ItemArray2<float> Y { get; } = new ItemArray2<float>(0f);
        public ItemArray2<float> Z { get; } = new ItemArray2<float>(0f);
        public DataPrecision Precision { get; set; }
        public double NullDataValue { get; set; } = double.MaxValue;

        internal bool IsNull(float value)
        {
            return float.IsNaN(value) || float.IsInfinity(value) || value == NullDataValue;
        }
    }

    public class GridItems
    {
        private readonly DataItems _data;

        internal GridItems(DataItems data)
        {
            _data = data;
            Configure = new GridConfigureItems(this);
        }

        public ItemArray<int> MultiAxesSubsets { get; } = new ItemArray<int>(0);
        public ItemArray<float> MultiAxesProportions { get; } = new ItemArray<float>(0f);
        public GridOptionItems Option { get; } = new GridOptionItems();
        public int WorkingAxis { get; set; }
        public GridConfigureItems Configure { get; private set; }
        /// <summary>
        /// LineControl and Style are only stored here, and the stub's Pesgo always draws its grid
        /// as dotted gray lines, whereas ProEssentials draws the grid these two properties choose.
        /// </summary>
        public GridLineControl LineControl { get; set; }
        public GridStyle Style { get; set; }

        /// <summary>Separate Y axes: MultiAxesSubsets[a] consecutive subsets each, once they split the subsets.</summary>
        internal int AxisCount
        {
            get
            {
                if (Option.MultiAxisStyle != MultiAxisStyle.SeparateAxes
                    || MultiAxesSubsets[0] <= 0 || MultiAxesSubsets[0] >= _data.Subsets)
                {
                    return 1;
                }
                int axes = 0;
                for (int s = 0; s < _data.Subsets && MultiAxesSubsets[axes] > 0; axes++)
                {
                    s += MultiAxesSubsets[axes];
                }
                return axes;
            }
        }

        internal int AxisOf(int subset)
        {
            int count = AxisCount;
            int end = 0;
            for (int a = 0; a < count; a++)
            {
                end += MultiAxesSubsets[a];
                if (subset < end)
                {
                    return a;
                }
            }
            return count - 1;
        }

        /// <summary>Y range of the data on an axis, with a 5% margin.</summary>
        internal void DataRange(int axis, out double min, out double max)
        {
            min = double.MaxValue;
            max = double.MinValue;
            for (int s = 0; s < _data.Subsets; s++)
            {
                if (AxisOf(s) != axis)
                {
                    continue;
                }
                for (int p = 0; p < _data.Points; p++)
                {
                    float y = _data.Y[s, p];
                    if (!_data.IsNull(y) && !_data.IsNull(_data.X[s, p]))
                    {
                        min = Math.Min(min, y);
                        max = Math.Max(max, y);
                    }
                }
            }
            if (min > max)
            {
                min = 0;
                max = 1;
            }
            double margin = max > min ? (max - min) * 0.05 : 1;
            min -= margin;
            max += margin;
        }
    }

    public class GridOptionItems
    {
        public MultiAxisStyle MultiAxisStyle { get; set; }
        public MultiAxesSeparators MultiAxesSeparators { get; set; }
        public bool CustomGridNumbersZ { get; set; }
    }

    /// <summary>ManualMinY/ManualMaxY of PeGrid.WorkingAxis: the range the drawing uses (from the data unless set).</summary>
    public class GridConfigureItems
    {
        private readonly GridItems _grid;
        private readonly ItemArray<double> _min = new ItemArray<double>(0);
        private readonly ItemArray<double> _max = new ItemArray<double>(0);

        internal GridConfigureItems(GridItems grid)
        {
            _grid = grid;
        }

        public double ManualMinY
        {
            get
            {
                double min, max;
                Range(_grid.WorkingAxis, out min, out max);
                return min;
            }
            set { _min[_grid.WorkingAxis] = value; }
        }

        public double ManualMaxY
        {
            get
            {
                double min, max;
                Range(_grid.WorkingAxis, out min, out max);
                return max;
            }
            set { _max[_grid.WorkingAxis] = value; }
        }

        internal void Range(int axis, out double min, out double max)
        {
            _grid.DataRange(axis, out min, out max);
            if (_min.IsSet(axis))
            {
                min = _min[axis];
            }
            if (_max.IsSet(axis))
            {
                max = _max[axis];
            }
            if (max <= min)
            {
                max = min + 1;
            }
        }
    }

    public class StringItems
    {
        private readonly GridItems _grid;
        private readonly ItemArray<string> _yAxisLabels = new ItemArray<string>("");

        internal StringItems(GridItems grid)
        {
            _grid = grid;
        }

        public ItemArray<string> SubsetLabels { get; } = new ItemArray<string>("");
        public ItemArray<string> PointLabels { get; } = new ItemArray<string>("");
        public string MainTitle { get; set; } = "";
        public string SubTitle { get; set; } = "";
        public string XAxisLabel { get; set; } = "";
        public string ZAxisLabel { get; set; } = "";

        /// <summary>The label of PeGrid.WorkingAxis.</summary>
        public string YAxisLabel
        {
            get { return _yAxisLabels[_grid.WorkingAxis]; }
            set { _yAxisLabels[_grid.WorkingAxis] = value ?? ""; }
        }

        internal string AxisLabel(int axis)
        {
            return _yAxisLabels[axis];
        }
    }

    public class LegendItems
    {
        public ItemArray<LineType> SubsetLineTypes { get; } = new ItemArray<LineType>(LineType.UserDefined);
        public bool SimplePoint { get; set; }
        public bool SimpleLine { get; set; }
        public LegendStyle Style { get; set; }
        /// <summary>
        /// Show is only stored: the stub's Pesgo draws its legend row whatever this holds, while
        /// ProEssentials hides the legend when it is false.
        /// </summary>
        public bool Show { get; set; } = true;
    }

    public class ColorItems
    {
        public ItemArray<Color> SubsetColors { get; } = new ItemArray<Color>(Color.Empty);
        public QuickStyle QuickStyle { get; set; }
        public Color GraphBackground { get; set; } = Color.Black;
        public Color XZBackColor { get; set; }
        public Color YBackColor { get; set; }
        public Color BarBorderColor { get; set; }
        public bool BitmapGradientMode { get; set; }
    }

    public class FontItems
    {
        /// <summary>
        /// These font settings are only stored; the stub draws every text with its own fixed Arial
        /// fonts, whereas ProEssentials sizes and styles its text from them.
        /// </summary>
        public bool Fixed { get; set; }
        public FontSize FontSize { get; set; }
        public TextFontItems MainTitle { get; } = new TextFontItems();
        public TextFontItems SubTitle { get; } = new TextFontItems();
        public TextFontItems Label { get; } = new TextFontItems();
    }

    public class TextFontItems
    {
        public bool Bold { get; set; }
    }

    public class ConfigureItems
    {
        /// <summary>
        /// These rendering options are only stored; the stub always paints through GDI+ with
        /// antialiased shapes, unlike ProEssentials, where RenderEngine and the antialias switches
        /// decide how it draws.
        /// </summary>
        public bool PrepareImages { get; set; }
        public bool CacheBmp { get; set; }
        public TextShadows TextShadows { get; set; }
        public RenderEngine RenderEngine { get; set; }
        public bool AntiAliasGraphics { get; set; }
        public bool AntiAliasText { get; set; }
    }

    public class SpecialItems
    {
        internal SpecialItems(IntPtr hObject)
        {
            HObject = hObject;
        }

        public int DpiX { get; set; }
        public int DpiY { get; set; }

        /// <summary>The id Api.PEvsetW takes (a per-control number, not a window handle).</summary>
        public IntPtr HObject { get; private set; }
    }

    public class UserInterfaceItems
    {
        public HotSpotItems HotSpot { get; } = new HotSpotItems();
        public CursorItems Cursor { get; } = new CursorItems();
        public ScrollbarItems Scrollbar { get; } = new ScrollbarItems();
        public AllowItems Allow { get; } = new AllowItems();
        public MenuItems Menu { get; } = new MenuItems();
        public DialogItems Dialog { get; } = new DialogItems();
        public bool AutoRotation { get; set; }
        public RotationIncrement RotationIncrement { get; set; }
    }

    public class HotSpotItems
    {
        public AnnotationHotSpot GraphAnnotation { get; set; }
    }

    public class CursorItems
    {
        /// <summary>The last mouse position, in control pixels.</summary>
        public Point LastMouseMove { get; internal set; }
    }

    public class ScrollbarItems
    {
        public bool MouseDraggingX { get; set; }
        public bool MouseDraggingY { get; set; }
        public int ViewingHeight { get; set; }
        public int DegreeOfRotation { get; set; }
    }

    public class AllowItems
    {
        public bool FocalRect { get; set; }
        public AllowZooming Zooming { get; set; }
        public ZoomStyle ZoomStyle { get; set; }
        public bool Customization { get; set; }
        public AllowUserInterface UserInterface { get; set; }
    }

    /// <summary>Built-in menu switches (kept only) and the custom items shown on a right click.</summary>
    public class MenuItems
    {
        public MenuControl ViewingStyle { get; set; }
        public MenuControl BorderType { get; set; }
        public MenuControl FontSize { get; set; }
        public MenuControl ShowLegend { get; set; }
        public MenuControl MarkDataPoints { get; set; }
        public MenuControl DataShadow { get; set; }
        public MenuControl CustomizeDialog { get; set; }
        public MenuControl IncludeDataLabels { get; set; }
        public MenuControl DataPrecision { get; set; }
        public MenuControl UndoZoom { get; set; }
        public MenuControl Maximize { get; set; }
        public MenuControl ExportDialog { get; set; }
        public MenuControl BitmapGradient { get; set; }
        public MenuControl FixedFont { get; set; }
        public MenuControl GridBands { get; set; }
        public MenuControl GridBold { get; set; }
        public MenuControl GridInFront { get; set; }
        public MenuControl GridLine { get; set; }
        public MenuControl LegendLocation { get; set; }
        public MenuControl MultiAxisStyle { get; set; }
        public MenuControl PlotMethod { get; set; }
        public MenuControl QuickStyle { get; set; }
        public MenuControl ShowAnnotations { get; set; }
        public MenuControl ShowTableAnnotations { get; set; }
        public MenuControl XAxisLongTick { get; set; }
        public MenuControl YAxisLongTick { get; set; }
        public MenuControl ShowBoundingBox { get; set; }
        public MenuControl Contour { get; set; }
        public MenuControl Rotation { get; set; }

        /// <summary>Custom item texts by index; "|" is a separator.</summary>
        public ItemArray<string> CustomMenuText { get; } = new ItemArray<string>("");
        public ItemArray2<CustomMenuState> CustomMenuState { get; } = new ItemArray2<CustomMenuState>(Enums.CustomMenuState.Unchecked);
    }

    public class DialogItems
    {
        public ExportSizeDef ExportSizeDef { get; set; }
        public int ExportImageDpi { get; set; }
        public int PrintDpi { get; set; }
    }

    public class FunctionItems
    {
        private readonly PeControlBase _owner;

        internal FunctionItems(PeControlBase owner)
        {
            _owner = owner;
            Dialog = new FunctionDialogItems(owner);
        }

        public FunctionDialogItems Dialog { get; private set; }

        /// <summary>
        /// Both Reinitialize calls here only invalidate the control, so the next paint lays
        /// everything out again from the current properties; in ProEssentials they rebuild the
        /// chart's internal state and image, which this stub leaves entirely to OnPaint.
        /// </summary>
        public void Reinitialize()
        {
            _owner.Invalidate();
        }

        public void ReinitializeResetImage()
        {
            _owner.Invalidate();
        }

        /// <summary>Clears the data.</summary>
        public void Reset()
        {
            _owner.PeData.Subsets = 0;
            _owner.PeData.Points = 0;
            _owner.PeData.X.Clear();
            _owner.PeData.Y.Clear();
            _owner.PeData.Z.Clear();
            _owner.Invalidate();
        }
    }

    public class FunctionDialogItems
    {
        private readonly PeControlBase _owner;

        internal FunctionDialogItems(PeControlBase owner)
        {
            _owner = owner;
        }

        /// <summary>Saves the control's image to a PNG file the user picks.</summary>
        public void Export()
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            using (Bitmap image = _owner.Snapshot())
            {
                dialog.Filter = "PNG image (*.png)|*.png";
                dialog.FileName = _owner.Name + ".png";
                if (dialog.ShowDialog(_owner) == DialogResult.OK)
                {
                    image.Save(dialog.FileName, ImageFormat.Png);
                }
            }
        }

        /// <summary>Shows the control's image in a maximized window (Escape closes it).</summary>
        public void Maximize()
        {
            using (Bitmap image = _owner.Snapshot())
            using (Form form = new Form())
            {
                form.Text = _owner.PeString.MainTitle;
                form.BackColor = Color.Black;
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = Screen.FromControl(_owner).WorkingArea;
                form.WindowState = FormWindowState.Maximized;
                form.KeyPreview = true;
                form.KeyDown += (sender, e) => { if (e.KeyCode == Keys.Escape) form.Close(); };
                form.Controls.Add(new PictureBox { Dock = DockStyle.Fill, Image = image, SizeMode = PictureBoxSizeMode.Zoom });
                form.ShowDialog(_owner.FindForm());
            }
        }
    }

    /// <summary>What Pesgo and Pe3do share: the common item groups, the custom popup menu, the PEvsetW id.</summary>
    public class PeControlBase : Control
    {
        private static readonly Dictionary<IntPtr, PeControlBase> _controls = new Dictionary<IntPtr, PeControlBase>();
        private static int _lastId;
        private ContextMenuStrip _menu;
        protected readonly Font _font = new Font("Arial", 8.25f);
        protected readonly Font _titleFont = new Font("Arial", 11f, FontStyle.Bold);

        internal PeControlBase()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Black;
            ForeColor = Color.White;
            PeData = new DataItems();
            PeGrid = new GridItems(PeData);
            PeString = new StringItems(PeGrid);
            PeSpecial = new SpecialItems(new IntPtr(Interlocked.Increment(ref _lastId)));
            lock (_controls)
            {
                _controls[PeSpecial.HObject] = this;
            }
        }

        public event EventHandler<CustomMenuEventArgs> PeCustomMenu;

        public DataItems PeData { get; private set; }
        public GridItems PeGrid { get; private set; }
        public StringItems PeString { get; private set; }
        public LegendItems PeLegend { get; } = new LegendItems();
        public ColorItems PeColor { get; } = new ColorItems();
        public FontItems PeFont { get; } = new FontItems();
        public ConfigureItems PeConfigure { get; } = new ConfigureItems();
        public UserInterfaceItems PeUserInterface { get; } = new UserInterfaceItems();
        public SpecialItems PeSpecial { get; private set; }

        internal static PeControlBase FromHObject(IntPtr hObject)
        {
            PeControlBase control;
            lock (_controls)
            {
                return _controls.TryGetValue(hObject, out control) ? control : null;
            }
        }

        internal Bitmap Snapshot()
        {
            Bitmap image = new Bitmap(Math.Max(1, Width), Math.Max(1, Height));
            DrawToBitmap(image, new Rectangle(0, 0, image.Width, image.Height));
            return image;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            PeUserInterface.Cursor.LastMouseMove = e.Location;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            PeUserInterface.Cursor.LastMouseMove = e.Location;
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            PeUserInterface.Cursor.LastMouseMove = e.Location;
            if (e.Button == MouseButtons.Right)
            {
                ShowCustomMenu(e.Location);
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Only the custom items are shown here; the built-in entries of ProEssentials' popup menu,
        /// which the MenuControl properties switch on and off, never appear in this stub.
        /// </summary>
        private void ShowCustomMenu(Point location)
        {
            if (_menu == null)
            {
                _menu = new ContextMenuStrip();
            }
            while (_menu.Items.Count > 0)
            {
                _menu.Items[0].Dispose();
            }
            MenuItems menu = PeUserInterface.Menu;
            for (int i = 0; i < menu.CustomMenuText.Length; i++)
            {
                string text = menu.CustomMenuText[i];
                if (text == "|")
                {
                    _menu.Items.Add(new ToolStripSeparator());
                }
                else if (text.Length > 0)
                {
                    int index = i;
                    ToolStripMenuItem item = new ToolStripMenuItem(text);
                    item.Checked = menu.CustomMenuState[i, 0] == CustomMenuState.Checked;
                    item.Click += (sender, e) => PeCustomMenu?.Invoke(this, new CustomMenuEventArgs(index));
                    _menu.Items.Add(item);
                }
            }
            if (_menu.Items.Count > 0)
            {
                _menu.Show(this, location);
            }
        }

        protected void FillBackground(Graphics g)
        {
            g.Clear(BackColor);
            using (SolidBrush brush = new SolidBrush(PeColor.GraphBackground))
            {
                g.FillRectangle(brush, ClientRectangle);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (_controls)
                {
                    _controls.Remove(PeSpecial.HObject);
                }
                _menu?.Dispose();
                _font.Dispose();
                _titleFont.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public static class Api
    {
        /// <summary>Stores X (2135), Y (2140) or Z (2900) data, subset by subset, into the control whose
        /// PeSpecial.HObject is hObject. Returns 0 if nothing was stored.</summary>
        public static int PEvsetW(IntPtr hObject, int property, float[] data, int count)
        {
            PeControlBase control = PeControlBase.FromHObject(hObject);
            if (control == null || data == null)
            {
                return 0;
            }
            DataItems d = control.PeData;
            ItemArray2<float> target = property == 2135 ? d.X : property == 2140 ? d.Y : property == 2900 ? d.Z : null;
            if (target == null)
            {
                return 0;
            }
            count = Math.Min(count, data.Length);
            int points = d.Points > 0 ? d.Points : Math.Max(1, count);
            for (int i = 0; i < count; i++)
            {
                target[i / points, i % points] = data[i];
            }
            return 1;
        }
    }
}
