/*
 * Holds a trendline as a read-only list of DataPoint2 values, stored without copying.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class TrendlineData
{
	private IReadOnlyList<DataPoint2> points;

	public IReadOnlyList<DataPoint2> Points
	{
		get
		{
			return points;
		}
		set
		{
			points = value;
		}
	}
}
