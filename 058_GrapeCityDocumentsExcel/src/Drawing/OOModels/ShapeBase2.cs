/*
 * Derives from ShapeData and hides its DeepCopy with one that casts the result to ShapeBase2; a
 * call through a ShapeData reference still runs the base method.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ShapeBase2 : global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeData
  {
    public new global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeBase2 DeepCopy() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeBase2) base.DeepCopy();
  }
}
