/*
 * Holds the series of a chart as a read-only list stored without copying.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ChartSeriesList
{
	private IReadOnlyList<ChartSeriesEntry> series;

	public IReadOnlyList<ChartSeriesEntry> Series
	{
		get
		{
			return series;
		}
		set
		{
			series = value;
		}
	}
}
