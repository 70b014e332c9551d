/*
 * Holds one DecorationMarker; ShapeContainer creates this wrapper on the first ChartArea
 * assignment.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ChartAreaWrapper
{
  private DecorationMarker chartArea;

  public DecorationMarker ChartArea
  {
    get => this.chartArea;
    set => this.chartArea = value;
  }
}
