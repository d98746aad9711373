/*
 * Keeps a set of price slices on a ProEssentials Pesgo chart. Each slice is drawn as a vertical
 * line made of two graph annotations and listed as one row of a table annotation with its price
 * and value figures. After Attach builds the table and hooks the chart's mouse, size and hotspot
 * events, slices are added, dragged, edited and removed here. The handler raises OnPriceChanged,
 * OnSliceXMoved and OnNewSlice so the owner can compute values and write them back with
 * UpdateSlice. Slice n lives in table row n+1, in graph annotation indexes 100+4n onward and at
 * position n of m_lstPriceHandlers, and adding and removing keep these three in step. Colors come
 * from a fixed palette tracked by a bit array, and m_bDisableRefresh batches many updates into one
 * chart refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;
using Gigasoft.ProEssentials.Structs;

namespace PTAnalyzer
{
    /// <summary>
    /// Owns the slice table and slice lines of one chart; slice data lives in the chart's
    /// annotations, and the fields below hold the per-slice price rules, color use and UI state.
    /// </summary>
    public class GraphSlicesHandler
    {
        /// <summary>
        /// Text sizes for the table and graph annotations, and column widths counted in characters;
        /// InitInPlacePriceUD also turns a column's width into the price editor's width.
        /// </summary>
        private const int TableTextSize = 100;
        private const int AnnotationTextSize = 90;
        private const int ImageColWithInChars = 3;
        private const int PriceColumnWithInChars = 7;
        private const int DataColWidthInChars = 8;
        /// <summary>
        /// Graph annotation indexes below this value are not used for slices; slices start here
        /// with four indexes each, and Pesgo1_AnnotHotSpot ignores hotspots under it.
        /// </summary>
        private const int GraphAnnotationBaseIndex = 100;

        /// <summary>
        /// One price rule per slice at the same index as the slice; addSlice appends and
        /// DeleteAnnotation removes, keeping it aligned with the table rows.
        /// </summary>
        private List<PriceHandler> m_lstPriceHandlers;

        /// <summary>
        /// Column positions in the table annotation; createAnnotationTable sets exactly 11 columns
        /// to match RESET through NEW. Row 0 holds headers and the RESET and NEW cells, and each
        /// later row holds one slice.
        /// </summary>
        private enum ColumnIndex
        {
            RESET = 0,
            Price = 1,
            Pinned = 2,
            Value = 3,
            ValuePL = 4,
            Delta = 5,
            Theta = 6,
            Gamma = 7,
            Vega = 8,
            Rho = 9,
            NEW = 10
        }

        /// <summary>
        /// Decides how a slice's price follows the underlying price: FixedPrice keeps the value
        /// typed or dragged into the table, BasePrice tracks the underlying price, and the two
        /// offset modes add a percent or an absolute amount to it.
        /// </summary>
        public class PriceHandler
        {
            public enum PriceMode
            {
                FixedPrice,
                BasePrice,
                OffsetPrecent,
                OffsetAbsolute
            }

            private PriceMode mode;
            private double offset = 0;
            /// <summary>
            /// Used only as a label in Name; GetPrice ignores it.
            /// </summary>
            private string field = "Last";

            public PriceHandler(PriceMode m)
            {
                mode = m;
            }

            public PriceHandler(PriceMode m, double offset)
            {
                this.mode = m;
                this.offset = offset;
            }

            public virtual PriceMode Mode
            {
                get { return mode; }
                set { mode = value; }
            }

            public virtual double Offset
            {
                get { return offset; }
                set { offset = value; }
            }

            public virtual string Field
            {
                get { return field; }
                set { field = value; }
            }


            /// <summary>
            /// Maps the underlying price to this slice's price. FixedPrice and BasePrice return the
            /// input unchanged; requestData never calls this for FixedPrice and reads the table
            /// instead. Example: price 200 with OffsetPrecent and offset 5 gives 200 + 200*5/100 =
            /// 210, and OffsetAbsolute with offset -2.5 gives 197.5.
            /// </summary>
            public virtual double GetPrice(double price)
            {
                switch (Mode)
                {
                    case PriceMode.FixedPrice:
                        return price;
                    case PriceMode.BasePrice:
                        return price;
                    case PriceMode.OffsetPrecent:
                        return price + price * offset / 100;
                    case PriceMode.OffsetAbsolute:
                        return price + offset;
                    default:
                        throw new NotImplementedException("No such price mode");
                }
            }

            /// <summary>
            /// Label for the Pinned column: empty for FixedPrice, the field alone for BasePrice,
            /// otherwise the field with a signed offset. For example, Field "Last" with
            /// OffsetAbsolute -2.5 gives "Last -2.50", while percent offsets are shown as whole
            /// numbers followed by a % sign.
            /// </summary>
            public virtual string Name
            {
                get
                {
                    switch (Mode)
                    {
                        case PriceMode.FixedPrice:
                            return "";
                        case PriceMode.BasePrice:
                            return Field;
                        case PriceMode.OffsetPrecent:
                            return String.Format("{0}{1}%", Field, offset.ToString("+0.;-0."));
                        case PriceMode.OffsetAbsolute:
                            return String.Format("{0} {1}", Field, offset.ToString("+0.00;-0.00"));
                        default:
                            throw new NotImplementedException("No such price mode");
                    }
                }
            }

        }

        /// <summary>
        /// Serializable snapshot of one slice for ToStream and FromStream: the line's X value, its
        /// color and the fields of its price rule.
        /// </summary>
        public class SliceInfo
        {
            private double price;
            private System.Drawing.Color color;
            private PriceHandler.PriceMode mode;
            private string field;
            private double offset;

            public double Price
            {
                get { return price; }
                set { price = value; }
            }
            /// <summary>
            /// The color is exposed as an ARGB integer so XmlSerializer writes and reads it as a
            /// plain number.
            /// </summary>
            public Int32 ColorArgb
            {
                get { return color.ToArgb(); }
                set { color = System.Drawing.Color.FromArgb(value); }
            }
            public PriceHandler.PriceMode Mode
            {
                get { return mode; }
                set { mode = value; }
            }
            public string Field
            {
                get { return field; }
                set { field = value; }
            }
            public double Offset
            {
                get { return offset; }
                set { offset = value; }
            }
        }

        /// <summary>
        /// Returns the live rule object, so changing its Mode or Offset affects later requestData
        /// calls; an index outside the slice range throws from the list indexer.
        /// </summary>
        public PriceHandler GetPriceHandler(int index)
        {
            return m_lstPriceHandlers[index];
        }

        /// <summary>
        /// Carries the dragged slice's index and its new X in graph units from ConvPixelToGraph.
        /// </summary>
        public class OnSliceXMovedEventArgs : System.EventArgs
        {
            private double x;
            private int index;

            public OnSliceXMovedEventArgs(int index, double x)
            {
                this.index = index;
                this.x = x;
            }

            public int Index
            {
                get { return index; }
            }

            public double XGraph
            {
                get { return x; }
            }
        }
        public delegate void OnSliceXMovedEventHandler(object sender, OnSliceXMovedEventArgs e);
        /// <summary>
        /// Raised while a slice line is dragged; having a subscriber also makes the drag switch
        /// that slice to FixedPrice.
        /// </summary>
        public event OnSliceXMovedEventHandler OnSliceXMoved;

        /// <summary>
        /// Bit i is set while colors[i] is assigned to a slice; it is sized from the static
        /// palette, which is initialized before any instance field.
        /// </summary>
        System.Collections.BitArray colorbit = new System.Collections.BitArray(colors.Length);

        /// <summary>
        /// Frees the first palette entry whose ARGB value matches c; a color outside the palette,
        /// such as the White fallback, changes nothing.
        /// </summary>
        void ResetColor(Color c)
        {
            for (int i = 0; i < colors.Length; i++)
            {
                if (colors[i].ToArgb() == c.ToArgb())
                {
                    colorbit[i] = false;
                    return;
                }
            }
        }

        /// <summary>
        /// Hands out the first free palette color and marks it used; once all 11 are taken it
        /// returns White without marking anything, so several slices can end up White.
        /// </summary>
        Color NewColor()
        {
            for (int i = 0; i < colors.Length; i++)
            {
                if (colorbit[i] == false)
                {
                    colorbit[i] = true;
                    return colors[i];
                }
            }

            return Color.White;
        }

        /// <summary>
        /// Carries the slice index and the price its values should now be computed for.
        /// </summary>
        public class OnPriceChangedEventArgs : System.EventArgs
        {
            private double price;
            private int index;

            public OnPriceChangedEventArgs(int index, double price)
            {
                this.index = index;
                this.price = price;
            }

            public int Index
            {
                get { return index; }
            }

            public double Price
            {
                get { return price; }
            }
        }
        public delegate void OnPriceChangedEventHandler(object sender, OnPriceChangedEventArgs e);
        /// <summary>
        /// Raised when a slice needs values for a price: by requestData, AddPinnedSlice and every
        /// change in the in-place price editor.
        /// </summary>
        public event OnPriceChangedEventHandler OnPriceChanged;


        public delegate void OnNewSliceEventHandler(object sender);
        /// <summary>
        /// Raised when the header NEW cell is clicked; no slice is added here, that is left to the
        /// subscriber.
        /// </summary>
        public event OnNewSliceEventHandler OnNewSlice;

        /// <summary>
        /// Read only when a line is created or moved, so turning it on or off changes existing line
        /// labels only after their next move.
        /// </summary>
        public Boolean ShowLabels
        {
            get { return m_bShowText; }
            set { m_bShowText = value; }
        }

        private String m_priceFormat = "0.00";
        public String PriceFormat
        {
            get { return m_priceFormat; }
            set { m_priceFormat = value; }
        }
        
        private String m_greeksFormat = "0.0000";
        public String GreeksFormat
        {
            get { return m_greeksFormat; }
            set { m_greeksFormat = value; }
        }


        /// <summary>
        /// Upper bound checked by AddSlice, FromStream and InitNewHotSpot; lowering it does not
        /// remove slices that already exist.
        /// </summary>
        private int m_MaxSlices = 7;

        /// <summary>
        /// Every table row after the header row is a slice. Needs Attach to have run, since it
        /// reads the chart.
        /// </summary>
        public int NumSlices
        {
            get { return Pesgo1.PeAnnotation.Table.Rows - 1; }
        }

        public int MaxSlices
        {
            get { return m_MaxSlices; }
            set { m_MaxSlices = value; }
        }

        /// <summary>
        /// Slice index whose line is being dragged, or -1; set by a graph annotation hotspot and
        /// cleared on mouse up.
        /// </summary>
        int m_AnnotationMoving = -1;
        private Pesgo Pesgo1;
        private bool m_bShowText;
        NumericUpDown m_priceUD;
        /// <summary>
        /// Slice index the in-place editor is bound to, or -1 while it is hidden; tb_ValueChanged
        /// ignores changes while it is -1.
        /// </summary>
        int m_priceUDIndex = -1;
        GraphSlicesMenuHandler m_mnuHandler;

        private static Color[] colors =
        {
            Color.Red, Color.Orange, Color.Yellow, Color.Green, 
            Color.LightBlue, Color.Blue, Color.Violet, Color.SkyBlue,
            Color.Magenta, Color.LightCoral, Color.LightCyan
        };

        /// <summary>
        /// Last underlying price from PriceTick, the base that BasePrice and offset slices are
        /// computed from.
        /// </summary>
        private double m_price;
        /// <summary>
        /// While true, methods that would redraw the chart skip Refresh so a loop can redraw once
        /// at its end.
        /// </summary>
        private bool m_bDisableRefresh = false;

        /// <summary>
        /// Only creates the rule list and menu handler; the chart is not known until Attach.
        /// </summary>
        public GraphSlicesHandler()
        {
            m_lstPriceHandlers = new List<PriceHandler>();
            m_mnuHandler = new GraphSlicesMenuHandler(this);
        }

        /// <summary>
        /// Binds to a chart and must run once before any other slice method, as they all read
        /// Pesgo1. Calling it again would subscribe the event handlers a second time.
        /// </summary>
        public void Attach(Pesgo pesgo)
        {
            this.Pesgo1 = pesgo;
            createAnnotationTable();
            Pesgo1.PeAnnotation.Show = true;
            Pesgo1.PeAnnotation.InFront = true;
            Pesgo1.PeAnnotation.Graph.TextSize = AnnotationTextSize;

            Pesgo1.PeUserInterface.HotSpot.GraphAnnotation = AnnotationHotSpot.Both;
            Pesgo1.PeGraphAnnotHotSpot += this.Pesgo1_AnnotHotSpot;
            Pesgo1.MouseMove += this.Pesgo1_MouseMove;
            Pesgo1.MouseUp += this.Pesgo1_MouseUp;
            Pesgo1.SizeChanged += this.Pesgo1_SizeChanged;

            createPriceUD();
        }

        /// <summary>
        /// Maps a clicked graph annotation back to its slice: index 109 gives (109-100)/4 = 2, and
        /// both endpoints of a slice map to the same slice.
        /// </summary>
        private void Pesgo1_AnnotHotSpot(object sender,
                    Gigasoft.ProEssentials.EventArg.GraphAnnotHotSpotEventArgs e)
        {
            if (e.AnnotationIndex < GraphAnnotationBaseIndex)
            {
                return;
            }
            m_AnnotationMoving = (e.AnnotationIndex - GraphAnnotationBaseIndex)/4;
        }


        /// <summary>
        /// Builds the hidden numeric editor laid over a Price cell when it is clicked, with a range
        /// of 0 to 100000 in steps of 0.01.
        /// </summary>
        private void createPriceUD()
        {
            
            m_priceUD = new NumericUpDown();
            m_priceUD.Parent = Pesgo1;
            m_priceUD.BackColor = System.Drawing.Color.FromArgb(255, 50, 50, 50);
            m_priceUD.ForeColor = System.Drawing.Color.White;
            m_priceUD.BorderStyle = System.Windows.Forms.BorderStyle.None;
            m_priceUD.Minimum = 0;
            m_priceUD.Maximum = 100000;
            m_priceUD.DecimalPlaces = 2;
            m_priceUD.Increment = new decimal(0.01);
            m_priceUD.Leave += new EventHandler(tb_Leave);
            m_priceUD.ValueChanged += new EventHandler(tb_ValueChanged);
            m_priceUD.Hide();
        }

        /// <summary>
        /// A resize moves the table cells, so the editor is hidden and unbound instead of being
        /// left at a stale position.
        /// </summary>
        private void Pesgo1_SizeChanged(object sender, EventArgs e)
        {
            m_priceUD.Hide();
            m_priceUDIndex = -1;
        }

        /// <summary>
        /// Adds a slice that follows the underlying price: it is created as FixedPrice with empty
        /// data, switched to BasePrice, and OnPriceChanged then asks for values at m_price. Nothing
        /// happens when no slice can be added.
        /// </summary>
        public void AddPinnedSlice()
        {
            int n = AddSlice(new SliceData());
            if (n < 0)
            {
                return;
            }
            PriceHandler ph = GetPriceHandler(n);
            ph.Mode = PriceHandler.PriceMode.BasePrice;
            if (OnPriceChanged != null)
            {
                OnPriceChanged(this, new OnPriceChangedEventArgs(n,ph.GetPrice(m_price)));
            }

        }
        /// <summary>
        /// The limit is checked before NewColor so a full chart does not use up a palette color.
        /// </summary>
        public int AddSlice(SliceData sd)
        {
            if (NumSlices >= MaxSlices)
            {
                return -1;
            }
            return AddSlice(sd, NewColor());
        }

        /// <summary>
        /// Returns the new slice index, or -1 once MaxSlices is reached; slices added here always
        /// start as FixedPrice at sd.uprice.
        /// </summary>
        public int AddSlice(SliceData sd, Color color)
        {
            int n = NumSlices;
            if (n >= MaxSlices)
            {
                return -1;
            }

            return addSlice(n, sd, color, new PriceHandler(PriceHandler.PriceMode.FixedPrice));
        }

        /// <summary>
        /// ind must equal NumSlices so the line, the new table row and the appended rule share one
        /// index. The rule is appended before UpdateAnnotationRow because that method writes the
        /// rule's Name into the Pinned column.
        /// </summary>
        private int addSlice(int ind, SliceData sd, Color color, PriceHandler ph)
        {
            createAnnotationLine(ind, sd.uprice, color);
            int n = AddAnnotationRow(color, sd);
            m_lstPriceHandlers.Add(ph);
            UpdateAnnotationRow(n, sd);
            InitNewHotSpot();
            return n;
        }

        /// <summary>
        /// Reads the line's X and color from its bottom endpoint and copies the price rule fields.
        /// </summary>
        private SliceInfo getSliceInfo(int ind)
        {
            SliceInfo si = new SliceInfo();
            PriceHandler ph = m_lstPriceHandlers[ind];

            int[] pIndex = getSubIndexes(ind);
            si.Price = Pesgo1.PeAnnotation.Graph.X[pIndex[0]];
            si.ColorArgb = Pesgo1.PeAnnotation.Graph.Color[pIndex[0]].ToArgb();
            si.Field = ph.Field;
            si.Mode = ph.Mode;
            si.Offset = ph.Offset;
            
            return si;
        }

        /// <summary>
        /// Writes all slices as an XML list of SliceInfo. Closing the writer also closes the
        /// stream, and any exception makes the method return false.
        /// </summary>
        public Boolean ToStream(Stream stream)
        {
            try
            {
                List<SliceInfo> lstSlices = new List<SliceInfo>();

                for (int n = 0; n < NumSlices; n++)
                {
                    lstSlices.Add(getSliceInfo(n));
                }

                XmlSerializer serializer = new XmlSerializer(typeof(List<SliceInfo>));
                TextWriter writer = new StreamWriter(stream);
                serializer.Serialize(writer, lstSlices);
                writer.Close();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Appends saved slices after the existing ones until MaxSlices is reached, restoring each
        /// saved price rule as it was. Any exception, including malformed XML, is swallowed, and
        /// slices added before it stay. No event is raised, so values must be requested afterwards,
        /// for example with RefreshData.
        /// </summary>
        public void FromStream(Stream stream)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<SliceInfo>));
                TextReader reader = new StreamReader(stream);
                List<SliceInfo> lstSlices = (List<SliceInfo>)serializer.Deserialize(reader);
                reader.Close();

                for (int n = 0; n < lstSlices.Count && NumSlices < MaxSlices; n++)
                {
                    SliceInfo si = lstSlices[n];
                    // Marks a saved palette color as taken so NewColor will not hand it out again.
                    int c = Array.FindIndex(colors, k => k.ToArgb() == si.ColorArgb);
                    if (c >= 0)
                    {
                        colorbit[c] = true;
                    }

                    PriceHandler ph = new PriceHandler(si.Mode);
                    ph.Field = si.Field;
                    ph.Offset = si.Offset;

                    SliceData sd = new SliceData();
                    sd.uprice = si.Price;
                    addSlice(NumSlices, sd, Color.FromArgb(si.ColorArgb), ph);
                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// The color is freed before the rows shift, because afterwards index n names the next
        /// slice. Nothing is redrawn here.
        /// </summary>
        public void RemoveSlice(int n)
        {
            ResetColor(getAnnotationLineColor(n));
            DeleteAnnotation(n);
            InitNewHotSpot();
        }

        /// <summary>
        /// Removes from the end so no rows need shifting, then redraws once.
        /// </summary>
        public void RemoveAll()
        {
            m_bDisableRefresh = true;
            while (NumSlices > 0)
            {
                RemoveSlice(NumSlices-1);
            }
            m_bDisableRefresh = false;
            Pesgo1.Refresh();
        }

        /// <summary>
        /// Moves the line to sd.uprice and rewrites the row; the slice's price rule is left
        /// unchanged.
        /// </summary>
        public void UpdateSlice(int n, SliceData sd)
        {
            moveAnnotationLine(n, sd.uprice);
            UpdateAnnotationRow(n, sd);
            InitNewHotSpot();

            if (!m_bDisableRefresh)
            {
                Pesgo1.Refresh();
            }
        }


        /// <summary>
        /// Resets the underlying price to 0 and writes a fresh SliceData into every slice,
        /// redrawing once at the end.
        /// </summary>
        public void ClearData()
        {
            m_bDisableRefresh = true;
            m_price = 0;
            SliceData slice = new SliceData();
            for (int n = 0; n < NumSlices; n++)
            {
                UpdateSlice(n, slice);
            }
            m_bDisableRefresh = false;
            Pesgo1.Refresh();
        }

        /// <summary>
        /// Raises OnPriceChanged for each slice in turn; any UpdateSlice call a subscriber makes
        /// during the loop skips its redraw, and one Refresh follows.
        /// </summary>
        public void RefreshData()
        {
            m_bDisableRefresh = true;
            for (int n = 0; n < NumSlices; n++)
            {
                requestData(n);
            }
            m_bDisableRefresh = false;
            Pesgo1.Refresh();
        }

        public void RefreshData(int sliceIndex)
        {
            m_bDisableRefresh = true;
            requestData(sliceIndex);
            m_bDisableRefresh = false;
            Pesgo1.Refresh();
        }

        /// <summary>
        /// FixedPrice slices take the price text in their table row, parsed back as a decimal; the
        /// others derive it from m_price through their rule.
        /// </summary>
        private void requestData(int sliceIndex)
        {
            PriceHandler ph = m_lstPriceHandlers[sliceIndex];
            double p = 0;

            if (ph.Mode == PriceHandler.PriceMode.FixedPrice)
            {
                p = (double)decimal.Parse(
                    Pesgo1.PeAnnotation.Table.Text[sliceIndex + 1, (int)ColumnIndex.Price]);
            }
            else
            {
                p = ph.GetPrice(m_price);                
            }

            if (OnPriceChanged != null)
            {
                OnPriceChanged(this, new OnPriceChangedEventArgs(sliceIndex, p));
            }
        }

        /// <summary>
        /// Stores the new underlying price and asks every slice for fresh values.
        /// </summary>
        public void PriceTick(double price)
        {
            m_price = price;
            RefreshData();
        }

        private void updatePinnedAnnotationColumn(int sliceIndex)
        {
            Pesgo1.PeAnnotation.Table.Text[sliceIndex + 1, (int)ColumnIndex.Pinned] = m_lstPriceHandlers[sliceIndex].Name;
        }

        /// <summary>
        /// Fills table row sliceIndex+1 from d, with prices in PriceFormat and the Greeks in
        /// GreeksFormat, then rewrites the Pinned label.
        /// </summary>
        private void UpdateAnnotationRow(int sliceIndex, SliceData d)
        {
            int n = sliceIndex + 1;
            //Delta,Gamma,Theta,Rho,Vega,Value,V&P/L,us_price
            Pesgo1.PeAnnotation.Table.Text[n, (int)ColumnIndex.Price] = d.uprice.ToString(m_priceFormat);
            Pesgo1.PeAnnotation.Table.Text[n, (int)ColumnIndex.Value] = d.tv.ToString(m_priceFormat);
            Pesgo1.PeAnnotation.Table.Text[n, (int)ColumnIndex.ValuePL] = d.pnl.ToString(m_priceFormat);
            Pesgo1.PeAnnotation.Table.Text[n, (int)ColumnIndex.Delta] = d.delta.ToString(m_greeksFormat);
            Pesgo1.PeAnnotation.Table.Text[n, (int)ColumnIndex.Gamma] = d.gamma.ToString(m_greeksFormat);
            Pesgo1.PeAnnotation.Table.Text[n, (int)ColumnIndex.Rho] = d.rho.ToString(m_greeksFormat);
            Pesgo1.PeAnnotation.Table.Text[n, (int)ColumnIndex.Theta] = d.theta.ToString(m_greeksFormat);
            Pesgo1.PeAnnotation.Table.Text[n, (int)ColumnIndex.Vega] = d.vega.ToString(m_greeksFormat);
            updatePinnedAnnotationColumn(sliceIndex);
        }

        /// <summary>
        /// Appends a styled slice row: a color swatch in column 0, clickable underlined Price and
        /// Pinned cells, centered white data cells and a red clickable NEW cell. The loop stops
        /// before the last column, which is styled after it. Returns the slice index, one less than
        /// the new row because row 0 is the header.
        /// </summary>
        private int AddAnnotationRow(Color clr, SliceData d)
        {
            int row = Pesgo1.PeAnnotation.Table.Rows;
            // Growing Rows raises NumSlices by one.
            Pesgo1.PeAnnotation.Table.Rows++;
            Pesgo1.PeAnnotation.Table.Type[row, (int)ColumnIndex.RESET] = LegendAnnotationType.LegendColor;
            Pesgo1.PeAnnotation.Table.Color[row, (int)ColumnIndex.RESET] = clr;
            Pesgo1.PeAnnotation.Table.HotSpot[row, (int)ColumnIndex.RESET] = true;
            Pesgo1.PeAnnotation.Table.Color[row, (int)ColumnIndex.Price] = Color.White;
            Pesgo1.PeAnnotation.Table.HotSpot[row, (int)ColumnIndex.Price] = true;
            Pesgo1.PeAnnotation.Table.Justification[row, (int)ColumnIndex.Price] =
                TAJustification.Left;
            Pesgo1.PeAnnotation.Table.Underline[row, (int)ColumnIndex.Price] = true;
            Pesgo1.PeAnnotation.Table.Color[row, (int)ColumnIndex.Pinned] = Color.White;
            Pesgo1.PeAnnotation.Table.HotSpot[row, (int)ColumnIndex.Pinned] = true;
            Pesgo1.PeAnnotation.Table.Justification[row, (int)ColumnIndex.Pinned] =
                TAJustification.Center;
            Pesgo1.PeAnnotation.Table.Underline[row, (int)ColumnIndex.Pinned] = true;
            for (int i = (int)ColumnIndex.Value; i < Pesgo1.PeAnnotation.Table.Columns - 1; i++)
            {
                Pesgo1.PeAnnotation.Table.Justification[row, i] =
                    TAJustification.Center;
                Pesgo1.PeAnnotation.Table.Color[row, i] = Color.White;
            }
            Pesgo1.PeAnnotation.Table.Type[row, (int)ColumnIndex.NEW] = LegendAnnotationType.LegendText;
            Pesgo1.PeAnnotation.Table.Color[row, (int)ColumnIndex.NEW] = Color.Red;
            Pesgo1.PeAnnotation.Table.HotSpot[row, (int)ColumnIndex.NEW] = true;
            return row-1;
        }

        private void DeleteAnnotation(int row)
        {
            for (int n = row + 2; n < Pesgo1.PeAnnotation.Table.Rows; n++)
            {
                for (int m = 0; m < Pesgo1.PeAnnotation.Table.Columns; m++)
                {
                    Pesgo1.PeAnnotation.Table.Type[n-1, m] = Pesgo1.PeAnnotation.Table.Type[n, m];
                    Pesgo1.PeAnnotation.Table.Text[n-1, m] = Pesgo1.PeAnnotation.Table.Text[n, m];
                    Pesgo1.PeAnnotation.Table.Color[n-1, m] = Pesgo1.PeAnnotation.Table.Color[n, m];
                }
                copyAnnotationLine(n-1, n-2);
            }
            removeAnnotationLine(Pesgo1.PeAnnotation.Table.Rows - 2);
            Pesgo1.PeAnnotation.Table.Rows--;
            m_lstPriceHandlers.RemoveAt(row);
        }

        /// <summary>
        /// Dispatches a table click by row (Data1) and column (Data2). Header NEW asks for a new
        /// slice, a slice's NEW cell removes it, column 0 opens the main or slice menu, and a
        /// slice's Price cell opens the in-place editor. Any table click first hides the editor.
        /// </summary>
        private void Pesgo1_PeTableAnnotation(object sender, Gigasoft.ProEssentials.EventArg.TableAnnotationEventArgs e)
        {
            HotSpotData hsd = Pesgo1.PeFunction.GetHotSpotData();
            if (hsd.Type == HotSpotType.TableAnnotation)
            {
                m_priceUD.Hide();
                m_priceUDIndex = -1;
                int y = hsd.Data1;
                int x = hsd.Data2;
                if (y == 0 && x == (int)ColumnIndex.NEW)
                {
                    if (OnNewSlice != null)
                    {
                        OnNewSlice(this);
                    }
                }
                else if (y > 0 && x == (int)ColumnIndex.NEW)
                {
                    // Table row y holds slice y-1.
                    RemoveSlice(y-1);
                }
                else if (y == 0 && x == 0)
                {
                    Point mouseLoc = Pesgo1.PeUserInterface.Cursor.LastMouseMove;
                    m_mnuHandler.ShowMainMenu(this.Pesgo1, mouseLoc);
                }
                else if (y > 0 && x == 0)
                {
                    Point mouseLoc = Pesgo1.PeUserInterface.Cursor.LastMouseMove;
                    m_mnuHandler.ShowSliceMenu(this.Pesgo1, mouseLoc, y - 1);
                }
                else if (y > 0 && x == (int)ColumnIndex.Price)
                {
                    InitInPlacePriceUD(y, x, hsd);
                    m_priceUD.Show();
                    m_priceUD.Focus();
                }
                if (!m_bDisableRefresh)
                {
                    Pesgo1.Refresh();
                }
            }
        }

        /// <summary>
        /// Sizes a font to half the cell height and places the editor on the clicked cell. The
        /// editor is as wide as a run of zeros as long as the column's character width, plus its
        /// first child control.
        /// </summary>
        private void InitInPlacePriceUD(int row, int col, HotSpotData hsd)
        {
            Font annotationFont = new System.Drawing.Font(
                Pesgo1.PeAnnotation.Table.Fonts[row, col],
                (hsd.RectHotSpot.Bottom - hsd.RectHotSpot.Top) / 2f,
                System.Drawing.FontStyle.Regular);

            Graphics g = Pesgo1.CreateGraphics();
            StringBuilder emptyCell = new StringBuilder();
            for (int n = 0; n < Pesgo1.PeAnnotation.Table.ColumnWidth[col]; n++)
            {
                emptyCell.Append("0");
            }
            int w = (int)g.MeasureString(emptyCell.ToString(), annotationFont).Width;
            g.Dispose();


            // The editor is bound to the slice before its value is loaded.
            Control inner = m_priceUD.Controls[0];
            w += inner.Width;
            inner.BackColor = Color.Black;

            m_priceUDIndex = row - 1;
            // The previous font is disposed unless it is the chart's font, which the editor
            // reports as its own until a font of its own is set.
            Font oldFont = m_priceUD.Font;
            m_priceUD.Font = annotationFont;
            if (oldFont != Pesgo1.Font)
            {
                oldFont.Dispose();
            }
            m_priceUD.Size = new System.Drawing.Size(w, hsd.RectHotSpot.Bottom - hsd.RectHotSpot.Top);
            m_priceUD.Location = new System.Drawing.Point(hsd.RectHotSpot.Left, hsd.RectHotSpot.Top);
            // ValueChanged is unhooked while the cell value loads, so opening the editor does not
            // pin the slice or raise OnPriceChanged.
            m_priceUD.ValueChanged -= new EventHandler(tb_ValueChanged);
            m_priceUD.Value =
                decimal.Parse(
                Pesgo1.PeAnnotation.Table.Text[row, (int)ColumnIndex.Price]);
            m_priceUD.ValueChanged += new EventHandler(tb_ValueChanged);
        }

        /// <summary>
        /// Each editor change writes the value to the Price cell, pins the slice to FixedPrice so
        /// the next requestData reads this text, and raises OnPriceChanged.
        /// </summary>
        private void tb_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nb = sender as NumericUpDown;
            if (nb == null || m_priceUDIndex == -1)
            {
                return;
            }
            int sliceIndex = m_priceUDIndex;
            Pesgo1.PeAnnotation.Table.Text[m_priceUDIndex + 1, (int)ColumnIndex.Price] = nb.Value.ToString(m_priceFormat);

            m_lstPriceHandlers[sliceIndex].Mode = PriceHandler.PriceMode.FixedPrice;
            if (OnPriceChanged != null)
            {
                OnPriceChanged(this, new OnPriceChangedEventArgs(sliceIndex, (double)nb.Value));
            }
            if (!m_bDisableRefresh)
            {
                Pesgo1.Refresh();
            }
        }

        /// <summary>
        /// Losing focus hides and unbinds the editor.
        /// </summary>
        private void tb_Leave(object sender, EventArgs e)
        {
            m_priceUD.Hide();
            m_priceUDIndex = -1;
        }

        private void Pesgo1_MouseUp(object sender, MouseEventArgs e)
        {
            m_AnnotationMoving = -1;
        }

        /// <summary>
        /// While the left button drags a grabbed line, converts the mouse position to graph units
        /// and moves the line there. Positions left or right of the plot area are ignored. The
        /// slice is pinned to FixedPrice and OnSliceXMoved is raised only when that event has a
        /// subscriber.
        /// </summary>
        private void Pesgo1_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && m_AnnotationMoving != -1)
            {
                Double SPX = 0;
                Double SPY = 0;
                
                int nWhichYAxis = 0;

                Point mouseLoc = Pesgo1.PeUserInterface.Cursor.LastMouseMove;
                int mouseX = mouseLoc.X;
                int mouseY = mouseLoc.Y;
                Rectangle rectGraph = Pesgo1.PeFunction.GetRectGraph();
                if (mouseX < rectGraph.Left || mouseX > rectGraph.Right)
                {
                    return;
                }
                nWhichYAxis = 0;
                int x = mouseX, y = mouseY;
                Pesgo1.PeFunction.ConvPixelToGraph(ref nWhichYAxis, ref x, ref y, 
                                                   ref SPX, ref SPY, false, false, false);

                moveAnnotationLine(m_AnnotationMoving, SPX);
                if (!m_bDisableRefresh)
                {
                    Pesgo1.Refresh();
                }
                if (OnSliceXMoved != null)
                {
                    m_lstPriceHandlers[m_AnnotationMoving].Mode = PriceHandler.PriceMode.FixedPrice;
                    OnSliceXMoved(this, new OnSliceXMovedEventArgs(m_AnnotationMoving, SPX));
                }
            }
        }

        /// <summary>
        /// While room remains, shows the header NEW cell as a green clickable link; otherwise it is
        /// grey with its hotspot off.
        /// </summary>
        private void InitNewHotSpot()
        {
            if (NumSlices < MaxSlices)
            {
                Pesgo1.PeAnnotation.Table.Color[0, (int)ColumnIndex.NEW] = Color.Green;
                Pesgo1.PeAnnotation.Table.HotSpot[0, (int)ColumnIndex.NEW] = true;
                Pesgo1.PeAnnotation.Table.Text[0, (int)ColumnIndex.NEW] = "NEW";
                Pesgo1.PeAnnotation.Table.Underline[0, (int)ColumnIndex.NEW] = true;
                Pesgo1.PeAnnotation.Table.Bold[0, (int)ColumnIndex.NEW] = true;
            }
            else
            {
                Pesgo1.PeAnnotation.Table.Color[0, (int)ColumnIndex.NEW] = Color.Gray;
                Pesgo1.PeAnnotation.Table.HotSpot[0, (int)ColumnIndex.NEW] = false;
                Pesgo1.PeAnnotation.Table.Text[0, (int)ColumnIndex.NEW] = "NEW";
                Pesgo1.PeAnnotation.Table.Underline[0, (int)ColumnIndex.NEW] = false;
                Pesgo1.PeAnnotation.Table.Bold[0, (int)ColumnIndex.NEW] = true;
            }
        }

        /// <summary>
        /// Sets Rows to 1 and builds the header row, column widths and the RESET and NEW cells,
        /// then subscribes to table clicks.
        /// </summary>
        private void createAnnotationTable()
        {
            Pesgo1.PeAnnotation.Table.Working = 0;
            Pesgo1.PeAnnotation.Table.Rows = 1;
            Pesgo1.PeAnnotation.Table.Columns = 11;
            Pesgo1.PeAnnotation.Table.TextSize = TableTextSize;
            Pesgo1.PeAnnotation.Table.HeaderRows = 1;
            Pesgo1.PeAnnotation.Table.Show = true;
            Pesgo1.PeAnnotation.Table.Location = SGraphTALocation.TopRight;
            Pesgo1.PeAnnotation.Table.BackColor = Color.FromArgb(20, 20, 20);
            Pesgo1.PeAnnotation.Table.Moveable = TAMoveable.Both;
            Pesgo1.PeAnnotation.Table.Text[0, (int)ColumnIndex.Price] = "Stock Price";
            Pesgo1.PeAnnotation.Table.Text[0, (int)ColumnIndex.Pinned] = "Pinned";
            Pesgo1.PeAnnotation.Table.Text[0, (int)ColumnIndex.Value] = "Value";
            Pesgo1.PeAnnotation.Table.Text[0, (int)ColumnIndex.ValuePL] = "P&L";
            Pesgo1.PeAnnotation.Table.Text[0, (int)ColumnIndex.Delta] = "Delta";
            Pesgo1.PeAnnotation.Table.Text[0, (int)ColumnIndex.Gamma] = "Gamma";
            Pesgo1.PeAnnotation.Table.Text[0, (int)ColumnIndex.Rho] = "Rho";
            Pesgo1.PeAnnotation.Table.Text[0, (int)ColumnIndex.Theta] = "Theta";
            Pesgo1.PeAnnotation.Table.Text[0, (int)ColumnIndex.Vega] = "Vega";
            for (int i = 0; i < Pesgo1.PeAnnotation.Table.Columns; i++)
            {
                if (i ==  (int)ColumnIndex.RESET
                    || i ==  (int)ColumnIndex.NEW)
                {
                    Pesgo1.PeAnnotation.Table.ColumnWidth[i] = ImageColWithInChars;
                }
                else
                {
                    Pesgo1.PeAnnotation.Table.ColumnWidth[i] = DataColWidthInChars;
                }
                Pesgo1.PeAnnotation.Table.Color[0, i] = Color.White;
                Pesgo1.PeAnnotation.Table.Justification[0, i] = TAJustification.Center;
            }
            Pesgo1.PeAnnotation.Table.ColumnWidth[(int)ColumnIndex.Price] = PriceColumnWithInChars;
            Pesgo1.PeAnnotation.Table.Justification[0, (int)ColumnIndex.Price] =
                    TAJustification.Left;
            InitNewHotSpot();
            Pesgo1.PeAnnotation.Table.Color[0, (int)ColumnIndex.RESET] = Color.Green;
            Pesgo1.PeAnnotation.Table.HotSpot[0, (int)ColumnIndex.RESET] = true;
            Pesgo1.PeAnnotation.Table.Text[0, (int)ColumnIndex.RESET] = "RESET";
            Pesgo1.PeAnnotation.Table.Underline[0, (int)ColumnIndex.RESET] = true;
            Pesgo1.PeAnnotation.Table.Bold[0, (int)ColumnIndex.RESET] = true;
            Pesgo1.PeTableAnnotation += new Pesgo.TableAnnotationEventHandler(this.Pesgo1_PeTableAnnotation);
        }

        /// <summary>
        /// Both Y range helpers change the chart's WorkingAxis as a side effect before reading the
        /// manual range.
        /// </summary>
        private double getYBottom(int yAxis)
        {
            Pesgo1.PeGrid.WorkingAxis = yAxis;
            return Pesgo1.PeGrid.Configure.ManualMinY;
        }

        private double getYTop(int yAxis)
        {
            Pesgo1.PeGrid.WorkingAxis = yAxis;
            return Pesgo1.PeGrid.Configure.ManualMaxY;
        }

        /// <summary>
        /// Re-pins both endpoints of every line to the current manual Y range of axis 0, so lines
        /// keep spanning the plot after its scale changes.
        /// </summary>
        public void OnNewData()
        {
            double yBottom = getYBottom(0);
            double yTop = getYTop(0);

            for (int n = 0; n < NumSlices; n++)
            {
                int[] pIndex = getSubIndexes(n);

                Pesgo1.PeAnnotation.Graph.Y[pIndex[0]] = yBottom;
                Pesgo1.PeAnnotation.Graph.Y[pIndex[1]] = yTop;
            }
        }

        /// <summary>
        /// Draws slice n as two annotations at the same X, both usable as drag hotspots. The bottom
        /// point sits at the axis minimum and can carry a price label, and the top point sits at
        /// the maximum.
        /// </summary>
        private void createAnnotationLine(int n, double X, Color color)
        {
            int[] pIndex = getSubIndexes(n);

            double yBottom = getYBottom(0);
            double yTop = getYTop(0);

            //create the line
            Pesgo1.PeAnnotation.Graph.X[pIndex[0]] = X;
            Pesgo1.PeAnnotation.Graph.Y[pIndex[0]] = yBottom;
            Pesgo1.PeAnnotation.Graph.Type[pIndex[0]] = 38;
            // Alpha is forced to 255 so the line is fully opaque whatever color is passed.
            Pesgo1.PeAnnotation.Graph.Color[pIndex[0]] = Color.FromArgb(255, color);
            if (m_bShowText)
            {
                Pesgo1.PeAnnotation.Graph.Text[pIndex[0]] = X.ToString("0.00");
            }
            Pesgo1.PeAnnotation.Graph.Axis[pIndex[0]] = 0;
            Pesgo1.PeAnnotation.Graph.HotSpot[pIndex[0]] = AnnotationHotSpot.Both;

            Pesgo1.PeAnnotation.Graph.X[pIndex[1]] = X;
            Pesgo1.PeAnnotation.Graph.Y[pIndex[1]] = yTop;
            Pesgo1.PeAnnotation.Graph.Type[pIndex[1]] = 45;
            Pesgo1.PeAnnotation.Graph.Color[pIndex[1]] = Color.FromArgb(255, color);
            Pesgo1.PeAnnotation.Graph.Text[pIndex[1]] = "";
            Pesgo1.PeAnnotation.Graph.Axis[pIndex[1]] = 0;
            Pesgo1.PeAnnotation.Graph.HotSpot[pIndex[1]] = AnnotationHotSpot.Both;
        }

        /// <summary>
        /// Copies position, type, color, text and axis of both endpoints from one slice's indexes
        /// to another's.
        /// </summary>
        private void copyAnnotationLine(int from, int to)
        {
            int[] pFrom = getSubIndexes(from);
            int[] pTo = getSubIndexes(to);
            Pesgo1.PeAnnotation.Graph.X[pTo[0]] = Pesgo1.PeAnnotation.Graph.X[pFrom[0]];
            Pesgo1.PeAnnotation.Graph.Y[pTo[0]] = Pesgo1.PeAnnotation.Graph.Y[pFrom[0]];
            Pesgo1.PeAnnotation.Graph.Type[pTo[0]] = Pesgo1.PeAnnotation.Graph.Type[pFrom[0]];
            Pesgo1.PeAnnotation.Graph.Color[pTo[0]] = Pesgo1.PeAnnotation.Graph.Color[pFrom[0]];
            Pesgo1.PeAnnotation.Graph.Text[pTo[0]] = Pesgo1.PeAnnotation.Graph.Text[pFrom[0]];
            Pesgo1.PeAnnotation.Graph.Axis[pTo[0]] = Pesgo1.PeAnnotation.Graph.Axis[pFrom[0]];

            Pesgo1.PeAnnotation.Graph.X[pTo[1]] = Pesgo1.PeAnnotation.Graph.X[pFrom[1]];
            Pesgo1.PeAnnotation.Graph.Y[pTo[1]] = Pesgo1.PeAnnotation.Graph.Y[pFrom[1]];
            Pesgo1.PeAnnotation.Graph.Type[pTo[1]] = Pesgo1.PeAnnotation.Graph.Type[pFrom[1]];
            Pesgo1.PeAnnotation.Graph.Color[pTo[1]] = Pesgo1.PeAnnotation.Graph.Color[pFrom[1]];
            Pesgo1.PeAnnotation.Graph.Text[pTo[1]] = Pesgo1.PeAnnotation.Graph.Text[pFrom[1]];
            Pesgo1.PeAnnotation.Graph.Axis[pTo[1]] = Pesgo1.PeAnnotation.Graph.Axis[pFrom[1]];
        }

        /// <summary>
        /// The annotations are not deleted; both X values are set to double.MinValue, far left of
        /// any plotted range.
        /// </summary>
        private void removeAnnotationLine(int n)
        {
            int[] pIndex = getSubIndexes(n);

            Pesgo1.PeAnnotation.Graph.X[pIndex[0]] = double.MinValue;
            Pesgo1.PeAnnotation.Graph.X[pIndex[1]] = double.MinValue;
        }

        /// <summary>
        /// Both endpoints move together so the line stays vertical; this label uses PriceFormat,
        /// while createAnnotationLine writes two fixed decimals.
        /// </summary>
        private void moveAnnotationLine(int n, double fX)
        {
            int[] pIndex = getSubIndexes(n);

            Pesgo1.PeAnnotation.Graph.X[pIndex[0]] = fX;
            Pesgo1.PeAnnotation.Graph.X[pIndex[1]] = fX;
            if (m_bShowText)
            {
                Pesgo1.PeAnnotation.Graph.Text[pIndex[0]] = fX.ToString(m_priceFormat);
            }
        }

        //n is the number index, new index=n*4+0..3"
        private int[] getSubIndexes(int n)
        {
            // Example: n = 2 gives 108, 109, 110 and 111; only the first two are used for the
            // line.
            return new int[] { 
                n*4+0 + GraphAnnotationBaseIndex,
                n*4+1 + GraphAnnotationBaseIndex, 
                n*4+2 + GraphAnnotationBaseIndex, 
                n*4+3 + GraphAnnotationBaseIndex };
        }

        /// <summary>
        /// The color is read from the bottom endpoint, which createAnnotationLine set to the opaque
        /// slice color.
        /// </summary>
        private Color getAnnotationLineColor(int n)
        {
            int[] pIndex = getSubIndexes(n);
            return Pesgo1.PeAnnotation.Graph.Color[pIndex[0]];
        }
    }
}
