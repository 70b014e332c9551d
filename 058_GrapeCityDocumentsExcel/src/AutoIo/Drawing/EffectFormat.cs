/*
 * Groups seven optional parts behind properties, each kept in its own lazily created container.
 * Colors, Stops and Pattern share one LineData, and every other property has a single-value
 * holder. A getter never allocates and returns null while its container is absent, so reading an
 * unset EffectFormat has no side effects. A setter creates the container on first write, even when
 * the value written is null, and later writes replace the stored value in place.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class EffectFormat
  {
    /// <summary>
    /// This is the shared backing for Colors, Stops and Pattern. After any one of them is set, the
    /// other two read through the same instance and stay null until they are set.
    /// </summary>
    private LineData data;
    private ColorHolder propertiesHolder;
    private GradientHolder gradientHolder;
    private PatternHolder patternHolder;
    private PictureHolder pictureHolder;
    private ShadowHolder shadowHolder;
    private ReflectionHolder textHolder;

    public GradientStops Colors
    {
      get
      {
        // The getter reads the field once into a local and returns null rather than dereferencing
        // an absent LineData.
        LineData data = this.data;
        return data != null ? data.Colors : (GradientStops) null;
      }
      set
      {
        // Writing null still allocates the LineData, and the getter then returns null just as it
        // did before any write.
        if (this.data == null)
          this.data = new LineData();
        this.data.Colors = value;
      }
    }

    public ColorRange Stops
    {
      get
      {
        LineData data = this.data;
        return data != null ? data.Stops : (ColorRange) null;
      }
      set
      {
        if (this.data == null)
          this.data = new LineData();
        this.data.Stops = value;
      }
    }

    public NameValuePair Pattern
    {
      get
      {
        LineData data = this.data;
        return data != null ? data.Pattern : (NameValuePair) null;
      }
      set
      {
        if (this.data == null)
          this.data = new LineData();
        this.data.Pattern = value;
      }
    }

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

    public ShapeContent PatternData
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
      // This uses ?. for the same null-on-absent rule as the ternary getters above.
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
