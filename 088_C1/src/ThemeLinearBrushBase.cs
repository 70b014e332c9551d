/*
 * Holds the gamma-correction flag and angle shared by the linear gradient brushes. It saves them
 * as two lines, flag first and then angle, ahead of any subclass lines.
 */
using System.Globalization;

internal abstract class ThemeLinearBrushBase : ThemeGradientBrushBase2
{
	protected override void SaveState(LineBuffer buffer)
	{
		buffer.AppendLine(GradientSerializer.BoolToString(this.gammaCorrection));
		// Invariant culture keeps the decimal point fixed, so 22.5 is never written as 22,5.
		buffer.AppendLine(this.angle.ToString(CultureInfo.InvariantCulture));
	}

	protected override bool LoadState(LineBuffer buffer)
	{
		// Stops at the first missing or unparsable line and returns false.
		return buffer.ReadLine() && GradientSerializer.TryParseBool(buffer.CurrentLine, out this.gammaCorrection) && buffer.ReadLine() && float.TryParse(buffer.CurrentLine, NumberStyles.Any, CultureInfo.InvariantCulture, out this.angle);
	}

	public override void CopyFrom(ThemeBrush source)
	{
		// A source that is not a linear brush leaves both fields unchanged.
		ThemeLinearBrushBase other = source as ThemeLinearBrushBase;
		if (other != null)
		{
			this.gammaCorrection = other.gammaCorrection;
			this.angle = other.angle;
		}
	}

	public bool GammaCorrection
	{
		get
		{
			return this.gammaCorrection;
		}
		set
		{
			this.gammaCorrection = value;
		}
	}

	public float Angle
	{
		get
		{
			return this.angle;
		}
		set
		{
			this.angle = value;
		}
	}

	protected ThemeLinearBrushBase()
	{
	}

	private const bool DefaultGammaCorrection = true;

	private const float DefaultAngle = 0f;

	private bool gammaCorrection = ThemeLinearBrushBase.DefaultGammaCorrection;

	private float angle = ThemeLinearBrushBase.DefaultAngle;
}
