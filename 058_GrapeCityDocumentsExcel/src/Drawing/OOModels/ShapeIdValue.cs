/*
 * Wraps one unsigned shape id, which is 0 until set; Clone is a MemberwiseClone, so the copy is
 * fully independent.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ShapeIdValue
  {
    private uint id;

    public uint Id
    {
      get => id;
      set => id = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeIdValue Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeIdValue) this.MemberwiseClone();
  }
}
