namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Represents the lines that connect each bar in a stacked 2D chart or each section in a stacked 3D chart.
    /// </summary>
    public class ChartSeriesLines : ChartLineBase
    {
        #region Constructor
        /// <summary>
        /// Creates a new instance of the ChartSeriesLines object.
        /// </summary>
        public ChartSeriesLines()
            : base(null)
        {
        }
        #endregion // Constructor

        #region Fields

        /// <summary>
        /// Built once on first resolve and reused afterwards.
        /// </summary>
        private ChartSolidFill _defaultFill;
            #endregion //Fields

            #region Internal
                #region FillResolved
        internal ChartFillBase FillResolved
        {
            get
            {
                if (this.Fill != null)
                    return this.Fill;

                if (this._defaultFill == null)
                {
                    // Determine the color using transforms similarly to Excel.
                    this._defaultFill = ChartSolidFill.Create(WorkbookThemeColorType.Dark1, null, 0.35d, 0.65d);
                }
                return this._defaultFill;
            }
        }
                #endregion // FillResolved
            #endregion //Internal
    }
}
