/*
 * Stores a color as hue, saturation and lightness, each kept as a fraction from 0 to 1, plus the
 * alpha byte of an ARGB value. The int constructor converts ARGB (or Color) input into HSL. ToArgb
 * converts back using two intermediate values and GetColorComponent. The public properties expose
 * degrees and percentages, and Lighten and Darken round-trip a color through this struct while
 * scaling its lightness by lum/255.
 */
using System.Globalization;
using System.Drawing;

namespace GrapeCity.Documents.Core
{
  // A struct for HSL color (HSL Inclination).
  internal struct HslColor
  {
    #region Private Member
    private const float Inv255 = 1f / 255f;

    private const float OneThird = 1f / 3f;
    private const float TwoThirds = 2f / 3f;
    private const float OneSixth = 1f / 6f;

    private readonly uint _alpha;
    private float _hue;
    private float _saturation;
    private float _lightness;
    #endregion

    #region Constructor
    public HslColor(Color color) : this(color.ToArgb())
    {
    }

    public HslColor(float hue, float saturation, float luminosity)
    {
      // Inputs are degrees and percentages: (180, 50, 50) stores 0.5, 0.5 and 0.5, and alpha is
      // fully opaque.
      _hue = hue / 360f;
      _saturation = saturation * 0.01f;
      _lightness = luminosity * 0.01f;
      _alpha = 0xFF000000;
    }

    public HslColor(int argb)
    {
      uint uArgb = unchecked((uint)argb);
      // Alpha stays in the top byte so ToArgb can OR it back without shifting.
      _alpha = uArgb & 0xFF000000;

      float r = ((uArgb & 0x00FF0000) >> 16) * Inv255;
      float g = ((uArgb & 0x0000FF00) >> 8) * Inv255;
      float b = ((uArgb & 0x000000FF)) * Inv255;

      float min = (r < g ? (r < b ? r : b) : (g < b ? g : b));
      float max = (r > g ? (r > b ? r : b) : (g > b ? g : b));

      // Gray input has no hue or saturation; for 0xFF808080, r = g = b ≈ 0.502, so lightness ≈
      // 0.502 and hue and saturation are 0.
      if (max == min)
      {
        _hue = 0f;
        _saturation = 0f;
        _lightness = max;
        return;
      }

      float delta = (max - min);
      float sum = (max + min);

      // Lightness is assigned inside the condition. For pure red, max 1 and min 0 give sum 1 and
      // lightness 0.5, which is not below 0.5, so saturation = 1 / (2 - 1) = 1.
      if ((_lightness = sum * 0.5f) < .5f)
      {
        _saturation = delta / sum;
      }
      else
      {
        _saturation = delta / (2f - sum);
      }

      if (max == r)
      {
        _hue = (g - b) / delta;
        // When g < b the sextant is negative; adding 6 wraps it. Magenta (r = 1, g = 0, b = 1)
        // gives -1 + 6 = 5, so hue = 5/6, which is 300°.
        if (g < b)
          _hue += 6;
      }
      else if (max == g)
      {
        _hue = ((b - r) / delta) + 2f;
      }
      else
      {
        //Max property is Blue then determine the H property by the following logic
        _hue = ((r - g) / delta) + 4f;
      }
      // Scales the sextant position from 0..6 down to the 0..1 stored hue.
      _hue = (_hue / 6f);
    }
    #endregion

    #region Accessors

    public float Hue
    {
      get => _hue * 360f;
      set => _hue = value / 360f;
    }

    public float Saturation
    {
      get => _saturation * 100f;
      set => _saturation = value * 0.01f;
    }

    public float Lightness
    {
      get => _lightness * 100f;
      set => _lightness = value * 0.01f;
    }

    #endregion

    #region Static Methods
    public static int Lighten(int argb, int lum)
    {
      HslColor hsl = new HslColor(argb);
      var f = lum * Inv255;
      // Moves lightness toward 1 as lum drops: with L = 0.5, lum 0 gives 1 (white), and lum 255
      // leaves L at about 0.5.
      hsl._lightness = hsl._lightness * f + (1f - f);
      return hsl.ToArgb();
    }

    public static int Darken(int argb, int lum)
    {
      HslColor hsl = new HslColor(argb);
      // Scales lightness toward 0; lum 0 yields black while hue and saturation are kept.
      hsl._lightness *= lum * Inv255;
      return hsl.ToArgb();
    }

    #endregion

    #region ToString
    public override string ToString()
    {
      return string.Format(CultureInfo.InvariantCulture,
        "[Hue:{0}°; Saturation:{1}%; Lightness:{2}%; Alpha:{3}%]",
        _hue * 360f, _saturation * 100f, _lightness * 100f, (int)(_alpha >> 24) * 100f * Inv255);
    }
    #endregion

    public override bool Equals(object obj)
    {
      if (!(obj is HslColor))
        return false;
      if (ReferenceEquals(this, obj)) return true;

      HslColor hsl = (HslColor)obj;
      // Compares through the scaled properties; alpha is not part of equality.
      return Hue == hsl.Hue &&
             Saturation == hsl.Saturation &&
             Lightness == hsl.Lightness;
    }

    public override int GetHashCode()
    {
      return HashHelper.Combine(Hue, Saturation, Lightness);
    }

    public Color ToColor()
    {
      return Color.FromArgb(ToArgb());
    }

    public int ToArgb()
    {
      float r, g, b;
      if (_saturation == 0)
      {
        r = g = b = _lightness;
      }
      else
      {
        // For red (L = 0.5, S = 1), temp2 = 0.5 + 1 - 0.5 = 1 and temp1 = 0.
        float temp2 = ((_lightness < 0.5f) ? ((_saturation + 1f) * _lightness) : (_lightness + _saturation - (_lightness * _saturation)));
        float temp1 = (_lightness + _lightness - temp2);
        // Red and blue sample the hue one third ahead and behind; GetColorComponent wraps
        // out-of-range positions.
        r = GetColorComponent(temp1, temp2, _hue + OneThird);
        g = GetColorComponent(temp1, temp2, _hue);
        b = GetColorComponent(temp1, temp2, _hue - OneThird);
      }

      // Adding 0.5 before truncating rounds each channel to the nearest integer; alpha is ORed
      // back unchanged.
      return (int)_alpha | ((int)(r * 255f + 0.5f) << 16) | ((int)(g * 255f + 0.5f) << 8) | (int)(b * 255f + 0.5f);
    }

    private static float GetColorComponent(float temp1, float temp2, float temp3)
    {
      // Wraps the position once into 0..1, which is enough for hue ± 1/3 when hue is in 0..1.
      if (temp3 < 0f)
        temp3 += 1f;
      else if (temp3 > 1f)
        temp3 -= 1f;

      // Piecewise ramp: the value rises from temp1 over the first sixth, holds at temp2 until one
      // half, falls until two thirds, then stays at temp1. For red, the r position 1/3 returns
      // temp2 = 1 and the g position 0 returns temp1 = 0.
      if (temp3 < OneSixth)
        return (temp2 - temp1) * temp3 * 6f + temp1;
      if (temp3 < .5f)
        return temp2;
      if (temp3 < TwoThirds)
        return (temp2 - temp1) * (TwoThirds - temp3) * 6f + temp1;
      return temp1;
    }
  }
}
