/*
 * Holds one RefText border with no checks; ChartSeriesWrapper creates it only when needed, behind
 * BorderFormat.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;

internal class BorderHolder
{
  private RefText border;

  public RefText Border
  {
    get => this.border;
    set => this.border = value;
  }
}
