/*
 * Narrows the inherited DeepCopy to return CalloutShape by casting the copy the base class
 * produces.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class CalloutShape : global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeBase2
  {
    public new global::GrapeCity.Documents.Excel.Drawing.OOModels.CalloutShape DeepCopy() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.CalloutShape) base.DeepCopy();
  }
}
