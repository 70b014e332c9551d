/*
 * Exposes seven values through two lazily created holders. Fill goes to a MarkerFormat. The other
 * six map onto slots of one shared PartFormats under different names, such as Position onto Border
 * and Visibility onto ThreeD. Each getter returns null while its holder is absent and does not
 * create it. Each setter creates the holder first, even when the assigned value is null.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class DataLabelsFormat
{
  private MarkerFormat marker;
  /// <summary>
  /// All six PartFormats-backed properties share this field. For example, setting Format first also
  /// creates the object that Offset and Spacing later read.
  /// </summary>
  private PartFormats parts;

  public IntegerValue Fill
  {
    get => this.marker?.Fill;
    set
    {
      if (this.marker == null)
        this.marker = new MarkerFormat();
      this.marker.Fill = value;
    }
  }

  public ShapeStyle Position
  {
    get => this.parts?.Border;
    set
    {
      if (this.parts == null)
        this.parts = new PartFormats();
      this.parts.Border = value;
    }
  }

  public TextStyleSet Format
  {
    get => this.parts?.Shadow;
    set
    {
      if (this.parts == null)
        this.parts = new PartFormats();
      this.parts.Shadow = value;
    }
  }

  public ChartFormat Alignment
  {
    get => this.parts?.Glow;
    set
    {
      if (this.parts == null)
        this.parts = new PartFormats();
      this.parts.Glow = value;
    }
  }

  public ChartStyle Offset
  {
    get => this.parts?.Reflection;
    set
    {
      if (this.parts == null)
        this.parts = new PartFormats();
      this.parts.Reflection = value;
    }
  }

  public ShapeFormat4 Spacing
  {
    get => this.parts?.Bevel;
    set
    {
      if (this.parts == null)
        this.parts = new PartFormats();
      this.parts.Bevel = value;
    }
  }

  public ShapeFormatWithText Visibility
  {
    get => this.parts?.ThreeD;
    set
    {
      if (this.parts == null)
        this.parts = new PartFormats();
      this.parts.ThreeD = value;
    }
  }
}
