/*
 * Wraps a single Drawing.PatternFill frame in a settable property with no added logic; the field
 * reads null until it is assigned.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using PatternFill = GrapeCity.Documents.Excel.AutoIo.Drawing.PatternFill; // Excel.PatternFill is another class of this name
  internal class FrameHolder
  {
    private PatternFill frame;

    public PatternFill Frame {
      get {
        return this.frame;
      }
      set {
        this.frame = value;
      }
    }
  }
}
