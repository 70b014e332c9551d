/*
 * A chart line for trendlines that resolves its fill to its own Fill when set, and otherwise to a
 * contrasting fill chosen from this line and the series index.
 */
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel.Charts
{
    #region TrendLineLine Class

    /// <summary>
    /// Represents the Line used in <see cref="Trendline"/>.
    /// </summary>
    public class TrendlineLine : ChartLine
    {
        internal ChartFillBase GetResolvedFill(int seriesIndex)
        {
            if (this.Fill != null)
                return this.Fill;

            return Utilities.GetContrastingFill(this, seriesIndex);
        }
    }
    #endregion //TrendLineLine Class
}
