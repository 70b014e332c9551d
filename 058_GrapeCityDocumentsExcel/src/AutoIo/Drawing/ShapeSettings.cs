/*
 * A plain record of six references of different types: Shapes, Group, Transform, Drawing, TextBox
 * and Layout. Each is read and written directly, with no lazy holder in between. All start null,
 * and a setter overwrites the reference without touching the previous object.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class ShapeSettings
  {
    private EmptyMarker shapes;
    private PartFormats group;
    private SeriesHolder2 transform;
    private ShapeRun drawing;
    private SidePair textBox;
    private PlaceholderMarker layout;

    public EmptyMarker Shapes
    {
      get => this.shapes;
      set => this.shapes = value;
    }

    public PartFormats Group
    {
      get => this.group;
      set => this.group = value;
    }

    public SeriesHolder2 Transform
    {
      get => this.transform;
      set => this.transform = value;
    }

    public ShapeRun Drawing
    {
      get => this.drawing;
      set => this.drawing = value;
    }

    public SidePair TextBox
    {
      get => this.textBox;
      set => this.textBox = value;
    }

    public PlaceholderMarker Layout
    {
      get => this.layout;
      set => this.layout = value;
    }
  }
}
