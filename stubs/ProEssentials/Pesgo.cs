// Stand-in for Gigasoft ProEssentials' Pesgo (2D scientific graph, a renderer), written from the product's callers:
// plain GDI+ drawing of the subsets (with separate Y axes), line and graph annotations and the table annotation;
// table/annotation hot spots, pixel-to-graph conversion and the custom popup menu.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Gigasoft.ProEssentials.Enums;
using Gigasoft.ProEssentials.EventArg;
using Gigasoft.ProEssentials.Structs;

namespace Gigasoft.ProEssentials
{
    public class Pesgo : PeControlBase
    {
        private const int AxisGap = 10;
        private Rectangle _graph;
        private Rectangle[] _bands = new Rectangle[0];
        private double[] _yMin = new double[0];
        private double[] _yMax = new double[0];
        private double _xMin;
        private double _xMax;
        private Rectangle _table;
        private int[] _colX = new int[0];
        private int _rowH;
        private HotSpotData _hotSpot;

        public delegate void TableAnnotationEventHandler(object sender, TableAnnotationEventArgs e);

        public Pesgo()
        {
            PeFunction = new SGraphFunctionItems(this);
        }

        public event TableAnnotationEventHandler PeTableAnnotation;
        public event EventHandler<GraphAnnotHotSpotEventArgs> PeGraphAnnotHotSpot;

        /// <summary>
        /// The plotting method, data shadows, point marks and the options and allow switches below
        /// are only stored: DrawSubsets always draws plain polylines, while ProEssentials plots
        /// each subset by PePlot.Method and these settings.
        /// </summary>
        public SGraphPlotItems PePlot { get; } = new SGraphPlotItems();
        public AnnotationItems PeAnnotation { get; } = new AnnotationItems();
        public SGraphFunctionItems PeFunction { get; private set; }

        internal HotSpotData HotSpot
        {
            get { return _hotSpot; }
        }

        internal Rectangle GraphRect
        {
            get
            {
                LayoutGraph();
                return _graph;
            }
        }

        internal void PixelToGraph(int axis, int x, int y, out double graphX, out double graphY)
        {
            LayoutGraph();
            int a = Axis(axis);
            graphX = _xMin + (x - _graph.Left) * (_xMax - _xMin) / Math.Max(1, _graph.Width);
            graphY = _yMin[a] + (_bands[a].Bottom - y) * (_yMax[a] - _yMin[a]) / Math.Max(1, _bands[a].Height);
        }

        /// <summary>Computes the graph rectangle, the Y axis bands and ranges, the X range and the table cells.</summary>
        private void LayoutGraph()
        {
            int fh = _font.Height;
            int top = 6 + (PeString.MainTitle.Length > 0 ? _titleFont.Height + 4 : 0) + (PeString.SubTitle.Length > 0 ? fh + 2 : 0);
            int bottom = ClientSize.Height - 6 - (fh + 6) - (PeString.XAxisLabel.Length > 0 ? fh + 2 : 0) - (PeData.Subsets > 0 ? fh + 6 : 0);
            int left = 8 + fh + 60;
            _graph = Rectangle.FromLTRB(left, top, Math.Max(left + 1, ClientSize.Width - 16), Math.Max(top + 1, bottom));

            int axes = PeGrid.AxisCount;
            _bands = new Rectangle[axes];
            _yMin = new double[axes];
            _yMax = new double[axes];
            float total = 0;
            for (int a = 0; a < axes; a++)
            {
                total += Weight(a, axes);
            }
            int height = Math.Max(axes, _graph.Height - AxisGap * (axes - 1));
            int y = _graph.Top;
            for (int a = 0; a < axes; a++)
            {
                int h = a == axes - 1 ? Math.Max(1, _graph.Bottom - y) : Math.Max(1, (int)(height * Weight(a, axes) / total));
                _bands[a] = new Rectangle(_graph.Left, y, _graph.Width, h);
                y += h + AxisGap;
                PeGrid.Configure.Range(a, out _yMin[a], out _yMax[a]);
            }

            _xMin = double.MaxValue;
            _xMax = double.MinValue;
            for (int s = 0; s < PeData.Subsets; s++)
            {
                for (int p = 0; p < PeData.Points; p++)
                {
                    float x = PeData.X[s, p];
                    if (!PeData.IsNull(x) && !PeData.IsNull(PeData.Y[s, p]))
                    {
                        _xMin = Math.Min(_xMin, x);
                        _xMax = Math.Max(_xMax, x);
                    }
                }
            }
            if (_xMin > _xMax)
            {
                _xMin = 0;
                _xMax = 1;
            }
            else if (_xMin == _xMax)
            {
                _xMin -= 1;
                _xMax += 1;
            }

            TableAnnotationItems t = PeAnnotation.Table;
            _table = Rectangle.Empty;
            if (!t.Show || t.Rows <= 0 || t.Columns <= 0)
            {
                return;
            }
            _colX = new int[t.Columns + 1];
            using (Font font = TableFont(FontStyle.Bold))
            {
                Size size = TextRenderer.MeasureText("0000000000", font, Size.Empty, TextFormatFlags.NoPadding);
                _rowH = size.Height + 4;
                for (int c = 0; c < t.Columns; c++)
                {
                    int width = (int)(Math.Max(1, t.ColumnWidth[c]) * size.Width / 10f);
                    for (int r = 0; r < t.Rows; r++)
                    {
                        width = Math.Max(width, TextRenderer.MeasureText(t.Text[r, c], font, Size.Empty, TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix).Width);
                    }
                    _colX[c + 1] = _colX[c] + width + 8;
                }
            }
            _table = new Rectangle(_graph.Right - _colX[t.Columns] - 4, _graph.Top + 4, _colX[t.Columns], _rowH * t.Rows);
        }

