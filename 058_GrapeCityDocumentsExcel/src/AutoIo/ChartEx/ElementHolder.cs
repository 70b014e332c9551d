/*
 * Wraps a single Drawing.GradientFill element as a settable property with no added logic; the
 * field reads null until it is assigned.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GradientFill = GrapeCity.Documents.Excel.AutoIo.Drawing.GradientFill; // Excel.GradientFill is another class of this name
  internal class ElementHolder
  {
    private GradientFill element;

    public GradientFill Element {
      get {
        return this.element;
      }
      set {
        this.element = value;
      }
    }
  }
}
