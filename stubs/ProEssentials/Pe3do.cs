// Stand-in for Gigasoft ProEssentials' Pe3do (3D graph, a renderer), written from the product's callers:
// it holds its properties and the data Api.PEvsetW stores, shows the custom popup menu,
// and draws only its title and a summary of the data ranges.
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Gigasoft.ProEssentials.Enums;
using Gigasoft.ProEssentials.EventArg;

namespace Gigasoft.ProEssentials
{
    public class Pe3do : PeControlBase
    {
        public Pe3do()
        {
            PeFunction = new FunctionItems(this);
        }

        /// <summary>Asks for the text of a Z-axis number (AxisType 2) when PeGrid.Option.CustomGridNumbersZ is set.</summary>
        public event EventHandler<CustomGridNumberEventArgs> PeCustomGridNumber;

        public ThreeDPlotItems PePlot { get; } = new ThreeDPlotItems();
        public FunctionItems PeFunction { get; private set; }

        /// <summary>
        /// The real Pe3do renders the 3D plot, but this stub only writes text: the main title and,
        /// once there are subsets and points, their count and each axis's min .. max.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            FillBackground(e.Graphics);
            StringBuilder text = new StringBuilder(PeString.MainTitle);
            int subsets = PeData.Subsets;
            int points = PeData.Points;
            if (subsets > 0 && points > 0)
            {
                text.AppendFormat("\n\n{0} x {1} points", subsets, points);
                text.Append(Range(PeString.XAxisLabel, PeData.X, 0));
                text.Append(Range(PeString.YAxisLabel, PeData.Y, 1));
                text.Append(Range(PeString.ZAxisLabel, PeData.Z, 2));
            }
            Rectangle area = Rectangle.Inflate(ClientRectangle, -8, -8);
            TextRenderer.DrawText(e.Graphics, text.ToString(), _titleFont, area, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.Top | TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
            base.OnPaint(e);
        }

        private string Range(string label, ItemArray2<float> data, int axisType)
        {
            float min = float.MaxValue;
            float max = float.MinValue;
            for (int s = 0; s < PeData.Subsets; s++)
            {
                for (int p = 0; p < PeData.Points; p++)
                {
                    min = Math.Min(min, data[s, p]);
                    max = Math.Max(max, data[s, p]);
                }
            }
            return string.Format("\n{0}: {1} .. {2}", label, Number(min, axisType), Number(max, axisType));
        }

        private string Number(double value, int axisType)
        {
            CustomGridNumberEventArgs e = new CustomGridNumberEventArgs { AxisType = axisType, NumberValue = value, NumberString = value.ToString("0.##") };
            // This stub raises PeCustomGridNumber only for the Z minimum and maximum it prints,
            // not for the grid labels along an axis.
            if (axisType == 2 && PeGrid.Option.CustomGridNumbersZ)
            {
                PeCustomGridNumber?.Invoke(this, e);
            }
            return e.NumberString;
        }
    }

    public class ThreeDPlotItems
    {
        public ThreeDGraphPlottingMethod Method { get; set; }
        public ThreeDPlotOptionItems Option { get; } = new ThreeDPlotOptionItems();
    }

    public class ThreeDPlotOptionItems
    {
        public ShadingStyle ShadingStyle { get; set; }
        public ShowBoundingBox ShowBoundingBox { get; set; }
        public RotationDetail RotationDetail { get; set; }
        public ManualScaleControl ManualContourScaleControl { get; set; }
        public double ManualContourMin { get; set; }
        public double ManualContourMax { get; set; }
        public double ManualContourLine { get; set; }
    }
}
