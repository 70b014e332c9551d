/*
 * Flattens a label-named set of color and effect formats into properties backed by two lazily
 * built holders. Name goes to a ColorLabel's Text, and the sixteen format properties share one
 * StyleBundle. A getter reads through a null-conditional, so it yields null until its holder
 * exists, and the first format setter builds the bundle that the rest then reuse. Property names
 * differ from the bundle members they use, for example Outline is TopBorder and Shadow is
 * ShadeFill. This mapping matches ColorFormatSet's member for member, so the two classes store
 * each format in the same bundle slot.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Colors
{
  internal class LabelColorFormatSet
  {
    /// <summary>
    /// Holds Name only; it is created by the Name setter and left null otherwise.
    /// </summary>
    private ColorLabel labelHolder;
    /// <summary>
    /// Single bundle behind every format property; it is created on the first format set and never
    /// cleared here.
    /// </summary>
    private StyleBundle styles;

    public string Name {
      get {
        return this.labelHolder?.Text;
      }
      set {
        if (this.labelHolder == null)
        {
          this.labelHolder = new ColorLabel();
        }
        this.labelHolder.Text = value;
      }
    }
    public SolidColor PrimaryFormat {
      get {
        return this.styles?.LeftBorder;
      }
      set {
        if (this.styles == null)
        {
          this.styles = new StyleBundle();
        }
        this.styles.LeftBorder = value;
      }
    }
    /// <summary>
    /// SecondaryFormat uses RightBorder, next to PrimaryFormat's LeftBorder, so each SolidColor
    /// slot stays distinct.
    /// </summary>
    public SolidColor SecondaryFormat {
      get {
        return this.styles?.RightBorder;
      }
      set {
        if (this.styles == null)
        {
          this.styles = new StyleBundle();
        }
        this.styles.RightBorder = value;
      }
    }
    public OutlineStyle Outline {
      get {
        return this.styles?.TopBorder;
      }
      set {
        if (this.styles == null)
        {
          this.styles = new StyleBundle();
        }
        this.styles.TopBorder = value;
      }
    }
    /// <summary>
    /// Effects stores an EffectsStyle in BottomBorder; the next property, Highlight, writes
    /// DiagonalBorder.
    /// </summary>
    public EffectsStyle Effects {
      get {
        return this.styles?.BottomBorder;
      }
      set {
        if (this.styles == null)
        {
          this.styles = new StyleBundle();
        }
        this.styles.BottomBorder = value;
      }
    }
    public SolidColor Highlight {
      get {
        return this.styles?.DiagonalBorder;
      }
      set {
        if (this.styles == null)
        {
          this.styles = new StyleBundle();
        }
        this.styles.DiagonalBorder = value;
      }
    }
    public GradientColor Gradient {
      get {
        return this.styles?.PatternFill;
      }
      set {
        if (this.styles == null)
        {
          this.styles = new StyleBundle();
        }
        this.styles.PatternFill = value;
      }
    }
    /// <summary>
    /// Pattern sits in GradientFill and Glow in AlignFill; both hold PatternColor2 values but never
    /// overwrite each other.
    /// </summary>
    public PatternColor2 Pattern {
      get {
        return this.styles?.GradientFill;
      }
      set {
        if (this.styles == null)
        {
          this.styles = new StyleBundle();
        }
        this.styles.GradientFill = value;
      }
    }
    /// <summary>
    /// Texture keeps a TextureFill in EffectFill, and Shadow keeps a ShadowFill in ShadeFill.
    /// </summary>
    public TextureFill Texture {
      get {
        return this.styles?.EffectFill;
      }
      set {
        if (this.styles == null)
        {
          this.styles = new StyleBundle();
        }
        this.styles.EffectFill = value;
      }
    }
    public ShadowFill Shadow {
      get {
        return this.styles?.ShadeFill;
      }
      set {
        if (this.styles == null)
        {
          this.styles = new StyleBundle();
        }
        this.styles.ShadeFill = value;
      }
    }
    public PatternColor2 Glow {
      get {
        return this.styles?.AlignFill;
      }
      set {
        if (this.styles == null)
        {
          this.styles = new StyleBundle();
        }
        this.styles.AlignFill = value;
      }
    }
    /// <summary>
    /// From StartColor through BorderColor, the LineColor properties use Bold, Italic, Underline,
    /// Strike, Wrap and Shrink in that order.
    /// </summary>
    public LineColor StartColor {
      get {
        return this.styles?.Bold;
      }
      set {
        if (this.styles == null)
        {
          this.styles = new StyleBundle();
        }
        this.styles.Bold = value;
      }
    }
    public LineColor MiddleColor {
      get {
        return this.styles?.Italic;
      }
      set {
        if (this.styles == null)
        {
          this.styles = new StyleBundle();
        }
        this.styles.Italic = value;
      }
    }
    public LineColor EndColor {
      get {
        return this.styles?.Underline;
      }
      set {
        if (this.styles == null)
        {
          this.styles = new StyleBundle();
        }
        this.styles.Underline = value;
      }
    }
    public LineColor MarkerColor {
      get {
        return this.styles?.Strike;
      }
      set {
        if (this.styles == null)
        {
          this.styles = new StyleBundle();
        }
        this.styles.Strike = value;
      }
    }
    public LineColor LabelColor {
      get {
        return this.styles?.Wrap;
      }
      set {
        if (this.styles == null)
        {
          this.styles = new StyleBundle();
        }
        this.styles.Wrap = value;
      }
    }
    public LineColor BorderColor {
      get {
        return this.styles?.Shrink;
      }
      set {
        if (this.styles == null)
        {
          this.styles = new StyleBundle();
        }
        this.styles.Shrink = value;
      }
    }
  }
}
