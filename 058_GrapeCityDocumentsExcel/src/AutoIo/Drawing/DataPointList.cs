/*
 * Holds the read-only PartFormats list behind ShapeContainer.DataPoints and keeps the reference
 * exactly as it is given.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class DataPointList
{
  private IReadOnlyList<PartFormats> dataPoints;

  public IReadOnlyList<PartFormats> DataPoints
  {
    get => this.dataPoints;
    set => this.dataPoints = value;
  }
}
