/*
 * Wraps one PercentValue color; the six LineColor slots and OptionalDoubleSetting.Line use it.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Colors
{
  internal class LineColor
  {
    private PercentValue color;

    public PercentValue Color {
      get {
        return this.color;
      }
      set {
        this.color = value;
      }
    }

  }
}
