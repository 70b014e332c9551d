/*
 * Wraps one TextureFill options value in a settable property with no added logic.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class OptionsHolder
  {
    private TextureFill options;

    public TextureFill Options {
      get {
        return this.options;
      }
      set {
        this.options = value;
      }
    }
  }
}
