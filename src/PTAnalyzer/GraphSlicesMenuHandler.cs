/*
 * Builds and shows two dark-themed popup menus for a GraphSlicesHandler: a main menu that resets
 * the whole set of slices, and a per-slice menu that changes one slice's price mode and offset.
 * ShowSliceMenu records which slice was clicked in m_sliceIndex, and the slice menu's click
 * handlers later read that index. Each handler changes the owner's price handlers and then asks
 * the owner to refresh. Both menus are drawn by the same custom paint routine.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace PTAnalyzer
{
    public class GraphSlicesMenuHandler
    {
        #region class members

        ContextMenuStrip m_cm;
        ContextMenuStrip m_main;
        GraphSlicesHandler m_owner;
        /// <summary>
        /// Index of the slice the slice menu acts on; it holds -1 until ShowSliceMenu first stores
        /// a value, and the slice click handlers read it.
        /// </summary>
        int m_sliceIndex = -1;

        #endregion

        /// <summary>
        /// Both menus are built once here, so their item texts are fixed at construction.
        /// </summary>
        public GraphSlicesMenuHandler(GraphSlicesHandler owner)
        {
            m_owner = owner;
            CreateMainMenu();
            CreateContextMenu();
        }

        public void ShowMainMenu(Control parent, Point pt)
        {
            m_main.Show(parent, pt);
        }

        public void ShowSliceMenu(Control parent, Point pt ,int sliceIndex)
        {
            // The index must be stored before showing, because the item click handlers run later
            // and read it rather than receiving it.
            m_sliceIndex = sliceIndex;
            m_cm.Show(parent, pt);
        }

        private void CreateMainMenu()
        {
            m_main = new ContextMenuStrip();

            // using price handler just to get name from it
            string symName = new GraphSlicesHandler.PriceHandler(GraphSlicesHandler.PriceHandler.PriceMode.BasePrice).Name;
            string txt = "Reset To " + symName;
            m_main.Items.Add(txt, null, ResetToLast_Clicked);
            // using price handler just to get name from it
            txt = string.Format("Reset To {0}, {1}, {2}",
                new GraphSlicesHandler.PriceHandler(GraphSlicesHandler.PriceHandler.PriceMode.OffsetPrecent, -10).Name,
                symName,
                new GraphSlicesHandler.PriceHandler(GraphSlicesHandler.PriceHandler.PriceMode.OffsetPrecent, 10).Name);
            m_main.Items.Add(txt, null, ResetToLastPlusMinus10_Clicked);
            ConfigureMenu(m_main);
        }

        private void CreateContextMenu()
        {
            m_cm = new ContextMenuStrip();
            
            // One handler is reused: Mode and Offset are changed before each Add, so each item's
            // text is read from Name in that state.
            GraphSlicesHandler.PriceHandler handler = new GraphSlicesHandler.PriceHandler(GraphSlicesHandler.PriceHandler.PriceMode.BasePrice);
            string txt = "Pin To " + handler.Name;
            m_cm.Items.Add(txt, null, Last_Clicked);

            ToolStripMenuItem drop = new ToolStripMenuItem("Offset from " + handler.Name);
            handler.Mode = GraphSlicesHandler.PriceHandler.PriceMode.OffsetPrecent;
            handler.Offset = -10;
            drop.DropDownItems.Add(handler.Name, null, LastMinus10_Clicked);
            handler.Mode = GraphSlicesHandler.PriceHandler.PriceMode.OffsetPrecent;
            handler.Offset = -5;
            drop.DropDownItems.Add(handler.Name, null, LastMinus5_Clicked);
            handler.Mode = GraphSlicesHandler.PriceHandler.PriceMode.OffsetPrecent;
            handler.Offset = 5;
            drop.DropDownItems.Add(handler.Name, null, LastPlus5_Clicked);
            handler.Mode = GraphSlicesHandler.PriceHandler.PriceMode.OffsetPrecent;
            handler.Offset = 10;
            drop.DropDownItems.Add(handler.Name, null, LastPlus10_Clicked);
            m_cm.Items.Add(drop);
            // Called last because ConfigureMenu only hooks painting on items that already exist.
            ConfigureMenu(m_cm);
        }

        /// <summary>
        /// Recurses into every submenu so nested items get the same paint handler and no image
        /// margin.
        /// </summary>
        private void ConfigureMenu(ToolStripDropDownMenu target)
        {
            target.ShowImageMargin = false;
            foreach (ToolStripItem item in target.Items)
            {
                item.Paint += new PaintEventHandler(Menu_Paint);
                ToolStripMenuItem drop = item as ToolStripMenuItem;
                if (drop != null && drop.HasDropDownItems)
                {
                    ConfigureMenu((ToolStripDropDownMenu)drop.DropDown);
                }
            }
        }
        
        /// <summary>
        /// Paints the item's whole clip area: dark blue when selected, black otherwise, with white
        /// text at a fixed 2,2 offset.
        /// </summary>
        private void Menu_Paint(object sender, PaintEventArgs e)
        {
            ToolStripItem tool = sender as ToolStripItem;
            if (tool.Selected)
            {
                e.Graphics.FillRectangle(Brushes.DarkBlue, e.ClipRectangle);
            }
            else
            {
                e.Graphics.FillRectangle(Brushes.Black, e.ClipRectangle);
            }
            e.Graphics.DrawString(tool.Text, tool.Font,
                Brushes.White, 2, 2);
            
            // Only items with submenus get the arrow, standing in for the standard submenu glyph
            // that this full repaint covers.
            ToolStripMenuItem drop = tool as ToolStripMenuItem;
            if (drop != null && drop.HasDropDownItems)
            {
                DrawTriangle(e.Graphics, Brushes.White, e.ClipRectangle);
            }
        }

        /// <summary>
        /// Draws a right-pointing arrow 4 px wide and 8 px tall, centred vertically; with Right
        /// 100, Top 0 and Height 20 the points are (89,6), (93,10) and (89,14).
        /// </summary>
        private void DrawTriangle(Graphics g, Brush b, Rectangle rc)
        {
            Point pt1 = new Point(rc.Right - 11, rc.Top + rc.Height / 2 - 4);
            Point pt2 = new Point(rc.Right - 7, rc.Top + rc.Height / 2);
            Point pt3 = new Point(rc.Right - 11, rc.Top + rc.Height / 2 + 4);
            Point[] points = new Point[] { pt1, pt2, pt3 };
            g.FillPolygon(b, points);
        }

        /// <summary>
        /// Trims slices from the end until one is left, adding one if none exist, then puts slice 0
        /// on the base price and refreshes all slices; with 4 slices, indices 3, 2 and 1 are
        /// removed.
        /// </summary>
        private void ResetToLast_Clicked(object sender, EventArgs e)
        {
            while (m_owner.NumSlices > 1)
            {
                m_owner.RemoveSlice(m_owner.NumSlices - 1);
            }
            if (m_owner.NumSlices == 0)
            {
                m_owner.AddSlice(new SliceData());
            }
            m_owner.GetPriceHandler(0).Mode = GraphSlicesHandler.PriceHandler.PriceMode.BasePrice;
            m_owner.RefreshData();
        }

        /// <summary>
        /// Forces exactly three slices, trimming from the end or appending new ones, then sets them
        /// to -10 offset, base price and +10 offset in order; with 1 slice, two are added.
        /// </summary>
        private void ResetToLastPlusMinus10_Clicked(object sender, EventArgs e)
        {
            while (m_owner.NumSlices > 3)
            {
                m_owner.RemoveSlice(m_owner.NumSlices - 1);
            }
            while (m_owner.NumSlices < 3)
            {
                m_owner.AddSlice(new SliceData());
            }
            m_owner.GetPriceHandler(0).Mode = GraphSlicesHandler.PriceHandler.PriceMode.OffsetPrecent;
            m_owner.GetPriceHandler(0).Offset = -10;
            m_owner.GetPriceHandler(1).Mode = GraphSlicesHandler.PriceHandler.PriceMode.BasePrice;
            m_owner.GetPriceHandler(2).Mode = GraphSlicesHandler.PriceHandler.PriceMode.OffsetPrecent;
            m_owner.GetPriceHandler(2).Offset = 10;
            m_owner.RefreshData();
        }
            
        /// <summary>
        /// Each slice click handler changes only the handler at the stored index and refreshes just
        /// that slice.
        /// </summary>
        private void Last_Clicked(object sender, EventArgs e)
        {
            m_owner.GetPriceHandler(m_sliceIndex).Mode = GraphSlicesHandler.PriceHandler.PriceMode.BasePrice;
            m_owner.RefreshData(m_sliceIndex);
        }

        private void LastPlus5_Clicked(object sender, EventArgs e)
        {
            m_owner.GetPriceHandler(m_sliceIndex).Mode = GraphSlicesHandler.PriceHandler.PriceMode.OffsetPrecent;
            m_owner.GetPriceHandler(m_sliceIndex).Offset = 5;
            m_owner.RefreshData(m_sliceIndex);
        }

        private void LastPlus10_Clicked(object sender, EventArgs e)
        {
            m_owner.GetPriceHandler(m_sliceIndex).Mode = GraphSlicesHandler.PriceHandler.PriceMode.OffsetPrecent;
            m_owner.GetPriceHandler(m_sliceIndex).Offset = 10;
            m_owner.RefreshData(m_sliceIndex);
        }

        private void LastMinus5_Clicked(object sender, EventArgs e)
        {
            m_owner.GetPriceHandler(m_sliceIndex).Mode = GraphSlicesHandler.PriceHandler.PriceMode.OffsetPrecent;
            m_owner.GetPriceHandler(m_sliceIndex).Offset = -5;
            m_owner.RefreshData(m_sliceIndex);
        }

        private void LastMinus10_Clicked(object sender, EventArgs e)
        {
            m_owner.GetPriceHandler(m_sliceIndex).Mode = GraphSlicesHandler.PriceHandler.PriceMode.OffsetPrecent;
            m_owner.GetPriceHandler(m_sliceIndex).Offset = -10;
            m_owner.RefreshData(m_sliceIndex);
        }

    }
}
