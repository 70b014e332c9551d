using GrapeCity.QuaveRen.Drawing;
using System;
using System.Drawing;
using System.Numerics;

/// <summary>
/// Provides conversions of coordinates and other values from QuaveRen measurement system to SVG.
/// Measurement units in QuaveRen are twips, SVG uses CSS pixels.
/// </summary>
internal static class SvgUnits
{
	private const int TwipsPerInch = 1440;
	public const int DPI = 96;
	/// <summary>
	/// 1440 / 96 gives 15 twips per pixel.
	/// </summary>
	public const int TwipsPerPixel = TwipsPerInch / DPI;

	/// <summary>
	/// Twips to pixels at 96 DPI, rounded to two decimals; e.g. 1440 twips becomes 96, 100 twips
	/// becomes 6.67.
	/// </summary>
	public static float ToSvgX(this float x) => (float)Math.Round(x * DPI / TwipsPerInch, 2);
	public static float ToSvgY(this float y) => (float)Math.Round(y * DPI / TwipsPerInch, 2);

	public static PointF ToSvgPoint(this PointF p) => new PointF(p.X.ToSvgX(), p.Y.ToSvgY());
	public static SizeF ToSvgSize(this SizeF s) => new SizeF(s.Width.ToSvgX(), s.Height.ToSvgY());
	public static RectangleF ToSvgRect(this RectangleF r) => new RectangleF(r.X.ToSvgX(), r.Y.ToSvgY(), r.Width.ToSvgX(), r.Height.ToSvgY());

	private static readonly Matrix3x2 ToSvgTransform = new Matrix3x2((float)DPI / TwipsPerInch, 0, 0, (float)DPI / TwipsPerInch, 0, 0);

	public static PathEx ToSvgPath(PathEx path)
	{
		if (path.IsEmpty)
			return path;

		// Clones before transforming so the caller's path keeps its twip coordinates.
		path = path.Clone();
		path.Transform(ToSvgTransform);
		return path;
	}
}
