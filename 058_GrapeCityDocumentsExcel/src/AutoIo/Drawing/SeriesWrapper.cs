/*
 * Holds one PartFormats; ShapeContainer creates this wrapper on first assignment to Series.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class SeriesWrapper
{
  private PartFormats series;

  public PartFormats Series
  {
    get => this.series;
    set => this.series = value;
  }
}
