/*
 * Has no state; Clone returns a new instance made by MemberwiseClone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class EmptyModel
  {
    public global::GrapeCity.Documents.Excel.Drawing.OOModels.EmptyModel Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.EmptyModel) this.MemberwiseClone();
  }
}
