/*
 * Holds one LegendFormat; ShapeContainer creates this wrapper on first assignment to Legend.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class LegendWrapper
{
  private LegendFormat legend;

  public LegendFormat Legend
  {
    get => this.legend;
    set => this.legend = value;
  }
}
