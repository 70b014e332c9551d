/*
 * Linear gradient style that adds start and end colours and an optional blend to the base gamma
 * flag and angle. Its serialized form is the base's two lines followed by start colour, end colour
 * and blend, read back in the same order. CreateBrush builds a GDI+ linear gradient brush from
 * these values, and Equals and GetHashCode compare by value.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class LinearGradientStyle : GradientStyleBase
{
	private static readonly Color DefaultStartColor = Color.Transparent;

	private static readonly Color DefaultEndColor = Color.Transparent;

	private Color startColor = DefaultStartColor;

	private Color endColor = DefaultEndColor;

	private Blend blend;

	protected override void WriteTo(LineBuffer2 buffer)
	{
		// Base lines come first, so ReadFrom must read them before the colour and blend lines.
		base.WriteTo(buffer);
		buffer.AppendLine(GradientFormatter.ColorToString(this.startColor));
		buffer.AppendLine(GradientFormatter.ColorToString(this.endColor));
		buffer.AppendLine(GradientFormatter.BlendToString(this.blend));
	}

	protected override bool ReadFrom(LineBuffer2 buffer)
	{
		// Any failed line stops reading; values parsed earlier stay assigned.
		if (!base.ReadFrom(buffer))
		{
			return false;
		}
		if (!buffer.ReadNextLine() || !GradientFormatter.TryParseColor(buffer.Value, out this.startColor))
		{
			return false;
		}
		if (!buffer.ReadNextLine() || !GradientFormatter.TryParseColor(buffer.Value, out this.endColor))
		{
			return false;
		}
		if (!buffer.ReadNextLine() || !GradientFormatter.TryParseBlend(buffer.Value, out this.blend))
		{
			return false;
		}
		return true;
	}

	public override void CopyFrom(ThemeBrush3 source)
	{
		// The base copies gamma and angle from any gradient style; colours and blend come only
		// from another linear gradient.
		base.CopyFrom(source);
		LinearGradientStyle gradient = source as LinearGradientStyle;
		if (gradient != null)
		{
			this.startColor = gradient.startColor;
			this.endColor = gradient.endColor;
			this.blend = gradient.blend;
		}
	}

	public override Brush CreateBrush(Rectangle bounds)
	{
		// An empty rectangle yields null instead of a brush, since a linear gradient brush cannot
		// be built over zero width or height.
		if (bounds.Width == 0 || bounds.Height == 0)
		{
			return null;
		}
		LinearGradientBrush linearGradientBrush = new LinearGradientBrush(bounds, this.startColor, this.endColor, base.Angle);
		linearGradientBrush.GammaCorrection = base.GammaCorrection;
		// Without a blend the brush keeps its default two-colour interpolation.
		if (this.blend != null)
		{
			linearGradientBrush.Blend = this.blend;
		}
		// The caller owns the returned brush and is responsible for disposing it.
		return linearGradientBrush;
	}

	public override int GetHashCode()
	{
		// The angle is truncated to an int, so angles that differ only in their fraction hash
		// alike, which Equals still tells apart.
		// Colours hash by ARGB value and the blend is left out, matching what Equals compares.
		return (int)base.Angle ^ ((!base.GammaCorrection) ? 0 : 1) ^ this.startColor.ToArgb() ^ this.endColor.ToArgb();
	}

	public override bool Equals(object obj)
	{
		LinearGradientStyle other = obj as LinearGradientStyle;
		// Gamma and angle are read through GradientStyleBase casts because this class's
		// GammaCorrection and Angle properties hold colours and shadow the base ones.
		return other != null && base.GammaCorrection == ((GradientStyleBase)other).GammaCorrection && base.Angle == ((GradientStyleBase)other).Angle && this.startColor.ToArgb() == other.startColor.ToArgb() && this.endColor.ToArgb() == other.endColor.ToArgb() && GradientFormatter.BlendsEqual(this.blend, other.blend);
	}

	/// <summary>
	/// Holds the start colour; under this name it shadows the base boolean GammaCorrection
	/// property.
	/// </summary>
	public Color GammaCorrection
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

	/// <summary>
	/// Holds the end colour; under this name it shadows the base float Angle property.
	/// </summary>
	public Color Angle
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
}
