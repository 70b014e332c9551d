/*
 * Stores one color adjustment as a type plus a fractional amount and applies it in place to a
 * SchemeColor passed by ref. ApplyTo switches on the type. Hue, saturation and luminance cases
 * first make sure the color is in HSL space. Channel, alpha and other RGB cases make sure it is in
 * RGB space. Each case then writes scaled, rounded and usually clamped integer components back
 * into the same SchemeColor. Tint and Shade rebuild the color through linear RGB using the two
 * private curve helpers. Since each case reads the color's current components, applying several
 * transforms one after another compounds them in call order.
 */
using GrapeCity.Spreadsheet;
using System;

namespace GrapeCity.Core
{
  /// <summary>
  /// Represents a color transformation that changes the saturation, hue etc. of a color.
  /// </summary>
  public struct ColorTransform
  {
    internal const int Zero = 0;
    private const double StandardInverseGamma = 2.2;
    /// <summary>
    /// Selects which branch of ApplyTo runs. A type that no case lists leaves the color untouched.
    /// </summary>
    internal ColorTransformType ColorTransformType;
    /// <summary>
    /// Fractional amount, where 1.0 corresponds to 100000 on the integer scale used by ValueAsInt
    /// and the int constructor.
    /// </summary>
    internal double Amount;
    /// <summary>
    /// Default struct value with Amount 0 and the enum's default member, so it is whatever IsEmpty
    /// reports for that member.
    /// </summary>
    internal static readonly ColorTransform Identity = new ColorTransform();

    internal ColorTransform(ColorTransformType type, double value)
    {
      ColorTransformType = type;
      Amount = value;
    }

    /// <summary>
    /// Indicates whether the object is uninitialized.
    /// </summary>
    public bool IsEmpty() => ColorTransformType == ColorTransformType.Undefined;

    /// <summary>
    /// Gets the value of the color transformation.
    /// </summary>
    public double Value => Amount;

    /// <summary>
    /// Gets the type of the color transformation.
    /// </summary>
    public ColorTransformType Type => ColorTransformType;

    /// <summary>
    /// Compares the double amounts exactly, so two transforms built from slightly different
    /// rounding paths are unequal.
    /// </summary>
    public bool Equals(ColorTransform other) => Amount == other.Amount && ColorTransformType == other.ColorTransformType;

    /// <summary>
    /// Creates a <see cref="ColorTransform"/> instance with the specified type and value.
    /// </summary>
    public static ColorTransform Create(ColorTransformType type, double value) => new ColorTransform(type, value);

    /// <summary>
    /// Uses the same 100000 scale as ValueAsInt: 75000 becomes an Amount of 0.75.
    /// </summary>
    internal ColorTransform(ColorTransformType type, int perThousand)
    {
      ColorTransformType = type;
      Amount = perThousand / 100000.0;
    }

    /// <summary>
    /// Round-trips Amount to the integer scale, rounding halves away from zero. For example,
    /// 0.123455 gives 12346 and 0.5 gives 50000.
    /// </summary>
    internal int ValueAsInt
    {
      get => (int)Math.Round(Amount * 100000.0, MidpointRounding.AwayFromZero);
      set => Amount = value / 100000.0;
    }

    /// <summary>
    /// Reports true when this transform is undefined, has the same type as the argument, or the two
    /// form a Tint/Shade pair in either order. Any other mix gives false.
    /// </summary>
    internal bool IsCompatibleWith(ColorTransformType type)
    {
      // Falls into the return only for a defined, different type that is not Tint-then-Shade; the
      // return then accepts just the Shade-then-Tint order.
      if (ColorTransformType != ColorTransformType.Undefined && ColorTransformType != type &&
        (ColorTransformType != ColorTransformType.Tint || type != ColorTransformType.Shade))
        return ColorTransformType == ColorTransformType.Shade && type == ColorTransformType.Tint;
      return true;
    }

