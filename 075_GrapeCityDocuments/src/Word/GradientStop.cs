using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Represents a gradient stop of <see cref="GradientStopList"/>.
  /// </summary>
  public class GradientStop : FormattingBag
  {
    private SolidColor _color;
    private bool _useStopsNotExpandedThemeColor;
    private SolidColor _expandedSolidColor;
    /// <summary>
    /// Starts as read-only until the constructor sets it.
    /// </summary>
    private bool _isReadOnly = true;

    internal GradientStop(IFormattingSource2 store, string rootKey, bool useStopsNotExpandedThemeColor,
      SolidColor expandedSolidColor, bool isReadOnly, string parentKey)
      : base(store, rootKey, parentKey)
    {
      _useStopsNotExpandedThemeColor = useStopsNotExpandedThemeColor;
      _expandedSolidColor = expandedSolidColor;
      _isReadOnly = isReadOnly;
    }

    /// <summary>
    /// Gets or sets position of this stop in the gradient in percent.
    /// </summary>
    public float Position
    {
      get => GetPropertyFormatting(0f);
      set
      {
        if (value < 0 || value > 100)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 100, nameof(Position)));
        SetPropertyFormatting(value);
      }
    }

    /// <summary>
    /// Gets <see cref="SolidColor"/> of this stop.
    /// </summary>
    /// <remarks>
    /// Setting the theme color of the returned object will expand the theme color
    /// in calculating the RGB value of the formatting of parent objects (word documents, rows, cells, fonts...).
    /// </remarks>
    public SolidColor Color
    {
      get
      {
        if (_color == null)
        {
          _color = new SolidColor(Store, RootKey, _useStopsNotExpandedThemeColor, null, _isReadOnly, FormattingKey);
        }

        // A stop with neither a theme colour source nor a theme colour yields the shared expanded
        // colour instead of its own; writes to the returned object then go to that shared colour.
        if (_expandedSolidColor != null
            && _expandedSolidColor.RGB != System.Drawing.Color.Empty
            && _color.ColorType == ColorSource.None 
            && _color.ThemeColor == ThemeColorId.None)
          return _expandedSolidColor;
        return _color;
      }
    }

    protected internal override void FixInheritedValues()
    {
      // Position is made direct before Color, which goes through the getter and so may hit the
      // expanded colour.
      this.SetFormatting<float>(nameof(Position),Position, 0f, false);
      Color.FixInheritedValues();
    }

    public override bool Equals(object fmt)
    {
      if (!(fmt is GradientStop other))
        return false;
      if (Position != other.Position)
        return false;
      return Color.Equals(other.Color);
    }

    public override int GetHashCode()
    {
      return HashHelper.Combine(Position, Color);
    }
  }
}
