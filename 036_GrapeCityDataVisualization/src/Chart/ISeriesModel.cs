/*
 * The public model of a series. It holds its source items, all its point models and the visible
 * subset, its style, and color, selected and hover values that can be set.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public interface ISeriesModel : IViewModel
	{
		List<object> items { get; }

		List<IPointModel> points { get; }

		List<IPointModel> visiblePoints { get; }

		IDataPointStyleOption style { get; }

		IColor color { get; set; }

		bool selected { get; set; }

		bool hover { get; set; }
	}
}
