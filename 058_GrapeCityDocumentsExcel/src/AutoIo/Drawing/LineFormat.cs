/*
 * Holds line settings in seven lazily created containers. Primary, Stops and Pattern share one
 * FillData, and Properties, Gradient, PatternData, Picture, Shadow and Text each have a
 * single-value holder. Reading never allocates and yields null while a container is missing. The
 * first write creates the container, and later writes overwrite the stored reference.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class LineFormat
  {
    /// <summary>
    /// This is shared by Primary, Stops and Pattern. Once any of them is set, the others read this
    /// instance's fields, which stay null until assigned.
    /// </summary>
    private FillData data;
    private ColorHolder propertiesHolder;
    private GradientHolder gradientHolder;
    private PatternHolder patternHolder;
    private PictureHolder pictureHolder;
    private ShadowHolder shadowHolder;
    private ReflectionHolder textHolder;

    public AnchorQuad Primary
    {
      get
      {
        FillData data = this.data;
        return data != null ? data.Primary : (AnchorQuad) null;
      }
      set
      {
        // The FillData is allocated even for a null value. The getter still returns null
        // afterwards, so callers cannot tell a null write from no write.
        if (this.data == null)
          this.data = new FillData();
        this.data.Primary = value;
      }
    }

    public ColorRange Stops
    {
      get
      {
        FillData data = this.data;
        return data != null ? data.Stops : (ColorRange) null;
      }
      set
      {
        if (this.data == null)
          this.data = new FillData();
        this.data.Stops = value;
      }
    }

    public NameValuePair Pattern
    {
      get
      {
        FillData data = this.data;
        return data != null ? data.Pattern : (NameValuePair) null;
      }
      set
      {
        if (this.data == null)
          this.data = new FillData();
        this.data.Pattern = value;
      }
    }

    /// <summary>
    /// The remaining six properties are separate from data: setting Primary leaves, for example,
    /// Gradient null and its holder unallocated.
    /// </summary>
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
      // This is the null-conditional form of the same absent-means-null rule.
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