    internal void ApplyTo(ref SchemeColor color, IWorkbook workbook)
    {
      // The amount is read once and shared by every case below.
      double num1 = Amount;
      switch (ColorTransformType)
      {
        case ColorTransformType.Hue:
          EnsureHueSaturationLuminance(ref color, workbook);
          // Sets hue absolutely, so an amount of 0.5 gives 10800000. No clamp is applied here.
          color.Component1 = (int)Math.Round(21600000.0 * num1, MidpointRounding.AwayFromZero);
          break;
        case ColorTransformType.HueModulation:
          EnsureHueSaturationLuminance(ref color, workbook);
          // Scales the existing hue and caps it at 21600000. Only the upper bound is enforced.
          double num2 = Math.Round(color.Component1 * num1, MidpointRounding.AwayFromZero);
          if (num2 >= 21600000.0)
          {
            color.Component1 = 21600000;
            break;
          }
          color.Component1 = (int)num2;
          break;
        case ColorTransformType.HueOffset:
          EnsureHueSaturationLuminance(ref color, workbook);
          // Adds the amount as a fraction of the full 21600000 range, then clamps the result into
          // 0..21600000.
          num2 = Math.Round(color.Component1 + 21600000.0 * num1, MidpointRounding.AwayFromZero);
          if (num2 >= 21600000.0)
          {
            color.Component1 = 21600000;
            break;
          }
          if (num2 <= 0.0)
          {
            color.Component1 = 0;
            break;
          }
          color.Component1 = (int)num2;
          break;
        case ColorTransformType.Saturation:
          EnsureHueSaturationLuminance(ref color, workbook);
          // Amounts above 1.0 are capped, so saturation never exceeds 100000 here.
          color.Component2 = (int)Math.Round(100000.0 * Math.Min(1.0, num1), MidpointRounding.AwayFromZero);
          break;
        case ColorTransformType.SaturationOffset:
          EnsureHueSaturationLuminance(ref color, workbook);
          // The offset is a fraction of 100000. For example, 40000 plus an amount of 0.8 gives
          // 120000, which is clamped to 100000.
          num2 = Math.Round(color.Component2 + 100000.0 * num1, MidpointRounding.AwayFromZero);
          if (num2 >= 100000.0)
          {
            color.Component2 = 100000;
            break;
          }
          if (num2 <= 0.0)
          {
            color.Component2 = 0;
            break;
          }
          color.Component2 = (int)num2;
          break;
        // Works on RGB channels instead of HSL values. An HSL copy supplies saturation and
        // luminance, while color itself is converted to RGB and adjusted around a gray pivot.
        case ColorTransformType.SaturationModulation:
          SchemeColor schemeColor1;
          if (color.Space == ColorDefaults.Hsl)
          {
            schemeColor1 = color;
            color.ConvertHslToRgb();
          }
          else
          {
            schemeColor1 = color;
            schemeColor1.ToHsl(workbook);
            color.ResolveRgb(workbook);
          }
          // Pivot each channel moves toward or away from, on the 0..255 channel scale.
          double num3 = schemeColor1.Luminance * 255.0;
          // Saturation change implied by the modulation. It is positive when the amount exceeds
          // 1.0 and negative when it is below.
          double num4 = schemeColor1.Component2 * (num1 - 1.0);
          if (num4 >= 0.0)
          {
            // Increasing saturation pushes channels away from the pivot by num5 - 1. With
            // saturation 50000 and amount 1.2, the change is 10000, so num5 = 100000/90000. A
            // channel of 200 with pivot 100 then gains round(11.1) and becomes 211.
            double num5 = 100000.0 / (num4 + schemeColor1.Component2 >= 100000.0 ? schemeColor1.Component2 : 100000.0 - num4);
            double num6 = num5 - 1.0;
            color.Component1 += (int)Math.Round((color.Component1 - num3) * num6, MidpointRounding.AwayFromZero);
            color.Component2 += (int)Math.Round((color.Component2 - num3) * num6, MidpointRounding.AwayFromZero);
            color.Component3 += (int)Math.Round((color.Component3 - num3) * num6, MidpointRounding.AwayFromZero);
            break;
          }
          // Decreasing saturation pulls channels toward the pivot. With saturation 50000 and
          // amount 0.5, the change is -25000 and the factor is 0.75. A channel of 200 with pivot
          // 100 becomes 175.
          double num7 = num4 / 100000.0 + 1.0;
          color.Component1 = (int)Math.Round(num3 + (color.Component1 - num3) * num7, MidpointRounding.AwayFromZero);
          color.Component2 = (int)Math.Round(num3 + (color.Component2 - num3) * num7, MidpointRounding.AwayFromZero);
          color.Component3 = (int)Math.Round(num3 + (color.Component3 - num3) * num7, MidpointRounding.AwayFromZero);
          break;
        case ColorTransformType.Luminance:
          EnsureHueSaturationLuminance(ref color, workbook);
          // Sets luminance absolutely. Unlike Saturation, the amount is not capped at 1.0.
          color.Component3 = (int)Math.Round(100000.0 * num1, MidpointRounding.AwayFromZero);
          break;
        case ColorTransformType.LuminanceModulation:
          EnsureHueSaturationLuminance(ref color, workbook);
          // Scales luminance and caps it at 100000. Only the upper bound is enforced.
          num2 = Math.Round(color.Component3 * num1, MidpointRounding.AwayFromZero);
          if (num2 >= 100000.0)
          {
            color.Component3 = 100000;
            break;
          }
          color.Component3 = (int)num2;
          break;
        case ColorTransformType.LuminanceOffset:
          EnsureHueSaturationLuminance(ref color, workbook);
          // Adds a fraction of 100000 and clamps into 0..100000. The green and blue offset cases
          // below follow the same pattern on the 0..255 scale.
          num2 = Math.Round(color.Component3 + 100000.0 * num1, MidpointRounding.AwayFromZero);
          if (num2 >= 100000.0)
          {
            color.Component3 = 100000;
            break;
          }
          if (num2 <= 0.0)
          {
            color.Component3 = 0;
            break;
          }
          color.Component3 = (int)num2;
          break;
        case ColorTransformType.Red:
          EnsureRgb(ref color, workbook);
          // Absolute channel set: an amount of 0.5 gives round(127.5) = 128. No clamp is applied.
          color.Component1 = (int)Math.Round(255.0 * num1, MidpointRounding.AwayFromZero);
          break;
        case ColorTransformType.RedModulation:
          EnsureRgb(ref color, workbook);
          // Channel modulation clamps only at 255, matching the green and blue modulation cases.
          num2 = Math.Round(color.Component1 * num1, MidpointRounding.AwayFromZero);
          if (num2 >= 255.0)
          {
            color.Component1 = 255;
            break;
          }
          color.Component1 = (int)num2;
          break;
        case ColorTransformType.RedOffset:
          EnsureRgb(ref color, workbook);
          // Offset is a fraction of 255 and the result is clamped into 0..255. For example, 200
          // plus 0.3 gives 276.5, which becomes 255.
          num2 = Math.Round(color.Component1 + 255.0 * num1, MidpointRounding.AwayFromZero);
          if (num2 >= 255.0)
          {
            color.Component1 = 255;
            break;
          }
          if (num2 <= 0.0)
          {
            color.Component1 = 0;
            break;
          }
          color.Component1 = (int)num2;
          break;
        case ColorTransformType.Green:
          EnsureRgb(ref color, workbook);
          color.Component2 = (int)Math.Round(255.0 * num1, MidpointRounding.AwayFromZero);
          break;
        case ColorTransformType.GreenModulation:
          EnsureRgb(ref color, workbook);
          num2 = Math.Round(color.Component2 * num1, MidpointRounding.AwayFromZero);
          if (num2 >= 255.0)
          {
            color.Component2 = 255;
            break;
          }
          color.Component2 = (int)num2;
          break;
        case ColorTransformType.GreenOffset:
          EnsureRgb(ref color, workbook);
          num2 = Math.Round(color.Component2 + 255.0 * num1, MidpointRounding.AwayFromZero);
          if (num2 >= 255.0)
          {
            color.Component2 = 255;
            break;
          }
          if (num2 <= 0.0)
          {
            color.Component2 = 0;
            break;
          }
          color.Component2 = (int)num2;
          break;
        case ColorTransformType.Blue:
          EnsureRgb(ref color, workbook);
          color.Component3 = (int)Math.Round(255.0 * num1, MidpointRounding.AwayFromZero);
          break;
        case ColorTransformType.BlueModulation:
          EnsureRgb(ref color, workbook);
          num2 = Math.Round(color.Component3 * num1, MidpointRounding.AwayFromZero);
          if (num2 >= 255.0)
          {
            color.Component3 = 255;
            break;
          }
          color.Component3 = (int)num2;
          break;
        case ColorTransformType.BlueOffset:
          EnsureRgb(ref color, workbook);
          num2 = Math.Round(color.Component3 + 255.0 * num1, MidpointRounding.AwayFromZero);
          if (num2 >= 255.0)
          {
            color.Component3 = 255;
            break;
          }
          if (num2 <= 0.0)
          {
            color.Component3 = 0;
            break;
          }
          color.Component3 = (int)num2;
          break;
        case ColorTransformType.Alpha:
          // Alpha cases convert with ToRgb rather than ResolveRgb before writing InternalAlpha.
          if (color.Space != ColorDefaults.Rgb)
            color.ToRgb(workbook);
          // Sets alpha to round(amount * 255). For example, 0.5 gives 128.
          color.InternalAlpha = (byte)Math.Round(num1 * byte.MaxValue, MidpointRounding.AwayFromZero);
          break;
        case ColorTransformType.AlphaOffset:
          if (color.Space != ColorDefaults.Rgb)
            color.ToRgb(workbook);
          // Adds a fraction of 255 to the current alpha and clamps into 0..255.
          num2 = Math.Round(color.InternalAlpha + byte.MaxValue * num1, MidpointRounding.AwayFromZero);
          if (num2 >= byte.MaxValue)
          {
            color.InternalAlpha = byte.MaxValue;
            break;
          }
          if (num2 <= 0.0)
          {
            color.InternalAlpha = 0;
            break;
          }
          color.InternalAlpha = (byte)num2;
          break;
        case ColorTransformType.AlphaModulation:
          if (color.Space != ColorDefaults.Rgb)
            color.ToRgb(workbook);
          // Scales alpha and caps it at 255. Only the upper bound is enforced.
          num2 = Math.Round(color.InternalAlpha * num1, MidpointRounding.AwayFromZero);
          if (num2 >= byte.MaxValue)
          {
            color.InternalAlpha = byte.MaxValue;
            break;
          }
          color.InternalAlpha = (byte)num2;
          break;
        // Blends each channel toward white in linear light. The amount is the share of the
        // original color kept, so 1.0 leaves it unchanged and 0 gives white. The alpha is
        // preserved.
        case ColorTransformType.Tint:
          if (color.Space != ColorDefaults.Rgb)
            color.ResolveRgb(workbook);
          byte internalAlpha = color.InternalAlpha;
          Color color1 = Color.FromArgb(color.InternalAlpha, color.Component1, color.Component2, color.Component3);
          double num8 = ExpandInverseGammaCorrection(color1.R / 255.0);
          double num9 = ExpandInverseGammaCorrection(color1.G / 255.0);
          double num10 = ExpandInverseGammaCorrection(color1.B / 255.0);
          double num11 = 1.0 - num1;
          // For a channel of 0 with amount 0.5, the linear value is 0, the blend is 0.5, and the
          // encoded value is about 0.7354. Scaled by 255 that is 187.5, which truncates to 187.
          double d1 = GammaCorrect(num8 * num1 + num11);
          double d2 = GammaCorrect(num9 * num1 + num11);
          double d3 = GammaCorrect(num10 * num1 + num11);
          double num12 = d1 * byte.MaxValue;
          double num13 = d2 * byte.MaxValue;
          double num14 = d3 * byte.MaxValue;
          // Channels are truncated by the int cast rather than rounded, and a fresh ARGB color
          // replaces the old one.
          color = SchemeColor.CreateArgbColor((int)num12, (int)num13, (int)num14, internalAlpha);
          break;
        // Darkens by scaling linear channel values by the amount, then re-encodes them. For
        // example, 255 at 0.5 becomes 187. The alpha is preserved.
        case ColorTransformType.Shade:
          if (color.Space != ColorDefaults.Rgb)
            color.ResolveRgb(workbook);
          byte internalAlpha1 = color.InternalAlpha;
          Color color2 = Color.FromArgb(color.InternalAlpha, color.Component1, color.Component2, color.Component3);
          double num15 = ExpandInverseGammaCorrection(color2.R / 255.0);
          double num16 = ExpandInverseGammaCorrection(color2.G / 255.0);
          double num17 = ExpandInverseGammaCorrection(color2.B / 255.0);
          double d4 = GammaCorrect(num15 * num1);
          double d5 = GammaCorrect(num16 * num1);
          double d6 = GammaCorrect(num17 * num1);
          double num18 = d4 * byte.MaxValue;
          double num19 = d5 * byte.MaxValue;
          double num20 = d6 * byte.MaxValue;
          color = SchemeColor.CreateArgbColor((int)num18, (int)num19, (int)num20, internalAlpha1);
          break;
        case ColorTransformType.Complement:
          EnsureRgb(ref color, workbook);
          // Uses the larger of red and green as the reference, unless blue is at least as large.
          // For example, (200,100,50) uses 200 and becomes (0,100,150).
          int num21 = Math.Max(color.Component1, color.Component2);
          if (num21 <= color.Component3)
          {
            color.Component1 = color.Component3 - color.Component1;
            color.Component2 = color.Component3 - color.Component2;
            color.Component3 = 0;
            break;
          }
          color.Component1 = num21 - color.Component1;
          color.Component2 = num21 - color.Component2;
          color.Component3 = num21 - color.Component3;
          break;
        case ColorTransformType.Gamma:
          EnsureRgb(ref color, workbook);
          // Raises each normalized channel to the power 1/2.2, which lightens mid-tones. For
          // example, 64 becomes about 136.
          color.Component1 = (int)Math.Round(byte.MaxValue * Math.Pow(color.Component1 * (1.0 / byte.MaxValue), 1.0 / 2.2), MidpointRounding.AwayFromZero);
          color.Component2 = (int)Math.Round(byte.MaxValue * Math.Pow(color.Component2 * (1.0 / byte.MaxValue), 1.0 / 2.2), MidpointRounding.AwayFromZero);
          color.Component3 = (int)Math.Round(byte.MaxValue * Math.Pow(color.Component3 * (1.0 / byte.MaxValue), 1.0 / 2.2), MidpointRounding.AwayFromZero);
          break;
        case ColorTransformType.InverseGamma:
          EnsureRgb(ref color, workbook);
          // Raises each normalized channel to the power 2.2, which darkens mid-tones. For example,
          // 128 becomes about 56.
          color.Component1 = (int)Math.Round(byte.MaxValue * Math.Pow(color.Component1 * (1.0 / byte.MaxValue), 2.2), MidpointRounding.AwayFromZero);
          color.Component2 = (int)Math.Round(byte.MaxValue * Math.Pow(color.Component2 * (1.0 / byte.MaxValue), 2.2), MidpointRounding.AwayFromZero);
          color.Component3 = (int)Math.Round(byte.MaxValue * Math.Pow(color.Component3 * (1.0 / byte.MaxValue), 2.2), MidpointRounding.AwayFromZero);
          break;
        case ColorTransformType.Gray:
          EnsureRgb(ref color, workbook);
          // Weighted luma sum with the well-known Rec. 709 weights, copied into all three
          // channels. For example, pure red (255,0,0) becomes 54 in each channel.
          color.Component1 = (int)Math.Round(0.2126 * color.Component1 + 0.7152 * color.Component2 + 0.0722 * color.Component3, MidpointRounding.AwayFromZero);
          color.Component3 = color.Component2 = color.Component1;
          break;
        case ColorTransformType.Inverse:
          EnsureRgb(ref color, workbook);
          // Mirrors each channel within 0..255, so (200,100,50) becomes (55,155,205).
          color.Component1 = byte.MaxValue - color.Component1;
          color.Component2 = byte.MaxValue - color.Component2;
          color.Component3 = byte.MaxValue - color.Component3;
          break;
      }
    }

