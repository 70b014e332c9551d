/*
 * Keeps ChartSeries items in insertion order and adds AddRange, which appends each item of a
 * sequence through Add.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a collection of <see cref="ChartSeries" /> instances.
	/// </summary>
	[Serializable()]
    public sealed class ChartSeriesCollection : Collection<ChartSeries>
	{
		public ChartSeriesCollection()
		{
		}
        public void AddRange(IEnumerable<ChartSeries> collection)
        {
            // A null sequence is ignored, leaving the collection unchanged.
            if (collection == null)
                return;
            foreach (var series in collection)
                this.Add(series);
        }
	}
}