        private float Weight(int axis, int axes)
        {
            float w = PeGrid.MultiAxesProportions[axis];
            return axes == 1 || w <= 0 ? 1f / axes : w;
        }

        private int Axis(int axis)
        {
            return axis >= 0 && axis < _bands.Length ? axis : 0;
        }

        private float PX(double x)
        {
            return (float)(_graph.Left + (x - _xMin) / (_xMax - _xMin) * _graph.Width);
        }

        private float PY(int axis, double y)
        {
            Rectangle band = _bands[axis];
            return (float)(band.Bottom - (y - _yMin[axis]) / (_yMax[axis] - _yMin[axis]) * band.Height);
        }

        private Font TableFont(FontStyle style)
        {
            return new Font(PeAnnotation.Table.Fonts[0, 0], 8.25f * Math.Max(10, PeAnnotation.Table.TextSize) / 100f, style);
        }

        private Rectangle TableCell(int row, int column)
        {
            return new Rectangle(_table.Left + _colX[column], _table.Top + row * _rowH, _colX[column + 1] - _colX[column], _rowH);
        }

        private bool AnnotationShown(int i)
        {
            return i >= 0 && PeAnnotation.Graph.X.IsSet(i) && PeAnnotation.Graph.X[i] != double.MinValue;
        }

        private PointF AnnotationPoint(int i)
        {
            GraphAnnotationItems ga = PeAnnotation.Graph;
            return new PointF(PX(ga.X[i]), PY(Axis(ga.Axis[i]), ga.Y[i]));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            LayoutGraph();
            Graphics g = e.Graphics;
            FillBackground(g);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush fore = new SolidBrush(ForeColor))
            using (Pen frame = new Pen(Color.Gray))
            using (Pen grid = new Pen(Color.FromArgb(70, 70, 70)) { DashStyle = DashStyle.Dot })
            {
                StringFormat center = new StringFormat { Alignment = StringAlignment.Center };
                int y = 6;
                if (PeString.MainTitle.Length > 0)
                {
                    g.DrawString(PeString.MainTitle, _titleFont, fore, ClientSize.Width / 2f, y, center);
                    y += _titleFont.Height + 4;
                }
                if (PeString.SubTitle.Length > 0)
                {
                    g.DrawString(PeString.SubTitle, _font, fore, ClientSize.Width / 2f, y, center);
                }
                DrawAxes(g, fore, frame, grid, center);
                DrawLineAnnotations(g);
                DrawSubsets(g);
                DrawGraphAnnotations(g);
                DrawLegend(g, fore);
                DrawTable(g);
            }
            base.OnPaint(e);
        }

        private static double Step(double range, int count)
        {
            double raw = range / Math.Max(1, count);
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double n = raw / magnitude;
            return magnitude * (n < 1.5 ? 1 : n < 3.5 ? 2 : n < 7.5 ? 5 : 10);
        }

