/*
 * Wraps a single Drawing.ShapeInfo style in a settable property with no added logic; it reads null
 * until it is assigned.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using ShapeInfo = GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeInfo; // Excel.ShapeInfo is another class of this name
  internal class StyleHolder
  {
    private ShapeInfo style;

    public ShapeInfo Style {
      get {
        return this.style;
      }
      set {
        this.style = value;
      }
    }
  }
}
