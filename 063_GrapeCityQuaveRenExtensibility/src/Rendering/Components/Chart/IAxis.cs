namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    /// <summary>
    /// Represents a chart axis definition.
    /// </summary>
    public interface IAxis
    {
        /// <summary>
        /// Name of axis.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Location of axis.
        /// </summary>
        AxisLocation Location { get; }
        /// <summary>
        /// Offset of axis.
        /// </summary>
        global::GrapeCity.QuaveRen.PageReportModel.Length Offset { get; }
        /// <summary>
        /// Reference line of axis.
        /// </summary>
        IReferenceLine ReferenceLine { get; }
        /// <summary>
        /// Text orientation of the labels.
        /// </summary>
        AxisLabelOrientation LabelsTextOrientation { get; }
        /// <summary>
        /// Style of axis.
        /// </summary>
        IStyle Style { get; }
        /// <summary>
        /// Title.
        /// </summary>
        IAxisTitle Title { get; }
        /// <summary>
        /// Style of major grid.
        /// </summary>
        IStyle MajorGridStyle { get; }
        /// <summary>
        /// Style of minor grid.
        /// </summary>
        IStyle MinorGridStyle { get; }
        /// <summary>
        /// True if axis is visible.
        /// </summary>
        bool Visible { get; }
        /// <summary>
        /// True if axis is interlaced.
        /// </summary>
        bool Interlaced { get; }
        /// <summary>
        /// True if axis is reversed.
        /// </summary>
        bool Reverse { get; }
        /// <summary>
        /// True if scale of chart extents.
        /// </summary>
        bool Scalar { get; }
        /// <summary>
        /// True if is logarithmic scale.
        /// </summary>
        bool LogScale { get; }
        /// <summary>
        /// True if axis is inset of the plot area.
        /// </summary>
        bool Margin { get; }
        /// <summary>
        /// True if major grid lines are visible.
        /// </summary>
        bool ShowMajorGridLines { get; }
        /// <summary>
        /// True if minor grid lines are visible.
        /// </summary>
        bool ShowMinorGridLines { get; }
        /// <summary>
        /// End cap can be circle or arrow.
        /// </summary>
        string EndCap { get; }
        /// <summary>
        /// Settings of major tick marks.
        /// </summary>
        TickMark MajorTickMarks { get; }
        /// <summary>
        /// Settings of minor tick marks.
        /// </summary>
        TickMark MinorTickMarks { get; }
        /// <summary>
        /// Minimum value of scale.
        /// </summary>
        double? Min { get; }
        /// <summary>
        /// Maximum value of scale.
        /// </summary>
        double? Max { get; }
        /// <summary>
        /// Interval between major ticks.
        /// </summary>
        double? MajorInterval { get; }
        /// <summary>
        /// Gets value of the minor interval.
        /// </summary>
        double? MinorInterval { get; }
        /// <summary>
        /// Gets the crossing value of the axis.
        /// </summary>
        double? CrossAt { get; }
        /// <summary>
        /// Gets value of text angle.
        /// </summary>
        bool AngledLabels { get; }
    }
}