        private static string Number(double v, double step)
        {
            return (Math.Abs(v) < step * 1e-6 ? 0 : v).ToString(step < 0.01 ? "G4" : "0.##");
        }

        private void DrawAxes(Graphics g, Brush fore, Pen frame, Pen grid, StringFormat center)
        {
            int fh = _font.Height;
            StringFormat right = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center };
            double xStep = Step(_xMax - _xMin, Math.Max(2, _graph.Width / 90));
            for (int a = 0; a < _bands.Length; a++)
            {
                Rectangle band = _bands[a];
                double step = Step(_yMax[a] - _yMin[a], Math.Max(2, band.Height / 40));
                for (double v = Math.Ceiling(_yMin[a] / step) * step; v <= _yMax[a]; v += step)
                {
                    float py = PY(a, v);
                    g.DrawLine(grid, band.Left, py, band.Right, py);
                    g.DrawString(Number(v, step), _font, fore, band.Left - 3, py, right);
                }
                for (double v = Math.Ceiling(_xMin / xStep) * xStep; v <= _xMax; v += xStep)
                {
                    g.DrawLine(grid, PX(v), band.Top, PX(v), band.Bottom);
                }
                g.DrawRectangle(frame, band);
                GraphicsState state = g.Save();
                g.TranslateTransform(6, band.Top + band.Height / 2f);
                g.RotateTransform(-90);
                g.DrawString(PeString.AxisLabel(a), _font, fore, 0, 0, center);
                g.Restore(state);
            }
            for (double v = Math.Ceiling(_xMin / xStep) * xStep; v <= _xMax; v += xStep)
            {
                g.DrawString(Number(v, xStep), _font, fore, PX(v), _graph.Bottom + 3, center);
            }
            g.DrawString(PeString.XAxisLabel, _font, fore, _graph.Left + _graph.Width / 2f, _graph.Bottom + fh + 6, center);
        }

        private void DrawLineAnnotations(Graphics g)
        {
            LineAnnotationItems lines = PeAnnotation.Line;
            for (int i = 0; i < lines.YAxis.Length; i++)
            {
                int a = Axis(lines.YAxisAxis[i]);
                double v = lines.YAxis[i];
                if (!lines.YAxis.IsSet(i) || v == double.MinValue || v < _yMin[a] || v > _yMax[a])
                {
                    continue;
                }
                Color color = lines.YAxisColor[i].IsEmpty ? Color.Gray : lines.YAxisColor[i];
                using (Pen pen = new Pen(color) { DashStyle = DashStyle.Dot })
                using (SolidBrush brush = new SolidBrush(color))
                {
                    float py = PY(a, v);
                    g.DrawLine(pen, _bands[a].Left, py, _bands[a].Right, py);
                    g.DrawString(lines.YAxisText[i], _font, brush, _bands[a].Left + 4, py - _font.Height);
                }
            }
        }

        private void DrawSubsets(Graphics g)
        {
            List<PointF> points = new List<PointF>();
            for (int s = 0; s < PeData.Subsets; s++)
            {
                int a = PeGrid.AxisOf(s);
                Color color = PeColor.SubsetColors[s].IsEmpty ? ForeColor : PeColor.SubsetColors[s];
                g.SetClip(_bands[a]);
                using (Pen pen = new Pen(color, 2f))
                {
                    // Only MediumThinDash changes the pen here; every other LineType draws a solid
                    // 2-pixel line, though ProEssentials draws each line type in its own style.
                    if (PeLegend.SubsetLineTypes[s] == LineType.MediumThinDash)
                    {
                        pen.Width = 1.5f;
                        pen.DashStyle = DashStyle.Dash;
                    }
                    for (int p = 0; p <= PeData.Points; p++)
                    {
                        float x = PeData.X[s, p];
                        float y = PeData.Y[s, p];
                        if (p < PeData.Points && !PeData.IsNull(x) && !PeData.IsNull(y))
                        {
                            points.Add(new PointF(PX(x), PY(a, y)));
                            continue;
                        }
                        if (points.Count > 1)
                        {
                            g.DrawLines(pen, points.ToArray());
                        }
                        points.Clear();
                    }
                }
                g.ResetClip();
            }
        }

        /// <summary>Type 45 draws a line from the previous annotation's point; 24 and 40 are dots; any Text goes beside its point.</summary>
        private void DrawGraphAnnotations(Graphics g)
        {
            GraphAnnotationItems ga = PeAnnotation.Graph;
            if (!PeAnnotation.Show)
            {
                return;
            }
            g.SetClip(_graph);
            using (Font font = new Font(_font.FontFamily, 8.25f * Math.Max(10, ga.TextSize) / 100f))
            {
                for (int i = 0; i < ga.X.Length; i++)
                {
                    if (!AnnotationShown(i))
                    {
                        continue;
                    }
                    PointF point = AnnotationPoint(i);
                    using (Pen pen = new Pen(ga.Color[i], 2f))
                    using (SolidBrush brush = new SolidBrush(ga.Color[i]))
                    {
                        if (ga.Type[i] == 45 && AnnotationShown(i - 1))
                        {
                            g.DrawLine(pen, AnnotationPoint(i - 1), point);
                        }
                        else if (ga.Type[i] == 24 || ga.Type[i] == 40)
                        {
                            g.FillEllipse(brush, point.X - 4, point.Y - 4, 8, 8);
                        }
                        if (ga.Text[i].Length > 0)
                        {
                            g.DrawString(ga.Text[i], font, brush, point.X + 4, point.Y - font.Height - 2);
                        }
                    }
                }
            }
            g.ResetClip();
        }

        /// <summary>
        /// This legend row is drawn whatever PeLegend.Show and PeLegend.Style hold, unlike
        /// ProEssentials, which hides or arranges the legend by those properties.
        /// </summary>
        private void DrawLegend(Graphics g, Brush fore)
        {
            float x = _graph.Left;
            float y = ClientSize.Height - _font.Height - 6;
            for (int s = 0; s < PeData.Subsets; s++)
            {
                string label = PeString.SubsetLabels[s];
                Color color = PeColor.SubsetColors[s].IsEmpty ? ForeColor : PeColor.SubsetColors[s];
                using (Pen pen = new Pen(color, 2f))
                {
                    g.DrawLine(pen, x, y + _font.Height / 2f, x + 16, y + _font.Height / 2f);
                }
                g.DrawString(label, _font, fore, x + 20, y);
                x += 36 + g.MeasureString(label, _font).Width;
            }
        }

        /// <summary>The table's texts in their colors; LegendColor cells are swatches, empty LegendText cells show "X".</summary>
        private void DrawTable(Graphics g)
        {
            TableAnnotationItems t = PeAnnotation.Table;
            if (_table.IsEmpty)
            {
                return;
            }
            Font[] fonts = new Font[8];
            using (SolidBrush back = new SolidBrush(t.BackColor))
            using (Pen line = new Pen(Color.FromArgb(90, 90, 90)))
            {
                g.FillRectangle(back, _table);
                g.DrawRectangle(line, _table);
                if (t.HeaderRows > 0 && t.HeaderRows < t.Rows)
                {
                    g.DrawLine(line, _table.Left, _table.Top + t.HeaderRows * _rowH, _table.Right, _table.Top + t.HeaderRows * _rowH);
                }
                for (int r = 0; r < t.Rows; r++)
                {
                    for (int c = 0; c < t.Columns; c++)
                    {
                        Rectangle cell = TableCell(r, c);
                        Color color = t.Color[r, c].IsEmpty ? ForeColor : t.Color[r, c];
                        string text = t.Text[r, c];
                        if (t.Type[r, c] == LegendAnnotationType.LegendColor)
                        {
                            using (SolidBrush swatch = new SolidBrush(color))
                            {
                                g.FillRectangle(swatch, Rectangle.Inflate(cell, -5, -4));
                            }
                        }
                        else if (text.Length == 0 && t.Type[r, c] == LegendAnnotationType.LegendText)
                        {
                            text = "X";
                        }
                        FontStyle style = (t.Bold[r, c] ? FontStyle.Bold : 0) | (t.Underline[r, c] ? FontStyle.Underline : 0);
                        Font font = fonts[(int)style] ?? (fonts[(int)style] = TableFont(style));
                        TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix
                            | (t.Justification[r, c] == TAJustification.Center ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left);
                        TextRenderer.DrawText(g, text, font, Rectangle.Inflate(cell, -3, 0), color, flags);
                    }
                }
            }
            foreach (Font font in fonts)
            {
                font?.Dispose();
            }
        }

        /// <summary>Left button: a hot-spot table cell raises PeTableAnnotation, else a hot-spot graph annotation
        /// near the mouse raises PeGraphAnnotHotSpot.</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            PeUserInterface.Cursor.LastMouseMove = e.Location;
            if (e.Button == MouseButtons.Left)
            {
                LayoutGraph();
                _hotSpot = new HotSpotData();
                TableAnnotationItems t = PeAnnotation.Table;
                if (_table.Contains(e.Location))
                {
                    int row = (e.Y - _table.Top) / _rowH;
                    int column = Array.FindLastIndex(_colX, x => x <= e.X - _table.Left);
                    if (row < t.Rows && column >= 0 && column < t.Columns && t.HotSpot[row, column])
                    {
                        _hotSpot.Type = HotSpotType.TableAnnotation;
                        _hotSpot.Data1 = row;
                        _hotSpot.Data2 = column;
                        _hotSpot.RectHotSpot = TableCell(row, column);
                        PeTableAnnotation?.Invoke(this, new TableAnnotationEventArgs());
                    }
                }
                else if (PeAnnotation.Show)
                {
                    int index = HitAnnotation(e.Location);
                    if (index >= 0)
                    {
                        PeGraphAnnotHotSpot?.Invoke(this, new GraphAnnotHotSpotEventArgs(index));
                    }
                }
            }
            base.OnMouseDown(e);
        }

        private int HitAnnotation(Point mouse)
        {
            GraphAnnotationItems ga = PeAnnotation.Graph;
            for (int i = 0; i < ga.X.Length; i++)
            {
                if (!AnnotationShown(i) || ga.HotSpot[i] == AnnotationHotSpot.None)
                {
                    continue;
                }
                PointF point = AnnotationPoint(i);
                PointF from = ga.Type[i] == 45 && AnnotationShown(i - 1) ? AnnotationPoint(i - 1) : point;
                if (Distance(mouse, from, point) <= 5)
                {
                    return i;
                }
            }
            return -1;
        }

        private static double Distance(Point m, PointF a, PointF b)
        {
            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            double length = dx * dx + dy * dy;
            double f = length > 0 ? Math.Max(0, Math.Min(1, ((m.X - a.X) * dx + (m.Y - a.Y) * dy) / length)) : 0;
            double x = a.X + f * dx - m.X;
            double y = a.Y + f * dy - m.Y;
            return Math.Sqrt(x * x + y * y);
        }
    }

    public class SGraphFunctionItems : FunctionItems
    {
        private readonly Pesgo _owner;

        internal SGraphFunctionItems(Pesgo owner)
            : base(owner)
        {
            _owner = owner;
        }

        /// <summary>Zooming is not supported, so there is nothing to undo.</summary>
        public void UndoZoom()
        {
        }

        /// <summary>The hot spot of the last left click (a table cell), else Type 0.</summary>
        public HotSpotData GetHotSpotData()
        {
            return _owner.HotSpot;
        }

        public Rectangle GetRectGraph()
        {
            return _owner.GraphRect;
        }

        /// <summary>Converts control pixels (x, y) to graph coordinates on Y axis 'axis'; the flags are ignored.</summary>
        public void ConvPixelToGraph(ref int axis, ref int x, ref int y, ref double graphX, ref double graphY, bool flag1, bool flag2, bool flag3)
        {
            _owner.PixelToGraph(axis, x, y, out graphX, out graphY);
        }
    }

    public class SGraphPlotItems
    {
        public SGraphPlotOptionItems Option { get; } = new SGraphPlotOptionItems();
        public DataShadows DataShadows { get; set; }
        public SGraphPlottingMethod Method { get; set; }
        public bool MarkDataPoints { get; set; }
        public PlotAllowItems Allow { get; } = new PlotAllowItems();
    }

    public class SGraphPlotOptionItems
    {
        public bool BarGlassEffect { get; set; }
        public PlotGradientStyle AreaGradientStyle { get; set; }
        public BevelStyle AreaBevelStyle { get; set; }
        public PlotGradientStyle SplineGradientStyle { get; set; }
        public SplineBevelStyle SplineBevelStyle { get; set; }
    }

    public class PlotAllowItems
    {
        public bool Ribbon { get; set; }
        public bool StackedData { get; set; }
    }

    public class AnnotationItems
    {
        public bool Show { get; set; }
        /// <summary>
        /// InFront is only stored; OnPaint always paints line annotations before the subsets and
        /// graph annotations after them, whereas ProEssentials layers annotations by this setting.
        /// </summary>
        public bool InFront { get; set; }
        public GraphAnnotationItems Graph { get; } = new GraphAnnotationItems();
        public LineAnnotationItems Line { get; } = new LineAnnotationItems();
        public TableAnnotationItems Table { get; } = new TableAnnotationItems();
    }

    /// <summary>Graph annotations by index; X = double.MinValue hides one.</summary>
    public class GraphAnnotationItems
    {
        public ItemArray<double> X { get; } = new ItemArray<double>(0);
        public ItemArray<double> Y { get; } = new ItemArray<double>(0);
        public ItemArray<int> Type { get; } = new ItemArray<int>(0);
        public ItemArray<System.Drawing.Color> Color { get; } = new ItemArray<System.Drawing.Color>(System.Drawing.Color.Empty);
        public ItemArray<string> Text { get; } = new ItemArray<string>("");
        public ItemArray<int> Axis { get; } = new ItemArray<int>(0);
        public ItemArray<AnnotationHotSpot> HotSpot { get; } = new ItemArray<AnnotationHotSpot>(AnnotationHotSpot.None);
        public int TextSize { get; set; } = 100;
    }

    /// <summary>Horizontal lines by index; YAxis = double.MinValue hides one.</summary>
    public class LineAnnotationItems
    {
        public ItemArray<double> YAxis { get; } = new ItemArray<double>(0);
        /// <summary>
        /// YAxisType and YAxisInFront are only stored: DrawLineAnnotations draws every line dotted
        /// and before the subsets, while ProEssentials draws each line by its type and layer.
        /// </summary>
        public ItemArray<LineAnnotationType> YAxisType { get; } = new ItemArray<LineAnnotationType>(LineAnnotationType.Dot);
        public ItemArray<Color> YAxisColor { get; } = new ItemArray<Color>(Color.Empty);
        public ItemArray<string> YAxisText { get; } = new ItemArray<string>("");
        public ItemArray<AnnotationInFront> YAxisInFront { get; } = new ItemArray<AnnotationInFront>(AnnotationInFront.BehindFill);
        public ItemArray<int> YAxisAxis { get; } = new ItemArray<int>(0);
    }

    /// <summary>The table annotation: Rows x Columns cells, column widths in characters, drawn at the graph's top right.</summary>
    public class TableAnnotationItems
    {
        public int Rows { get; set; }
        public int Columns { get; set; }
        public int Working { get; set; }
        public int TextSize { get; set; } = 100;
        public int HeaderRows { get; set; }
        public bool Show { get; set; }
        /// <summary>
        /// Location and Moveable are only stored, so the table neither follows Location nor can be
        /// dragged by the user; ProEssentials honours both.
        /// </summary>
        public SGraphTALocation Location { get; set; }
        public System.Drawing.Color BackColor { get; set; } = System.Drawing.Color.Black;
        public TAMoveable Moveable { get; set; }
        public ItemArray2<string> Text { get; } = new ItemArray2<string>("");
        public ItemArray2<LegendAnnotationType> Type { get; } = new ItemArray2<LegendAnnotationType>(0);
        public ItemArray2<System.Drawing.Color> Color { get; } = new ItemArray2<System.Drawing.Color>(System.Drawing.Color.Empty);
        public ItemArray2<bool> HotSpot { get; } = new ItemArray2<bool>(false);
        public ItemArray2<bool> Underline { get; } = new ItemArray2<bool>(false);
        public ItemArray2<bool> Bold { get; } = new ItemArray2<bool>(false);
        public ItemArray2<TAJustification> Justification { get; } = new ItemArray2<TAJustification>(TAJustification.Left);

        /// <summary>The font family name of a cell.</summary>
        public ItemArray2<string> Fonts { get; } = new ItemArray2<string>("Arial");
        public ItemArray<int> ColumnWidth { get; } = new ItemArray<int>(0);
    }
}
