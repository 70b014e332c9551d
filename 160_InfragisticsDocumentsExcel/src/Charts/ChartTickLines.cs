namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Represents the tick mark lines on an axis.
    /// </summary>
    public class ChartTickLines : ChartLineBase
    {
        #region Constructor

        /// <summary>
        /// Creates a new instance of the ChartTickLines object.
        /// </summary>
        public ChartTickLines()
            : base(null)
        {
        }

        internal ChartTickLines(IChartObject owner)
            : base(owner)
        {
        }
        #endregion // Constructor

        #region Internal

            #region FillResolved
        internal ChartFillBase FillResolved
        {
            get
            {
                if (this.Fill != null)
                    return this.Fill;

                // Prefers the chart's shared Accent1 fill. When the lines are detached from a
                // chart, a new Accent1 fill is built.
                WorksheetChart chart = this.Chart;
                if (chart != null)
                    return chart.SolidFill_Accent1;

                return ChartSolidFill.Create(WorkbookThemeColorType.Accent1, null, null, null);
            }
        }
            #endregion // FillResolved
        #endregion // Internal
    }
}
