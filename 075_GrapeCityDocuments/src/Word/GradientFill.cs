/*
 * Stores a gradient fill's settings as keyed formattings in a shared store, and reads each one
 * back through a getter that falls back to a default when nothing is stored. The stop list and the
 * fill and tile rectangles are child objects, each created on first access under a key built from
 * RootKey. A read-only fill has no tile rectangle, and its RotateWithObject and TileFlip setters
 * throw, so ApplyPreset, ApplyPathDirection, ApplyDefaultGradient and FixInheritedValues all skip
 * the tile settings in that case. Presets build their stops from one theme color with per-stop HSL
 * luminance adjustments. Equality and hashing use the effective values the getters return.
 */
using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Represents a gradient fill of a paragraph, run, etc.
  /// </summary>
  public class GradientFill : FormattingBag
  {
    /// <summary>
    /// Forwarded to the stop list, which hands it to every stop it creates.
    /// </summary>
    private bool _useStopsNotExpandedThemeColor;
    /// <summary>
    /// Passed to the stop list as its read-only flag, so the stops follow this value rather than
    /// _isReadOnly.
    /// </summary>
    private bool _useWhenReadOnly;
    /// <summary>
    /// Created on the first read of Stops and reused afterwards, so every caller edits the same
    /// list.
    /// </summary>
    private GradientStopList _stops;
    private EdgeExtent _fillRectangle;
    private EdgeExtent _tileRectangle;
    /// <summary>
    /// Handed down to each stop. GradientStop.Color returns this object instead of the stop's own
    /// color when its RGB is not empty and the stop's color has neither a color type nor a theme
    /// color.
    /// </summary>
    private SolidColor _expandedSolidColor;
    /// <summary>
    /// Fixed at construction. It decides whether the tile properties can be used at all.
    /// </summary>
    private readonly bool _isReadOnly;

    /// <summary>
    /// Builds an empty view over the store. Nothing is written here, and child objects are created
    /// later on demand.
    /// </summary>
    internal GradientFill(IFormattingSource2 store, string rootKey, bool isReadOnly, bool useStopsNotExpandedThemeColor,
      SolidColor expandedSolidColor, bool useWhenReadOnly, string parentKey)
      : base(store, rootKey, parentKey)
    {
      _useStopsNotExpandedThemeColor = useStopsNotExpandedThemeColor;
      _expandedSolidColor = expandedSolidColor;
      _useWhenReadOnly = useWhenReadOnly;
      _isReadOnly = isReadOnly;
    }

    /// <summary>
    /// Builds a copy that uses the parent's FormattingKey as its parent key. It keeps the parent's
    /// flags but takes a new expanded color. Stops are not copied here; they are created lazily
    /// like in the other constructor.
    /// </summary>
    internal GradientFill(IFormattingSource2 store, string rootKey, SolidColor expandedSolidColor, GradientFill copyParentFrom)
      : base(store, rootKey, copyParentFrom.FormattingKey)
    {
      // Copies the parent's stored formattings into the target store before the child rectangles
      // are built.
      copyParentFrom.CopyFormattingsTo(store);
      _useStopsNotExpandedThemeColor = copyParentFrom._useStopsNotExpandedThemeColor;
      _useWhenReadOnly = copyParentFrom._useWhenReadOnly;
      _expandedSolidColor = expandedSolidColor;
      _isReadOnly = copyParentFrom._isReadOnly;
      // A rectangle is copied only if the parent has already created it; otherwise it will be
      // created lazily on first access.
      if (copyParentFrom._fillRectangle != null)
        _fillRectangle = new EdgeExtent(
          store,
          ConcateKeys(RootKey, nameof(FillRectangle)),
          copyParentFrom._fillRectangle, false);

      if (copyParentFrom._tileRectangle != null)
        _tileRectangle = new EdgeExtent(
          store,
          ConcateKeys(RootKey, nameof(TileRectangle)),
          copyParentFrom._tileRectangle, false);
    }

    /// <summary>
    /// Gets or sets gradient type.
    /// </summary>
    public GradientType Type
    {
      // Reads as Linear when no value is stored or inherited.
      get => GetPropertyFormatting(GradientType.Linear);
      set => SetPropertyFormatting(value);
    }

    /// <summary>
    /// Gets the <see cref="GradientStopList"/> in the current gradient fill.
    /// </summary>
    public GradientStopList Stops
    {
      get
      {
        // The list shares the store and uses RootKey, so stops written through it become part of
        // this fill's formatting.
        if (_stops == null)
          _stops = new GradientStopList(Store, RootKey, _useStopsNotExpandedThemeColor, _expandedSolidColor,
            _useWhenReadOnly,
            FormattingKey);
        return _stops;
      }
    }

    /// <summary>
    /// Gets or sets a value which specifies that this gradient fill should rotate
    /// along with the shape.
    /// </summary>
    public bool RotateWithObject
    {
      get { return GetPropertyFormatting(true); }
      set
      {
        // Read-only fills reject writes. The getter still returns the stored value, or true by
        // default.
        if (_isReadOnly)
          throw new IsReadOnlyException(Store);
        SetPropertyFormatting(value);
      }
    }

    /// <summary>
    /// Gets or sets angle of gradient line in degree.
    /// </summary>
    /// <remarks>Not applicable to gradient fill whose type is other than GradientType.Linear.</remarks>
    public float Angle
    {
      get => GetPropertyFormatting(0f);
      set
      {
        // The range is inclusive: for example, 0 and 359.9 are accepted, while 360 or -1 throws
        // before anything is stored.
        if (value < 0 || value > 359.9f)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 359.9f, nameof(Angle)));
        SetPropertyFormatting(value);
      }
    }

    /// <summary>
    /// Gets or sets whether <see cref="Angle"/> is scaled based on the width and the height
    /// of the bounding rectangle.
    /// </summary>
    public bool AngleScaled
    {
      get => GetPropertyFormatting(false);
      set => SetPropertyFormatting(value);
    }

    /// <summary>
    /// Gets the <see cref="EdgeExtent"/> defining the fill rectangle.
    /// </summary>
    public EdgeExtent FillRectangle
    {
      get
      {
        // Stored under RootKey joined with "FillRectangle", so its edges live beside the fill's
        // own properties.
        if (_fillRectangle == null)
          _fillRectangle = new EdgeExtent(Store, ConcateKeys(RootKey, nameof(FillRectangle)), FormattingKey);
        return _fillRectangle;
      }
    }

    /// <summary>
    /// Gets the <see cref="EdgeExtent"/> defining the tile rectangle.
    /// </summary>
    public EdgeExtent TileRectangle
    {
      get
      {
        // Returns null rather than throwing, so every writer in this class checks _isReadOnly
        // before using it.
        if (_isReadOnly)
          return null;
        if (_tileRectangle == null)
          _tileRectangle = new EdgeExtent(Store, ConcateKeys(RootKey, nameof(TileRectangle)), FormattingKey);
        return _tileRectangle;
      }
    }

    /// <summary>
    /// Gets or sets tile flip mode.
    /// </summary>
    public TileFlipMode TileFlip
    {
      get => GetPropertyFormatting(TileFlipMode.None);
      set
      {
        if (_isReadOnly)
          throw new IsReadOnlyException(Store);
        SetPropertyFormatting(value);
      }
    }

    /// <summary>
    /// Applies a preset gradient fill.
    /// </summary>
    /// <param name="preset">The preset gradient fill to apply.</param>
    /// <param name="themeColor">The theme color on which the preset fill is based.</param>
    public void ApplyPreset(GradientPreset preset, ThemeColorId themeColor)
    {
      // None is rejected before any stop or property is changed.
      if (themeColor == ThemeColorId.None)
        throw new ArgumentException(LocalizedMessages.Message170);
      // Tile settings are reset only when writable, because TileRectangle is null and the TileFlip
      // setter throws on read-only fills.
      if (!_isReadOnly)
      {
        TileFlip = TileFlipMode.None;
        TileRectangle.AllEdges = 0f;
      }

      // Resets the stop list so the preset's stops are appended from an empty list. A preset not
      // matched below leaves the stops reset and all other settings untouched.
      Stops.ClearFormatting();
      switch (preset)
      {
        case GradientPreset.Light:
        {
          // Each stop follows the same pattern: it is added with the theme color, its adjustments
          // are cleared, and then a luminance modulation and, in most stops, an offset are set.
          var stop = Stops.Add(themeColor, 0);
          stop.Color.ColorAdjustments.ClearFormatting();
          stop.Color.ColorAdjustments.SetHSLLuminanceModulation(5);
          stop.Color.ColorAdjustments.SetHSLLuminanceOffset(95);
          stop = Stops.Add(themeColor, 74f);
          stop.Color.ColorAdjustments.ClearFormatting();
          stop.Color.ColorAdjustments.SetHSLLuminanceModulation(45);
          stop.Color.ColorAdjustments.SetHSLLuminanceOffset(55);
          stop = Stops.Add(themeColor, 83f);
          stop.Color.ColorAdjustments.ClearFormatting();
          stop.Color.ColorAdjustments.SetHSLLuminanceModulation(45);
          stop.Color.ColorAdjustments.SetHSLLuminanceOffset(55);
          stop = Stops.Add(themeColor, 100);
          stop.Color.ColorAdjustments.ClearFormatting();
          stop.Color.ColorAdjustments.SetHSLLuminanceModulation(30);
          stop.Color.ColorAdjustments.SetHSLLuminanceOffset(70);
          // Angle, AngleScaled and Type are set after the stops. A value of 90 passes the 0 to
          // 359.9 check.
          Angle = 90;
          AngleScaled = true;
          Type = GradientType.Linear;
          break;
        }
        case GradientPreset.TopSpotlight:
        {
          var stop = Stops.Add(themeColor, 0);
          stop.Color.ColorAdjustments.ClearFormatting();
          stop.Color.ColorAdjustments.SetHSLLuminanceModulation(0);
          stop.Color.ColorAdjustments.SetHSLLuminanceOffset(100);
          stop = Stops.Add(themeColor, 35f);
          stop.Color.ColorAdjustments.ClearFormatting();
          stop.Color.ColorAdjustments.SetHSLLuminanceModulation(0);
          stop.Color.ColorAdjustments.SetHSLLuminanceOffset(100);

          stop = Stops.Add(themeColor, 100f);
          stop.Color.ColorAdjustments.ClearFormatting();
          // This last stop gets only a modulation of 100 and no offset.
          stop.Color.ColorAdjustments.SetHSLLuminanceModulation(100);

          // The circle's edges may lie outside 0 to 100. Here the top edge is -80 and the bottom
          // edge is 180, while left and right meet at 50.
          FillRectangle.LeftEdge = 50;
          FillRectangle.RightEdge = 50;
          FillRectangle.TopEdge = -80;
          FillRectangle.BottomEdge = 180;
          Type = GradientType.Circle;
          break;
        }
        case GradientPreset.Medium:
        {
          var stop = Stops.Add(themeColor, 0);
          stop.Color.ColorAdjustments.ClearFormatting();
          stop.Color.ColorAdjustments.SetHSLLuminanceModulation(67);
          stop = Stops.Add(themeColor, 48f);
          stop.Color.ColorAdjustments.ClearFormatting();
          stop.Color.ColorAdjustments.SetHSLLuminanceModulation(97);
          stop.Color.ColorAdjustments.SetHSLLuminanceOffset(3);
          stop = Stops.Add(themeColor, 100f);
          stop.Color.ColorAdjustments.ClearFormatting();
          stop.Color.ColorAdjustments.SetHSLLuminanceModulation(60);
          stop.Color.ColorAdjustments.SetHSLLuminanceOffset(40);
          // A value of 270 is within range. This preset runs in the opposite direction to the
          // Light preset's 90.
          Angle = 270;
          AngleScaled = true;
          Type = GradientType.Linear;
          break;
        }
        case GradientPreset.BottomSpotlight:
        {
          var stop = Stops.Add(themeColor, 0);
          stop.Color.ColorAdjustments.ClearFormatting();
          stop.Color.ColorAdjustments.SetHSLLuminanceModulation(40);
          stop.Color.ColorAdjustments.SetHSLLuminanceOffset(60);
          stop = Stops.Add(themeColor, 46f);
          stop.Color.ColorAdjustments.ClearFormatting();
          stop.Color.ColorAdjustments.SetHSLLuminanceModulation(95);
          stop.Color.ColorAdjustments.SetHSLLuminanceOffset(5);
          stop = Stops.Add(themeColor, 100f);
          stop.Color.ColorAdjustments.ClearFormatting();
          stop.Color.ColorAdjustments.SetHSLLuminanceModulation(60);

          FillRectangle.LeftEdge = 50;
          FillRectangle.RightEdge = 50;
          // This mirrors TopSpotlight vertically: the top edge is 130 and the bottom edge is -30.
          FillRectangle.TopEdge = 130;
          FillRectangle.BottomEdge = -30;
          Type = GradientType.Circle;
          break;
        }
        case GradientPreset.Radial:
        {
          var stop = Stops.Add(themeColor, 0);
          stop.Color.ColorAdjustments.ClearFormatting();
          stop.Color.ColorAdjustments.SetHSLLuminanceModulation(89);
          stop = Stops.Add(themeColor, 23f);
          stop.Color.ColorAdjustments.ClearFormatting();
          stop.Color.ColorAdjustments.SetHSLLuminanceModulation(89);
          stop = Stops.Add(themeColor, 69f);
          stop.Color.ColorAdjustments.ClearFormatting();
          stop.Color.ColorAdjustments.SetHSLLuminanceModulation(75);
          stop = Stops.Add(themeColor, 97f);
          stop.Color.ColorAdjustments.ClearFormatting();
          stop.Color.ColorAdjustments.SetHSLLuminanceModulation(70);

          // Sets all four edges to 50 at once, the same values the Center path direction writes
          // one by one.
          FillRectangle.AllEdges = 50f;
          Type = GradientType.Circle;
          break;
        }
      }
    }

    /// <summary>
    /// Applies linear gradient fill.
    /// </summary>
    /// <param name="direction">The direction of the linear gradient fill.</param>
    public void ApplyLinearDirection(GradientLinearDirection direction)
    {
      // The enum's integer value becomes the angle. A member whose value falls outside 0 to 359.9
      // makes the Angle setter throw before Type is changed.
      Angle = (int) direction;
      Type = GradientType.Linear;
    }

    /// <summary>
    /// Applies color spread inward path gradient fill.
    /// </summary>
    /// <param name="direction">The direction of the path gradient fill.</param>
    public void ApplyCircleDirection(GradientPathDirection direction)
    {
      // Shares ApplyPathDirection with the rectangle variant, so both write the same rectangle
      // edges.
      ApplyPathDirection(GradientType.Circle, direction);
    }

    /// <summary>
    /// Applies color spread inward path gradient fill.
    /// </summary>
    /// <param name="direction">The direction of the path gradient fill.</param>
    public void ApplyRectangleDirection(GradientPathDirection direction)
    {
      ApplyPathDirection(GradientType.Rectangle, direction);
    }

    /// <summary>
    /// Lets code outside this class apply the same read-only checks.
    /// </summary>
    internal bool IsReadOnly => _isReadOnly;

    internal bool HasDirectRotateWithObject =>
      HasDirectPropertyFormatting(nameof(HasDirectRotateWithObject));

    internal bool HasDirectAngle => HasDirectPropertyFormatting(nameof(HasDirectAngle));

    internal bool HasDirectAngleScaled => HasDirectPropertyFormatting(nameof(HasDirectAngleScaled));

    internal bool HasDirectFillRectangle =>
      HasDirectPropertyFormatting("HasDirectFillRectangle");

    internal bool HasDirectTileRectangle =>
      HasDirectPropertyFormatting(nameof(HasDirectTileRectangle));

    internal bool HasDirectTileFlip => HasDirectPropertyFormatting(nameof(HasDirectTileFlip));

    /// <summary>
    /// Checks the key "GradientStopList" under RootKey instead of going through the property helper
    /// used by the others.
    /// </summary>
    internal bool HasDirectStops => HasDirectFormatting(RootKey, nameof(GradientStopList));

    /// <summary>
    /// True when any of the five geometry flags is set. TileFlip and the stops are not part of it.
    /// </summary>
    internal bool HasDirectGeometry => HasDirectRotateWithObject
                                         || HasDirectAngle
                                         || HasDirectAngleScaled
                                         || HasDirectFillRectangle
                                         || HasDirectTileRectangle;

    /// <summary>
    /// Reading Stops creates the list if needed. The flag is then set on every stop's Color object.
    /// </summary>
    internal void SetStopColorsLocked(bool expand)
    {
      foreach (var stop in Stops)
        stop.Color.UseCache = expand;
    }

    /// <summary>
    /// Only Circle and Rectangle are accepted. Linear throws before any edge is written.
    /// </summary>
    internal void ApplyPathDirection(GradientType type, GradientPathDirection direction)
    {
      if (type != GradientType.Circle && type != GradientType.Rectangle)
        throw new ArgumentException(string.Format(LocalizedMessages.Message171, nameof(GradientType), type));
      switch (direction)
      {
        // All four fill edges are set to 50, and the tile rectangle is reset when the fill is
        // writable.
        case GradientPathDirection.Center:
          FillRectangle.LeftEdge = 50;
          FillRectangle.RightEdge = 50;
          FillRectangle.TopEdge = 50;
          FillRectangle.BottomEdge = 50;
          if (!_isReadOnly)
            TileRectangle.AllEdges = 0;
          break;
        // For a corner direction, the fill edges on the named corner's sides are 0 and the
        // opposite edges are 100. The tile edges on those same sides are set to -100; for example,
        // FromBottomLeft gives fill Left 0 and Bottom 0, and tile Left -100 and Bottom -100.
        case GradientPathDirection.FromBottomLeft:
          FillRectangle.LeftEdge = 0;
          FillRectangle.RightEdge = 100;
          FillRectangle.TopEdge = 100;
          FillRectangle.BottomEdge = 0;
          if (!_isReadOnly)
          {
            TileRectangle.LeftEdge = -100;
            TileRectangle.RightEdge = 0;
            TileRectangle.TopEdge = 0;
            TileRectangle.BottomEdge = -100;
          }
          break;
        case GradientPathDirection.FromBottomRight:
          FillRectangle.LeftEdge = 100;
          FillRectangle.RightEdge = 0;
          FillRectangle.TopEdge = 100;
          FillRectangle.BottomEdge = 0;
          if (!_isReadOnly)
          {
            TileRectangle.LeftEdge = 0;
            TileRectangle.RightEdge = -100;
            TileRectangle.TopEdge = 0;
            TileRectangle.BottomEdge = -100;
          }
          break;
        case GradientPathDirection.FromTopLeft:
          FillRectangle.LeftEdge = 0;
          FillRectangle.RightEdge = 100;
          FillRectangle.TopEdge = 0;
          FillRectangle.BottomEdge = 100;
          if (!_isReadOnly)
          {
            TileRectangle.LeftEdge = -100;
            TileRectangle.RightEdge = 0;
            TileRectangle.TopEdge = -100;
            TileRectangle.BottomEdge = 0;
          }
          break;
        case GradientPathDirection.FromTopRight:
          FillRectangle.LeftEdge = 100;
          FillRectangle.RightEdge = 0;
          FillRectangle.TopEdge = 0;
          FillRectangle.BottomEdge = 100;
          if (!_isReadOnly)
          {
            TileRectangle.LeftEdge = 0;
            TileRectangle.RightEdge = -100;
            TileRectangle.TopEdge = -100;
            TileRectangle.BottomEdge = 0;
          }
          break;
      }

      // Type is set after the edges. A direction not matched above still sets Type, leaving the
      // rectangles as they were.
      Type = type;
    }

    /// <summary>
    /// Writes each current value, whether inherited or default, back under this fill's own key, and
    /// recurses into the stops and the fill rectangle.
    /// </summary>
    protected internal override void FixInheritedValues()
    {
      this.SetFormatting<GradientType>(nameof(Type), Type, GradientType.Linear, false);
      this.SetFormatting<float>(nameof(Angle), Angle, 0f, false);
      this.SetFormatting<bool>(nameof(AngleScaled), AngleScaled, false, false);
      this.SetFormatting<bool>(nameof(AngleScaled), AngleScaled, false, false);
      Stops.FixInheritedValues();
      FillRectangle.FixInheritedValues();
      // Skipped when read-only, because TileRectangle would be null here.
      if (!_isReadOnly)
      {
        this.SetFormatting<bool>(nameof(RotateWithObject), RotateWithObject, true, false);
        this.SetFormatting<TileFlipMode>(nameof(TileFlip), TileFlip, TileFlipMode.None, false);
        TileRectangle.FixInheritedValues();
      }
    }

    /// <summary>
    /// Does nothing when at least one stop exists, so a fill with existing stops keeps all its
    /// settings.
    /// </summary>
    internal void ApplyDefaultGradient()
    {
      if (Stops.Count != 0)
        return;

      Type = GradientType.Linear;
      // Produces a two-stop linear fill that runs from white at 0 to black at 100, at angle 0.
      Stops.Add(System.Drawing.Color.White, 0.0f);
      Stops.Add(System.Drawing.Color.Black, 100f);
      Angle = 0f;
      AngleScaled = false;

      FillRectangle.AllEdges = 0f;
      // Returns before RotateWithObject and TileFlip, whose setters throw on read-only fills, and
      // before TileRectangle, which is null there.
      if (_isReadOnly)
        return;
      RotateWithObject = true;
      TileRectangle.AllEdges = 0f;
      TileFlip = TileFlipMode.None;
    }

    /// <summary>
    /// Compares the values the getters return, so two fills count as equal when their inherited or
    /// default values match, even if their stored formattings differ.
    /// </summary>
    public override bool Equals(object fmt)
    {
      if (!(fmt is GradientFill other))
        return false;
      if (Type != other.Type)
        return false;
      if (RotateWithObject != other.RotateWithObject)
        return false;
      if (Angle != other.Angle)
        return false;
      if (AngleScaled != other.AngleScaled)
        return false;
      if (!FillRectangle.Equals(other.FillRectangle))
        return false;
      // On read-only fills TileRectangle is null, so a null tile rectangle only equals another null
      // one.
      if (TileRectangle == null ? other.TileRectangle != null : !TileRectangle.Equals(other.TileRectangle))
        return false;
      if (TileFlip != other.TileFlip)
        return false;
      // The stop lists must have the same count, and each stop must equal the one at the same
      // index in the other list.
      if (!Stops.Equals(other.Stops))
        return false;
      return true;
    }

    public override int GetHashCode()
    {
      // TileRectangle is null on read-only fills and is passed in as null. The stop count is
      // folded in first, and then each stop in list order.
      int hash = (int) HashHelper.Combine(Type, Angle, AngleScaled, RotateWithObject, FillRectangle, TileRectangle,
        TileFlip, Stops.Count);
      foreach (var stop in Stops)
        hash = HashHelper.Combine(hash, stop);
      return hash;
    }
  }
}
