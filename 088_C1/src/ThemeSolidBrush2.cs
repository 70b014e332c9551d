/*
 * Single-color theme brush saved as one color line. It compares and hashes by ARGB value and
 * defaults to Transparent.
 */
using System.Drawing;

internal class ThemeSolidBrush2 : ThemeBrush
{
	public ThemeSolidBrush2()
	{
	}

	public ThemeSolidBrush2(Color color)
	{
		this.color = color;
	}

	public Color Color
	{
		get
		{
			return this.color;
		}
		set
		{
			this.color = value;
		}
	}

	protected override void SaveState(LineBuffer buffer)
	{
		buffer.AppendLine(GradientSerializer.ColorToString(this.color));
	}

	protected override bool LoadState(LineBuffer buffer)
	{
		return buffer.ReadLine() && GradientSerializer.TryParseColor(buffer.CurrentLine, out this.color);
	}

	public override void CopyFrom(ThemeBrush source)
	{
		ThemeSolidBrush2 other = source as ThemeSolidBrush2;
		if (other != null)
		{
			this.color = other.color;
		}
	}

	public override Brush CreateBrush(Rectangle bounds)
	{
		// Empty or Transparent colors yield null instead of a brush, so callers must be ready to
		// paint nothing.
		if (this.color.IsEmpty || this.color == Color.Transparent)
		{
			return null;
		}
		return new SolidBrush(this.Color);
	}

	public override bool IsGradient()
	{
		return false;
	}

	public override int GetHashCode()
	{
		return this.color.ToArgb();
	}

	public override bool Equals(object obj)
	{
		ThemeSolidBrush2 other = obj as ThemeSolidBrush2;
		// Comparing ARGB values makes Color.Red equal to Color.FromArgb(255, 255, 0, 0), ignoring
		// names.
		return other != null && this.color.ToArgb() == other.color.ToArgb();
	}

	private static readonly Color DefaultColor = Color.Transparent;

	private Color color = ThemeSolidBrush2.DefaultColor;
}
