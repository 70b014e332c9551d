/*
 * Applies an ordered chain of stored color adjustments to a System.Drawing.Color, and provides
 * helpers for alpha blending and sRGB conversion. Each ColorTransform keeps three formatting
 * values: Action, Mode and Amount. The static Apply walks the transforms in order and feeds each
 * result into the next. Per action it dispatches to channel scaling, HSL edits, linear-light shade
 * and tint, grayscale, inversion or gamma conversion. ApplyAdjustment turns Mode and Amount into a
 * clamped number for every action that takes one, and ColorTransformList creates, snapshots and
 * rebuilds the entries in the shared formatting store.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.Documents.Core
{
  internal class ColorTransform : GrapeCity.Documents.Word.FormattingBag
  {
    /// <summary>
    /// Scales a 0..255 channel byte down to about 0..1 for the float helpers; their results are
    /// multiplied back by 255.
    /// </summary>
    private const float requiredPrecision = 0.003921569f;

    /// <summary>
    /// Exponent used by _inv_I_f; it is the reciprocal of the 2.4 exponent in _I_f, so the two
    /// curves undo each other.
    /// </summary>
    private const float inverseGamma = 0.41666666f;

    public ColorTransform(IFormattingSource2 owner, string rootKey, string key)
      : base(owner, rootKey, key)
    {
    }

    /// <summary>
    /// With no stored Action the getter yields ColorSpace.a, so an unset entry takes the
    /// alpha-scaling branch in Apply.
    /// </summary>
    public ColorSpace Action
    {
      get
      {
        return GetPropertyFormatting(ColorSpace.a, "Action");
      }
      set
      {
        SetPropertyFormatting(value, "Action");
      }
    }

    /// <summary>
    /// Stored under the key "Type"; FixInheritedValues writes the same key.
    /// </summary>
    public ColorChannel Mode
    {
      get
      {
        return GetPropertyFormatting(ColorChannel.Default, "Type");
      }
      set
      {
        SetPropertyFormatting(value, "Type");
      }
    }

    /// <summary>
    /// ApplyAdjustment reads Amount as a percentage: every mode multiplies it by 0.01.
    /// </summary>
    public float Amount
    {
      get
      {
        return GetPropertyFormatting(0.0F, "Value");
      }
      set
      {
        SetPropertyFormatting(value, "Value");
      }
    }

    /// <summary>
    /// Transforms run in enumeration order and each sees the previous result, so order matters. A
    /// null sequence returns the color unchanged, and an action with no case leaves it as is.
    /// </summary>
    public static Color Apply(Color color, IEnumerable<ColorTransform> colorTransforms)
    {
      if (colorTransforms == null)
        return color;

      foreach (ColorTransform transform in colorTransforms)
      {
        int i;

        ColorSpace mode = transform.Action;
        switch (mode)
        {
          // These four cases rewrite one ARGB channel through ScaleChannel and keep the others;
          // e.g. Mode First with Amount 50 turns a channel of 200 into 100.
          case ColorSpace.a:
            color = Color.FromArgb(ScaleChannel(color.A, transform), color.R, color.G, color.B);
            break;
          case ColorSpace.k:
            color = Color.FromArgb(color.A, ScaleChannel(color.R, transform), color.G, color.B);
            break;
          case ColorSpace.f:
            color = Color.FromArgb(color.A, color.R, ScaleChannel(color.G, transform), color.B);
            break;
          case ColorSpace.b:
            color = Color.FromArgb(color.A, color.R, color.G, ScaleChannel(color.B, transform));
            break;
          // Hue, lightness and saturation round-trip through HslColor, passing 360 or 100 as
          // maxValue, so Amount is a percentage of that range.
          case ColorSpace.g:
            HslColor HSL = new HslColor(color.ToArgb());
            HSL.Hue = ApplyAdjustment(HSL.Hue, transform, 360);
            color = HSL.ToColor();
            break;
          case ColorSpace.j:
            HslColor HSL1 = new HslColor(color.ToArgb());
            HSL1.Lightness = ApplyAdjustment(HSL1.Lightness, transform, 100);
            color = HSL1.ToColor();
            break;
          case ColorSpace.l:
            HslColor hSL2 = new HslColor(color.ToArgb());
            hSL2.Saturation = ApplyAdjustment(hSL2.Saturation, transform, 100);
            color = hSL2.ToColor();
            break;
          // Shade and tint take their multiplier from ApplyAdjustment with start value 0 and range
          // 1. That gives Amount/100 clamped to 0..1 in Default or Last mode, and 0 in First mode.
          case ColorSpace.m:
            color = Shade(color, ApplyAdjustment(0, transform, 1));
            break;
          case ColorSpace.n:
            color = Tint(color, ApplyAdjustment(0, transform, 1));
            break;
          case ColorSpace.e:
            // Weighted luma sum rounded half-up; pure red gives 255 * 0.299 + 0.5 = 76.745, so
            // gray 76.
            i = (int)(color.R * 0.299f + color.G * 0.587f + color.B * 0.114f + 0.5f);
            color = Color.FromArgb(color.A, i, i, i);
            break;
          case ColorSpace.h:
            // XOR with 0xFFFFFF flips the three color bytes and leaves alpha intact.
            color = Color.FromArgb(color.ToArgb() ^ 0xFFFFFF);
            break;
          case ColorSpace.c:
            // Each channel becomes its distance below the largest channel; e.g. (200,100,50)
            // becomes (0,100,150).
            i = Math.Max(color.R, Math.Max(color.G, color.B));
            color = Color.FromArgb(color.A, i - color.R, i - color.G, i - color.B);
            break;
          case ColorSpace.d:
            color = ToGammaColor(color);
            break;
          case ColorSpace.i:
            color = ToLinearColor(color);
            break;
        }
      }

      return color;
    }

    /// <summary>
    /// Composites foreground over background using the foreground alpha; background alpha is
    /// ignored. A fully opaque or fully transparent foreground returns one input unchanged, while a
    /// blended result is always opaque.
    /// </summary>
    internal static Color Blend(Color foreground, Color background)
    {
      int fg = foreground.ToArgb();
      uint fgOpacity = (uint)fg >> 24;
      if (fgOpacity == 255)
        return foreground;

      if (fgOpacity == 0)
        return background;

      float a1 = (float)fgOpacity / (float)0xFF;
      float a2 = 1.0f - a1;
      int bg = background.ToArgb();

      // Each channel is fg*a1 + bg*a2 rounded half-up, packed as R, G, B with alpha forced to
      // 0xFF. E.g. alpha 128 (a1 ≈ 0.502) with red 255 over red 0 gives 128.
      return Color.FromArgb(
          ((int)((((fg & 0xFF0000) >> 16) * a1) + (((bg & 0xFF0000) >> 16) * a2) + 0.5f) << 8 |
            (int)(((fg & 0x00FF00) >> 8) * a1 + ((bg & 0x00FF00) >> 8) * a2 + 0.5f)) << 8 |
            (int)((fg & 0x0000FF) * a1 + (bg & 0x0000FF) * a2 + 0.5f) | unchecked((int)0xFF000000)
          );
    }

    /// <inheritdoc/>
    protected internal override void FixInheritedValues()
    {
      // Writes the effective Action, Mode and Amount into entries under the keys the getters read.
      SetFormatting("Action", this.Action, false);
      SetFormatting("Type", this.Mode, false);
      SetFormatting("Value", this.Amount, false);
    }

    /// <summary>
    /// Rounds half-up after the clamp to 0..255; e.g. Mode Last with Amount 10 turns 200 into
    /// 225.5, then 226.
    /// </summary>
    private static int ScaleChannel(int value, ColorTransform ch)
    {
      return (int)(ApplyAdjustment(value, ch, 255) + 0.5f);
    }

    /// <summary>
    /// Decodes each channel to linear light with _I_f, clamps to 0..1, re-encodes to bytes and
    /// keeps the input's alpha bits.
    /// </summary>
    private static Color ToLinearColor(Color color)
    {
      int i = color.ToArgb();

      float R = ((i & 0xFF0000) >> 16) * requiredPrecision;
      float G = ((i & 0x00FF00) >> 8) * requiredPrecision;
      float B = ((i & 0x0000FF) >> 0) * requiredPrecision;

      R = Math.Min(Math.Max(_I_f(R), 0), 1);
      G = Math.Min(Math.Max(_I_f(G), 0), 1);
      B = Math.Min(Math.Max(_I_f(B), 0), 1);

      return Color.FromArgb((int)(i & 0xFF000000 |
        ((int)+(R * 255.0f + 0.5f)) << 16 |
        ((int)+(G * 255.0f + 0.5f)) << 8 |
        ((int)+(B * 255.0f + 0.5f)) << 0));
    }

    /// <summary>
    /// Reverse of ToLinearColor: treats the bytes as linear values and encodes them with _inv_I_f,
    /// carrying alpha over.
    /// </summary>
    private static Color ToGammaColor(Color color)
    {
      int i = color.ToArgb();

      float R = ((i & 0xFF0000) >> 16) * requiredPrecision;
      float G = ((i & 0x00FF00) >> 8) * requiredPrecision;
      float B = ((i & 0x0000FF) >> 0) * requiredPrecision;

      R = Math.Min(Math.Max(_inv_I_f(R), 0), 1);
      G = Math.Min(Math.Max(_inv_I_f(G), 0), 1);
      B = Math.Min(Math.Max(_inv_I_f(B), 0), 1);

      return Color.FromArgb((int)(i & 0xFF000000 |
        ((int)+(R * 255.0f + 0.5f)) << 16 |
        ((int)+(G * 255.0f + 0.5f)) << 8 |
        ((int)+(B * 255.0f + 0.5f)) << 0));
    }

    /// <summary>
    /// Darkens in linear light by decoding, multiplying and re-encoding with a clamp. A multiplier
    /// of 0 gives black and 1 gives about the input; a negative one throws.
    /// </summary>
    private static Color Shade(Color color, float multiplier)
    {
      if (multiplier < 0)
        throw new ArgumentException();

      int i = color.ToArgb();

      float R = ((i & 0xFF0000) >> 16) * requiredPrecision;
      float G = ((i & 0x00FF00) >> 8) * requiredPrecision;
      float B = ((i & 0x0000FF) >> 0) * requiredPrecision;

      R = _I_f(R);
      G = _I_f(G);
      B = _I_f(B);

      R *= multiplier;
      G *= multiplier;
      B *= multiplier;

      R = Math.Min(Math.Max(_inv_I_f(R), 0), 1);
      G = Math.Min(Math.Max(_inv_I_f(G), 0), 1);
      B = Math.Min(Math.Max(_inv_I_f(B), 0), 1);

      return Color.FromArgb((int)(i & 0xFF000000 |
        ((int)+(R * 255.0f + 0.5f)) << 16 |
        ((int)+(G * 255.0f + 0.5f)) << 8 |
        ((int)+(B * 255.0f + 0.5f)) << 0));
    }

    /// <summary>
    /// Lightens toward white in linear light: each decoded channel becomes c*m + (1 − m). So m = 1
    /// keeps the color and m = 0 gives white; e.g. black with m = 0.5 gives linear 0.5, which
    /// encodes to 188.
    /// </summary>
    private static Color Tint(Color color, float multiplier)
    {
      if (multiplier < 0)
        throw new ArgumentException();

      int i = color.ToArgb();

      float R = ((i & 0xFF0000) >> 16) * requiredPrecision;
      float G = ((i & 0x00FF00) >> 8) * requiredPrecision;
      float B = ((i & 0x0000FF) >> 0) * requiredPrecision;

      R = _I_f(R);
      G = _I_f(G);
      B = _I_f(B);

      R *= multiplier;
      G *= multiplier;
      B *= multiplier;
      multiplier = 1 - multiplier;
      R += multiplier;
      G += multiplier;
      B += multiplier;

      R = Math.Min(Math.Max(_inv_I_f(R), 0), 1);
      G = Math.Min(Math.Max(_inv_I_f(G), 0), 1);
      B = Math.Min(Math.Max(_inv_I_f(B), 0), 1);

      return Color.FromArgb((int)(i & 0xFF000000 |
        ((int)+(R * 255.0f + 0.5f)) << 16 |
        ((int)+(G * 255.0f + 0.5f)) << 8 |
        ((int)+(B * 255.0f + 0.5f)) << 0));
    }

    /// <summary>
    /// sRGB decode: values below 0.04045 are divided by 12.92, larger ones follow the 2.4 power
    /// curve.
    /// </summary>
    private static float _I_f(float value)
    {
      return (value < 0.04045f) ? value / 12.92f :
        (float)Math.Pow((value + 0.055f) / 1.055f, 2.4f);
    }

    /// <summary>
    /// sRGB encode, the inverse of _I_f: values up to 0.0031308 are multiplied by 12.92, larger
    /// ones follow the 1/2.4 power curve.
    /// </summary>
    private static float _inv_I_f(float value)
    {
      return (value <= 0.0031308f) ? value * 12.92f :
        (float)Math.Pow(value, inverseGamma) * 1.055f - 0.055f;
    }

    /// <summary>
    /// Default mode ignores the input and yields Amount percent of maxValue. First scales the input
    /// by Amount percent, and Last adds Amount percent of maxValue. Any other mode keeps the input;
    /// the result is always clamped to 0..maxValue.
    /// </summary>
    private static float ApplyAdjustment(float value, ColorTransform ch, float maxValue)
    {
      switch (ch.Mode)
      {
        case ColorChannel.Default:
          value = ch.Amount * maxValue * 0.01f;
          break;
        case ColorChannel.First:
          value = value * (ch.Amount * 0.01f);
          break;
        case ColorChannel.Last:
          value = value + (ch.Amount * maxValue * 0.01f);
          break;
      }

      return Math.Min(maxValue, Math.Max(0, value));
    }

    /// <inheritdoc/>
    public override bool Equals(object fmt)
    {
      // Equal only to another ColorTransform with the same Action, Mode and Amount (exact float
      // compare). GetHashCode combines the same three values.
      ColorTransform o = fmt as ColorTransform;
      if (o == null) return false;

      if (Action != o.Action)
        return false;

      if (Mode != o.Mode) return false;

      if (Amount != o.Amount)
        return false;

      return true;
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
      return HashHelper.Combine(this.Action, this.Mode, this.Amount);
    }
  }

  internal partial class ColorTransformList : GrapeCity.Documents.Word.FormattingBagList<ColorTransform>
  {
    public ColorTransform AddAdjustment(ColorSpace action, ColorChannel type, float value)
    {
      return InsertAdjustment(action, type, value, Count);
    }

    /// <summary>
    /// base.Insert places the new entry in the store before its three values are set on it.
    /// </summary>
    public ColorTransform InsertAdjustment(ColorSpace action, ColorChannel type, float value, int index)
    {
      ColorTransform ch = base.Insert(index);
      ch.Action = action;
      ch.Mode = type;
      ch.Amount = value;
      return ch;
    }

    /// <summary>
    /// Clears the list, then re-adds only the entries whose action equals the argument, in their
    /// original order. If none match, the list stays empty.
    /// </summary>
    internal void RemoveByAction(ColorSpace action)
    {
      // ToTuples returns a filled List, so this snapshot still holds the values after
      // ClearFormatting empties the store.
      var items = ToTuples();

      ClearFormatting();

      items = items.Where(i => i.Item1 == action);

      if (!items.Any())
        return;

      EnsureDirectValues(true);

      foreach (var item in items)
      {
        AddAdjustment(item.Item1, item.Item2, item.Item3);
      }
    }

    /// <summary>
    /// Copies each entry's values into a new list, independent of later changes to the store.
    /// </summary>
    internal IEnumerable<(ColorSpace, ColorChannel, float)> ToTuples()
    {
      List<(ColorSpace, ColorChannel, float)> list = new List<(ColorSpace, ColorChannel, float)>();

      foreach (ColorTransform chs in this)
      {
        list.Add((chs.Action, chs.Mode, chs.Amount));
      }

      return list;
    }
  }
}
