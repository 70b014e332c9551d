/*
 * Exposes fill settings as flat properties over seven lazily created containers. Key, Primary,
 * Secondary and Pattern all forward to one FillBase, while Properties, Gradient, PatternData,
 * Picture, Shadow and Text each sit in their own holder. Getters allocate nothing and report null
 * until their container exists, and setters create the container on first write and then store
 * into it. Only that first group differs from EffectFormat and LineFormat.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class FillFormat2
  {
    /// <summary>
    /// One FillBase backs four properties, so setting Key alone also makes Primary, Secondary and
    /// Pattern read from the same instance. Those three keep returning null until they are
    /// assigned.
    /// </summary>
    private FillBase fillBase;
    private ColorHolder propertiesHolder;
    private GradientHolder gradientHolder;
    private PatternHolder patternHolder;
    private PictureHolder pictureHolder;
    private ShadowHolder shadowHolder;
    private ReflectionHolder textHolder;

    public string Key
    {
      get
      {
        FillBase fillBase = this.fillBase;
        // Example: on a fresh instance Key reads null. After Primary = q, Key still reads null,
        // because the key field of the new FillBase was never set.
        return fillBase != null ? fillBase.Key : (string) null;
      }
      set
      {
        // The FillBase is created even when value is null, so a null write leaves an allocated
        // FillBase behind.
        if (this.fillBase == null)
          this.fillBase = new FillBase();
        this.fillBase.Key = value;
      }
    }

    public AnchorQuad Primary
    {
      get
      {
        FillBase fillBase = this.fillBase;
        return fillBase != null ? fillBase.Primary : (AnchorQuad) null;
      }
      set
      {
        if (this.fillBase == null)
          this.fillBase = new FillBase();
        this.fillBase.Primary = value;
      }
    }

    public AnchorQuad Secondary
    {
      get
      {
        FillBase fillBase = this.fillBase;
        return fillBase != null ? fillBase.Secondary : (AnchorQuad) null;
      }
      set
      {
        if (this.fillBase == null)
          this.fillBase = new FillBase();
        this.fillBase.Secondary = value;
      }
    }

    public NameValuePair Pattern
    {
      get
      {
        FillBase fillBase = this.fillBase;
        return fillBase != null ? fillBase.Pattern : (NameValuePair) null;
      }
      set
      {
        if (this.fillBase == null)
          this.fillBase = new FillBase();
        this.fillBase.Pattern = value;
      }
    }

    public ShapeProperties Properties
    {
      get
      {
        // This holder is independent of fillBase: writing Properties does not create a FillBase,
        // and writing Key does not create this holder.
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
      // ?. gives the same null-when-absent result as the explicit ternary in the getters above.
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
