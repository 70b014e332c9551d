/*
 * Exposes seven values through two lazily created holders. Name is the Value of an AltText. The
 * other six map onto ShapeSettings slots under different names: Data onto Shapes, Categories onto
 * Group, Markers onto TextBox, Interval onto Transform, Offset onto Drawing and Orientation onto
 * Layout. TickWrapper holds one of these for ShapeContainer.Ticks.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ValueAxisFormat
{
  private AltText altText;
  /// <summary>
  /// One ShapeSettings backs all six non-Name properties. Whichever of their setters runs first
  /// creates it, even with a null value, and until then each of their getters returns null.
  /// </summary>
  private ShapeSettings settings;

  public string Name
  {
    get => this.altText?.Value;
    set
    {
      if (this.altText == null)
        this.altText = new AltText();
      this.altText.Value = value;
    }
  }

  public EmptyMarker Data
  {
    get => this.settings?.Shapes;
    set
    {
      if (this.settings == null)
        this.settings = new ShapeSettings();
      this.settings.Shapes = value;
    }
  }

  public PartFormats Categories
  {
    get => this.settings?.Group;
    set
    {
      if (this.settings == null)
        this.settings = new ShapeSettings();
      this.settings.Group = value;
    }
  }

  public SidePair Markers
  {
    get => this.settings?.TextBox;
    set
    {
      if (this.settings == null)
        this.settings = new ShapeSettings();
      this.settings.TextBox = value;
    }
  }

  public SeriesHolder2 Interval
  {
    get => this.settings?.Transform;
    set
    {
      if (this.settings == null)
        this.settings = new ShapeSettings();
      this.settings.Transform = value;
    }
  }

  public ShapeRun Offset
  {
    get => this.settings?.Drawing;
    set
    {
      if (this.settings == null)
        this.settings = new ShapeSettings();
      this.settings.Drawing = value;
    }
  }

  public PlaceholderMarker Orientation
  {
    get => this.settings?.Layout;
    set
    {
      if (this.settings == null)
        this.settings = new ShapeSettings();
      this.settings.Layout = value;
    }
  }
}
