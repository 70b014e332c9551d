namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Represents the lines that connect the top of each line or area in a chart to the category axis.
    /// </summary>
    public class ChartDropLines : ChartLineBase
    {
        #region Constructor
        /// <summary>
        /// Creates a new instance of the ChartDropLines object.
        /// </summary>
        public ChartDropLines()
            : base(null)
        {
        }
        #endregion // Constructor
    }
}
