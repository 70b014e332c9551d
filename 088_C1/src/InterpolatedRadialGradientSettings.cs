/*
 * Radial gradient setting whose colors come from a multi-stop ColorBlend; the property named
 * CenterPoint here holds that ColorBlend, while the base class's CenterPoint holds the center
 * point. Its saved state is the base class's lines in a LineBuffer followed by one color-blend
 * line, and LoadState reads them back in that same order.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class InterpolatedRadialGradientSettings : ThemeRadialBrushBase
{
	private ColorBlend interpolationColors = null;

	public ColorBlend CenterPoint
	{
		get
		{
			return interpolationColors;
		}
		set
		{
			interpolationColors = value;
		}
	}

	protected override void SaveState(LineBuffer buffer)
	{
		base.SaveState(buffer);
		// A null or malformed blend becomes an empty line, which LoadState reads back as a null
		// blend.
		buffer.AppendLine(GradientSerializer.ColorBlendToString(interpolationColors));
	}

	protected override bool LoadState(LineBuffer buffer)
	{
		if (!base.LoadState(buffer))
		{
			return false;
		}
		// Fails when the line is missing or isn't valid color-blend text; the base lines must
		// already have been consumed.
		if (!buffer.ReadLine() || !GradientSerializer.TryParseColorBlend(buffer.CurrentLine, out interpolationColors))
		{
			return false;
		}
		return true;
	}

	public override void CopyFrom(ThemeBrush source)
	{
		base.CopyFrom(source);
		// The ColorBlend object is shared by reference, not copied, so later edits to it show in
		// both settings.
		if (source is InterpolatedRadialGradientSettings other)
		{
			interpolationColors = other.interpolationColors;
		}
	}

	public override Brush CreateBrush(Rectangle bounds)
	{
		// A zero width or height gives no brush, and GradientBrushCache caches that null.
		if (bounds.Width == 0 || bounds.Height == 0)
		{
			return null;
		}
		PathGradientBrush pathGradientBrush = CreateEllipseBrush(bounds);
		// Without a color table the ellipse brush keeps whatever colors CreateEllipseBrush gave
		// it.
		if (interpolationColors != null)
		{
			pathGradientBrush.InterpolationColors = interpolationColors;
		}
		return pathGradientBrush;
	}

	public override bool Equals(object obj)
	{
		InterpolatedRadialGradientSettings other = obj as InterpolatedRadialGradientSettings;
		if (other == null)
		{
			return false;
		}
		// Only the center point and the color table are compared; base.CenterPoint is the point,
		// not the color blend.
		if (base.CenterPoint != ((ThemeRadialBrushBase)other).CenterPoint)
		{
			return false;
		}
		if (!GradientSerializer.ColorBlendsEqual(interpolationColors, other.interpolationColors))
		{
			return false;
		}
		return true;
	}

	public override int GetHashCode()
	{
		// Uses only the center point, which Equals also checks, so equal settings hash alike.
		return base.CenterPoint.X ^ base.CenterPoint.Y;
	}
}
