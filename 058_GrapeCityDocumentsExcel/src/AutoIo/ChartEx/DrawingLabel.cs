/*
 * Pairs a TextPair name with a Drawing.TextRun2 shape as plain settable properties; ShapeBinding
 * creates one lazily when its Name is first set and reads Name through it.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
  internal class DrawingLabel
  {
    private TextPair name;
    private TextRun2 shape;

    public TextPair Name {
      get {
        return this.name;
      }
      set {
        this.name = value;
      }
    }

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
