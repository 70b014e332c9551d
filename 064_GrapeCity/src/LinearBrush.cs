/*
 * Linear gradient brush whose points, colors and optional blend are set at construction and copied
 * by Clone.
 */
using GrapeCity.QuaveRen.Drawing;
using System.Drawing;

internal sealed class LinearBrush : BrushBase
{
	public LinearBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend)
	{
		Point1 = point1;
		Point2 = point2;
		Color1 = color1;
		Color2 = color2;
		Blend = blend;
	}

	public PointF Point1 { get; private set; }
	public PointF Point2 { get; private set; }
	public Color Color1 { get; private set; }
	public Color Color2 { get; private set; }
	public BlendEx Blend { get; private set; }

	public override object Clone() => new LinearBrush(Point1, Point2, Color1, Color2, Blend);
	/// <summary>
	/// Points are converted to SVG units here, and a null or empty blend reaches the SVG brush as
	/// null.
	/// </summary>
	public override SvgBrush MapBrush() => new SvgCanvas.SvgLinearBrush(Point1.ToSvgPoint(), Point2.ToSvgPoint(), Color1, Color2, FromBlendEx(Blend));
}
