namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Represents the grid lines for an axis.
    /// </summary>
    public class ChartGridLines : ChartLineBase
    {
        #region Constructor
        /// <summary>
        /// Creates a new instance of the ChartGridLines object.
        /// </summary>
        public ChartGridLines()
            : base(null)
        {
        }

        internal ChartGridLines(IChartObject owner)
            : base(owner)
        {
        }
        #endregion // Constructor

        #region Fields

        /// <summary>
        /// Cached default fill, built on first use from the grid line type that is current at that
        /// moment.
        /// </summary>
        private ChartSolidFill _defaultFill;
        #endregion //Fields

        #region Properties
        #region Public
            #region GridLineType
        /// <summary>
        /// Gets the type of these grid lines, which indicates whether they are the major or minor grid lines for an axis.
        /// </summary>
        public GridLineType GridLineType
        {
            get;
            private set;
        }

        #endregion // GridLineType
        #endregion //Public
        #region Internal

            #region FillResolved
        internal ChartFillBase FillResolved
        {
            get
            {
                if (this.Fill != null)
                    return this.Fill;

                // The cache is never reset. If GridLineType changes after the first resolve, the
                // old default is still returned.
                if (this._defaultFill == null)
                {
                    // Determine the color using transforms similarly to Excel.
                    double lumMod = this.GridLineType == GridLineType.Major ? 0.15d : 0.05d;
                    // Luminance modulation and offset for Dark1. Major lines use 0.15 and 0.85, a
                    // darker result. Minor lines use 0.05 and 0.95, a lighter one.
                    double lumOffset = this.GridLineType == GridLineType.Major ? 0.85d : 0.95d;

                    this._defaultFill = ChartSolidFill.Create(WorkbookThemeColorType.Dark1, null, lumMod, lumOffset);
                }
                return this._defaultFill;
            }
        }
            #endregion // FillResolved
        #endregion //Internal
        #endregion //Properties

        #region Methods

        internal void Initialize(IChartObject owner, GridLineType gridLineType)
        {
            // Sets the owner before recording the major or minor type.
            this.Initialize(owner);

            GridLineType = gridLineType;
        }
        #endregion //Methods
    }
}
