/*
 * Holds the settings of one chart axis. These are expression-valued options for visibility,
 * direction, crossing, bounds, log scale, labels and interval, plus location and name strings and
 * nested style, title, grid-line and tick-mark objects.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class ChartAxis
    {
        public ExpressionInfo Visible;

        public ExpressionInfo Reverse;

        public ExpressionInfo CrossAt;

        public ExpressionInfo Min;

        public ExpressionInfo Max;

        public ExpressionInfo LogScale;

        public ExpressionInfo LogBase;

        public ExpressionInfo HideLabels;

        public ExpressionInfo LabelsAngle;

        public ExpressionInfo Interval;

        public string Location;

        public string Name;
        /// <summary>
        /// The nested objects start as fresh instances, so none is null on a new axis, while the
        /// expression and string fields start null.
        /// </summary>
        public Style Style = new Style();
        public ChartTitle Title = new ChartTitle();
        public ChartGridLines MajorGridLines = new ChartGridLines();
        public ChartTickMarks MajorTickMarks = new ChartTickMarks();
        public ChartGridLines MinorGridLines = new ChartGridLines();
        public ChartTickMarks MinorTickMarks = new ChartTickMarks();
    }
}
