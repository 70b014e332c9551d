namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Defines a shape style that can be set for multiple shapes as a theme.
  /// </summary>
  public struct ThemedShapeStyle
  {
    /// <summary>
    /// Index of the theme fill entry; the presets use 1 for solid fills and 2 or 3 for gradients.
    /// </summary>
    private uint _fillIndex;
    /// <summary>
    /// Index of the theme line entry. 0 means no outline, and ApplyToLine then takes the fill
    /// colour.
    /// </summary>
    private uint _lineIndex;

    private uint StyleIndexFill
    {
      get => _fillIndex;
      set => _fillIndex = value;
    }

    private uint StyleIndexLine
    {
      get => _lineIndex;
      set => _lineIndex = value;
    }

    /// <summary>
    /// Internal, so only the static presets exist outside the library. A lineTintAndShade of 0 is
    /// never written, so it keeps whatever the style's placeholder colour had after its reset.
    /// </summary>
    internal ThemedShapeStyle(ThemeColorId fillColor, ThemeColorId lineColor, uint styleIndexFill, uint styleIndexLine, ShapePresetFillType fillType = ShapePresetFillType.SolidColor, float lineTintAndShade = 0.0f)
    {
      FillColor = fillColor;
      LineColor = lineColor;
      this.FillType = fillType;
      this.LineTintAndShade = lineTintAndShade;
      this.StyleIndexFill = styleIndexFill;
      this.StyleIndexLine = styleIndexLine;
    }

    /// <summary>
    /// Gets the color used for filling the shape.
    /// </summary>
    // ReSharper disable once UnusedAutoPropertyAccessor.Global
    public ThemeColorId FillColor { get; private set; }

    /// <summary>
    /// Gets the color used for the shape outline.
    /// </summary>
    // ReSharper disable once UnusedAutoPropertyAccessor.Global
    public ThemeColorId LineColor { get; private set; }

    /// <summary>
    /// Gets the tint/shade percentage used for the outline color.
    /// </summary>
    // ReSharper disable once UnusedAutoPropertyAccessor.Global
    public float LineTintAndShade { get; private set; }

    /// <summary>
    /// Gets the fill type of the shape.
    /// </summary>
    public ShapePresetFillType FillType { get; private set; }

    /// <summary>
    /// Reset runs before ThemeColor is assigned, so the colour written here is not undone by the
    /// reset.
    /// </summary>
    internal void ApplyToFill(StyleFill style)
    {
      style.ThemeFillIndex = StyleIndexFill;

      style.PlaceholderColor.Reset();
      style.PlaceholderColor.ThemeColor = FillColor; // apply to style
    }
    
    /// <summary>
    /// The index is written before the colour. That way the colour choice below reads the same
    /// StyleIndexLine that the style now holds.
    /// </summary>
    internal void ApplyToLine(StyleLine style)
    {
      style.ThemeLineIndex = StyleIndexLine;

      style.PlaceholderColor.Reset();
      // When the line index is 0 the fill colour is used. For example,
      // Accent1BrightGradientFillNoOutline has LineColor None and index 0, so the line placeholder
      // gets Accent1 and None never reaches the style.
      style.PlaceholderColor.ThemeColor = StyleIndexLine != 0 ? LineColor : FillColor;

      // Only non-zero values are written. The ShadedWiderOutline presets pass -0.5, which gives
      // the outline the same theme colour as the fill at a shaded strength. A value of 0 leaves
      // the tint untouched after the reset.
      if (LineTintAndShade != 0)
      {
        style.PlaceholderColor.TintAndShade = LineTintAndShade; // apply to style
      }
    }

    /// <summary>
    /// The effects index is taken from StyleIndexFill. For example, a BrightGradient preset writes
    /// 3 here, while its line index is 1.
    /// </summary>
    internal void ApplyToEffects(StyleEffects style)
    {
      style.ThemeEffectsIndex = StyleIndexFill;

      style.PlaceholderColor.Reset();
      // Uses the fill colour. LineColor plays no part in effects.
      style.PlaceholderColor.ThemeColor = FillColor;
    }

    /// <summary>
    /// Defines a solid-filled shape using Light1 color and 2px wide outline using Dark1 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Light1SolidFillDark1WiderOutline = new ThemedShapeStyle(ThemeColorId.Light1, ThemeColorId.Dark1, 1, 2);
    /// <summary>
    /// Defines a solid-filled shape using Light1 color and 2px wide outline using Accent1 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Light1SolidFillAccent1WiderOutline = new ThemedShapeStyle(ThemeColorId.Light1, ThemeColorId.Accent1, 1, 2);
    /// <summary>
    /// Defines a solid-filled shape using Light1 color and 2px wide outline using Accent2 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Light1SolidFillAccent2WiderOutline = new ThemedShapeStyle(ThemeColorId.Light1, ThemeColorId.Accent2, 1, 2);
    /// <summary>
    /// Defines a solid-filled shape using Light1 color and 2px wide outline using Accent3 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Light1SolidFillAccent3WiderOutline = new ThemedShapeStyle(ThemeColorId.Light1, ThemeColorId.Accent3, 1, 2);
    /// <summary>
    /// Defines a solid-filled shape using Light1 color and 2px wide outline using Accent4 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Light1SolidFillAccent4WiderOutline = new ThemedShapeStyle(ThemeColorId.Light1, ThemeColorId.Accent4, 1, 2);
    /// <summary>
    /// Defines a solid-filled shape using Light1 color and 2px wide outline using Accent5 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Light1SolidFillAccent5WiderOutline = new ThemedShapeStyle(ThemeColorId.Light1, ThemeColorId.Accent5, 1, 2);
    /// <summary>
    /// Defines a solid-filled shape using Light1 color and 2px wide outline using Accent6 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Light1SolidFillAccent6WiderOutline = new ThemedShapeStyle(ThemeColorId.Light1, ThemeColorId.Accent6, 1, 2);
  
    /// <summary>
    /// Defines a solid-filled shape with Dark1 fill and outline with the same color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Dark1SolidFillAndShadedWiderOutline = new ThemedShapeStyle(ThemeColorId.Dark1, ThemeColorId.Dark1, 1, 2, ShapePresetFillType.SolidColor, -0.5f);
    /// <summary>
    /// Defines a solid-filled shape with Accent1 fill and outline with the same color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent1SolidFillAndShadedWiderOutline = new ThemedShapeStyle(ThemeColorId.Accent1, ThemeColorId.Accent1, 1, 2, ShapePresetFillType.SolidColor, -0.5f);
    /// <summary>
    /// Defines a solid-filled shape with Accent2 fill and outline with the same color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent2SolidFillAndShadedWiderOutline = new ThemedShapeStyle(ThemeColorId.Accent2, ThemeColorId.Accent2, 1, 2, ShapePresetFillType.SolidColor, -0.5f);
    /// <summary>
    /// Defines a solid-filled shape with Accent3 fill and outline with the same color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent3SolidFillAndShadedWiderOutline = new ThemedShapeStyle(ThemeColorId.Accent3, ThemeColorId.Accent3, 1, 2, ShapePresetFillType.SolidColor, -0.5f);
    /// <summary>
    /// Defines a solid-filled shape with Accent4 fill and outline with the same color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent4SolidFillAndShadedWiderOutline = new ThemedShapeStyle(ThemeColorId.Accent4, ThemeColorId.Accent4, 1, 2, ShapePresetFillType.SolidColor, -0.5f);
    /// <summary>
    /// Defines a solid-filled shape with Accent5 fill and outline with the same color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent5SolidFillAndShadedWiderOutline = new ThemedShapeStyle(ThemeColorId.Accent5, ThemeColorId.Accent5, 1, 2, ShapePresetFillType.SolidColor, -0.5f);
    /// <summary>
    /// Defines a solid-filled shape with Accent6 fill and outline with the same color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent6SolidFillAndShadedWiderOutline = new ThemedShapeStyle(ThemeColorId.Accent6, ThemeColorId.Accent6, 1, 2, ShapePresetFillType.SolidColor, -0.5f);

    /// <summary>
    /// Defines a solid-filled shape using Dark1 color and 3px wide outline using Light1 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Dark1SolidFillLight1WidestOutline = new ThemedShapeStyle(ThemeColorId.Dark1, ThemeColorId.Light1, 1, 3);
    /// <summary>
    /// Defines a solid-filled shape using Accent1 color and 3px wide outline using Light1 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent1SolidFillLight1WidestOutline = new ThemedShapeStyle(ThemeColorId.Accent1, ThemeColorId.Light1, 1, 3);
    /// <summary>
    /// Defines a solid-filled shape using Accent2 color and 3px wide outline using Light1 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent2SolidFillLight1WidestOutline = new ThemedShapeStyle(ThemeColorId.Accent2, ThemeColorId.Light1, 1, 3);
    /// <summary>
    /// Defines a solid-filled shape using Accent3 color and 3px wide outline using Light1 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent3SolidFillLight1WidestOutline = new ThemedShapeStyle(ThemeColorId.Accent3, ThemeColorId.Light1, 1, 3);
    /// <summary>
    /// Defines a solid-filled shape using Accent4 color and 3px wide outline using Light1 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent4SolidFillLight1WidestOutline = new ThemedShapeStyle(ThemeColorId.Accent4, ThemeColorId.Light1, 1, 3);
    /// <summary>
    /// Defines a solid-filled shape using Accent5 color and 3px wide outline using Light1 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent5SolidFillLight1WidestOutline = new ThemedShapeStyle(ThemeColorId.Accent5, ThemeColorId.Light1, 1, 3);
    /// <summary>
    /// Defines a solid-filled shape using Accent6 color and 3px wide outline using Light1 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent6SolidFillLight1WidestOutline = new ThemedShapeStyle(ThemeColorId.Accent6, ThemeColorId.Light1, 1, 3);

    /// <summary>
    /// Defines a gradient-filled shape using Dark1 color, 1px outline using the Dark1 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Dark1SubtleGradientFillDark1Outline = new ThemedShapeStyle(ThemeColorId.Dark1, ThemeColorId.Dark1, 2, 1, ShapePresetFillType.Gradient);
    /// <summary>
    /// Defines a gradient-filled shape using Accent1 color, 1px outline using the Accent1 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent1SubtleGradientFillAccent1Outline = new ThemedShapeStyle(ThemeColorId.Accent1, ThemeColorId.Accent1, 2, 1, ShapePresetFillType.Gradient);
    /// <summary>
    /// Defines a gradient-filled shape using Accent2 color, 1px outline using the Accent2 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent2SubtleGradientFillAccent2Outline = new ThemedShapeStyle(ThemeColorId.Accent2, ThemeColorId.Accent2, 2, 1, ShapePresetFillType.Gradient);
    /// <summary>
    /// Defines a gradient-filled shape using Accent3 color, 1px outline using the Accent3 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent3SubtleGradientFillAccent3Outline = new ThemedShapeStyle(ThemeColorId.Accent3, ThemeColorId.Accent3, 2, 1, ShapePresetFillType.Gradient);
    /// <summary>
    /// Defines a gradient-filled shape using Accent4 color, 1px outline using the Accent4 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent4SubtleGradientFillAccent4Outline = new ThemedShapeStyle(ThemeColorId.Accent4, ThemeColorId.Accent4, 2, 1, ShapePresetFillType.Gradient);
    /// <summary>
    /// Defines a gradient-filled shape using Accent5 color, 1px outline using the Accent5 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent5SubtleGradientFillAccent5Outline = new ThemedShapeStyle(ThemeColorId.Accent5, ThemeColorId.Accent5, 2, 1, ShapePresetFillType.Gradient);
    /// <summary>
    /// Defines a gradient-filled shape using Accent6 color, 1px outline using the Accent6 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent6SubtleGradientFillAccent6Outline = new ThemedShapeStyle(ThemeColorId.Accent6, ThemeColorId.Accent6, 2, 1, ShapePresetFillType.Gradient);

    /// <summary>
    /// Defines a gradient-filled shape using Dark1 color, 1px outline using the Dark1 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Dark1BrightGradientFillDark1Outline = new ThemedShapeStyle(ThemeColorId.Dark1, ThemeColorId.Dark1, 3, 1, ShapePresetFillType.Gradient);
    /// <summary>
    /// Defines a gradient-filled shape using Accent1 color, 1px outline using the Accent1 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent1BrightGradientFillAccent1Outline = new ThemedShapeStyle(ThemeColorId.Accent1, ThemeColorId.Accent1, 3, 1, ShapePresetFillType.Gradient);
    /// <summary>
    /// Defines a gradient-filled shape using Accent2 color, 1px outline using the Accent2 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent2BrightGradientFillAccent2Outline = new ThemedShapeStyle(ThemeColorId.Accent2, ThemeColorId.Accent2, 3, 1, ShapePresetFillType.Gradient);
    /// <summary>
    /// Defines a gradient-filled shape using Accent3 color, 1px outline using the Accent3 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent3BrightGradientFillAccent3Outline = new ThemedShapeStyle(ThemeColorId.Accent3, ThemeColorId.Accent3, 3, 1, ShapePresetFillType.Gradient);
    /// <summary>
    /// Defines a gradient-filled shape using Accent4 color, 1px outline using the Accent4 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent4BrightGradientFillAccent4Outline = new ThemedShapeStyle(ThemeColorId.Accent4, ThemeColorId.Accent4, 3, 1, ShapePresetFillType.Gradient);
    /// <summary>
    /// Defines a gradient-filled shape using Accent5 color, 1px outline using the Accent5 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent5BrightGradientFillAccent5Outline = new ThemedShapeStyle(ThemeColorId.Accent5, ThemeColorId.Accent5, 3, 1, ShapePresetFillType.Gradient);
    /// <summary>
    /// Defines a gradient-filled shape using Accent6 color, 1px outline using the Accent6 color.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent6BrightGradientFillAccent6Outline = new ThemedShapeStyle(ThemeColorId.Accent6, ThemeColorId.Accent6, 3, 1, ShapePresetFillType.Gradient);

    /// <summary>
    /// Defines a gradient-filled shape using Dark1 colors, no outline.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Dark1BrightGradientFillNoOutline = new ThemedShapeStyle(ThemeColorId.Dark1, ThemeColorId.Dark1, 3, 0, ShapePresetFillType.Gradient);
    /// <summary>
    /// Defines a gradient-filled shape using Accent1 colors, no outline.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent1BrightGradientFillNoOutline = new ThemedShapeStyle(ThemeColorId.Accent1, ThemeColorId.None, 3, 0, ShapePresetFillType.Gradient);
    /// <summary>
    /// Defines a gradient-filled shape using Accent2 colors, no outline.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent2BrightGradientFillNoOutline = new ThemedShapeStyle(ThemeColorId.Accent2, ThemeColorId.None, 3, 0, ShapePresetFillType.Gradient);
    /// <summary>
    /// Defines a gradient-filled shape using Accent3 colors, no outline.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent3BrightGradientFillNoOutline = new ThemedShapeStyle(ThemeColorId.Accent3, ThemeColorId.None, 3, 0, ShapePresetFillType.Gradient);
    /// <summary>
    /// Defines a gradient-filled shape using Accent4 colors, no outline.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent4BrightGradientFillNoOutline = new ThemedShapeStyle(ThemeColorId.Accent4, ThemeColorId.None, 3, 0, ShapePresetFillType.Gradient);
    /// <summary>
    /// Defines a gradient-filled shape using Accent5 colors, no outline.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent5BrightGradientFillNoOutline = new ThemedShapeStyle(ThemeColorId.Accent5, ThemeColorId.None, 3, 0, ShapePresetFillType.Gradient);
    /// <summary>
    /// Defines a gradient-filled shape using Accent6 colors, no outline.
    /// Not customizable.
    /// </summary>
    public static readonly ThemedShapeStyle Accent6BrightGradientFillNoOutline = new ThemedShapeStyle(ThemeColorId.Accent6, ThemeColorId.None, 3, 0, ShapePresetFillType.Gradient);
  }
}
