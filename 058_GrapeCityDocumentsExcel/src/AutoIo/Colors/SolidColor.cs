/*
 * Wraps one PercentValue color; it backs PrimaryFormat, SecondaryFormat and Highlight in the
 * format sets.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Colors
{
  internal class SolidColor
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
