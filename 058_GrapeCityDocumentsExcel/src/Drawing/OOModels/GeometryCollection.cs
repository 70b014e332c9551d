/*
 * Wraps a list of fill geometries that starts empty; the setter stores the given list reference,
 * so the list may become null or be shared with the caller.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class GeometryCollection
  {
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.FillGeometry> geometries;

    public GeometryCollection() => this.geometries = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.FillGeometry>();

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.FillGeometry> Geometries
    {
      get => this.geometries;
      set => this.geometries = value;
    }
  }
}
