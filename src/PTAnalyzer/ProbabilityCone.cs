using System;
using System.Drawing;
using Gigasoft.ProEssentials;
using MarketDataEngine;
using Enums = Gigasoft.ProEssentials.Enums;

namespace PTAnalyzer
{
    public class ProbabilityCone
    {
        const int DefaultDateLineAlpha = 80;
        Pesgo Pesgo1;

        public ProbabilityCone()
        {
        }

        public void Attach(Pesgo pesgo)
        {
            Pesgo1 = pesgo;
        }

        public void AddProbabilitySubset(GraphData gd, string displayName)
        {
            // Post-increment grows the subset count and yields the new subset's index, e.g. 2
            // existing subsets give index 2 and a count of 3.
            int subset = Pesgo1.PeData.Subsets++;      // Pesgo counts data subsets from 0

            // The first axis holds the subsets already present and the second axis holds only the
            // one just added; the 0.6 and 0.4 proportions sum to the full height.
            Pesgo1.PeGrid.MultiAxesSubsets[0] = subset;
            Pesgo1.PeGrid.MultiAxesSubsets[1] = 1;
            Pesgo1.PeGrid.MultiAxesProportions[0] = 0.6f;
            Pesgo1.PeGrid.MultiAxesProportions[1] = 0.4f;
            Pesgo1.PeGrid.Option.MultiAxisStyle = Enums.MultiAxisStyle.SeparateAxes;
            Pesgo1.PeGrid.Option.MultiAxesSeparators = Enums.MultiAxesSeparators.ThinPlusTabs;
            Pesgo1.PeString.SubsetLabels[subset] = displayName;
            Pesgo1.PeLegend.SubsetLineTypes[subset] = Enums.LineType.MediumThinDash;
            Pesgo1.PeColor.SubsetColors[subset] = Color.Red;
            Pesgo1.PeGrid.WorkingAxis = 1;
            Pesgo1.PeString.YAxisLabel = "Days Ahead";

            // Restore axis 0 as the working axis so later per-axis settings do not land on the
            // second axis.
            Pesgo1.PeGrid.WorkingAxis = 0;
            // XData and YData must each hold at least gd.Points values.
            for (int i = 0; i < gd.Points; ++i)
            {
                Pesgo1.PeData.X[subset, i] = gd.XData[i];
                Pesgo1.PeData.Y[subset, i] = gd.YData[i];
            }
        }
        // Draw a horizontal date line for each +/- 1/2 probability
        public void AddAnnotationDateLines(GraphData gdata, GraphData conedata, double dStartTime, double dEndTime)
        {
            Pesgo1.PeFunction.Reinitialize();
            int anno = 0;                                   //pesgo annotation index

            for (int i = 0; i < gdata.Sets; ++i)
            {
                // Draw a horizontal date line
                int color_index = i + 1;                     // colors range from 1..9
                // ZData stores the sets one after another, gd.Points values each, e.g. Points = 50
                // puts set 2 at index 100.
                int index = i * gdata.Points;
                double dXConeSrcPts = gdata.ZData[index] - dStartTime;
                // The cast truncates toward zero, so any offset strictly between -1 and 1 becomes
                // 0.0, e.g. -0.679 and 0.5 both do.
                if ((int)dXConeSrcPts == 0)                 // avoid -0.0...679
                {
                    dXConeSrcPts = 0.0;
                }

                // Assumes set i is drawn as chart subset i, so it reuses that subset's color and
                // label.
                Color seriesColor = Pesgo1.PeColor.SubsetColors[i];
                string label = Pesgo1.PeString.SubsetLabels[i];
                drawHorizontalDateLine(color_index, dXConeSrcPts, Color.FromArgb(DefaultDateLineAlpha, seriesColor), label);

                // Draw a vertical line from the intersection points on the 
                // probability cone to the horizontal date line
                double[] Xprobs = getProbabilityCrossingPoints(conedata, dXConeSrcPts);
                // Xprobs always has at least one element, even for an empty cone. The float casts
                // drop precision from X.
                double X = (float)Xprobs[0];
                double topBottleY = gdata.FindY((float)X, i);
                // Each call uses six graph annotation slots, so anno grows by 6 per call.
                anno = drawVerticalConnectingLine(anno, seriesColor, topBottleY, dXConeSrcPts, X, label);

                if (Xprobs.Length > 1)
                {
                    X = (float)Xprobs[1];
                    double bottomBottleY = gdata.FindY((float)X, i);
                    anno = drawVerticalConnectingLine(anno, seriesColor, bottomBottleY, dXConeSrcPts, X, label);
                }
            }            
        }
        // Remove the lines from the chart
        public void RemoveAnnotationDateLines(GraphData gdata)
        {
            int anno = 0;                                   //pesgo annotation index

            // Clears a fixed four sets: line annotations 1 to 4 and graph annotations 0 to 47.
            // Both vertical groups are cleared even when only one was drawn.
            for (int i = 0; i < 4; ++i)
            {
                int color_index = i + 1;                    // colors range from 1..9
 
                removeHorizontalDateLine(color_index);

                anno = removeVerticalConnectingLine(anno);
                anno = removeVerticalConnectingLine(anno);
            }
        }
        // Get the intersect point on the bollinger band which corresponds to the line
        // There are two; above and below. For example:
        // If the line is above the top (or y is at the highest point) we use top bollinger
        // If the line is below the bottom ...use bottom bollinger
        // If the line is in between ...use both bollinger bands
        private double[] getProbabilityCrossingPoints(GraphData gd, double lineY)
        {
            if (gd.Points == 0)
            {
                return new double[1];
            }
            // get the point closest to lineY on the top cone half (above dateline)
            int topPointIndex = 0;
            // The top half scans indices 0 to Points/2 inclusive, so the midpoint belongs to both
            // halves. For example, Points = 11 gives a top half of 0..5 and a bottom half of
            // 5..10. The strict < keeps the first of any tied points.
            for (int i = 0; i < gd.Points / 2 + 1; ++i)
            {
                if (Math.Abs(gd.YData[i] - lineY) < Math.Abs(gd.YData[topPointIndex] - lineY))
                {
                    topPointIndex = i;
                }
            }

            double topX = gd.XData[topPointIndex];

            // get the point closest to lineY on the bottom cone half (below dateline)
            int bottomPointIndex = gd.Points / 2;
            for (int i = gd.Points / 2; i < gd.Points; ++i)
            {
                if (Math.Abs(gd.YData[i] - lineY) < Math.Abs(gd.YData[bottomPointIndex] - lineY))
                {
                    bottomPointIndex = i;
                }
            }

            double bottomX = gd.XData[bottomPointIndex];

            // consider case where the original days count is zero
            if (topPointIndex == bottomPointIndex || topX == bottomX || lineY == 0)
            {
                return new double[1] { topX };
            }

            return new double[2] { topX, bottomX };
        }
        // Draw a vertical line between top and bottom, where the Y axis lines intersect with the X axis
        private int drawVerticalConnectingLine(int n, Color clr, double TopY, double BottomY, double X, string text)
        {
            // start with text at the bottom (and visible above the solid swatch)
            Pesgo1.PeAnnotation.Graph.X[n] = X;                                      // the X coordinates
            // Six consecutive slots are written, n to n+5, and the returned index is n+6.
            // removeVerticalConnectingLine clears the same six slots.
            Pesgo1.PeAnnotation.Graph.Y[n] = BottomY;                                     // the Y coordinates
            Pesgo1.PeAnnotation.Graph.Type[n] = 14;                                       // Annotation Type
            Pesgo1.PeAnnotation.Graph.Color[n] = Color.FromArgb(255, clr);                  // Annotation Color (full alpha)
            Pesgo1.PeAnnotation.Graph.Text[n] = X.ToString("0.00");                          // Annotation Text
            Pesgo1.PeAnnotation.Graph.Axis[n] = 1;                                      // 0 = PEGS_LEFT_YAXIS, 1 = PEGS_RIGHT_YAXIS (y is in yAxis 1)
            Pesgo1.PeAnnotation.Graph.HotSpot[n++] = Enums.AnnotationHotSpot.None;    //   Dont care about hotspot for this annotation

            // draw solid swatch at the bottom
            Pesgo1.PeAnnotation.Graph.X[n] = X;
            Pesgo1.PeAnnotation.Graph.Y[n] = BottomY;
            Pesgo1.PeAnnotation.Graph.Type[n] = 40;
            Pesgo1.PeAnnotation.Graph.Color[n] = Color.FromArgb(DefaultDateLineAlpha, clr);
            Pesgo1.PeAnnotation.Graph.Axis[n] = 1;              // 0 = PEGS_LEFT_YAXIS, 1 = PEGS_RIGHT_YAXIS (y is in yAxis 1)
            Pesgo1.PeAnnotation.Graph.HotSpot[n++] = Enums.AnnotationHotSpot.None;

            Pesgo1.PeAnnotation.Graph.X[n] = X;
            // getYTop and getYBottom change the working axis as a side effect; the call on the
            // next annotation leaves it at 0.
            Pesgo1.PeAnnotation.Graph.Y[n] = getYTop(1);
            Pesgo1.PeAnnotation.Graph.Type[n] = 45;
            Pesgo1.PeAnnotation.Graph.Color[n] = Color.FromArgb(DefaultDateLineAlpha, clr);
            Pesgo1.PeAnnotation.Graph.Axis[n] = 1;              // 0 = PEGS_LEFT_YAXIS, 1 = PEGS_RIGHT_YAXIS (y is in yAxis 1)
            Pesgo1.PeAnnotation.Graph.HotSpot[n++] = Enums.AnnotationHotSpot.None;

            // lowest part of the line
            Pesgo1.PeAnnotation.Graph.X[n] = X;
            Pesgo1.PeAnnotation.Graph.Y[n] = getYBottom(0);
            Pesgo1.PeAnnotation.Graph.Type[n] = 40;
            Pesgo1.PeAnnotation.Graph.Color[n] = Color.FromArgb(DefaultDateLineAlpha, clr);
            // From here on, the annotations use the first axis; the three above use the second.
            Pesgo1.PeAnnotation.Graph.Axis[n] = 0;              // 0 = PEGS_LEFT_YAXIS, 1 = PEGS_RIGHT_YAXIS (y is in yAxis 1)
            Pesgo1.PeAnnotation.Graph.HotSpot[n++] = Enums.AnnotationHotSpot.None;

            // count from the X axis line to the Lowest B
            Pesgo1.PeAnnotation.Graph.X[n] = X;
            Pesgo1.PeAnnotation.Graph.Y[n] = TopY;
            Pesgo1.PeAnnotation.Graph.Type[n] = 45;
            Pesgo1.PeAnnotation.Graph.Color[n] = Color.FromArgb(DefaultDateLineAlpha, clr);
            Pesgo1.PeAnnotation.Graph.Axis[n] = 0;
            Pesgo1.PeAnnotation.Graph.HotSpot[n++] = Enums.AnnotationHotSpot.None;

            // draw the point where the line intersects with the X axis
            Pesgo1.PeAnnotation.Graph.X[n] = X;
            Pesgo1.PeAnnotation.Graph.Y[n] = TopY;
            Pesgo1.PeAnnotation.Graph.Type[n] = 24;
            Pesgo1.PeAnnotation.Graph.Color[n] = Color.FromArgb(255, clr);
            Pesgo1.PeAnnotation.Graph.Text[n] = "";
            Pesgo1.PeAnnotation.Graph.Axis[n] = 0;              // 0 = PEGS_LEFT_YAXIS, 1 = PEGS_RIGHT_YAXIS (y is in yAxis 1)
            Pesgo1.PeAnnotation.Graph.HotSpot[n++] = Enums.AnnotationHotSpot.None;

            return n;
        }
        private void drawHorizontalDateLine(int n, double lineY, Color color, string text)
        {

            // a horizontal date line
            Pesgo1.PeAnnotation.Line.YAxis[n] = lineY;
            Pesgo1.PeAnnotation.Line.YAxisType[n] = Enums.LineAnnotationType.Dot;
            Pesgo1.PeAnnotation.Line.YAxisColor[n] = color;
            Pesgo1.PeAnnotation.Line.YAxisText[n] = text;
            Pesgo1.PeAnnotation.Line.YAxisInFront[n] = Enums.AnnotationInFront.BehindFill;
            Pesgo1.PeAnnotation.Line.YAxisAxis[n] = 1;
        }
        private void removeHorizontalDateLine(int n)
        {
            // a horizontal date line
            Pesgo1.PeAnnotation.Line.YAxis[n] = Double.MinValue;
        }
        private int removeVerticalConnectingLine(int n)
        {
            // a vertical 
            Pesgo1.PeAnnotation.Graph.X[n++] = Double.MinValue;

            // a dot
            Pesgo1.PeAnnotation.Graph.X[n++] = Double.MinValue;

            // a vertical
            Pesgo1.PeAnnotation.Graph.X[n++] = Double.MinValue;

            // lowest
            Pesgo1.PeAnnotation.Graph.X[n++] = Double.MinValue;

            // count from horizontal line to lowest 
            Pesgo1.PeAnnotation.Graph.X[n++] = Double.MinValue;

            // another dot
            Pesgo1.PeAnnotation.Graph.X[n++] = Double.MinValue; ;

            return n;
        }
        private double getYBottom(int yAxis)
        {
            // Leaves WorkingAxis at yAxis; the caller must reset it if it relies on another axis.
            Pesgo1.PeGrid.WorkingAxis = yAxis;
            return Pesgo1.PeGrid.Configure.ManualMinY;
        }
        private double getYTop(int yAxis)
        {
            Pesgo1.PeGrid.WorkingAxis = yAxis;
            return Pesgo1.PeGrid.Configure.ManualMaxY;
        }
    }
}
