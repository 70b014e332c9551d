using GrapeCity.Documents.Core;
using System;
using System.Drawing;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Represents the characteristics of a border or line such as <see cref="Color"/> and <see cref="Width"/>.
  /// </summary>
  public class ColoredLine : FormattingBag
  {
    private protected bool _invertTransparency;

    private SolidColor _color;
    private bool _canChangeColor;
    private Color? _empty;

    internal ColoredLine(IFormattingSource2 owner, string rootKey, bool invertTransparency,
      bool canChangeColor, string key, Color? empty = null)
      : base(owner, rootKey, key)
    {
      _invertTransparency = invertTransparency;
      _canChangeColor = canChangeColor;
      _empty = empty;
    }

    internal ColoredLine(IFormattingSource2 owner, string rootKey, ColoredLine copyFrom)
      : this(owner, rootKey, copyFrom._invertTransparency,
      copyFrom._canChangeColor, copyFrom.FormattingKey, copyFrom._empty)
    {
      copyFrom.CopyFormattingsTo(owner);
    }

    /// <summary>
    /// Gets the color of the border or line
    /// </summary>
    public SolidColor Color
    {
      get
      {
        // Created lazily over the same store, root key and formatting key, so it reads and writes
        // this line's entries.
        if (_color == null)
          _color = new SolidColor(Store, RootKey, _canChangeColor, null, _invertTransparency, FormattingKey, _empty);
        return _color;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating the width of the border or line.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">The setter was specified a value less than zero, or greater than 1584.</exception>
    public float Width
    {
      get
      {
        return GetPropertyFormatting(0.0f);
      }
      set
      {
        // The range is inclusive, so both 0 and 1584 are accepted.
        if (value < 0.0f || value > 1584.0f)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0.0f, 1584.0f, nameof(Width)));

        SetPropertyFormatting(value);
      }
    }

    /// <summary>
    /// Resets all properties.
    /// </summary>
    public void Reset()
    {
      ClearFormatting();
    }

    /// <inheritdoc/>
    protected internal override void FixInheritedValues()
    {
      SetFormatting(nameof(Width), Width, 0.0f, false);
      Color.FixInheritedValues();
    }

    internal bool HasContent
    {
      get
      {
        // A line counts as present when it has a width, or a color other than the empty or
        // fallback one.
        if (Width != 0)
          return true;

        if (Color.SupportEmpty)
          return Color.RGB != System.Drawing.Color.Empty;
        else
          return Color.RGB != Color.FallbackColor;
      }
    }

    internal bool HasDirectWidth
    {
      get
      {
        return HasDirectPropertyFormatting($"HasDirect{nameof(Width)}");
      }
    }

    internal bool HasDirectColor
    {
      get
      {
        // Needs a direct SolidColor entry and a ColorType other than Rectangle, which is what an
        // empty or unset color reports.
        return HasDirectFormatting(RootKey, "SolidColor") && Color.ColorType != ColorSource.Rectangle;
      }
    }
  }

}
