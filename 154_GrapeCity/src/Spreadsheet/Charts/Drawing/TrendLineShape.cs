/*
 * Represents a chart trendline as a selectable shape, identified by chart, series and trendline
 * index. Its start and end points are stored as fractions of the shape rectangle.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing;

internal class TrendLineShape : ChartElementShape
{
	private int _seriesIndex;

	private int _chartIndex;

	private int _index;

	internal int SeriesIndex => _seriesIndex;

	internal int ChartIndex => _chartIndex;

	internal int Index => _index;

	internal Point StartPoint { get; set; }

	internal Point EndPoint { get; set; }

	internal TrendLineShape(ShapeProperties shapeProperties, AutoShapeType type, int seriesIndex, int chartIndex, int index)
		: base(shapeProperties, type, ChartElement.Trendline)
	{
		_seriesIndex = seriesIndex;
		_chartIndex = chartIndex;
		_index = index;
	}

	public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
	{
		// The points are scaled into the rectangle only when both are finite. For example,
		// StartPoint X 0.5 with width 200 and rect X 10 gives 0.5 × 200 + 10 = 110. Otherwise the
		// method returns no geometry and a zero indicator size.
		if (StartPoint.IsFinite())
		{
			if (EndPoint.IsFinite())
			{
				indicatorSize = 3.0;
				IVisualShape visualShape = drawingContext.CreateVisualShape(null, shapeRect.Size);
				IGeometry geometry = visualShape.CreateGeometry(true);
				Point p = new Point(StartPoint.X * shapeRect.Width + shapeRect.X, StartPoint.Y * shapeRect.Height + shapeRect.Y);
				geometry.MoveTo(p);
				p = new Point(EndPoint.X * shapeRect.Width + shapeRect.X, EndPoint.Y * shapeRect.Height + shapeRect.Y);
				geometry.MoveTo(p);
				return visualShape.GetGeometries();
			}
		}
		indicatorSize = 0.0;
		return null;
	}
}
