/*
 * Gives a legend entry's text label its own chart shape, whose only behaviour is to pass hit tests
 * unchanged to LabelShape.HitTestText.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
	internal class LegendEntryLabelShape : ChartElementShape
	{
		internal LegendEntryLabelShape(ShapeProperties shapeProperties, AutoShapeType type)
			: base(shapeProperties, type, (ChartElement)(-1))
		{
		}

		public override HitTestInfo HitTest(IDrawingContext context, double x, double y, Rectangle rect, double zoomFactor)
		{
			return LabelShape.HitTestText(this, context, x, y, rect, zoomFactor);
		}
	}
}
