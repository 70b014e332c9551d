using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
  /// <summary>
  /// Holds a single TextRun2, which is null until set.
  /// </summary>
  internal class ShapeHolder
  {
    private TextRun2 shape;

    public TextRun2 Shape {
      get {
        return this.shape;
      }
      set {
        this.shape = value;
      }
    }
  }
}
