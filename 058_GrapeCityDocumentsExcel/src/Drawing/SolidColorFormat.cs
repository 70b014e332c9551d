/*
 * Keeps a solid color for a shape, chart element, trendline or picture as a node in a flag
 * hierarchy. Each property getter returns this node's own field when its flag is present or there
 * is no parent, and the parent's value otherwise. The color setters store the value, mark the
 * flag, clear the competing theme or RGB value and zero brightness. ApplyModel reads one color
 * container of a drawing effects model into these properties, and CreateModel writes them back
 * into the matching container, using integer scales where 100000 means 1.0. For SVG pictures,
 * setting the color, a None type or transparency rewrites the picture's SVG bytes at once.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using GrapeCity.Documents.Svg;
  /// <summary>
  /// Solid color setting that inherits each property from a parent format unless it has its own
  /// flag set, and converts to and from chart, shape, trendline and ExcelColor models.
  /// </summary>
  internal class SolidColorFormat : FlagNode<ColorProperty>, IColorFormat, IConverter<ChartElement2>, IConverter<ShapeProperties>, IConverter<GrapeCity.Documents.Excel.Drawing.OOModels.ChartTrendline>, IConverter<ExcelColor>
  {
    private double tintAndShade;

    /// <summary>
    /// Shape that owns this color. It picks the starting ColorType, turns ExcelColor data into
    /// Color2 through CreateHandle, and is checked for an SVG picture whose bytes the setters
    /// rewrite.
    /// </summary>
    private IShapeInfo shape;

    private double brightness;

    /// <summary>
    /// Kept equal to the hierarchy parent by OnParentChanged; when null, every getter returns this
    /// node's own field.
    /// </summary>
    private SolidColorFormat parentFormat;

    private ThemeColor themeColor = ThemeColor.None;

    private Color2? rgbColor;

    /// <summary>
    /// Raw color kind read by ToColorData; the ColorType getter may return the parent's kind
    /// instead.
    /// </summary>
    private SolidColorType colorType;

    private double transparency;

    /// <summary>
    /// Chooses whether SVG rewrites touch fill or stroke attributes, so it must be set before Rgb,
    /// ColorType or Transparency is assigned.
    /// </summary>
    private bool isFillTarget;

    /// <summary>
    /// Supplies the format that stands in for an Automatic color; GetAutomaticColor ignores it
    /// unless the result has a non-Automatic type.
    /// </summary>
    public Func<SolidColorFormat> AutomaticColorSource;

    /// <summary>
    /// Effects model last read by ApplyModel; CreateModel reuses or copies it instead of calling
    /// the factory.
    /// </summary>
    private GrapeCity.Documents.Excel.Drawing.OOModels.IShapeEffects model;

    /// <summary>
    /// When true, an Automatic color is written out as an explicit RGB line by CreateModel, and
    /// chart factories build a floor instead of a wall.
    /// </summary>
    private bool isAutomaticEnabled;

    /// <summary>
    /// Sets the starting kind from the shape: Theme for shapes, Automatic for charts, None for
    /// pictures; other kinds keep the field's default. The field is set directly, so no flag is
    /// marked.
    /// </summary>
    public SolidColorFormat(IShapeInfo shape, SolidColorFormat parent = null) : base(parent)
    {
      this.shape = shape;
      this.parentFormat = parent;
      ShapeKind kind = this.shape.Kind;
      switch (kind)
      {
        case ShapeKind.Shape:
        this.colorType = SolidColorType.Theme;
        break;
        case ShapeKind.Chart:
        this.colorType = SolidColorType.Automatic;
        break;
        case ShapeKind.Picture:
        this.colorType = SolidColorType.None;
        break;
      }
    }

    public bool IsFillTarget
    {
      get
      {
        return this.isFillTarget;
      }
      set
      {
        this.isFillTarget = value;
      }
    }

    public double Brightness
    {
      get
      {
        // Own value when the Brightness flag is reported or there is no parent, otherwise the
        // parent's brightness, which may itself be inherited.
        return this.TryAdd(ColorProperty.Brightness, false) || this.parentFormat == null ? this.brightness : this.parentFormat.Brightness;
      }
      set
      {
        // Brightness is a fraction from -1 to 1; -0.25 darkens by a quarter and 0.4 lightens by 40
        // percent when written by WriteBrightness.
        if (value < -1.0 || value > 1.0)
        {
          throw new ArgumentOutOfRangeException();
        }
        this.brightness = value;
        this.Dirty(ColorProperty.Brightness);
      }
    }

    public ThemeColor ObjectThemeColor
    {
      get
      {
        return this.TryAdd(ColorProperty.ObjectThemeColor, false) || this.parentFormat == null ? this.themeColor : this.parentFormat.ObjectThemeColor;
      }
      set
      {
        // Switching to a theme color drops any RGB value and marks brightness as an explicit 0, so
        // a brightness read afterwards is 0 and not the parent's. Set Brightness after this
        // setter, not before.
        this.themeColor = value;
        this.Dirty(ColorProperty.ObjectThemeColor);
        this.ColorType = SolidColorType.Theme;
        this.rgbColor = default(Color2?);
        this.Remove(ColorProperty.RGB);
        this.brightness = 0.0;
        this.Dirty(ColorProperty.Brightness);
      }
    }

    public Color2 Rgb
    {
      get
      {
        // With a theme, RGB or resolved automatic color of its own, or no parent, the value is
        // built from ToColorData through the shape; otherwise the parent's color is used.
        return this.HasOwnColor() || this.parentFormat == null ? this.shape.CreateHandle(this.ToColorData()) : this.parentFormat.Rgb;
      }
      set
      {
        this.rgbColor = new Color2?(value);
        this.Dirty(ColorProperty.RGB);
        // ColorType is set to RGB before the SVG rewrite so ApplySvgFill and ApplySvgStroke paint
        // the new color instead of None.
        this.ColorType = SolidColorType.RGB;
        PictureShape picture = this.shape as PictureShape;
        if (picture != null && picture.PictureFormat != null && picture.PictureFormat.Type == ImageType.SVG)
        {
          this.ApplySvgColor(picture);
        }
        // The theme color is cleared, the tint entry removed and brightness set to an explicit 0,
        // so tint and brightness must be set after Rgb to survive.
        this.themeColor = ThemeColor.None;
        this.Dirty(ColorProperty.ObjectThemeColor);
        this.Remove(ColorProperty.TintAndShade);
        this.brightness = 0.0;
        this.Dirty(ColorProperty.Brightness);
      }
    }
     
    /// <summary>
    /// Loads the picture's SVG bytes, repaints every graphics element's fill or stroke according to
    /// isFillTarget, saves the document and stores the new bytes as the picture's Fill.
    /// </summary>
    private void ApplySvgColor(PictureShape picture)
    {
      MemoryStream memoryStream = new MemoryStream(picture.PictureFormat.Fill);
      GcSvgDocument gcSvgDocument = GcSvgDocument.FromStream(memoryStream);
      SvgSvgElement rootSvg = gcSvgDocument.RootSvg;
      if (this.isFillTarget)
      {
        this.ApplySvgFill(rootSvg.Children);
      }
      else
      {
        this.ApplySvgStroke(rootSvg.Children);
      }
      // Saves to a fresh stream and copies it into an array the length of the stream, which then
      // replaces the picture data.
      Stream stream = new MemoryStream();
      gcSvgDocument.Save(stream);
      stream.Position = 0L;
      byte[] array = new byte[stream.Length];
      stream.Read(array, 0, array.Length);
      stream.Close();
      memoryStream.Close();
      picture.PictureFormat.Fill = array;
    }

    /// <summary>
    /// Walks the element tree depth first, so nested groups are repainted as well. A None color
    /// type gives every element a none fill; otherwise each gets the resolved Rgb.
    /// </summary>
    private void ApplySvgFill(SvgElementCollection elements)
    {
      SvgPaint fill;
      if (this.ColorType == SolidColorType.None)
      {
        fill = SvgPaint.None;
      }
      else
      {
        fill = new SvgPaint((System.Drawing.Color) this.Rgb);
      }
      foreach (SvgElement item in elements)
      {
        SvgGraphicsElement svgGraphicsElement = item as SvgGraphicsElement;
        if (svgGraphicsElement != null)
        {
          svgGraphicsElement.Fill = fill;
        }
        this.ApplySvgFill(item.Children);
      }
    }

    /// <summary>
    /// Same depth-first walk as ApplySvgFill but sets the stroke paint of each graphics element.
    /// </summary>
    private void ApplySvgStroke(SvgElementCollection elements)
    {
      SvgPaint stroke;
      if (this.ColorType == SolidColorType.None)
      {
        stroke = SvgPaint.None;
      }
      else
      {
        stroke = new SvgPaint((System.Drawing.Color) this.Rgb);
      }
      foreach (SvgElement item in elements)
      {
        SvgGraphicsElement svgGraphicsElement = item as SvgGraphicsElement;
        if (svgGraphicsElement != null)
        {
          svgGraphicsElement.Stroke = stroke;
        }
        this.ApplySvgStroke(item.Children);
      }
    }

    /// <summary>
    /// Same load, rewrite and save cycle as ApplySvgColor, but sets opacity from the transparency
    /// field instead of color.
    /// </summary>
    private void ApplySvgTransparency(PictureShape picture)
    {
      MemoryStream memoryStream = new MemoryStream(picture.PictureFormat.Fill);
      GcSvgDocument gcSvgDocument = GcSvgDocument.FromStream(memoryStream);
      SvgSvgElement rootSvg = gcSvgDocument.RootSvg;
      if (this.isFillTarget)
      {
        this.ApplySvgFillOpacity(rootSvg.Children);
      }
      else
      {
        this.ApplySvgStrokeOpacity(rootSvg.Children);
      }
      Stream stream = new MemoryStream();
      gcSvgDocument.Save(stream);
      stream.Position = 0L;
      byte[] array = new byte[stream.Length];
      stream.Read(array, 0, array.Length);
      stream.Close();
      memoryStream.Close();
      picture.PictureFormat.Fill = array;
    }

    private void ApplySvgFillOpacity(SvgElementCollection elements)
    {
      foreach (SvgElement item in elements)
      {
        SvgGraphicsElement svgGraphicsElement = item as SvgGraphicsElement;
        if (svgGraphicsElement != null)
        {
          // Opacity is the complement of transparency; a transparency of 0.3 gives a fill opacity
          // of 0.7.
          svgGraphicsElement.FillOpacity = new float?((float)(1.0 - this.transparency));
        }
        this.ApplySvgFillOpacity(item.Children);
      }
    }

    private void ApplySvgStrokeOpacity(SvgElementCollection elements)
    {
      foreach (SvgElement item in elements)
      {
        SvgGraphicsElement svgGraphicsElement = item as SvgGraphicsElement;
        if (svgGraphicsElement != null)
        {
          svgGraphicsElement.StrokeOpacity = new float?((float)(1.0 - this.transparency));
        }
        this.ApplySvgStrokeOpacity(item.Children);
      }
    }

    /// <summary>
    /// Bridges System.Drawing.Color and Color2 by casting; assignment goes through Rgb, so it has
    /// all of that setter's side effects.
    /// </summary>
    System.Drawing.Color IColorFormat.RGB
    {
      get
      {
        return (System.Drawing.Color) this.Rgb;
      }
      set
      {
        this.Rgb = (Color2) value;
      }
    }

    public double TintAndShade
    {
      get
      {
        // Own tint when the TintAndShade flag is reported or there is no parent, otherwise the
        // parent's. Positive values lighten and negative values darken when CreateModel writes
        // them.
        return this.TryAdd(ColorProperty.TintAndShade, false) || this.parentFormat == null ? this.tintAndShade : this.parentFormat.TintAndShade;
      }
      set
      {
        this.tintAndShade = value;
        this.Dirty(ColorProperty.TintAndShade);
      }
    }

    public double Transparency
    {
      get
      {
        return this.TryAdd(ColorProperty.Transparency, false) || this.parentFormat == null ? this.transparency : this.parentFormat.Transparency;
      }
      set
      {
        // The field is stored before the SVG rewrite because ApplySvgTransparency reads the field,
        // not the getter.
        this.transparency = value;
        PictureShape picture = this.shape as PictureShape;
        if (picture != null && picture.PictureFormat != null && picture.PictureFormat.Type == ImageType.SVG)
        {
          this.ApplySvgTransparency(picture);
        }
        this.Dirty(ColorProperty.Transparency);
      }
    }

    public SolidColorType ColorType
    {
      get
      {
        return this.TryAdd(ColorProperty.ColorType, false) || this.parentFormat == null ? this.colorType : this.parentFormat.ColorType;
      }
      set
      {
        this.colorType = value;
        // Only a change to None repaints an SVG picture, giving every element a none fill or
        // stroke; other kinds repaint through the Rgb setter.
        if (this.colorType == SolidColorType.None)
        {
          PictureShape picture = this.shape as PictureShape;
          if (picture != null && picture.PictureFormat != null && picture.PictureFormat.Type == ImageType.SVG)
          {
            this.ApplySvgColor(picture);
          }
        }
        this.Dirty(ColorProperty.ColorType);
      }
    }

    /// <summary>
    /// Builds an ExcelColor from this node's raw fields instead of the inherited getters. Kind
    /// starts as RGB and stays so for kinds the switch does not handle.
    /// </summary>
    public ExcelColor ToColorData()
    {
      ExcelColor result = default(ExcelColor);
      result.Kind = ColorKind.RGB;
      switch(this.colorType)
      {
        case SolidColorType.None:
        result.Kind = ColorKind.None;
        break;
        case SolidColorType.Automatic:
        result.Kind = ColorKind.Auto;
        // An Automatic color that resolves to a concrete source takes that source's data whole;
        // otherwise the result stays Auto with no value.
        SolidColorFormat automatic = this.GetAutomaticColor();
        if (automatic != null)
        {
          return automatic.ToColorData();
        }
        break;
        case SolidColorType.RGB:
        // Without a stored RGB value the result keeps kind RGB with a default value. Tint takes
        // tintAndShade when it is nonzero and falls back to brightness.
        if (this.rgbColor.HasValue)
        {
          result.Kind = ColorKind.RGB;
          result.Value = this.rgbColor.Value.ToArgb();
          if (this.tintAndShade != 0.0)
          {
            result.Tint = this.tintAndShade;
          }
          else if (this.brightness != 0.0)
          {
            result.Tint = this.brightness;
          }
        }
        break;
        case SolidColorType.Theme:
        result.Kind = ColorKind.Theme;
        // Tint 0 and brightness -0.25 give a theme result with Tint -0.25; a nonzero tint always
        // wins over brightness.
        result.Value = (int) this.themeColor;
        if (this.tintAndShade != 0.0)
        {
          result.Tint = this.tintAndShade;
        }
        else if (this.brightness != 0.0)
        {
          result.Tint = this.brightness;
        }
        break;
      }
      return result;
    }

    /// <summary>
    /// True when a theme or RGB flag is reported or an automatic source resolves; the Rgb getter
    /// and CreateModel use it to decide between this node's color and the parent's.
    /// </summary>
    private bool HasOwnColor()
    {
      return this.TryAdd(ColorProperty.ObjectThemeColor, false) || this.TryAdd(ColorProperty.RGB, false) || this.GetAutomaticColor() != null;
    }

    /// <summary>
    /// Resolves an Automatic color through AutomaticColorSource. A source that is itself Automatic
    /// is rejected, so resolution stops after one step and returns null.
    /// </summary>
    private SolidColorFormat GetAutomaticColor()
    {
      if (this.ColorType == SolidColorType.Automatic && this.AutomaticColorSource != null)
      {
        SolidColorFormat source = this.AutomaticColorSource();
        if (source != null && source.ColorType != SolidColorType.Automatic)
        {
          return source;
        }
      }
      return null;
    }

    /// <summary>
    /// Keeps parentFormat in step with the hierarchy; a parent that is not a SolidColorFormat
    /// leaves it null, so the getters fall back to own fields.
    /// </summary>
    protected override void OnParentChanged(IHierarchyNode<ColorProperty> parent)
    {
      this.parentFormat = (parent as SolidColorFormat);
    }

    /// <summary>
    /// Drops the cached model here and in every descendant, so the next CreateModel calls its
    /// factory. Each child must be a SolidColorFormat or the cast throws InvalidCastException.
    /// </summary>
    internal void ClearModelRecursive()
    {
      this.model = null;
      foreach (IHierarchyNode<ColorProperty> item in this.Children)
      {
        ((SolidColorFormat) item).ClearModelRecursive();
      }
    }

    /// <summary>
    /// Turns luminance settings into a brightness fraction. With both lists, lumOff 40000 gives
    /// 0.4; with lumMod alone, 75000 gives 0.75 - 1 = -0.25. Missing or empty lists give 0.
    /// </summary>
    internal double ReadBrightness(List<OoIntSettingC> lumMod, List<OoIntSettingC> lumOff)
    {
      if (lumMod != null && lumMod.Count > 0 && lumOff != null && lumOff.Count > 0)
      {
        return lumOff[0].Value / 100000.0;
      }
      if (lumMod != null && lumMod.Count > 0)
      {
        return lumMod[0].Value / 100000.0 - 1.0;
      }
      return 0.0;
    }

    /// <summary>
    /// Inverse of ReadBrightness; it always returns lists, which are empty when brightness is 0.
    /// </summary>
    private void WriteBrightness(out List<OoIntSettingC> lumMod, out List<OoIntSettingC> lumOff)
    {
      lumMod = new List<OoIntSettingC>();
      lumOff = new List<OoIntSettingC>();
      // Brightness 0.4 writes lumMod 60000 and lumOff 40000; -0.25 writes lumMod 75000 alone. The
      // int casts truncate toward zero.
      if (this.Brightness > 0.0)
      {
        lumMod.Add(new OoIntSettingC
        {
          Value = (int) ((1.0 - this.Brightness) * 100000.0)
        });
        lumOff.Add(new OoIntSettingC
        {
          Value = (int) (this.Brightness * 100000.0)
        });
      }
      else if (this.Brightness < 0.0)
      {
        lumMod.Add(new OoIntSettingC
        {
          Value = (int) ((1.0 + this.Brightness) * 100000.0)
        });
      }
    }

    /// <summary>
    /// Detaches this node and caches the model, then reads the first container found in the order
    /// SoftEdge, Line, Fill, Glow, ThreeD. A null model sets ColorType None, and a model with none
    /// of them leaves the color unchanged.
    /// </summary>
    private void ApplyModel(IShapeEffects effects)
    {
      this.Detach();
      this.model = effects;

      if (effects == null)
      {
        this.ColorType = SolidColorType.None;
      }
      else
      {
        if (effects.SoftEdge != null)
        {
          // The theme color is set first because its setter zeroes brightness; brightness, tint
          // and transparency are read afterwards so they are not overwritten.
          this.ObjectThemeColor = ChartTypeHelper.FromModelThemeColor(effects.SoftEdge.Theme);

          // SoftEdge stores lumMod, lumOff, lighten, darken and transparency in FrontShapes,
          // BackShapes, RootItems, Items and Outlines, matching what CreateModel writes for a
          // theme color.
          this.Brightness = this.ReadBrightness(effects.SoftEdge.FrontShapes, effects.SoftEdge.BackShapes);
          if (effects.SoftEdge.RootItems != null && effects.SoftEdge.RootItems.Count > 0)
            this.SetLightenTint(effects.SoftEdge.RootItems[0].Setting.Value);

          if (effects.SoftEdge.Items != null && effects.SoftEdge.Items.Count > 0)
            this.SetDarkenTint(effects.SoftEdge.Items[0].Setting.Value);

          if (effects.SoftEdge.Outlines != null && effects.SoftEdge.Outlines.Count > 0)
            this.SetTransparency(effects.SoftEdge.Outlines[0].Setting.Value);
        }
        else if (effects.Line != null && effects.Line.Payload != null && effects.Line.Payload.Length == 3)
        {
          // A Line color counts only with exactly three payload bytes, read as red, green and
          // blue. Rgb is set before brightness and tint because its setter resets them.
          this.Rgb = Color2.FromRgb(effects.Line.Payload[0], effects.Line.Payload[1], effects.Line.Payload[2]);

          this.Brightness = this.ReadBrightness(effects.Line.Tables, effects.Line.Charts);

          if (effects.Line.Notes != null && effects.Line.Notes.Count > 0)
            this.SetTransparency(effects.Line.Notes[0].Setting.Value);

          if (effects.Line.Anchors != null && effects.Line.Anchors.Count > 0)
            this.SetLightenTint(effects.Line.Anchors[0].Setting.Value);

          if (effects.Line.Guides != null && effects.Line.Guides.Count > 0)
            this.SetDarkenTint(effects.Line.Guides[0].Setting.Value);
        }
        else if (effects.Fill != null)
        {
          // A Fill color is built from three separate byte settings, and its luminance,
          // transparency and tint lists follow the same order rules as the Line branch.
          this.Rgb = Color2.FromRgb(effects.Fill.SettingAf.Value, effects.Fill.SettingAg.Value, effects.Fill.SettingAh.Value);

          this.Brightness = this.ReadBrightness(effects.Fill.ValuesS, effects.Fill.ValuesT);

          if (effects.Fill.AnchorOffsets != null && effects.Fill.AnchorOffsets.Count > 0)
            this.SetTransparency(effects.Fill.AnchorOffsets[0].Setting.Value);

          if (effects.Fill.ShapeAnchors != null && effects.Fill.ShapeAnchors.Count > 0)
            this.SetLightenTint(effects.Fill.ShapeAnchors[0].Setting.Value);

          if (effects.Fill.ShapeOffsets != null && effects.Fill.ShapeOffsets.Count > 0)
            this.SetDarkenTint(effects.Fill.ShapeOffsets[0].Setting.Value);
        }
        else if (effects.Glow != null)
        {
          // A Glow system color is preferred over its three payload bytes; if neither is usable,
          // Rgb is left as it was but brightness and transparency are still read.
          var systemColor = ChartTypeHelper.ToSystemColor(effects.Glow.Theme);
          if (systemColor.HasValue)
          {
            this.Rgb = new Color2(systemColor.Value);
          }
          else if (effects.Glow.Payload != null && effects.Glow.Payload.Length == 3)
          {
            this.Rgb = Color2.FromRgb(effects.Glow.Payload[0], effects.Glow.Payload[1], effects.Glow.Payload[2]);
          }

          this.Brightness = this.ReadBrightness(effects.Glow.FrontShapes, effects.Glow.BackShapes);

          if (effects.Glow.Outlines != null && effects.Glow.Outlines.Count > 0)
            this.SetTransparency(effects.Glow.Outlines[0].Setting.Value);
        }
        else if (effects.ThreeD != null)
        {
          // A ThreeD color comes from a named color value taken as ARGB, then brightness and
          // transparency are read from its own lists.
          this.Rgb = Color2.FromArgb(ChartTypeHelper.GetNamedColorValue(effects.ThreeD.ThemeSettings));

          this.Brightness = this.ReadBrightness(effects.ThreeD.QuadSegments, effects.ThreeD.CloseSegments);

          if (effects.ThreeD.FrameEntries != null && effects.ThreeD.FrameEntries.Count > 0)
            this.SetTransparency(effects.ThreeD.FrameEntries[0].Setting.Value);
        }
      }

      // Unless the result is None, the tint is marked as set even when no tint list was present,
      // so the getter returns this node's value and not the parent's.
      if (this.colorType != SolidColorType.None)
        this.Dirty(ColorProperty.TintAndShade);

      this.Reset();
    }

    internal bool IsAutomaticEnabled
    {
      get
      {
        return this.isAutomaticEnabled;
      }
      set
      {
        this.isAutomaticEnabled = value;
      }
    }
    /// <summary>
    /// Builds the output model: the cached model itself when reuse is true, a copy when false, or
    /// the factory's model when nothing is cached. The branch for the current ColorType then
    /// rebuilds the color container; None, and Automatic while IsAutomaticEnabled is false, return
    /// the model's parts untouched.
    /// </summary>
    private IShapeEffects CreateModel(Func<IShapeEffects> factory, bool reuse = true)
    {
      IShapeEffects result = null;
      if (this.model != null)
      {
        result = (reuse ? this.model : this.model.Copy());
      }
      else
      {
        result = factory();
      }
      // A theme color keeps only a SoftEdge container, reused if present, and removes every other
      // part so ApplyModel reads it back as a theme.
      if (this.ColorType == SolidColorType.Theme)
      {
        result.Shadow = null;
        result.ThreeD = null;
        result.Fill = null;
        result.Line = null;
        result.Glow = null;
        result.SoftEdge = ((result.SoftEdge != null) ? result.SoftEdge : new DrawingContainerLite());
        result.SoftEdge.Theme = ChartTypeHelper.ToModelThemeColor(this.ObjectThemeColor);
        List<OoIntSettingC> lumMod;
        List<OoIntSettingC> lumOff;
        this.WriteBrightness(out lumMod, out lumOff);
        result.SoftEdge.FrontShapes = lumMod;
        result.SoftEdge.BackShapes = lumOff;
        // Tint is written for a new model, or when Validate reports the TintAndShade flag for a
        // cached one. TintAndShade 0.4 writes lighten 60000 to RootItems, and -0.25 writes darken
        // 75000 to Items.
        if (this.model == null || this.Validate(ColorProperty.TintAndShade, false))
        {
          if (this.TintAndShade > 0.0)
          {
            result.SoftEdge.RootItems = new List<OoSettingGroupC>
            {
              new OoSettingGroupC
              {
                Setting = new OoIntSettingD
                {
                  Value = this.GetLightenValue()
                }
              }
            };
          }
          else if (this.TintAndShade < 0.0)
          {
            result.SoftEdge.Items = new List<OoSettingGroupC>
            {
              new OoSettingGroupC
              {
                Setting = new OoIntSettingD
                {
                  Value = this.GetDarkenValue()
                }
              }
            };
          }
        }
        // Transparency 0.2 writes 80000; zero writes no Outlines entry.
        if (this.Transparency != 0.0)
        {
          result.SoftEdge.Outlines = new List<OoSettingGroupC>
          {
            new OoSettingGroupC
            {
              Setting = new OoIntSettingD
              {
                Value = this.GetTransparencyValue()
              }
            }
          };
        }
      }
      else if (this.ColorType == SolidColorType.RGB || (this.ColorType == SolidColorType.Automatic && this.IsAutomaticEnabled))
      {
        // Every part except Line is cleared before one of Glow or Line is rebuilt. For Automatic,
        // Rgb resolves through the automatic source or ToColorData.
        result.Shadow = null;
        result.ThreeD = null;
        result.SoftEdge = null;
        result.Fill = null;
        result.Glow = null;
        SystemColor? systemColor = default(SystemColor?);
        // A system color is used only when this node has its own color with a stored RGB value
        // flagged as a system color; it becomes a Glow container.
        if (this.HasOwnColor() && this.rgbColor.HasValue)
        {
          if (this.rgbColor.Value.IsSystemColor)
          {
            systemColor = ChartTypeHelper.ToModelSystemColor(this.rgbColor.Value.ToIndexedColor());
          }
        }
        if (systemColor.HasValue)
        {
          result.Glow = new DrawingContainer
          {
            Theme = systemColor.Value,
            Payload = new byte[]
            {
              this.Rgb.R,
              this.Rgb.G,
              this.Rgb.B
            }
          };
          List<OoIntSettingC> lumMod;
          List<OoIntSettingC> lumOff;
          this.WriteBrightness(out lumMod, out lumOff);
          result.Glow.FrontShapes = lumMod;
          result.Glow.BackShapes = lumOff;
          if (this.Transparency != 0.0)
          {
            result.Glow.Outlines = new List<OoSettingGroupC>
            {
              new OoSettingGroupC
              {
                Setting = new OoIntSettingD
                {
                  Value = this.GetTransparencyValue()
                }
              }
            };
          }
        }
        else
        {
          // Any other color becomes a Line with RGB bytes, using the same list slots that
          // ApplyModel reads back.
          result.Line = new SheetDrawingModel
          {
            Payload = new byte[]
            {
              this.Rgb.R,
              this.Rgb.G,
              this.Rgb.B
            }
          };
          List<OoIntSettingC> lumMod;
          List<OoIntSettingC> lumOff;
          this.WriteBrightness(out lumMod, out lumOff);
          result.Line.Tables = lumMod;
          result.Line.Charts = lumOff;
          if (this.Transparency != 0.0)
          {
            result.Line.Notes = new List<OoSettingGroupC>
            {
              new OoSettingGroupC
              {
                Setting = new OoIntSettingD
                {
                  Value = this.GetTransparencyValue()
                }
              }
            };
          }
          if (this.model == null || this.Validate(ColorProperty.TintAndShade, false))
          {
            if (this.TintAndShade > 0.0)
            {
              result.Line.Anchors = new List<OoSettingGroupC>
              {
                new OoSettingGroupC
                {
                  Setting = new OoIntSettingD
                  {
                    Value = this.GetLightenValue()
                  }
                }
              };
            }
            else if (this.TintAndShade < 0.0)
            {
              result.Line.Guides = new List<OoSettingGroupC>
              {
                new OoSettingGroupC
                {
                  Setting = new OoIntSettingD
                  {
                    Value = this.GetDarkenValue()
                  }
                }
              };
            }
          }
        }
      }
      return result;
    }
    /// <summary>
    /// Turns a lighten amount into a positive tint: 60000 gives 1 - 0.6 = 0.4.
    /// </summary>
    internal void SetLightenTint(int value)
    {
      this.TintAndShade = 1.0 - value / 100000.0;
    }

    /// <summary>
    /// Turns a darken amount into a negative tint: 75000 gives 0.75 - 1 = -0.25.
    /// </summary>
    internal void SetDarkenTint(int value)
    {
      this.TintAndShade = value / 100000.0 - 1.0;
    }

    /// <summary>
    /// Inverse of SetLightenTint: tint 0.4 gives 60000. Abs keeps the result non-negative if the
    /// tint is above 1.
    /// </summary>
    internal int GetLightenValue()
    {
      return (int) Math.Abs((1.0 - this.TintAndShade) * 100000.0);
    }

    /// <summary>
    /// Inverse of SetDarkenTint: tint -0.25 gives 75000.
    /// </summary>
    private int GetDarkenValue()
    {
      return (int) Math.Abs((1.0 + this.TintAndShade) * 100000.0);
    }

    /// <summary>
    /// Stored value is opacity: 80000 gives transparency 1 - 0.8 = 0.2. It goes through the
    /// Transparency setter, so SVG pictures are repainted.
    /// </summary>
    private void SetTransparency(int value)
    {
      this.Transparency = 1.0 - value / 100000.0;
    }

    /// <summary>
    /// Inverse of SetTransparency: transparency 0.2 gives 80000, truncated by the int cast.
    /// </summary>
    private int GetTransparencyValue()
    {
      return (int) ((1.0 - this.Transparency) * 100000.0);
    }

    /// <summary>
    /// Copies every stored field and the flag set, overwriting the kind that the constructor picked
    /// from the shape. The copy has no hierarchy parent, but its parentFormat still points at this
    /// node's parent.
    /// </summary>
    public SolidColorFormat Clone()
    {
      // The copy shares the model, parent reference and automatic source. isFillTarget and
      // isAutomaticEnabled are not copied.
      return new SolidColorFormat(this.shape, null)
      {
        brightness = this.brightness,
        colorType = this.colorType,
        shape = this.shape,
        rgbColor = this.rgbColor,
        themeColor = this.themeColor,
        tintAndShade = this.tintAndShade,
        transparency = this.transparency,
        model = this.model,
        flags = this.flags,
        parentFormat = this.parentFormat,
        AutomaticColorSource = this.AutomaticColorSource
      };
    }

    /// <summary>
    /// Builds a format holding only the properties whose flags are set on this node, copied through
    /// the public setters. The values come from the getters, so an inherited value can be copied
    /// when its flag is set.
    /// </summary>
    public SolidColorFormat CloneChanges()
    {
      SolidColorFormat copy = new SolidColorFormat(this.shape, null);
      new FontFormat(this.shape, null, null);
      // Values are visited in ColorProperty's numeric order. The ObjectThemeColor and Rgb setters
      // zero brightness, so the copied brightness depends on where Brightness falls in that order.
      foreach (ColorProperty property in Enum.GetValues(typeof(ColorProperty)))
      {
        if (this.HasFlag(property))
        {
          // ColorType has no case; the copy gets it only through the ObjectThemeColor or Rgb
          // setter.
          switch (property)
          {
            case ColorProperty.Brightness:
              copy.Brightness = this.Brightness;
            break;
            case ColorProperty.ObjectThemeColor:
              copy.ObjectThemeColor = this.ObjectThemeColor;
            break;
            case ColorProperty.RGB:
              copy.Rgb = this.Rgb;
            break;
            case ColorProperty.TintAndShade:
              copy.TintAndShade = this.TintAndShade;
            break;
            case ColorProperty.Transparency:
              copy.Transparency = this.Transparency;
            break;
          }
        }
      }
      return copy;
    }

    /// <summary>
    /// Reads the chart element's color container through ApplyModel.
    /// </summary>
    public void Apply(ChartElement2 element, WorkbookContext3 context)
    {
      this.ApplyModel(element);
    }


    ChartElement2 IConverter<ChartElement2>.Create(WorkbookContext3 context, bool reuse)
    {
      // The as cast yields null if a cached model of another type is reused.
      return this.CreateModel(() => this.CreateChartModel(), reuse) as ChartElement2;
    }
    /// <summary>
    /// Factory used when no model is cached; the element type follows the kind: a wall for
    /// Automatic while disabled, a plot area for None, and a floor otherwise.
    /// </summary>
    private ChartElement2 CreateChartModel()
    {
      if (this.ColorType == SolidColorType.Automatic && !this.IsAutomaticEnabled)
      {
        return new ChartWall();
      }
      if (this.ColorType == SolidColorType.None)
      {
        return new ChartPlotArea();
      }
      return new ChartFloor();
    }
    /// <summary>
    /// Reads the shape properties' color container through ApplyModel.
    /// </summary>
    public void Apply(ShapeProperties properties, WorkbookContext3 context)
    {
      this.ApplyModel(properties);
    }

    ShapeProperties IConverter<ShapeProperties>.Create(WorkbookContext3 context, bool reuse)
    {
      // Creates shape properties through CreateModel; the cast yields null for a cached model of
      // another type.
      return this.CreateModel((() => new ShapeProperties()), reuse) as ShapeProperties;
    }

    /// <summary>
    /// Reads the trendline's color container through ApplyModel.
    /// </summary>
    public void Apply(GrapeCity.Documents.Excel.Drawing.OOModels.ChartTrendline trendline, WorkbookContext3 context)
    {
      this.ApplyModel(trendline);
    }

    GrapeCity.Documents.Excel.Drawing.OOModels.ChartTrendline IConverter<GrapeCity.Documents.Excel.Drawing.OOModels.ChartTrendline>.Create(WorkbookContext3 context, bool reuse)
    {
      // Creates a trendline model through CreateModel; the cast yields null for a cached model of
      // another type.
      return this.CreateModel((() => new GrapeCity.Documents.Excel.Drawing.OOModels.ChartTrendline()), reuse) as GrapeCity.Documents.Excel.Drawing.OOModels.ChartTrendline;
    }

    /// <summary>
    /// RGB and indexed colors become Rgb through the shape, and theme colors set the theme first
    /// and then the tint. Other kinds change nothing.
    /// </summary>
    public void Apply(ExcelColor color, WorkbookContext3 context)
    {
      if (color.Kind == ColorKind.RGB || color.Kind == ColorKind.Index)
      {
        this.Rgb = this.shape.CreateHandle(color);
        return;
      }
      if (color.Kind == ColorKind.Theme)
      {
        this.ObjectThemeColor = (ThemeColor) color.Value;
        // Tint is set after the theme color so it is kept when the theme setter resets brightness.
        this.TintAndShade = color.Tint;
      }
    }

    /// <summary>
    /// Returns ARGB for RGB and theme plus tint for Theme; any other kind gives a default
    /// ExcelColor.
    /// </summary>
    ExcelColor IConverter<ExcelColor>.Create(WorkbookContext3 context, bool reuse)
    {
      ExcelColor result = default(ExcelColor);
      if (this.ColorType == SolidColorType.RGB)
      {
        result.Value = this.Rgb.Argb;
        result.Kind = ColorKind.RGB;
      }
      else if (this.ColorType == SolidColorType.Theme)
      {
        result.Value = (int)this.ObjectThemeColor;
        result.Tint = this.TintAndShade;
        // A zero tint falls back to brightness, so a theme with brightness -0.25 and no tint gives
        // Tint -0.25, as ToColorData does.
        if (result.Tint == 0.0 && this.Brightness != 0.0)
        {
          result.Tint = this.Brightness;
        }
        result.Kind = ColorKind.Theme;
      }
      return result;
    }
  }
}
