/*
 * Two-color radial gradient setting: the property named CenterPoint holds the center color,
 * SurroundColor the edge color, and an optional Blend is passed to the brush. Its saved state is
 * the base class's lines in a LineBuffer followed by three lines, center color, surround color and
 * blend, which LoadState reads back in the same order. Equality checks the base-class center
 * point, both colors by ARGB and the blend by value.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RadialGradientSettings : ThemeRadialBrushBase
{
	/// <summary>
	/// Both colors start transparent, so a fresh instance draws nothing visible until they are set.
	/// </summary>
	private static readonly Color DefaultCenterColor = Color.Transparent;

	private Color centerColor = RadialGradientSettings.DefaultCenterColor;

	private static readonly Color DefaultSurroundColor = Color.Transparent;

	private Color surroundColor = RadialGradientSettings.DefaultSurroundColor;

	private Blend blend = null;

	public Color CenterPoint
	{
		get
		{
			return centerColor;
		}
		set
		{
			centerColor = value;
		}
	}

	public Color SurroundColor
	{
		get
		{
			return surroundColor;
		}
		set
		{
			surroundColor = value;
		}
	}

	public Blend Blend
	{
		get
		{
			return blend;
		}
		set
		{
			blend = value;
		}
	}

	protected override void SaveState(LineBuffer buffer)
	{
		base.SaveState(buffer);
		buffer.AppendLine(GradientSerializer.ColorToString(centerColor));
		buffer.AppendLine(GradientSerializer.ColorToString(surroundColor));
		// A null blend is written as an empty line; TryParseBlend turns it back into null.
		buffer.AppendLine(GradientSerializer.BlendToString(blend));
	}

	protected override bool LoadState(LineBuffer buffer)
	{
		// Lines must come in SaveState's order; any missing or unreadable line fails the whole
		// load.
		if (!base.LoadState(buffer))
		{
			return false;
		}
		if (!buffer.ReadLine() || !GradientSerializer.TryParseColor(buffer.CurrentLine, out centerColor))
		{
			return false;
		}
		if (!buffer.ReadLine() || !GradientSerializer.TryParseColor(buffer.CurrentLine, out surroundColor))
		{
			return false;
		}
		if (!buffer.ReadLine() || !GradientSerializer.TryParseBlend(buffer.CurrentLine, out blend))
		{
			return false;
		}
		return true;
	}

	public override void CopyFrom(ThemeBrush source)
	{
		base.CopyFrom(source);
		if (source is RadialGradientSettings other)
		{
			centerColor = other.centerColor;
			surroundColor = other.surroundColor;
			// The Blend is shared by reference with the source, not copied.
			blend = other.blend;
		}
	}

	public override Brush CreateBrush(Rectangle bounds)
	{
		if (bounds.Width == 0 || bounds.Height == 0)
		{
			return null;
		}
		PathGradientBrush pathGradientBrush = CreateEllipseBrush(bounds);
		pathGradientBrush.CenterColor = centerColor;
		// One surround color for the whole ellipse edge.
		pathGradientBrush.SurroundColors = new Color[1] { surroundColor };
		// Without a blend the brush keeps its default falloff.
		if (blend != null)
		{
			pathGradientBrush.Blend = blend;
		}
		return pathGradientBrush;
	}

	public override bool Equals(object obj)
	{
		RadialGradientSettings other = obj as RadialGradientSettings;
		if (other == null)
		{
			return false;
		}
		if (base.CenterPoint != ((ThemeRadialBrushBase)other).CenterPoint)
		{
			return false;
		}
		// Colors compare by ARGB, so a named color equals an unnamed one with the same value.
		if (centerColor.ToArgb() != other.centerColor.ToArgb())
		{
			return false;
		}
		if (surroundColor.ToArgb() != other.surroundColor.ToArgb())
		{
			return false;
		}
		if (!GradientSerializer.BlendsEqual(blend, other.blend))
		{
			return false;
		}
		return true;
	}

	public override int GetHashCode()
	{
		// Blend is left out, but every value here is also checked by Equals, so equal settings
		// still hash alike; e.g. a center point of (3,5) contributes 3 XOR 5 = 6.
		return base.CenterPoint.X ^ base.CenterPoint.Y ^ centerColor.ToArgb() ^ surroundColor.ToArgb();
	}
}
