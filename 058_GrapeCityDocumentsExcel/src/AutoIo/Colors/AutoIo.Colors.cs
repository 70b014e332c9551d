/*
 * Plain data holders describe a color scheme and its color choices. A ColorScheme holds a list of
 * ColorChoice objects, and each ColorChoice can point to up to six style objects, one per
 * property. StyleLinks, StyleSheet, StyleSet and StyleRecord store no border, fill or line values
 * themselves. They forward each such property to a private StyleBundle, and some also use a small
 * second holder such as ColorTriplet, TextWrapper or NamePair, which is created on the first write
 * through one of its properties. Until then every forwarded getter returns null. No call order is
 * required, and a read never allocates anything.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Colors
{
  /// <summary>
  /// Groups a named, identified scheme with an optional tint and its ordered list of color choices.
  /// Every member is a plain field with no validation, so null or empty values pass through
  /// unchanged.
  /// </summary>
  internal class ColorScheme
  {
    /// <summary>
    /// Nullable so that an absent tint can be told apart from a tint of 0.0. Null means no tint was
    /// set.
    /// </summary>
    private System.Nullable<double> tint;
    private string name;
    private string id;
    /// <summary>
    /// The setter stores the given list reference as is, with no copy. Later changes made through
    /// another reference to a mutable list show up here, and a null list stays null rather than
    /// being replaced by an empty one.
    /// </summary>
    private System.Collections.Generic.IReadOnlyList<ColorChoice> colors;

    public System.Nullable<double> Tint
    {
      get => this.tint;
      set => this.tint = value;
    }

    public string Name
    {
      get => this.name;
      set => this.name = value;
    }

    public string Id
    {
      get => this.id;
      set => this.id = value;
    }

    public System.Collections.Generic.IReadOnlyList<ColorChoice> Colors
    {
      get => this.colors;
      set => this.colors = value;
    }
  }

  /// <summary>
  /// Offers six independent slots, each typed to a different style class. Nothing here makes them
  /// exclusive, so any number can be set at once, and a reader must decide which one applies.
  /// </summary>
  internal class ColorChoice
  {
    private StyleLinks rgb;
    private StyleSheet indexed;
    private StyleSet theme;
    private StyleRecord auto;
    private ColorFormatSet gradient;
    private LabelColorFormatSet pattern;

    /// <summary>
    /// Unlike the holders it points to, a choice does no lazy creation of its own. Reading
    /// Rgb.ForegroundColor on a choice whose Rgb was never set throws a NullReferenceException, so
    /// callers test each slot for null first.
    /// </summary>
    public StyleLinks Rgb
    {
      get => this.rgb;
      set => this.rgb = value;
    }

    /// <summary>
    /// Same rule as Rgb: the slot is null until assigned, and only the StyleSheet it holds creates
    /// its own inner storage on demand.
    /// </summary>
    public StyleSheet Indexed
    {
      get => this.indexed;
      set => this.indexed = value;
    }

    public StyleSet Theme
    {
      get => this.theme;
      set => this.theme = value;
    }

    public StyleRecord Auto
    {
      get => this.auto;
      set => this.auto = value;
    }

    /// <summary>
    /// Gradient and Pattern hold format set objects rather than one of the four forwarding holders,
    /// so the lazy behaviour described for those holders does not apply to these two slots.
    /// </summary>
    public ColorFormatSet Gradient
    {
      get => this.gradient;
      set => this.gradient = value;
    }

    public LabelColorFormatSet Pattern
    {
      get => this.pattern;
      set => this.pattern = value;
    }
  }

  /// <summary>
  /// Backing store for the three color values of StyleLinks, which creates it on first write. All
  /// three slots start null.
  /// </summary>
  internal class ColorTriplet
  {
    private PercentValue primary;
    private PercentValue secondary;
    private PercentValue accent;

    public PercentValue Primary
    {
      get => this.primary;
      set => this.primary = value;
    }

    public PercentValue Secondary
    {
      get => this.secondary;
      set => this.secondary = value;
    }

    public PercentValue Accent
    {
      get => this.accent;
      set => this.accent = value;
    }
  }

  /// <summary>
  /// Backing store for the sixteen border, fill and line members that StyleLinks, StyleSheet,
  /// StyleSet and StyleRecord forward to. Each holder keeps its own instance in a private field
  /// that none of their properties returns, so values written through one holder are never seen
  /// through another.
  /// </summary>
  internal class StyleBundle
  {
    private SolidColor leftBorder;
    private SolidColor rightBorder;
    private OutlineStyle topBorder;
    private EffectsStyle bottomBorder;
    private SolidColor diagonalBorder;
    private GradientColor patternFill;
    /// <summary>
    /// GradientFill and AlignFill share the type PatternColor2 but are separate slots. Writing one
    /// leaves the other untouched, even when both hold the same object reference.
    /// </summary>
    private PatternColor2 gradientFill;
    private TextureFill effectFill;
    private ShadowFill shadeFill;
    private PatternColor2 alignFill;
    /// <summary>
    /// The six line members share the type LineColor and are independent. Setting one never sets or
    /// clears any other.
    /// </summary>
    private LineColor bold;
    private LineColor italic;
    private LineColor underline;
    private LineColor strike;
    private LineColor wrap;
    private LineColor shrink;

    public SolidColor LeftBorder
    {
      get => this.leftBorder;
      set => this.leftBorder = value;
    }

    public SolidColor RightBorder
    {
      get => this.rightBorder;
      set => this.rightBorder = value;
    }

    public OutlineStyle TopBorder
    {
      get => this.topBorder;
      set => this.topBorder = value;
    }

    public EffectsStyle BottomBorder
    {
      get => this.bottomBorder;
      set => this.bottomBorder = value;
    }

    public SolidColor DiagonalBorder
    {
      get => this.diagonalBorder;
      set => this.diagonalBorder = value;
    }

    public GradientColor PatternFill
    {
      get => this.patternFill;
      set => this.patternFill = value;
    }

    public PatternColor2 GradientFill
    {
      get => this.gradientFill;
      set => this.gradientFill = value;
    }

    public TextureFill EffectFill
    {
      get => this.effectFill;
      set => this.effectFill = value;
    }

    public ShadowFill ShadeFill
    {
      get => this.shadeFill;
      set => this.shadeFill = value;
    }

    public PatternColor2 AlignFill
    {
      get => this.alignFill;
      set => this.alignFill = value;
    }

    public LineColor Bold
    {
      get => this.bold;
      set => this.bold = value;
    }

    public LineColor Italic
    {
      get => this.italic;
      set => this.italic = value;
    }

    public LineColor Underline
    {
      get => this.underline;
      set => this.underline = value;
    }

    public LineColor Strike
    {
      get => this.strike;
      set => this.strike = value;
    }

    public LineColor Wrap
    {
      get => this.wrap;
      set => this.wrap = value;
    }

    public LineColor Shrink
    {
      get => this.shrink;
      set => this.shrink = value;
    }
  }

  /// <summary>
  /// Exposes the three ColorTriplet values and all sixteen StyleBundle values as its own
  /// properties, storing nothing directly. Setting a color value never creates the bundle, and
  /// setting a border or fill value never creates the triplet. Either backing object can therefore
  /// stay null while the other is populated.
  /// </summary>
  internal class StyleLinks
  {
    private ColorTriplet triplet;
    private StyleBundle bundle;

    public PercentValue ForegroundColor
    {
      get
      {
        // Copying the field into a local makes the null test and the member read use the same
        // object. Before any color setter has run, the result is null.
        ColorTriplet triplet = this.triplet;
        return triplet != null ? triplet.Primary : (PercentValue)null;
      }
      set
      {
        // The first color write creates the triplet, even one that assigns null. A later read
        // returns exactly what was last written, so a fresh instance and one whose foreground was
        // set to null read the same.
        if (this.triplet == null)
          this.triplet = new ColorTriplet();
        this.triplet.Primary = value;
      }
    }

    public PercentValue BackgroundColor
    {
      get
      {
        ColorTriplet triplet = this.triplet;
        return triplet != null ? triplet.Secondary : (PercentValue)null;
      }
      set
      {
        if (this.triplet == null)
          this.triplet = new ColorTriplet();
        this.triplet.Secondary = value;
      }
    }

    /// <summary>
    /// Uses the triplet's Accent slot, next to Primary for the foreground and Secondary for the
    /// background. All three share the one triplet, so the first write to any of them creates it
    /// for all.
    /// </summary>
    public PercentValue PatternColor
    {
      get
      {
        ColorTriplet triplet = this.triplet;
        return triplet != null ? triplet.Accent : (PercentValue)null;
      }
      set
      {
        if (this.triplet == null)
          this.triplet = new ColorTriplet();
        this.triplet.Accent = value;
      }
    }

    /// <summary>
    /// From here on each property passes straight through to the StyleBundle member of the same
    /// name. A holder that has only had color values written still returns null here, because only
    /// these setters create the bundle.
    /// </summary>
    public SolidColor LeftBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.LeftBorder : (SolidColor)null;
      }
      set
      {
        // The null check runs on every write, so the bundle is allocated once. Every later border,
        // fill and line write lands in that same instance and never replaces earlier values in
        // other slots.
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.LeftBorder = value;
      }
    }

    public SolidColor RightBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.RightBorder : (SolidColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.RightBorder = value;
      }
    }

    public OutlineStyle TopBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.TopBorder : (OutlineStyle)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.TopBorder = value;
      }
    }

    public EffectsStyle BottomBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.BottomBorder : (EffectsStyle)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.BottomBorder = value;
      }
    }

    public SolidColor DiagonalBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.DiagonalBorder : (SolidColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.DiagonalBorder = value;
      }
    }

    /// <summary>
    /// The type here, GradientColor, is exactly the type of the bundle member it forwards to.
    /// Values move across unchanged, with no conversion.
    /// </summary>
    public GradientColor PatternFill
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.PatternFill : (GradientColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.PatternFill = value;
      }
    }

    public PatternColor2 GradientFill
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.GradientFill : (PatternColor2)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.GradientFill = value;
      }
    }

    public TextureFill EffectFill
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.EffectFill : (TextureFill)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.EffectFill = value;
      }
    }

    public ShadowFill ShadeFill
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.ShadeFill : (ShadowFill)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.ShadeFill = value;
      }
    }

    public PatternColor2 AlignFill
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.AlignFill : (PatternColor2)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.AlignFill = value;
      }
    }

    /// <summary>
    /// Line properties follow the same rule. On a fresh instance, writing Bold creates the bundle,
    /// and Italic, Underline and the rest then read null from it, which matches the unset state.
    /// </summary>
    public LineColor Bold
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Bold : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Bold = value;
      }
    }

    public LineColor Italic
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Italic : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Italic = value;
      }
    }

    public LineColor Underline
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Underline : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Underline = value;
      }
    }

    public LineColor Strike
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Strike : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Strike = value;
      }
    }

    public LineColor Wrap
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Wrap : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Wrap = value;
      }
    }

    /// <summary>
    /// Last of the bundle-backed properties. Since every one shares the single bundle, their order
    /// of use does not matter.
    /// </summary>
    public LineColor Shrink
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Shrink : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Shrink = value;
      }
    }
  }

  /// <summary>
  /// Single-string holder that StyleSheet creates on demand as the store behind its Label.
  /// </summary>
  internal class TextWrapper
  {
    private string value;

    public string Value
    {
      get => this.value;
      set => this.value = value;
    }
  }

  /// <summary>
  /// Uses the same forwarding pattern as StyleLinks, with a text Label in place of the three color
  /// values. The label wrapper and the bundle are created independently, so writing only Label
  /// leaves every border and fill read returning null.
  /// </summary>
  internal class StyleSheet
  {
    private TextWrapper label;
    private StyleBundle bundle;

    public string Label
    {
      get
      {
        TextWrapper label = this.label;
        return label != null ? label.Value : (string)null;
      }
      set
      {
        // Assigning null to Label on a fresh sheet still creates the wrapper. The getter then
        // returns that null, which matches an unset label.
        if (this.label == null)
          this.label = new TextWrapper();
        this.label.Value = value;
      }
    }

    /// <summary>
    /// Border, fill and line properties pass through to this sheet's own bundle. They behave the
    /// same as in StyleLinks, including returning null before the first write.
    /// </summary>
    public SolidColor LeftBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.LeftBorder : (SolidColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.LeftBorder = value;
      }
    }

    public SolidColor RightBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.RightBorder : (SolidColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.RightBorder = value;
      }
    }

    public OutlineStyle TopBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.TopBorder : (OutlineStyle)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.TopBorder = value;
      }
    }

    public EffectsStyle BottomBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.BottomBorder : (EffectsStyle)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.BottomBorder = value;
      }
    }

    public SolidColor DiagonalBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.DiagonalBorder : (SolidColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.DiagonalBorder = value;
      }
    }

    public GradientColor PatternFill
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.PatternFill : (GradientColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.PatternFill = value;
      }
    }

    public PatternColor2 GradientFill
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.GradientFill : (PatternColor2)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.GradientFill = value;
      }
    }

    public TextureFill EffectFill
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.EffectFill : (TextureFill)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.EffectFill = value;
      }
    }

    public ShadowFill ShadeFill
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.ShadeFill : (ShadowFill)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.ShadeFill = value;
      }
    }

    public PatternColor2 AlignFill
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.AlignFill : (PatternColor2)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.AlignFill = value;
      }
    }

    /// <summary>
    /// Writing any one line property creates the shared bundle. The other line values stay null
    /// until they are written themselves.
    /// </summary>
    public LineColor Bold
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Bold : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Bold = value;
      }
    }

    public LineColor Italic
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Italic : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Italic = value;
      }
    }

    public LineColor Underline
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Underline : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Underline = value;
      }
    }

    public LineColor Strike
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Strike : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Strike = value;
      }
    }

    public LineColor Wrap
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Wrap : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Wrap = value;
      }
    }

    public LineColor Shrink
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Shrink : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Shrink = value;
      }
    }
  }

  /// <summary>
  /// Plain holder for an integer theme value and start and end percentages. Nothing checks their
  /// ranges or order, so a Start greater than End is stored as given.
  /// </summary>
  internal class ColorPair
  {
    private IntegerValue theme;
    private PercentValue start;
    private PercentValue end;

    public IntegerValue Theme
    {
      get => this.theme;
      set => this.theme = value;
    }

    public PercentValue Start
    {
      get => this.start;
      set => this.start = value;
    }

    public PercentValue End
    {
      get => this.end;
      set => this.end = value;
    }
  }

  /// <summary>
  /// Forwards border, fill and line properties to its own bundle, created on the first write
  /// through any of them. It also carries three optional settings that are plain fields and never
  /// touch the bundle.
  /// </summary>
  internal class StyleSet
  {
    private ColorPair pair;
    private StyleBundle bundle;
    private OptionalIntSetting geometry;
    private OptionalDoubleSetting outlineA;
    private OptionalDoubleSetting outlineB;

    /// <summary>
    /// Each getter here returns null until a setter has created the bundle. Each setter creates it
    /// once and then assigns into it.
    /// </summary>
    public SolidColor LeftBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.LeftBorder : (SolidColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.LeftBorder = value;
      }
    }

    public SolidColor RightBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.RightBorder : (SolidColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.RightBorder = value;
      }
    }

    public OutlineStyle TopBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.TopBorder : (OutlineStyle)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.TopBorder = value;
      }
    }

    public EffectsStyle BottomBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.BottomBorder : (EffectsStyle)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.BottomBorder = value;
      }
    }

    public SolidColor DiagonalBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.DiagonalBorder : (SolidColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.DiagonalBorder = value;
      }
    }

    public GradientColor PatternFill
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.PatternFill : (GradientColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.PatternFill = value;
      }
    }

    public PatternColor2 GradientFill
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.GradientFill : (PatternColor2)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.GradientFill = value;
      }
    }

    public ShadowFill ShadeFill
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.ShadeFill : (ShadowFill)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.ShadeFill = value;
      }
    }

    public PatternColor2 AlignFill
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.AlignFill : (PatternColor2)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.AlignFill = value;
      }
    }

    public LineColor Bold
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Italic : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Italic = value;
      }
    }

    public LineColor Italic
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Underline : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Underline = value;
      }
    }

    public LineColor Underline
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Wrap : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Wrap = value;
      }
    }

    public LineColor Strike
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Shrink : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Shrink = value;
      }
    }

    /// <summary>
    /// Geometry, OutlineA and OutlineB are stored directly. Setting them has no effect on whether
    /// the bundle exists, and reading them never returns a bundle value.
    /// </summary>
    public OptionalIntSetting Geometry
    {
      get => this.geometry;
      set => this.geometry = value;
    }

    public OptionalDoubleSetting OutlineA
    {
      get => this.outlineA;
      set => this.outlineA = value;
    }

    public OptionalDoubleSetting OutlineB
    {
      get => this.outlineB;
      set => this.outlineB = value;
    }
  }

  /// <summary>
  /// Two-string store that StyleRecord creates on the first write to FirstName or SecondName.
  /// </summary>
  internal class NamePair
  {
    private string first;
    private string second;

    public string First
    {
      get => this.first;
      set => this.first = value;
    }

    public string Second
    {
      get => this.second;
      set => this.second = value;
    }
  }

  /// <summary>
  /// Uses the same forwarding pattern as StyleSheet, with two name strings kept in one NamePair in
  /// place of a single label. The names and the bundle are created independently, so writing a name
  /// never makes a border or fill readable.
  /// </summary>
  internal class StyleRecord
  {
    private NamePair names;
    private StyleBundle bundle;

    public string FirstName
    {
      get
      {
        NamePair names = this.names;
        return names != null ? names.First : (string)null;
      }
      set
      {
        // Both names share this one pair. The first write to either name creates it, and the other
        // name then reads null until it is set.
        if (this.names == null)
          this.names = new NamePair();
        this.names.First = value;
      }
    }

    public string SecondName
    {
      get
      {
        NamePair names = this.names;
        return names != null ? names.Second : (string)null;
      }
      set
      {
        if (this.names == null)
          this.names = new NamePair();
        this.names.Second = value;
      }
    }

    /// <summary>
    /// Border, fill and line properties forward to this record's private bundle in the same way as
    /// in the other holders.
    /// </summary>
    public SolidColor LeftBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.LeftBorder : (SolidColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.LeftBorder = value;
      }
    }

    public SolidColor RightBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.RightBorder : (SolidColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.RightBorder = value;
      }
    }

    public OutlineStyle TopBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.TopBorder : (OutlineStyle)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.TopBorder = value;
      }
    }

    public EffectsStyle BottomBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.BottomBorder : (EffectsStyle)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.BottomBorder = value;
      }
    }

    public SolidColor DiagonalBorder
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.DiagonalBorder : (SolidColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.DiagonalBorder = value;
      }
    }

    public GradientColor PatternFill
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.PatternFill : (GradientColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.PatternFill = value;
      }
    }

    public PatternColor2 GradientFill
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.GradientFill : (PatternColor2)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.GradientFill = value;
      }
    }

    public TextureFill EffectFill
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.EffectFill : (TextureFill)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.EffectFill = value;
      }
    }

    public ShadowFill ShadeFill
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.ShadeFill : (ShadowFill)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.ShadeFill = value;
      }
    }

    public PatternColor2 AlignFill
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.AlignFill : (PatternColor2)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.AlignFill = value;
      }
    }

    public LineColor Bold
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Bold : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Bold = value;
      }
    }

    public LineColor Italic
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Italic : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Italic = value;
      }
    }

    public LineColor Underline
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Underline : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Underline = value;
      }
    }

    public LineColor Strike
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Strike : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Strike = value;
      }
    }

    public LineColor Wrap
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Wrap : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Wrap = value;
      }
    }

    /// <summary>
    /// Last forwarded property. Like the others, it allocates the bundle on its first write only if
    /// no earlier write already has.
    /// </summary>
    public LineColor Shrink
    {
      get
      {
        StyleBundle bundle = this.bundle;
        return bundle != null ? bundle.Shrink : (LineColor)null;
      }
      set
      {
        if (this.bundle == null)
          this.bundle = new StyleBundle();
        this.bundle.Shrink = value;
      }
    }
  }

  /// <summary>
  /// Single-string holder with no lazy creation or checks. A null value is stored and returned as
  /// is.
  /// </summary>
  internal class ValueHolder
  {
    private string value;

    public string Value
    {
      get => this.value;
      set => this.value = value;
    }
  }
}
