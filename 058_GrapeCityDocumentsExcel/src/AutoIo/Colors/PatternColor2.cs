/*
 * Wraps one PercentValue color; the color format sets use it for both Pattern and Glow.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Colors
{
  internal class PatternColor2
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
