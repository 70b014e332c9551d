/*
 * Wraps a single ChartSeriesBinding. DeepClone copies the wrapper and clones the binding when one
 * is set, leaving null as null.
 */
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{

internal class ChartSeriesSet 
{
	private ChartSeriesBinding series;

	public ChartSeriesBinding Series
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

	public ChartSeriesSet DeepClone()
	{
		ChartSeriesSet clone = (ChartSeriesSet)MemberwiseClone();
		if (series != null)
		{
			clone.series = series.DeepClone();
		}
		return clone;
	}
}
}
