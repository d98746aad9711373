/*
 * Saves and restores the column order, width and visibility of a set of DataGridViews as XML,
 * matching grids and columns by Name. The layout the grids have when this object is built is kept
 * as the default.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace PTAControls
{
    public class GridLayout
    {
        private readonly DataGridView[] _grids;
        private readonly XElement _default;

        public GridLayout(params DataGridView[] grids)
        {
            _grids = grids;
            // Captured at construction, so columns must already be added for the default to
            // include them.
            _default = ToXml();
        }

        public void Save(string file)
        {
            ToXml().Save(file);
        }

        public void Restore(string file)
        {
            using (var stream = File.OpenRead(file))
                Apply(XElement.Load(stream));
        }

        public void RestoreDefault()
        {
            Apply(_default);
        }

        private XElement ToXml()
        {
            // Shape of the XML: Layout containing Grid elements (Name), each containing Column
            // elements (Name, DisplayIndex, Width, Visible).
            return new XElement("Layout", _grids.Select(grid => new XElement("Grid", new XAttribute("Name", grid.Name),
                grid.Columns.Cast<DataGridViewColumn>().Select(column => new XElement("Column",
                    new XAttribute("Name", column.Name),
                    new XAttribute("DisplayIndex", column.DisplayIndex),
                    new XAttribute("Width", column.Width),
                    new XAttribute("Visible", column.Visible))))));
        }

        private void Apply(XElement layout)
        {
            foreach (var grid in _grids)
            {
                // Grids missing from the XML, and saved columns that no longer exist, are skipped.
                var saved = layout.Elements("Grid").FirstOrDefault(g => (string)g.Attribute("Name") == grid.Name);
                if (saved == null)
                    continue;
                // Columns are placed in ascending DisplayIndex order. Moving a column shifts only
                // the columns at or after its new index, so columns already placed at lower
                // indexes stay where they are.
                foreach (var element in saved.Elements("Column").OrderBy(c => (int)c.Attribute("DisplayIndex")))
                {
                    var column = grid.Columns[(string)element.Attribute("Name")];
                    if (column == null)
                        continue;
                    column.DisplayIndex = (int)element.Attribute("DisplayIndex");
                    column.Width = (int)element.Attribute("Width");
                    column.Visible = (bool)element.Attribute("Visible");
                }
            }
        }
    }
}
