/*
 * Groups one chart's up or down bars under a shape with no own properties, so selecting it selects
 * its child shapes.
 */
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing;

internal class UpDownBarShape : ChartElementShape
{
	public int ChartIndex { get; private set; }

	public UpDownBarShape(int chartIndex, ChartElement upDownType)
		: base(null, AutoShapeType.None, upDownType)
	{
		ChartIndex = chartIndex;
	}

	public override Shape[] GetSelectionShapes()
	{
		return _childShapes.ToArray();
	}
}
