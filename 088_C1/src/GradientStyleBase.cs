/*
 * Common state for gradient brush styles: a gamma-correction flag and an angle. It writes and
 * reads these as the first two lines of a line buffer, and subclasses add their own lines after
 * them in the same order. CopyFrom copies them only from another gradient style.
 */
using System.Drawing.Drawing2D;
using System.Globalization;

internal abstract class GradientStyleBase : ThemeGradientBase2
{
	private const bool DefaultGammaCorrection = true;

	private const float DefaultAngle = 0f;

	private bool gammaCorrection = true;

	private float angle;

	protected override void WriteTo(LineBuffer2 buffer)
	{
		// Two lines in fixed order, gamma flag then angle; the angle uses the invariant culture so
		// it reads back the same on any locale.
		buffer.AppendLine(GradientFormatter.BoolToString(this.gammaCorrection));
		buffer.AppendLine(this.angle.ToString(CultureInfo.InvariantCulture));
	}

	protected override bool ReadFrom(LineBuffer2 buffer)
	{
		// Reading stops at the first missing line or failed parse and returns false; fields parsed
		// before that keep their new values.
		if (!buffer.ReadNextLine() || !GradientFormatter.TryParseBool(buffer.Value, out this.gammaCorrection))
		{
			return false;
		}
		// A failed float parse writes 0 into the angle through the out parameter before false is
		// returned.
		if (!buffer.ReadNextLine() || !float.TryParse(buffer.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out this.angle))
		{
			return false;
		}
		return true;
	}

	public override void CopyFrom(ThemeBrush3 source)
	{
		GradientStyleBase gradient = source as GradientStyleBase;
		// Sources that are not gradient styles leave both values unchanged.
		if (gradient != null)
		{
			this.gammaCorrection = gradient.gammaCorrection;
			this.angle = gradient.angle;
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
}
