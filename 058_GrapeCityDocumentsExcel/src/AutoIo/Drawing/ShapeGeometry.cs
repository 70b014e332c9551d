/*
 * A plain pair of a ShapeMetadata and a ShapeLink. Setters store references without copying, and
 * both start null.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class ShapeGeometry
  {
    private ShapeMetadata metadata;
    private ShapeLink link;

    public ShapeMetadata Metadata
    {
      get => this.metadata;
      set => this.metadata = value;
    }

    public ShapeLink Link
    {
      get => this.link;
      set => this.link = value;
    }
  }
}
