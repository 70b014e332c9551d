using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a collection of ChartSeries objects.
	/// </summary>
	/// <seealso cref="System.Collections.ObjectModel.Collection{ChartSeries}" />
	[System.Serializable]
	public sealed class ChartSeriesCollection : Collection<ChartSeries>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ChartSeriesCollection"/> class.
		/// </summary>
		public ChartSeriesCollection()
		{
		}

		/// <summary>
		/// Adds the elements of the specified collection to the end of the <see cref="ChartSeriesCollection"/>.
		/// </summary>
		/// <param name="collection">The collection whose elements should be added to the end of the <see cref="ChartSeriesCollection"/>. 
		/// The collection itself cannot be null, but it can contain elements that are null.</param>
		public void AddRange(IEnumerable<ChartSeries> collection)
		{
			// A null source adds nothing instead of throwing; null items inside it are added as
			// they are.
			if (collection == null)
				return;
			foreach (ChartSeries cs in collection)
			{
				Add(cs);
			}
		}
	}
}
