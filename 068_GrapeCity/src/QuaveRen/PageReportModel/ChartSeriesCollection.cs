using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// A collection of ChartSeries objects that represents the series appears in a chart.
    /// </summary>
    [Serializable]
    public sealed class ChartSeriesCollection : Collection<ChartSeries>
    {
        #region Constructor
        /// <summary>
        /// Constructs a ChartSeriesCollection object.
        /// </summary>
        public ChartSeriesCollection()
        {
        }
        #endregion Constructor

        /// <summary>
        /// Adds a range of ChartSeries to the collection.
        /// </summary>
        /// <param name="collection">A range of ChartSeries objects to add.</param>
        public void AddRange(IEnumerable<ChartSeries> collection)
        {
            // A null source is ignored instead of throwing. Items are added in order through Add,
            // so Collection hooks still run for each one.
            if(collection == null)
                return;
            foreach(var item in collection)
            {
                Add(item);
            }
        }
    }
}
