/*
 * Holds a color as a base value plus a list of ColorTransform adjustments in the formatting store,
 * and keeps the adjusted result as FinalRGB. IntRgb keeps the base with its alpha byte zeroed, and
 * ColorType records how it was set. ApplyRgb runs ColorTransform.Apply over the adjustments and
 * writes FinalRGB. The RGB getter reads through ResolveRgb, which recomputes first unless UseCache
 * is on. The RGB, Hsl, Preset and SystemColor setters trim or clear the adjustments and store a
 * new base; the RGB setter also calls MarkChanged when the resolved color changes.
 */
using GrapeCity.Documents.Core;
using System;
using System.Drawing;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Represents a color.
  /// </summary>
  public abstract class ColorBase : FormattingBag
  {
    /// <summary>
    /// As an int, -1 is 0xFFFFFFFF, which no stored color reaches because stored values keep alpha
    /// 0; white is stored as 0x00FFFFFF.
    /// </summary>
    internal const int UnsetValue = -1;

    private ColorTransformList _colorTransformationList;
    /// <summary>
    /// When false, RGB rejects Color.Empty and falls back to White instead of Empty.
    /// </summary>
    private bool _supportEmpty;
    private int _versionId;

    internal ColorBase()
    {
    }

    /// <summary>
    /// Caching is turned off, so each RGB read recomputes FinalRGB from IntRgb and the adjustments.
    /// </summary>
    internal ColorBase(IFormattingSource2 owner, string rootKey, bool supportEmpty)
      : base(owner, rootKey)
    {
      _supportEmpty = supportEmpty;
      UseCache = false;
    }

    internal ColorBase(IFormattingSource2 owner, string rootKey, bool supportEmpty, string key)
      : base(owner, rootKey, key)
    {
      _supportEmpty = supportEmpty;
      UseCache = false;
    }

    internal ColorBase(IFormattingSource2 owner, string rootKey, ColorBase copyFrom)
      : base(owner, rootKey, copyFrom.FormattingKey)
    {
      copyFrom.CopyFormattingsTo(owner);
      _supportEmpty = copyFrom._supportEmpty;
    }

    /// <summary>
    /// Sets or gets the color using the RGB color model.
    /// </summary>
    /// <exception cref="ArgumentException">
    /// The setter was specified <see cref="System.Drawing.Color.Empty"/> value.
    /// </exception>
    /// <exception cref="ArgumentOutOfRangeException">
    /// The alpha part of the <see cref="System.Drawing.Color"/> is not equal to 255.
    /// </exception>
    public virtual Color RGB
    {
      // Returns the adjusted color with alpha forced to 255; when nothing resolves it gives Empty
      // or White, depending on _supportEmpty.
      get
      {
        var c = ResolveRgb();
        if (c != UnsetValue)
          return Color.FromArgb(255, Color.FromArgb(FinalRgb));

        if (_supportEmpty)
          return Color.Empty;

        return Color.White;
      }

      set
      {
        // Both checks run before anything changes, so a rejected value leaves the color untouched.
        if (!_supportEmpty && value.IsEmpty)
          throw new ArgumentException(LocalizedMessages.Message164);

        if (value.A != 255 && !value.IsEmpty)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message013, null, null, nameof(RGB)));

        // Compared with the resolved value after the change, so MarkChanged fires only if the
        // final color differs.
        var oldColor = ResolveRgb();

        // Trims the adjustments to those with action ColorSpace.a before the new base is stored.
        ColorAdjustments.RemoveByAction(ColorSpace.a);

        // Empty sets the base to UnsetValue; any other color is stored with alpha 0, e.g. opaque
        // red 0xFFFF0000 becomes 0x00FF0000.
        if (value.IsEmpty)
        {
          ColorType = ColorSource.Rectangle;
          IntRgb = UnsetValue;
        }
        else
        {
          ColorType = ColorSource.Arrow;
          IntRgb = Color.FromArgb(0, value).ToArgb();
        }

        if (oldColor != ResolveRgb())
          MarkChanged();
      }
    }

    /// <summary>
    /// When true, ResolveRgb returns the stored FinalRGB without recomputing it.
    /// </summary>
    internal bool UseCache
    {
      get
      {
        return GetPropertyFormatting(false, "Caching");
      }
      set
      {
        SetPropertyFormattingEx(value, false, "Caching");
      }
    }

    /// <summary>
    /// Gets a value indicating whether the color can be empty.
    /// </summary>
    protected internal bool SupportEmpty
    {
      get
      {
        return _supportEmpty;
      }
      private set
      {
        _supportEmpty = value;
      }
    }

    internal int ChangeCount
    {
      get
      {
        return _versionId;
      }
      private set
      {
        _versionId = value;
      }
    }

    internal int IntRgb
    {
      get
      {
        return GetPropertyFormatting(UnsetValue, "IntRGB");
      }
      set
      {
        SetPropertyFormattingEx(value, UnsetValue, "IntRGB");
      }
    }

    internal ColorSource ColorType
    {
      get
      {
        return GetPropertyFormatting(ColorSource.Rectangle, "ColorType");
      }
      set
      {
        SetPropertyFormattingEx(value, ColorSource.Rectangle, "ColorType");
      }
    }

    internal int FinalRgb
    {
      get
      {
        return GetPropertyFormatting(UnsetValue, "FinalRGB");
      }
      private set
      {
        SetPropertyFormattingEx(value, UnsetValue, "FinalRGB");
      }
    }

    internal virtual int ResolveRgb()
    {
      return ResolveRgb(IntRgb);
    }

    /// <summary>
    /// With caching on, the result reflects the last ApplyRgb or RefreshRgb call.
    /// </summary>
    internal virtual int ResolveRgb(int value)
    {
      if (!UseCache)
        ApplyRgb(value);

      return FinalRgb;
    }

    internal HslColor Hsl
    {
      get
      {
        // Each HSL component lives under its own composite key built with KeyFormat and defaults
        // to 0.
        var hue = GetPropertyFormatting(0.0f, string.Format(KeyFormat, "Hsl", "Hue"));
        var saturation = GetPropertyFormatting(0.0f, string.Format(KeyFormat, "Hsl", "Saturation"));
        var lightness = GetPropertyFormatting(0.0f, string.Format(KeyFormat, "Hsl", "Lightness"));

        return new HslColor(hue, saturation, lightness);
      }
      set
      {
        // Clears every adjustment, then stores the components, the source tag and the RGB
        // equivalent as base, so ApplyRgb handles it like any other source.
        ColorAdjustments.ClearFormatting();
        SetPropertyFormatting(value.Hue, string.Format(KeyFormat, "Hsl", "Hue"));
        SetPropertyFormatting(value.Saturation, string.Format(KeyFormat, "Hsl", "Saturation"));
        SetPropertyFormatting(value.Lightness, string.Format(KeyFormat, "Hsl", "Lightness"));
        ColorType = ColorSource.Ellipse;
        IntRgb = value.ToArgb();
      }
    }

    internal string Preset
    {
      get
      {
        return GetPropertyFormatting("aliceBlue", "Preset");
      }
      set
      {
        ColorAdjustments.ClearFormatting();
        SetPropertyFormattingEx(value, "aliceBlue", "Preset");
        ColorType = ColorSource.Line;
        // Reads the stored name back and converts it with Color.FromName; the base keeps that
        // color with alpha 0.
        var color = Color.FromName(Preset);
        IntRgb = Color.FromArgb(0, color).ToArgb();
      }
    }

    internal string SystemColor
    {
      get
      {
        return GetPropertyFormatting("scrollBar", "System");
      }
      set
      {
        ColorAdjustments.ClearFormatting();
        SetPropertyFormattingEx(value, "scrollBar", "System");
        ColorType = ColorSource.Diamond;
        // The base is white with alpha 0, whatever system color name is stored.
        IntRgb = Color.FromArgb(0, Color.White).ToArgb();
      }
    }

    internal ColorTransformList ColorAdjustments
    {
      get
      {
        // Created on first use with this color's store, root key and formatting key, so
        // adjustments sit beside the color's own entries.
        if (_colorTransformationList == null)
          _colorTransformationList = new ColorTransformList(Store, RootKey, FormattingKey);

        return _colorTransformationList;
      }
    }

    internal virtual void RefreshRgb()
    {
      ApplyRgb(IntRgb);
    }

    /// <summary>
    /// An unset base with no adjustments leaves FinalRGB unset. Otherwise the base is made opaque,
    /// run through every adjustment and stored with alpha 0; an unset base with adjustments starts
    /// from white.
    /// </summary>
    internal virtual void ApplyRgb(int value)
    {
      if (value != UnsetValue || ColorAdjustments.Count > 0)
      {
        var color = Color.FromArgb(255, Color.FromArgb(value));

        color = ColorTransform.Apply(color, ColorAdjustments);

        value = Color.FromArgb(0, color).ToArgb();
      }

      // Writes only when the direct value differs.
      if (GetDirectFormatting("FinalRGB", UnsetValue) != value)
        SetFormatting("FinalRGB", value, UnsetValue, false);
    }

    internal virtual void Reset()
    {
      // Set to -1, so the next MarkChanged brings ChangeCount to 0.
      _versionId = -1;
      ColorAdjustments.Clear();
      ClearFormatting();
    }

    internal void LinkParent(ColorBase source, ColorBase target)
    {
      // Only source and target take part; this instance's own entries are not used.
      source.CopyFormattingsTo(target.Store);
    }

    internal virtual void MarkChanged()
    {
      _versionId++;
    }

    /// <inheritdoc/>
    protected internal override void FixInheritedValues()
    {
      SetFormatting(nameof(ColorType), ColorType, false);
      SetFormatting("IntRGB", IntRgb, UnsetValue, false);
      SetFormatting("FinalRGB", FinalRgb, UnsetValue, false);
      ColorAdjustments.FixInheritedValues();
    }

    /// <inheritdoc/>
    public override bool Equals(object fmt)
    {
      ColorBase fb = fmt as ColorBase;
      if (fb == null) return false;

      // Compares the source tag, the resolved RGB and the adjustment lists; reading RGB recomputes
      // FinalRGB when caching is off. GetHashCode combines the same three values.
      if (ColorType != fb.ColorType) return false;
      if (RGB != fb.RGB) return false;
      if (!ColorAdjustments.Equals(fb.ColorAdjustments)) return false;
      return true;
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
      return HashHelper.Combine(RGB, ColorType, ColorAdjustments);
    }
  }
}
