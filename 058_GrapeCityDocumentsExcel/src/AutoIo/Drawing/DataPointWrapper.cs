/*
 * Holds one PartFormats; ShapeContainer creates this wrapper on first assignment to DataPoint.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class DataPointWrapper
{
  private PartFormats dataPoint;

  public PartFormats DataPoint
  {
    get => this.dataPoint;
    set => this.dataPoint = value;
  }
}
