using GrapeCity.Spreadsheet.API.Charts;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents a chart axis.
    /// </summary>
    public interface IAxis
    {
        /// <summary>
        /// Gets or sets whether leave space at the beginning and end of the category axis when the category axis is a text type axis.
        /// </summary>
        bool AxisBetweenCategories { get; set; }

        /// <summary>
        /// Gets or sets how often the tick marks are displayed.
        /// </summary>
        int TickMarkSpacing { get; set; }

        /// <summary>
        /// Gets or sets how often labels are drawn.
        /// </summary>
        int TickLabelSpacing { get; set; }

        /// <summary>
        /// Gets or sets whether TickLabelSpacing is Auto(true) or not(false).
        /// </summary>
        bool TickLabelSpacingIsAuto { get; set; }

        /// <summary>
        /// Gets or sets the smallest unit that will be allowed on the time scaled axis.
        /// </summary>
        TimeUnit BaseUnit { get; set; }

        /// <summary>
        /// Gets or sets the smallest unit that will be allowed on the time scaled axis, either Auto(true) or not(false).
        /// </summary>
        bool BaseUnitIsAuto { get; set; }

        /// <summary>
        /// Gets or sets where the axis crosses the other axis.
        /// </summary>
        Crosses Crosses { get; set; }

        /// <summary>
        /// Gets or sets the axis value where the axis crosses the other axis.
        /// </summary>
        double CrossesAt { get; set; }

        /// <summary>
        /// Gets or sets the position of the tick-mark labels for the axis.
        /// </summary>
        TickLabelPosition TickLabelPosition { get; set; }

        /// <summary>
        /// Gets or sets the scale type of the axis.
        /// </summary>
        ScaleType ScaleType { get; set; }

        /// <summary>
        /// Gets or sets whether the axis has a title.
        /// </summary>
        bool HasTitle { get; set; }

        /// <summary>
        /// Gets or sets the LogBase of the ScaleType.
        /// </summary>
        double LogBase { get; set; }

        /// <summary>
        /// Gets the line format for the axis.
        /// </summary>
        IChartFormat Format { get; }

        /// <summary>
        /// Gets the tick label text range format.
        /// </summary>
        ITickLabels TickLabels { get; }

        /// <summary>
        /// Gets the axis title.
        /// </summary>
        IAxisTitle AxisTitle { get; }

        /// <summary>
        /// Gets or sets whether the chart has a axis display unit label.
        /// </summary>
        bool HasDisplayUnitLabel { get; set; }

        /// <summary>
        /// Gets or sets the axis display unit type.
        /// </summary>
        DisplayUnit DisplayUnit { get; set; }

        /// <summary>
        /// A plain double with no flag of its own. It sits next to DisplayUnit, which has a Custom
        /// member.
        /// </summary>
        double DisplayUnitCustom { get; set; }

        /// <summary>
        /// Gets the DisplayUnitLabel for the axis.
        /// </summary>
        IDisplayUnitLabel DisplayUnitLabel { get; }

        /// <summary>
        /// Gets or sets whether the axis is plotted in reverse order.
        /// </summary>
        bool ReversePlotOrder { get; set; }

        /// <summary>
        /// Removes this axis from the chart. The interface does not say whether the object stays
        /// usable after the call.
        /// </summary>
        void Delete();
        /// <summary>
        /// MajorUnit, MinorUnit, MaximumScale and MinimumScale each have a matching IsAuto flag
        /// declared next to them. Keep each value and its flag together when changing either.
        /// </summary>
        double MajorUnit { get; set; }

        double MinorUnit { get; set; }

        bool MajorUnitIsAuto { get; set; }

        bool MinorUnitIsAuto { get; set; }

        double MaximumScale { get; set; }

        double MinimumScale { get; set; }

        bool MaximumScaleIsAuto { get; set; }

        bool MinimumScaleIsAuto { get; set; }

        CategoryType CategoryType { get; set; }

        /// <summary>
        /// The minor and major time units are separate from BaseUnit, which has its own IsAuto
        /// flag.
        /// </summary>
        TimeUnit MinorUnitScale { get; set; }

        TimeUnit MajorUnitScale { get; set; }

        bool HasMajorGridlines { get; set; }

        bool HasMinorGridlines { get; set; }

        IGridlines MajorGridlines { get; }

        IGridlines MinorGridlines { get; }

        /// <summary>
        /// Category names can be read or set as a string array, an A1 formula or an R1C1 formula.
        /// These three give different views of the same categories.
        /// </summary>
        string[] CategoryNames { get; set; }

        string CategoryNamesFormula { get; set; }

        string CategoryNamesFormulaR1C1 { get; set; }

        /// <summary>
        /// Read-only. The axis kind is fixed when the axis is obtained through IAxes.
        /// </summary>
        AxisType Type { get; }

        /// <summary>
        /// Tick mark settings are kept separately for minor and major ticks.
        /// </summary>
        TickMark MinorTickMark { get; set; }

        TickMark MajorTickMark { get; set; }

        /// <summary>
        /// Gets whether the specified axis in chart objects is visible.
        /// </summary>
        /// <returns>Returns true if the axis is visible.</returns>
        bool Visible { get; }
    }
}
