/*
 * Pairs a color choice with a path geometry and copies both deeply in Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class FillGeometry
  {
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorChoice color;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.PathGeometry geometry;

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.FillGeometry Clone()
    {
      // After MemberwiseClone, each non-null part is replaced by its own Clone, so the copy's
      // geometry gets new parameter and label lists from PathGeometry.Clone. Null parts stay null.
      global::GrapeCity.Documents.Excel.Drawing.OOModels.FillGeometry clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.FillGeometry) this.MemberwiseClone();
      if (this.color != null)
        clone.color = this.color.Clone();
      if (this.geometry != null)
        clone.geometry = this.geometry.Clone();
      return clone;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ColorChoice Color
    {
      get => color;
      set => color = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.PathGeometry Geometry
    {
      get => geometry;
      set => geometry = value;
    }
  }
}
