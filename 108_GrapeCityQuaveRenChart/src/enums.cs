using System;

namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// Internal choice between the custom calculation engine and the VB one, so it cannot be seen
    /// outside this assembly, unlike the public CustomPropertyType below. No values are given
    /// explicitly, so the members are numbered from zero in declaration order. Unlike
    /// CustomPropertyType, whose members are pinned to explicit numbers starting at 1000, these
    /// values shift if the members are reordered.
    /// </summary>
    internal enum CalcEngines
    {
        /// <summary>
        /// Custom is implicitly 0. That makes it the value of default(CalcEngines) and of any field
        /// of this type left unassigned, so an engine that is never set is Custom. Moving this
        /// member down would change which engine an unset field selects.
        /// </summary>
        Custom,
        /// <summary>
        /// VB is implicitly 1. Any code that casts these members to or from integers relies on this
        /// order, so add new members after this one rather than between the existing ones. An
        /// integer cast that matches no member is still accepted by the language and is neither
        /// Custom nor VB.
        /// </summary>
        VB
    }

    /// <summary>
    /// Contains a list of custom properties for all chart types
    /// </summary>
    public enum CustomPropertyType
    {
        /// <summary>
        /// Integer number, indicates backdrop
        /// </summary>
        Backdrop = 1000,

        /// <summary>
        /// Integer number, indicates line style
        /// </summary>
        Line = 1001,

        /// <summary>
        /// Object, contains marker object
        /// </summary>
        Marker = 1002,

        /// <summary>
        /// String containing visualization result of ToolTip
        /// </summary>
        Tooltip = 1003,
        
        /// <summary>
        /// Double between -1.0 and 1.0, gap value
        /// </summary>
        Gap = 1004,
        
        /// <summary>
        /// Double between 0.0 && 1.0, explode distance value
        /// </summary>
        ExplodeFactor = 1005,
        
        /// <summary>
        /// Boolean, outside labels value
        /// </summary>
        OutsideLabels = 1006,
        
        /// <summary>
        /// Double between 0.0 && 1.0, doughnut hole size
        /// </summary>
        HoleSize = 1007,
        
        /// <summary>
        /// Double in degrees, pie start angle
        /// </summary>
        StartAngle = 1008,

        /// <summary>
        /// Boolean, pie clockwise value
        /// </summary>
        Clockwise = 1009,

        /// <summary>
        /// Integer number, line backdrop
        /// </summary>
        LineBackdrop = 1010,

        /// <summary>
        /// Integer number indicates border style 
        /// </summary>
        BorderLine = 1011,
        
        /// <summary>
        /// Integer, marker's line thickness factor
        /// </summary>
        Thickness = 1012,
        
        /// <summary>
        /// Integer, line chart's marker's width
        /// </summary>
        Width = 1013,
        
        /// <summary>
        /// Boolean, new line chart markers line join value
        /// </summary>
        LineJoin = 1014,

        /// <summary>
        /// Bar type of bar chart
        /// </summary>
        BarType = 1015,

        /// <summary>
        /// Percent of value at top of bar for Pyramid and Funnel bar type
        /// </summary>
        BarTopPercent = 1016,

        /// <summary>
        /// Integer value about circular gauge shape, must lie between 2-100
        /// </summary>
        VertexNumber = 1017,

        /// <summary>
        /// Integer value that determines axis rotation angle of the angular axis of the circular gauge, must lie between 0-360
        /// </summary>
        RotationAngle = 1018,

        /// <summary>
        /// Double value, length of bars in 3D bar chart
        /// </summary>
        PointBarDepth = 1019,

        /// <summary>
        /// Custom property of stock chart, back drop setting on stock within the software market downward cross.
        /// </summary>
        BodyDownswingBackdrop = 1020,

        /// <summary>
        /// Custom property of stock chart, back drop setting on stock within the software market on the cross.
        /// </summary>
        BodyUpswingBackdrop = 1021,

        /// <summary>
        /// Custom property of stock chart, set the style of wick line.
        /// </summary>
        WickLine = 1022,

        /// <summary>
        /// Custom property of stock chart, the width of the body of the stock.
        /// </summary>
        BodyWidth = 1023,

        /// <summary>
        /// Custom property of stock chart, set the style of the closing price line.
        /// </summary>
        CloseLine = 1024,

        /// <summary>
        /// Custom property of stock chart, set the style of opening price line.
        /// </summary>
        OpenLine = 1025,

        /// <summary>
        /// Custom property of stock chart, set the style of high and low price.
        /// </summary>
        HiLoLine = 1026,
        
        /// <summary>
        /// Custom property of stock chart, the length of the ticks.
        /// </summary>
        TickLen = 1027,

        /// <summary>
        /// Defines shape of each cell in the matrix cell chart and of the marker shapes in the multiple scatter chart. 
        /// </summary>
        Shape = 1028,

        /// <summary>
        /// Determines maximum size factor of the marker used in multiple scatter chart.
        /// </summary>
        MaxSizeFactor = 1029,

        /// <summary>
        /// Determines minimum value appears in the matrix cell chart
        /// </summary>
        MinValue = 1030,

        /// <summary>
        /// Determines maximum value appears in the matrix cell chart
        /// </summary>
        MaxValue = 1031,

        /// <summary>
        /// Represents the percentage of gap between the points.
        /// </summary>
        PointGapPct = 1032,

        /// <summary>
        /// Represents the minimum height of the point.
        /// </summary>
        MinPointHeight = 1033,

        /// <summary>
        /// Represents the pyramid base style.
        /// </summary>
        BaseStyle = 1034,

        /// <summary>
        /// Represents the pyramid outside label placement property.
        /// </summary>
        OutsideLabelsPlacement = 1035,

        /// <summary>
        /// Represents the funnel style.
        /// </summary>
        FunnelStyle = 1036,

        /// <summary>
        /// Represents the funnel neck width.
        /// </summary>
        NeckWidth = 1037,

        /// <summary>
        /// Represents the funnel neck height.
        /// </summary>
        NeckHeight = 1038,

        /// <summary>
        /// Represents the pie chart callout line property.
        /// </summary>
        CalloutLine = 1039,

        /// <summary>
        /// Represents the tree map box size.
        /// </summary>
        BoxSize = 1040,

        /// <summary>
        /// Represents the tree map reversal amount.
        /// </summary>
        ReversalAmount = 1041,

        /// <summary>
        /// Indicates that the new line break style is used when value of the data field (category or series) is a string.
        /// </summary>
        NewLineBreak = 1042,

        /// <summary>
        /// Represents the stock chart upswing line property.
        /// </summary>
        UpswingLine = 1043,

        /// <summary>
        /// Represents the stock chart downswing line property.
        /// </summary>
        DownswingLine = 1044,

        /// <summary>
        /// Double value, Represents the tension of the spline, or the amount of smoothing.
        /// </summary>
        Tension = 1045,
        
        /// <summary>
        /// Read-only property return radius for Pseudo3D bubble chart on first serie style (as an integer value in a range of 1 - 100)
        /// </summary>
        Radius = 1046

    }
}
