namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Encapsulates leader lines usually shown above a callout for a data point on an <see cref="Infragistics.Documents.Excel.Charts.Chart"/>.
    /// </summary>
#pragma warning disable 0618
	public class LeaderLines : ChartLineBase
#pragma warning disable 0618
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="LeaderLines"/>.
        /// </summary>
        public LeaderLines()
            : base (null)
        {
        }

        internal LeaderLines( IChartObject owner )
            : base( owner )
        {
        }

        #endregion Constructor
        #region Properties

        #region Public

        private Charts.ChartFillBase _defaultFill;
        internal ChartFillBase FillResolved
        {
            get
            {
                if ( this.Fill != null )
                    return this.Fill;

                if (this._defaultFill == null)
                    this._defaultFill = ChartSolidFill.Create(WorkbookThemeColorType.Dark1, null, 0.35, 0.65);
                return _defaultFill;
            }
        }
        #endregion Public

        #endregion Properties
    }
}
