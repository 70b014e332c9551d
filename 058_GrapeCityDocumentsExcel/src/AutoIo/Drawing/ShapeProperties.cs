/*
 * A record of three strings and five sub-objects: Geometry, SoftEdge, Reflection, ThreeD and
 * Scene3D. It is the value the format classes keep in their ColorHolder and expose as Properties.
 * Every member is a plain field that starts null and is assigned by reference.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class ShapeProperties
  {
    private string name;
    private string title;
    private string description;
    /// <summary>
    /// Geometry leads on to ShapeMetadata and ShapeLink through ShapeGeometry.
    /// </summary>
    private ShapeGeometry geometry;
    private ShapeStyleSet softEdge;
    private GroupFormat reflection;
    private DocumentStyles threeD;
    private ExtensionFlags scene3D;

    public string Name
    {
      get => this.name;
      set => this.name = value;
    }

    public string Title
    {
      get => this.title;
      set => this.title = value;
    }

    public string Description
    {
      get => this.description;
      set => this.description = value;
    }

    public ShapeGeometry Geometry
    {
      get => this.geometry;
      set => this.geometry = value;
    }

    public ShapeStyleSet SoftEdge
    {
      get => this.softEdge;
      set => this.softEdge = value;
    }

    public GroupFormat Reflection
    {
      get => this.reflection;
      set => this.reflection = value;
    }

    public DocumentStyles ThreeD
    {
      get => this.threeD;
      set => this.threeD = value;
    }

    public ExtensionFlags Scene3D
    {
      get => this.scene3D;
      set => this.scene3D = value;
    }
  }
}
