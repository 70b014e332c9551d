/*
 * Abstract base for brushes that map themselves to SVG brushes; FromBlendEx turns a null or
 * position-less blend into null.
 */
using GrapeCity.QuaveRen.Drawing;
using System.Drawing.Drawing2D;

internal abstract class BrushBase : BrushEx
{
	public abstract SvgBrush MapBrush();

	protected static Blend FromBlendEx(BlendEx blendEx)
	{
		if (blendEx == null || blendEx.Positions.Length == 0) return null;
		return new Blend
		{
			Factors = blendEx.Factors,
			Positions = blendEx.Positions
		};
	}
}
