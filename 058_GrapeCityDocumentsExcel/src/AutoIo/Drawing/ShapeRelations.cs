/*
 * A plain record of four references: a ShapeAnchor2 Path, a LegendEntry Connector, a
 * ShapeProperties3 Guide and an OptionGroup Arrow. Each starts null and is stored as given.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class ShapeRelations
  {
    private ShapeAnchor2 path;
    private LegendEntry connector;
    private ShapeProperties3 guide;
    private OptionGroup arrow;

    public ShapeAnchor2 Path
    {
      get => this.path;
      set => this.path = value;
    }

    public LegendEntry Connector
    {
      get => this.connector;
      set => this.connector = value;
    }

    public ShapeProperties3 Guide
    {
      get => this.guide;
      set => this.guide = value;
    }

    public OptionGroup Arrow
    {
      get => this.arrow;
      set => this.arrow = value;
    }
  }
}
