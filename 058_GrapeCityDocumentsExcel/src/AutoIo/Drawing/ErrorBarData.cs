/*
 * Holds an error bar as a read-only list of DataPoint2 values, stored uncopied.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ErrorBarData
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
