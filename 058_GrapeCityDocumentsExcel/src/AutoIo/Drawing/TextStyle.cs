/*
 * Collects a text style's Content string and the full set of formatting parts: Fill, Line, Effect,
 * Properties, Gradient, PatternData, Picture and Shadow. Each part sits behind its own lazily
 * created container. Getters return null without allocating while a container is absent, and
 * setters allocate it on first write, null values included. Text is the exception: it reads and
 * writes the text field directly, so TextStyle and TextFormat2 can reference each other.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class TextStyle
  {
    /// <summary>
    /// Content goes through a TextContent wrapper rather than a plain string field, so the first
    /// write, even of null, allocates the wrapper.
    /// </summary>
    private TextContent content;
    private DrawingAnchorHolder fillHolder;
    private DrawingShapeHolder lineHolder;
    private DrawingPictureHolder effectHolder;
    private DrawingChartHolder chartHolder;
    private ColorHolder propertiesHolder;
    private GradientHolder gradientHolder;
    private PatternHolder patternHolder;
    private PictureHolder pictureHolder;
    private ShadowHolder shadowHolder;
    private ReflectionHolder reflectionHolder;
    private TextFormat2 text;

    public string Content
    {
      get
      {
        TextContent content = this.content;
        // Example: a fresh TextStyle reads null, and after Content = s it returns s from the
        // TextContent created by that write.
        return content != null ? content.Text : (string) null;
      }
      set
      {
        if (this.content == null)
          this.content = new TextContent();
        this.content.Text = value;
      }
    }

    public FillFormat2 Fill
    {
      get
      {
        // Fill, Line and Effect use the same holder types as ShapeFormat and return whatever the
        // holder's Anchor, Shape or Picture property yields.
        DrawingAnchorHolder holder = this.fillHolder;
        return holder != null ? holder.Anchor : (FillFormat2) null;
      }
      set
      {
        if (this.fillHolder == null)
          this.fillHolder = new DrawingAnchorHolder();
        this.fillHolder.Anchor = value;
      }
    }

    public LineFormat Line
    {
      get
      {
        DrawingShapeHolder holder = this.lineHolder;
        return holder != null ? holder.Shape : (LineFormat) null;
      }
      set
      {
        if (this.lineHolder == null)
          this.lineHolder = new DrawingShapeHolder();
        this.lineHolder.Shape = value;
      }
    }

    public EffectFormat Effect
    {
      get
      {
        DrawingPictureHolder holder = this.effectHolder;
        return holder != null ? holder.Picture : (EffectFormat) null;
      }
      set
      {
        if (this.effectHolder == null)
          this.effectHolder = new DrawingPictureHolder();
        this.effectHolder.Picture = value;
      }
    }

    public ShapeProperties Properties
    {
      get
      {
        // Each holder here belongs to this instance alone and is independent, so writing
        // Properties does not make Fill or Shadow non-null.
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
      // This is a plain field: unlike every other member here, no wrapper is allocated, and the
      // stored reference is returned as is.
      get => this.text;
      set => this.text = value;
    }
  }
}
