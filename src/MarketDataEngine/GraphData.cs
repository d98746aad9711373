/*
 * Holds several sets of graph points in three flat float arrays, with set s occupying indexes
 * s*Points through s*Points+Points-1, and reads a Y value off any set by linear interpolation on
 * X.
 */
using System;

namespace MarketDataEngine
{
    public class GraphData
    {
        public GraphData(int sets, int points)
        {
            Sets = sets;
            Points = points;
            // All three arrays are sized sets × points and are never resized; Reset zeroes them in
            // place without reallocating.
            XData = new float[sets * points];
            YData = new float[sets * points];
            ZData = new float[sets * points];
        }

        public int Sets { get; private set; }
        public int Points { get; private set; }
        public float[] XData { get; private set; }
        public float[] YData { get; private set; }
        public float[] ZData { get; private set; }

        public void Reset()
        {
            Array.Clear(XData, 0, XData.Length);
            Array.Clear(YData, 0, YData.Length);
            Array.Clear(ZData, 0, ZData.Length);
        }

        // linear between the set's points, which are in ascending X
        public double FindY(float x, int set)
        {
            int first = set * Points;
            int last = first + Points - 1;
            if (Points == 0)
                return 0;
            // An X at or below the first point returns that point's Y, and an X past the last
            // point returns the last Y, so values stay flat outside the range. Example: points
            // (1,10) and (3,20) with x=2 give a ratio of 0.5 and a result of 15.
            if (x <= XData[first])
                return YData[first];
            for (int i = first + 1; i <= last; ++i)
            {
                if (x <= XData[i])
                {
                    double ratio = (x - XData[i - 1]) / (XData[i] - XData[i - 1]);
                    return YData[i - 1] + ratio * (YData[i] - YData[i - 1]);
                }
            }
            return YData[last];
        }
    }
}
