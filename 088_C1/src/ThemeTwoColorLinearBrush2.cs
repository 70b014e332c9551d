/*
 * Two-color linear gradient brush with an optional Blend. Its text form is five lines after the
 * type name: the flag and angle from the base, then start color, end color and blend. LoadState
 * reads them back in that order.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ThemeTwoColorLinearBrush2 : ThemeLinearBrushBase
{
	public Color StartColor
	{
		get
		{
			return this.startColor;
		}
		set
		{
			this.startColor = value;
		}
	}

	public Color EndColor
	{
		get
		{
			return this.endColor;
		}
		set
		{
			this.endColor = value;
		}
	}

	public Blend Blend
	{
		get
		{
			return this.blend;
		}
		set
		{
			this.blend = value;
		}
	}

	protected override void SaveState(LineBuffer buffer)
	{
		// The base lines come first. Changing the order here requires the same change in
		// LoadState.
		base.SaveState(buffer);
		buffer.AppendLine(GradientSerializer.ColorToString(this.startColor));
		buffer.AppendLine(GradientSerializer.ColorToString(this.endColor));
		buffer.AppendLine(GradientSerializer.BlendToString(this.blend));
	}

	protected override bool LoadState(LineBuffer buffer)
	{
		// Any missing or bad line stops loading and returns false.
		return base.LoadState(buffer) && buffer.ReadLine() && GradientSerializer.TryParseColor(buffer.CurrentLine, out this.startColor) && buffer.ReadLine() && GradientSerializer.TryParseColor(buffer.CurrentLine, out this.endColor) && buffer.ReadLine() && GradientSerializer.TryParseBlend(buffer.CurrentLine, out this.blend);
	}

	public override void CopyFrom(ThemeBrush source)
	{
		base.CopyFrom(source);
		ThemeTwoColorLinearBrush2 other = source as ThemeTwoColorLinearBrush2;
		if (other != null)
		{
			this.startColor = other.startColor;
			this.endColor = other.endColor;
			// Copies the Blend reference, so both brushes share it.
			this.blend = other.blend;
		}
	}

	public override Brush CreateBrush(Rectangle bounds)
	{
		if (bounds.Width == 0 || bounds.Height == 0)
		{
			return null;
		}
		// Both colors default to Transparent, so a brush whose colors were never set paints
		// nothing visible. A null Blend keeps the brush's default linear falloff.
		LinearGradientBrush linearGradientBrush = new LinearGradientBrush(bounds, this.startColor, this.endColor, base.Angle);
		linearGradientBrush.GammaCorrection = base.GammaCorrection;
		if (this.blend != null)
		{
			linearGradientBrush.Blend = this.blend;
		}
		return linearGradientBrush;
	}

	public override int GetHashCode()
	{
		// The blend is left out of the hash. Equals still compares it, so equal brushes hash
		// alike.
		return (int)base.Angle ^ (base.GammaCorrection ? 1 : 0) ^ this.startColor.ToArgb() ^ this.endColor.ToArgb();
	}

	public override bool Equals(object obj)
	{
		ThemeTwoColorLinearBrush2 other = obj as ThemeTwoColorLinearBrush2;
		return other != null && base.GammaCorrection == other.GammaCorrection && base.Angle == other.Angle && this.startColor.ToArgb() == other.startColor.ToArgb() && this.endColor.ToArgb() == other.endColor.ToArgb() && GradientSerializer.BlendsEqual(this.blend, other.blend);
	}

	public ThemeTwoColorLinearBrush2()
	{
	}

	private static readonly Color DefaultStartColor = Color.Transparent;

	private static readonly Color DefaultEndColor = Color.Transparent;

	private Color startColor = ThemeTwoColorLinearBrush2.DefaultStartColor;

	private Color endColor = ThemeTwoColorLinearBrush2.DefaultEndColor;

	private Blend blend;
}
