/*
 * Has the same six holder-backed properties as the other format classes, but no shared data block,
 * and exposes the PatternHolder's ShapeContent as Pattern rather than PatternData. Each getter
 * returns null until its holder exists and never creates one. Each setter creates its holder on
 * first write, null included, and then stores the value.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class OutlineFormat
  {
    /// <summary>
    /// The six holders are independent: assigning one property allocates only that holder and
    /// leaves the others null.
    /// </summary>
    private ColorHolder propertiesHolder;
    private GradientHolder gradientHolder;
    private PatternHolder patternHolder;
    private PictureHolder pictureHolder;
    private ShadowHolder shadowHolder;
    private ReflectionHolder textHolder;

    public ShapeProperties Properties
    {
      get
      {
        ColorHolder holder = this.propertiesHolder;
        return holder != null ? holder.Value : (ShapeProperties) null;
      }
      set
      {
        if (this.propertiesHolder == null)
          this.propertiesHolder = new ColorHolder();
        this.propertiesHolder.Value = value;
      }
    }

    public SeriesInfo Gradient
    {
      get
      {
        GradientHolder holder = this.gradientHolder;
        return holder != null ? holder.Value : (SeriesInfo) null;
      }
      set
      {
        if (this.gradientHolder == null)
          this.gradientHolder = new GradientHolder();
        this.gradientHolder.Value = value;
      }
    }

    /// <summary>
    /// This uses the same PatternHolder as PatternData in FillFormat2, EffectFormat and LineFormat;
    /// only the property name differs.
    /// </summary>
    public ShapeContent Pattern
    {
      get
      {
        PatternHolder holder = this.patternHolder;
        return holder != null ? holder.Value : (ShapeContent) null;
      }
      set
      {
        if (this.patternHolder == null)
          this.patternHolder = new PatternHolder();
        this.patternHolder.Value = value;
      }
    }

    public ShapeDrawing Picture
    {
      // ?. returns null when pictureHolder is absent, matching the ternary getters.
      get => this.pictureHolder?.Value;
      set
      {
        if (this.pictureHolder == null)
          this.pictureHolder = new PictureHolder();
        this.pictureHolder.Value = value;
      }
    }

    public ShapeAnchor Shadow
    {
      get => this.shadowHolder?.Value;
      set
      {
        if (this.shadowHolder == null)
          this.shadowHolder = new ShadowHolder();
        this.shadowHolder.Value = value;
      }
    }

    public TextFormat2 Text
    {
      get => this.textHolder?.Value;
      set
      {
        if (this.textHolder == null)
          this.textHolder = new ReflectionHolder();
        this.textHolder.Value = value;
      }
    }
  }
}
