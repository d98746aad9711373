// Stand-in for Gigasoft ProEssentials (a chart renderer), written from the product's callers:
// the enums, event arguments and structs they use, with the members they use.
using System;
using System.Drawing;

namespace Gigasoft.ProEssentials.Enums
{
    /// <summary>
    /// Each enum keeps only the members the product uses, and the real ProEssentials enums define
    /// more, so a member missing here does not mean the library lacks it.
    /// </summary>
    public enum MultiAxisStyle { SeparateAxes = 1 }
    public enum MultiAxesSeparators { ThinPlusTabs }
    public enum LineType { UserDefined, MediumThinDash }
    public enum AnnotationHotSpot { None, Both }
    public enum LineAnnotationType { Dot }
    public enum AnnotationInFront { BehindFill, Deep }
    public enum LegendAnnotationType { LegendText = 1, LegendColor }   // 0, the default, is a plain text cell
    public enum TAJustification { Left, Center }
    public enum HotSpotType { TableAnnotation = 1 }
    public enum SGraphTALocation { TopRight }
    public enum TAMoveable { Both }
    public enum PlotGradientStyle { HorizontalCenterLight }
    public enum BevelStyle { MediumSmooth }
    public enum SplineBevelStyle { MediumSmooth }
    public enum DataShadows { Shadows }
    public enum SGraphPlottingMethod { Line }
    public enum GridLineControl { Both }
    public enum GridStyle { Dot }
    public enum AllowZooming { Horizontal }
    public enum ZoomStyle { FramedRect }
    public enum LegendStyle { OneLineInsideAxis }
    public enum QuickStyle { DarkNoBorder }
    public enum TextShadows { BoldText }
    public enum FontSize { Large }
    public enum DataPrecision { TwoDecimals }
    public enum RenderEngine { GdiPlus }
    public enum ThreeDGraphPlottingMethod { PolyPolyGrid }
    public enum MenuControl { Show, Hide }
    public enum ShadingStyle { Flat }
    public enum ShowBoundingBox { WhileRotating }
    public enum RotationDetail { FullDetail }
    public enum RotationIncrement { Large }
    public enum CustomMenuState { Unchecked, Checked }
    public enum AllowUserInterface { Popupmenu }
    public enum ExportSizeDef { CurrentControlSize }
    public enum ManualScaleControl { MinMax }
}

namespace Gigasoft.ProEssentials.EventArg
{
    public class CustomMenuEventArgs : EventArgs
    {
        public CustomMenuEventArgs(int menuIndex)
        {
            MenuIndex = menuIndex;
        }

        public int MenuIndex { get; private set; }
    }

    public class GraphAnnotHotSpotEventArgs : EventArgs
    {
        public GraphAnnotHotSpotEventArgs(int annotationIndex)
        {
            AnnotationIndex = annotationIndex;
        }

        public int AnnotationIndex { get; private set; }
    }

    public class TableAnnotationEventArgs : EventArgs
    {
    }

    public class CustomGridNumberEventArgs : EventArgs
    {
        public int AxisType { get; set; }
        public double NumberValue { get; set; }
        public string NumberString { get; set; }
    }
}

namespace Gigasoft.ProEssentials.Structs
{
    public struct HotSpotData
    {
        public Enums.HotSpotType Type;
        public int Data1;
        public int Data2;
        public Rectangle RectHotSpot;
    }
}
