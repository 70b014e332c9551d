/// <summary>
/// Hue, saturation and lightness stored as fractions, normally 0 to 1, with conversions to and from
/// System.Drawing.Color. The Color constructor takes hue in degrees from the largest channel and
/// divides it by 360. Grays get saturation 0 and hue 240/360, and lightness is (min + max) / 510,
/// so pure red (255, 0, 0) gives hue 0, saturation 1 and lightness 0.5. Lighten and Darken move
/// lightness the given percent of the way toward 1 or 0, and a negative percent reverses the
/// direction: Lighten(50) on 0.4 gives 0.7. ToColor and the byte properties scale by 255 and round
/// with Convert.ToInt32.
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
		int min = ((r < g) ? ((r < b) ? r : b) : ((g < b) ? g : b));
		int max = ((r > g) ? ((r > b) ? r : b) : ((g > b) ? g : b));
		this.hue = 0f;
		if (max == min)
		{
			this.hue = 240f;
		}
		else if (max == r)
		{
			this.hue = 60f * (float)(g - b) / (float)(max - min);
			if (g < b)
			{
				this.hue += 360f;
			}
		}
		else if (max == g)
		{
			this.hue = 60f * (float)(b - r) / (float)(max - min) + 120f;
		}
		else if (max == b)
		{
			this.hue = 60f * (float)(r - g) / (float)(max - min) + 240f;
		}
		this.lightness = (float)(min + max) / 510f;
		if (max == min)
		{
			this.saturation = 0f;
		}
		else if (this.lightness <= 0.5f)
		{
			this.saturation = (float)(max - min) / (float)(max + min);
		}
		else
		{
			this.saturation = (float)(max - min) / (float)(510 - max - min);
		}
		this.hue /= 360f;
	}

	public int HueByte => System.Convert.ToInt32(this.hue * 255f);

	public int SaturationByte => System.Convert.ToInt32(this.saturation * 255f);

	public int LightnessByte => System.Convert.ToInt32(this.lightness * 255f);

	public HslColor2 Lighten(int percent)
	{
		float newLightness = this.lightness;
		if (percent < 0)
		{
			newLightness += (float)percent * newLightness * 0.01f;
		}
		else
		{
			newLightness += (float)percent * (1f - newLightness) * 0.01f;
		}
		return new HslColor2(this.hue, this.saturation, newLightness);
	}

	public HslColor2 Darken(int percent)
	{
		float newLightness = this.lightness;
		if (percent < 0)
		{
			newLightness -= (float)percent * (1f - newLightness) * 0.01f;
		}
		else
		{
			newLightness -= (float)percent * newLightness * 0.01f;
		}
		return new HslColor2(this.hue, this.saturation, newLightness);
	}

	public System.Drawing.Color ToColor()
	{
		// upper is the upper bound and lower the lower bound of the channel ramp. Each channel
		// samples the hue shifted by +1/3, 0 and -1/3, wrapped into 0 to 1.
		float upper = ((!(this.lightness < 0.5f)) ? (this.lightness + this.saturation - this.lightness * this.saturation) : (this.lightness * (this.saturation + 1f)));
		float lower = this.lightness + this.lightness - upper;
		float red = this.hue + OneThird;
		if (red > 1f)
		{
			red -= 1f;
		}
		float green = this.hue;
		float blue = this.hue - OneThird;
		if (blue < 0f)
		{
			blue += 1f;
		}
		if (red < OneSixth)
		{
			red = (upper - lower) * red * 6f + lower;
		}
		else if (red < 0.5f)
		{
			red = upper;
		}
		else if (red < TwoThird)
		{
			red = (upper - lower) * (TwoThird - red) * 6f + lower;
		}
		else
		{
			red = lower;
		}
		if (green < OneSixth)
		{
			green = (upper - lower) * green * 6f + lower;
		}
		else if (green < 0.5f)
		{
			green = upper;
		}
		else if (green < TwoThird)
		{
			green = (upper - lower) * (TwoThird - green) * 6f + lower;
		}
		else
		{
			green = lower;
		}
		if (blue < OneSixth)
		{
			blue = (upper - lower) * blue * 6f + lower;
		}
		else if (blue < 0.5f)
		{
			blue = upper;
		}
		else if (blue < TwoThird)
		{
			blue = (upper - lower) * (TwoThird - blue) * 6f + lower;
		}
		else
		{
			blue = lower;
		}
		return System.Drawing.Color.FromArgb(System.Convert.ToInt32(red * 255f), System.Convert.ToInt32(green * 255f), System.Convert.ToInt32(blue * 255f));
	}
}
