/*
 * Radial gradient brush defined by a center, two radii and two colors.
 */
using GrapeCity.QuaveRen.Drawing;
using System;
using System.Drawing;

internal sealed class RadialBrush : BrushBase
{
	public RadialBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundColor)
	{
		CenterPoint = centerPoint;
		RadiusX = radiusX;
		RadiusY = radiusY;
		CenterColor = centerColor;
		SurroundColor = surroundColor;
	}

	public Color CenterColor { get; private set; }
	public Color SurroundColor { get; private set; }
	public PointF CenterPoint { get; private set; }
	public float RadiusX { get; }
	public float RadiusY { get; }

	public override object Clone() => new RadialBrush(CenterPoint, RadiusX, RadiusY, CenterColor, SurroundColor);
	/// <summary>
	/// The SVG brush takes one radius, so the larger one is used: radii of 300 and 600 twips give
	/// 600, which ToSvgX turns into 40 pixels.
	/// </summary>
	public override SvgBrush MapBrush() => new SvgCanvas.SvgRadialBrush(CenterColor, SurroundColor, CenterPoint.ToSvgPoint(), Math.Max(RadiusX, RadiusY).ToSvgX());
}
