/*
 * Has no state; Clone returns a new instance made by MemberwiseClone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ShapeMarker
  {
    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeMarker Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeMarker) this.MemberwiseClone();
  }
}
