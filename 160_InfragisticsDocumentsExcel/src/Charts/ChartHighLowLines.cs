namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Represents a vertical line that spans the height of the high and low markers for a stock chart.
    /// </summary>
    /// <remarks>
    /// <para class="body"><b>Note:</b> This type defaults to a solid line filled with the Dark 1 theme color.</para>
    /// </remarks>
    /// <seealso cref="UpDownBarsProperties.Interior"/>
    public class ChartHighLowLines : ChartLineBase
    {
        #region Constructor
        /// <summary>
        /// Creates a new instance of the ChartHighLowLines object.
        /// </summary>
        public ChartHighLowLines()
            : base(null)
        {
            var colorInfo = new WorkbookColorInfo(WorkbookThemeColorType.Dark1);
            // An explicit Dark1 fill is assigned in the constructor. FillResolved only falls back
            // when Fill is later set to null.
            this.Fill = new ChartSolidFill(colorInfo);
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

                WorksheetChart chart = this.Chart;
                // When detached from a chart, a new Dark1 fill is built instead of using the
                // chart's shared one.
                if (null == chart)
                    return ChartSolidFill.Create(WorkbookThemeColorType.Dark1, null, null, null);

                return chart.SolidFill_Dark1;
            }
        }
            #endregion
        #endregion // Internal
    }
}
