/*
 * Forwards Name to a DrawingLabel created on the first set, so Name reads null until then, while
 * Shape stays in this object's own field.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
  internal class ShapeBinding
  {
    private DrawingLabel label;
    private ShapeHolder shapeHolder;
    private TextRun2 shape;

    public TextPair Name {
      get {
        return this.label?.Name;
      }
      set {
        if (this.label == null)
        {
          this.label = new DrawingLabel();
        }
        this.label.Name = value;
      }
    }

    public TextRun2 Shape {
      get {
        return this.shape;
      }
      set {
        // Assigning Shape here leaves the inner label's own Shape untouched, so the two can hold
        // different runs.
        this.shape = value;
      }
    }
  }
}
