/// <summary>
/// Hue, saturation and lightness are each kept as a fraction from 0 to 1.
/// </summary>
internal struct HslColor2
{
	private float hue;

	private float saturation;

	private float lightness;

	private const float OneThird = 0.33333334f;

	private const float TwoThird = 0.6666667f;

	private const float OneSixth = 0.16666667f;

	public HslColor2(float h, float s, float l)
	{
		this.hue = h;
		this.saturation = s;
		this.lightness = l;
	}

	public HslColor2(System.Drawing.Color color)
	{
		int r = color.R;
		int g = color.G;
		int b = color.B;
		int num = ((r < g) ? ((r < b) ? r : b) : ((g < b) ? g : b));
		int num2 = ((r > g) ? ((r > b) ? r : b) : ((g > b) ? g : b));
		this.hue = 0f;
		if (num2 == num)
		{
			// For greys the hue is set to 240 degrees, which is 2/3 once normalized, and the
			// saturation is 0.
			this.hue = 240f;
		}
		else if (num2 == r)
		{
			this.hue = 60f * (float)(g - b) / (float)(num2 - num);
			if (g < b)
			{
				// Wraps negative hues into the range 0 to 360. For example, pure magenta
				// (255,0,255) gives -60, which becomes 300.
				this.hue += 360f;
			}
		}
		else if (num2 == g)
		{
			this.hue = 60f * (float)(b - r) / (float)(num2 - num) + 120f;
		}
		else if (num2 == b)
		{
			this.hue = 60f * (float)(r - g) / (float)(num2 - num) + 240f;
		}
		// 510 is 2*255, so this is (min+max)/2 scaled to 0 to 1. For example, (255,0,0) gives 0.5.
		this.lightness = (float)(num + num2) / 510f;
		if (num2 == num)
		{
			this.saturation = 0f;
		}
		else if (this.lightness <= 0.5f)
		{
			this.saturation = (float)(num2 - num) / (float)(num2 + num);
		}
		else
		{
			this.saturation = (float)(num2 - num) / (float)(510 - num2 - num);
		}
		this.hue /= 360f;
	}

	public int HueByte => System.Convert.ToInt32(this.hue * 255f);

	public int SaturationByte => System.Convert.ToInt32(this.saturation * 255f);

	public int LightnessByte => System.Convert.ToInt32(this.lightness * 255f);

	/// <summary>
	/// A positive percent moves lightness toward 1 in proportion to the remaining room, and a
	/// negative one moves it toward 0. For example, 0.4 lightened by 50 gives 0.7.
	/// </summary>
	public HslColor2 Lighten(int percent)
	{
		float num = this.lightness;
		if (percent < 0)
		{
			num += (float)percent * num * 0.01f;
		}
		else
		{
			num += (float)percent * (1f - num) * 0.01f;
		}
		return new HslColor2(this.hue, this.saturation, num);
	}

	/// <summary>
	/// This mirrors Lighten. For example, 0.4 darkened by 50 gives 0.2.
	/// </summary>
	public HslColor2 Darken(int percent)
	{
		float num = this.lightness;
		if (percent < 0)
		{
			num -= (float)percent * (1f - num) * 0.01f;
		}
		else
		{
			num -= (float)percent * num * 0.01f;
		}
		return new HslColor2(this.hue, this.saturation, num);
	}

	public System.Drawing.Color ToColor()
	{
		// num is the upper bound and num2 the lower bound of the channel ramp. Each channel
		// samples the hue shifted by +1/3, 0 and -1/3, wrapped into 0 to 1.
		float num = ((!(this.lightness < 0.5f)) ? (this.lightness + this.saturation - this.lightness * this.saturation) : (this.lightness * (this.saturation + 1f)));
		float num2 = this.lightness + this.lightness - num;
		float num3 = this.hue + 0.33333334f;
		if (num3 > 1f)
		{
			num3 -= 1f;
		}
		float num4 = this.hue;
		float num5 = this.hue - 0.33333334f;
		if (num5 < 0f)
		{
			num5 += 1f;
		}
		if (num3 < OneSixth)
		{
			num3 = (num - num2) * num3 * 6f + num2;
		}
		else if (num3 < 0.5f)
		{
			num3 = num;
		}
		else if (num3 < TwoThird)
		{
			num3 = (num - num2) * (0.6666667f - num3) * 6f + num2;
		}
		else
		{
			num3 = num2;
		}
		if (num4 < OneSixth)
		{
			num4 = (num - num2) * num4 * 6f + num2;
		}
		else if (num4 < 0.5f)
		{
			num4 = num;
		}
		else if (num4 < TwoThird)
		{
			num4 = (num - num2) * (0.6666667f - num4) * 6f + num2;
		}
		else
		{
			num4 = num2;
		}
		if (num5 < OneSixth)
		{
			num5 = (num - num2) * num5 * 6f + num2;
		}
		else if (num5 < 0.5f)
		{
			num5 = num;
		}
		else if (num5 < TwoThird)
		{
			num5 = (num - num2) * (0.6666667f - num5) * 6f + num2;
		}
		else
		{
			num5 = num2;
		}
		// Results stay within 0 to 255 only if hue, saturation and lightness are within 0 to 1.
		return System.Drawing.Color.FromArgb(System.Convert.ToInt32(num3 * 255f), System.Convert.ToInt32(num4 * 255f), System.Convert.ToInt32(num5 * 255f));
	}
}
