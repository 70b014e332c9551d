/*
 * Bundles the display, label and trend options of a chart series with a color list. DeepClone goes
 * one level down for each part: display and labels then clone their own format triples, and trend
 * clones its axis, marker, secondary and color. Parts that are null stay null.
 */
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{

internal class ChartSeriesOptions2 
{
	private ChartDisplayOptions display;

	private ChartLabelOptions labels;

	private ChartTrendOptions trend;

	private ShapeItemList color;

	public ChartDisplayOptions Display
	{
		get
		{
			return display;
		}
		set
		{
			display = value;
		}
	}

	public ChartLabelOptions Labels
	{
		get
		{
			return labels;
		}
		set
		{
			labels = value;
		}
	}

	public ChartTrendOptions Trend
	{
		get
		{
			return trend;
		}
		set
		{
			trend = value;
		}
	}

	public ShapeItemList Color
	{
		get
		{
			return color;
		}
		set
		{
			color = value;
		}
	}

	public ChartSeriesOptions2 DeepClone()
	{
		ChartSeriesOptions2 clone = (ChartSeriesOptions2)MemberwiseClone();
		if (display != null)
		{
			clone.display = display.DeepClone();
		}
		if (labels != null)
		{
			clone.labels = labels.DeepClone();
		}
		if (trend != null)
		{
			clone.trend = trend.DeepClone();
		}
		if (color != null)
		{
			clone.color = color.Clone();
		}
		return clone;
	}
}
}
