/*
 * Read-only descriptions of pens, fonts and brush kinds that the canvas drawing calls take. Each
 * brush kind extends SvgBrush, so a method that accepts SvgBrush can receive a solid,
 * linear-gradient, path-gradient or hatch brush.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal interface IPen
{
	float Width { get; }
	Color Color { get; }
	SvgBrush Brush { get; }
	LineCap EndCap { get; }
	LineCap StartCap { get; }
	LineJoin LineJoin { get; }
	int MiterLimit { get; }
	DashStyle DashStyle { get; }
	/// <summary>
	/// Holds the custom dash lengths that go with DashStyle.
	/// </summary>
	float[] DashPattern { get; }
}

internal interface IFont
{
	string Family { get; }
	float SizeInPoints { get; }
	FontStyle Style { get; }
}

internal interface IColored : SvgBrush
{
	Color Color { get; }
}

internal interface ILinearGradient : SvgBrush
{
	PointF P1 { get; }
	PointF P2 { get; }
	Color Color1 { get; }
	Color Color2 { get; }
	/// <summary>
	/// A GDI+ Blend gives factors and positions that shape how the color changes from P1 to P2.
	/// </summary>
	Blend Blend { get; }
}

internal interface IPathGradient : SvgBrush
{
	Color CenterColor { get; }
	Color SurroundColor { get; }
	PointF CenterPoint { get; }
	float R { get; }
}

internal interface IHatchBrush : SvgBrush
{
	Color BackgroundColor { get; }
	Color ForegroundColor { get; }
	HatchStyle HatchStyle { get; }
}
