using Infragistics.Documents.Excel.ConditionalFormatting.Rendering;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// Exposes information needed to render a data bar.
    /// </summary>
    /// <remarks>
    /// <p class="body">
    /// This class is used by users of the <see cref="CellConditionalFormattingRenderer"/> class to customize rendering logic.
    /// </p>
    /// </remarks>
    public class CellDataBarInfo
    {
        #region Member Variables

        /// <summary>
        /// Positions are percentages of the column width, from 0 at the left edge to 100 at the
        /// right edge.
        /// </summary>
        private double _axisPosition;
        private double _barPositionFrom;
        private double _barPositionTo;
        private bool _isNegative;
        private bool _showValue;
        private DataBarDirection _direction;
        private DataBarFillType _barFillType;
        private WorkbookColorInfo _axisColor;
        private WorkbookColorInfo _barColor;
        /// <summary>
        /// A null border means no border is drawn around the bar.
        /// </summary>
        private WorkbookColorInfo _barBorder;

        #endregion // Member Variables

        #region Constructor

        /// <summary>
        /// All values are supplied by the caller and stored as given; no range checks are made
        /// here.
        /// </summary>
        internal CellDataBarInfo(double axisPosition, double barPositionFrom, double barPositionTo, bool isNegative, bool showValue,
            DataBarDirection direction, DataBarFillType barFillType, WorkbookColorInfo axisColor, WorkbookColorInfo barColor, WorkbookColorInfo barBorder)
        {
            _axisPosition = axisPosition;
            _barPositionFrom = barPositionFrom;
            _barPositionTo = barPositionTo;
            _isNegative = isNegative;
            _showValue = showValue;
            _direction = direction;
            _barFillType = barFillType;
            _axisColor = axisColor;
            _barColor = barColor;
            _barBorder = barBorder;
        }
        #endregion //Constructor

        #region Properties

        #region AxisColor

        /// <summary>
        /// Gets the color to use for the axis that is used to display negative values.
        /// </summary>
        /// <value>A <see cref="WorkbookColorInfo"/> value that represents the color that should be used for the axis when rendering a data bar.</value>
        public WorkbookColorInfo AxisColor
        {
            get { return _axisColor; }
        }

        #endregion // AxisColor

        #region AxisPosition

        /// <summary>
        /// Gets the position of the axis where the data bar crosses the column.  The axis is the line that
        /// defines the transition point between positive and negative numbers, which appears as a vertical line in the data bar.
        /// </summary>
        /// <value>A double value that indicates the position of the axis where the data bar crosses the column.  The axis position
        /// is represented as a percentage along the column, from 0% representing the far left of the column and 100% representing
        /// the far right of the column.</value>
        public double AxisPosition
        {
            get { return _axisPosition; }
        }

        #endregion // AxisPosition

        #region BarBorder

        /// <summary>
        /// Gets the color of the border that normally appears around data bars.  If this property is null, no border should be drawn around the data bar.
        /// </summary>
        /// <value>A <see cref="WorkbookColorInfo"/> value or null.</value>
        public WorkbookColorInfo BarBorder
        {
            get { return _barBorder; }
        }

        #endregion // BarBorder

        #region BarColor

        /// <summary>
        /// Gets the color to use when rendering this data bar.  The specific part of the data bar that uses this color depends on the actual values are.
        /// If the value is negative, this color is used on the left side of the axis.  If the value is positive, this color is used on the right
        /// side of the axis.
        /// </summary>
        /// <value>A <see cref="WorkbookColorInfo"/> value that represents the color that should be used to render the data bar.</value>
        public WorkbookColorInfo BarColor
        {
            get { return _barColor; }
        }

        #endregion // BarColor

        #region BarFillType

        /// <summary>
        /// Gets the fill type that should be used when rendering data bars. 
        /// </summary>
        /// <value>A <see cref="DataBarFillType"/> value that determines how the data bar should be rendered.</value>
        /// <seealso cref="DataBarFillType"/>
        public DataBarFillType BarFillType
        {
            get { return _barFillType; }
        }

        #endregion // BarFillType	

        #region BarPositionFrom

        /// <summary>
        /// Gets the position where the data bar begins
        /// </summary>
        /// <remarks>
        /// <p class="body">If the value of a cell is negative, this property will be less than the AxisPosition property.  If the value of a cell is positive, this property will be greater than the AxisPosition.</p>
        /// </remarks>
        /// <value>A value representing the position where the data bar begins.</value>
        public double BarPositionFrom
        {
            get { return _barPositionFrom; }
        }

        #endregion // BarPositionFrom	

        #region BarPositionTo

        /// <summary>
        /// Gets the position where the data bar ends.
        /// </summary>
        /// <remarks>
        /// <p class="body">The length of the data bar is proportional to the value of the cell.  To draw the databar, this property defines the end of the data bar.</p>
        /// </remarks>
        /// <value>A value representing the position (as a percentage of the width of the column) where the data bar ends.</value>
        public double BarPositionTo
        {
            get { return _barPositionTo; }
        }

        #endregion // BarPositionTo

        #region Direction

        /// <summary>
        /// Gets the direction in which the data bar should increase or decrease.  If this value is RightToLeft, 
        /// the data bar will extend from right to left.  Otherwise the data bar will extend from left to right.
        /// </summary>
        /// <value>A <see cref="DataBarDirection"/> value that represents the direction in which the data bar will
        /// increase or decrease.</value>
        /// <seealso cref="CellDataBarInfo.IsNegative"/>
        /// <seealso cref="DataBarDirection"/>
        public DataBarDirection Direction
        {
            get { return _direction; }
        }
        #endregion // Direction

        #region IsNegative

        /// <summary>
        /// Gets a value indicating whether the data bar should be rendered as if the side of the column that the
        /// data bar is widening or shortening on should be swapped from right to left or left to right.
        /// </summary>
        /// <value>If true, the data bar should be rendered as if it was flipped.  If false, nothing needs to be done.</value>
        /// <seealso cref="CellDataBarInfo.Direction"/>
        public bool IsNegative
        {
            get { return _isNegative; }
        }

        #endregion // IsNegative

        #region ShowValue

        /// <summary>
        /// Gets a value indicating whether the Value of the cell should be shown
        /// when the data bar is displayed.
        /// </summary>
        /// <value>If true, the value of the cell should also be rendered when the data
        /// bar is rendered.</value>
        public bool ShowValue
        {
            get { return _showValue; }
        }
        #endregion // ShowValue

        #endregion // Properties
    }
}
