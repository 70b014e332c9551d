/*
 * Holds one Series TickLabels value; AxisHolder creates it on the first TickLabels set.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;

internal class TickHolder
{
  private Series tickLabels;

  public Series TickLabels
  {
    get => this.tickLabels;
    set => this.tickLabels = value;
  }
}
