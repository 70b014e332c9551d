/*
 * Single-color brush: Clone copies the color, and MapBrush wraps it in an SVG solid brush.
 */
using GrapeCity.QuaveRen.Drawing;
using System.Drawing;

internal sealed class SolidColorBrush : BrushBase
{
	public SolidColorBrush(Color color)
	{
		Color = color;
	}

	public Color Color { get; private set; }

	public override object Clone() => new SolidColorBrush(Color);
	public override SvgBrush MapBrush() => new SvgCanvas.SvgSolidBrush(Color);
}
