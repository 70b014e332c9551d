/*
 * Adapts a chart to the core chart data interfaces by forwarding counts, series lookups and member
 * lookups to the wrapped chart on every call. The chart reference is its only state, so the
 * results always reflect the chart's current values.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	internal class CoreChartData : IChartData, GrapeCity.QuaveRen.Core.Rendering.Charts.ChartDataBase
	{
		readonly IChart _chart;

		internal CoreChartData(IChart chart)
		{
			if (chart == null)
			{
				throw new System.ArgumentNullException("chart");
			}
			_chart = chart;
		}

        #region Implementation of IDataProvider
		/// <summary>
		/// The number of series
		/// </summary>
		public int SeriesCount
		{
			get
			{
				return _chart.SeriesCount;
			}
		}

		#endregion
		
        #region Implementation of IPlainMembers
        /// <summary>
        /// Gets category count
        /// </summary>
        public int DataPointCategoryCount
        {
            get
            {
                return _chart.DataPointCategoryCount;
            }
        }

        /// <summary>
        /// Gets series count
        /// </summary>
        public int DataPointSeriesCount
        {
            get
            {
                return _chart.DataPointSeriesCount;
            }
        }

        /// <summary>
        /// Gets plain category members names count
        /// </summary>
        public int PlainCategoryMembersCount { get {  return _chart.PlainCategoryMembers.Length; } }

        /// <summary>
        /// Gets plain series members labels count
        /// </summary>
        public int PlainSeriesMembersCount { get { return _chart.PlainSeriesMembers.Length; } }

        #endregion


        #region Implementation of IChartData

        /// <summary>
        /// Shows that no data for data region
        /// </summary>
        public string NoRowsMessage
        {
            get
            {
                // The message is returned only when the chart has no rows; a chart with data gives
                // an empty string even if a message is set.
                if (!_chart.NoRows)
                {
                    return string.Empty;
                }

                return _chart.NoRowsMessage;
            }
        }

        public bool IsDesignTimeEnvironment
        {
            get
            {
                // Always reports a run-time environment, never a design-time one.
                return false;
			}
		}
        #endregion
        
		public int GetSeriesPointMemberIndex(int plainSeriesIndex)
		{
			// Maps a flat series index to that member's static index in the definition. The index
			// must be within PlainSeriesMembers.
			return _chart.PlainSeriesMembers[plainSeriesIndex].MemberDataPointIndex;
		}

        public IChartSeries GetSeries(int index)
        {
            // Indexes ChartSeries directly, so the valid range is set by that collection.
            return _chart.ChartSeries[index];
        }
    }
}