    /// <summary>
    /// Converts only when the color is not already HSL, so several HSL transforms in a row avoid
    /// repeated conversion.
    /// </summary>
    private static void EnsureHueSaturationLuminance(ref SchemeColor color, IWorkbook workbook)
    {
      if (color.Space != ColorDefaults.Hsl)
        color.ToHsl(workbook);
    }

    /// <summary>
    /// Converts only when the color is not already RGB, so several RGB transforms in a row avoid
    /// repeated conversion.
    /// </summary>
    private static void EnsureRgb(ref SchemeColor color, IWorkbook workbook)
    {
      if (color.Space != ColorDefaults.Rgb)
        color.ToRgb(workbook);
    }

    /// <summary>
    /// Standard sRGB decoding from an encoded 0..1 value to linear light, with a linear segment
    /// below 0.04045.
    /// </summary>
    private double ExpandInverseGammaCorrection(double value) => value <= 0.04045 ? value / 12.92 : Math.Pow((value + 0.055) / 1.055, 2.4);

    /// <summary>
    /// Inverse of the decoding above, with exponent 1/2.4. Values at or below 0.0031308 use the
    /// linear segment.
    /// </summary>
    private double GammaCorrect(double value) => value <= 0.0031308 ? value * 12.92 : 1.055 * Math.Pow(value, 0.41666666666666669) - 0.055;
  }
}
