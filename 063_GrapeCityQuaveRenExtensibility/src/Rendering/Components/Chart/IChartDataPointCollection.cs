using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    /// <summary>
    /// Represents a data point collection.
    /// </summary>
    public interface IChartDataPointCollection : IEnumerable<IChartDataPoint>
    {

        #region public

        #region indexers

        /// <summary>
        /// Indexed first by series and then by category, so swapping the two arguments gives the
        /// wrong point.
        /// </summary>
        IChartDataPoint this[int series, int category] { get; }

        #endregion indexers

        #region properties

        /// <summary>
        /// CategoryCount.
        /// </summary>
        int CategoryCount { get; }
        /// <summary>
        /// SeriesCount.
        /// </summary>
        int SeriesCount { get; }

        /// <summary>
        /// Count.
        /// </summary>
        int Count { get; }

        #endregion properties

        #endregion
    }
}
