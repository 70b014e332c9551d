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
			// The ColorBlend is shared by reference, not copied.
			this.interpolationColors = other.interpolationColors;
		}
	}

	public override Brush CreateBrush(Rectangle bounds)
	{
		if (bounds.Width == 0 || bounds.Height == 0)
		{
			return null;
		}
		// White and Black are placeholders only. Setting InterpolationColors replaces them.
		return new LinearGradientBrush(bounds, Color.White, Color.Black, base.Angle)
		{
			GammaCorrection = base.GammaCorrection,
			InterpolationColors = this.interpolationColors
		};
	}

	public override int GetHashCode()
	{
		// The ColorBlend hash is the default object hash, but Equals compares contents, so equal
		// brushes may hash differently.
		return (base.GammaCorrection ? 1 : 0) ^ (int)base.Angle ^ ((this.interpolationColors == null) ? 0 : this.interpolationColors.GetHashCode());
	}

	public override bool Equals(object obj)
	{
		ThemeMultiColorLinearBrush2 other = obj as ThemeMultiColorLinearBrush2;
		return other != null && base.GammaCorrection == other.GammaCorrection && base.Angle == other.Angle && GradientSerializer.ColorBlendsEqual(this.interpolationColors, other.interpolationColors);
	}

	private ColorBlend interpolationColors;
}
