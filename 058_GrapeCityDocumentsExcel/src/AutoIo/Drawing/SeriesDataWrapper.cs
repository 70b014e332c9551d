/*
 * Holds one ShapeSettings; ShapeContainer creates this wrapper on first assignment to SeriesData.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class SeriesDataWrapper
{
  private ShapeSettings seriesData;

  public ShapeSettings SeriesData
  {
    get => this.seriesData;
    set => this.seriesData = value;
  }
}
