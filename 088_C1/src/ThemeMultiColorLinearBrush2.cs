/*
 * Linear gradient brush whose colors come from a ColorBlend. It saves the blend as a third line
 * after the shared flag and angle. It compares brushes by flag, angle and blend contents.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ThemeMultiColorLinearBrush2 : ThemeLinearBrushBase
{
	public ColorBlend InterpolationColors
	{
		get
		{
			return this.interpolationColors;
		}
		set
		{
			this.interpolationColors = value;
		}
	}

	protected override void SaveState(LineBuffer buffer)
	{
		base.SaveState(buffer);
		buffer.AppendLine(GradientSerializer.ColorBlendToString(this.interpolationColors));
	}

	protected override bool LoadState(LineBuffer buffer)
	{
		return base.LoadState(buffer) && buffer.ReadLine() && GradientSerializer.TryParseColorBlend(buffer.CurrentLine, out this.interpolationColors);
	}

	public override void CopyFrom(ThemeBrush source)
	{
		base.CopyFrom(source);
		ThemeMultiColorLinearBrush2 other = source as ThemeMultiColorLinearBrush2;
		if (other != null)
		{
			// Copies the reference, so both brushes share one ColorBlend object.
			this.interpolationColors = other.interpolationColors;
		}
	}

	public override Brush CreateBrush(Rectangle bounds)
	{
		if (bounds.Width == 0 || bounds.Height == 0)
		{
			return null;
		}
		// White and Black are placeholders that a non-null InterpolationColors replaces. With a
		// null blend, the result is a plain white-to-black gradient. Zero-sized bounds return null
		// instead of a brush.
		LinearGradientBrush brush = new LinearGradientBrush(bounds, Color.White, Color.Black, base.Angle)
		{
			GammaCorrection = base.GammaCorrection
		};
		if (this.interpolationColors != null)
		{
			brush.InterpolationColors = this.interpolationColors;
		}
		return brush;
	}

	/// <summary>
	/// The angle is truncated, so 45.7 and 45.2 hash alike. Equal brushes still get equal hashes.
	/// </summary>
	public override int GetHashCode()
	{
		// The ColorBlend is left out of the hash because Equals compares its contents.
		return (base.GammaCorrection ? 1 : 0) ^ (int)base.Angle;
	}

	public override bool Equals(object obj)
	{
		ThemeMultiColorLinearBrush2 other = obj as ThemeMultiColorLinearBrush2;
		return other != null && base.GammaCorrection == other.GammaCorrection && base.Angle == other.Angle && GradientSerializer.ColorBlendsEqual(this.interpolationColors, other.interpolationColors);
	}

	private ColorBlend interpolationColors;
}
