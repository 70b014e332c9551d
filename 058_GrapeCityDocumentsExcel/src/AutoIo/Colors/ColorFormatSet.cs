/*
 * Presents a named set of color and effect formats as flat properties backed by two lazily created
 * holders. Name is kept in a ValueHolder, and all sixteen format properties share one StyleBundle.
 * Getters read through null-conditionals, so they return null until a setter has created the
 * backing holder, and the first format setter creates the bundle for all the others. Each property
 * uses a StyleBundle member with a different name, for example PrimaryFormat with LeftBorder and
 * Gradient with PatternFill. Keep the mapping below when adding or renaming a property, or a value
 * lands in another slot.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Colors
{
  internal class ColorFormatSet
  {
    /// <summary>
    /// Backing holder for Name only; it stays null until Name is first set.
    /// </summary>
    private ValueHolder nameHolder;
    /// <summary>
    /// Shared store for every format property; whichever format setter runs first creates it, and
    /// nothing here resets it to null.
    /// </summary>
    private StyleBundle styles;

    public string Name {
      get {
        return this.nameHolder?.Value;
      }
      set {
        if (this.nameHolder == null)
        {
          this.nameHolder = new ValueHolder();
        }
        this.nameHolder.Value = value;
      }
    }
    /// <summary>
    /// Stored in StyleBundle.LeftBorder, while SecondaryFormat uses RightBorder, so the two read
    /// and write separate slots.
    /// </summary>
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
    /// <summary>
    /// Outline keeps an OutlineStyle in TopBorder and Effects keeps an EffectsStyle in
    /// BottomBorder; both of those types are declared with no members.
    /// </summary>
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
    /// <summary>
    /// Gradient writes StyleBundle.PatternFill, while Pattern writes GradientFill; the crossed
    /// names are what the bundle slots must keep.
    /// </summary>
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
    /// <summary>
    /// Glow and Pattern are both PatternColor2, but Glow uses AlignFill and Pattern uses
    /// GradientFill, so setting one never changes the other.
    /// </summary>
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
    /// The six LineColor properties from here to BorderColor map in order to Bold, Italic,
    /// Underline, Strike, Wrap and Shrink.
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
