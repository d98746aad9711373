/*
 * Declares the analyzer's window and settings contract, plus a pair of calls that set and read its
 * position data as a whole PositionsDataSet.
 */
using System;

namespace PTAControls
{
    public interface IGraphAnalyzer
    {
        int Show(IntPtr hWndParent);
        void Close();
        void Calculate();
        void SetWindowHandle(IntPtr hWndParent);
        void SetSettings(SettingsDataSet dataSet);
        SettingsDataSet GetSettings();
    }

    public interface ITestable
    {
        void SetState(PositionsDataSet dataSet);
        PositionsDataSet GetState();
    }
}
