/*
 * Holds one DataLabelsFormat; ShapeContainer creates this wrapper on the first DataLabels
 * assignment.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class DataLabelsWrapper
{
  private DataLabelsFormat dataLabels;

  public DataLabelsFormat DataLabels
  {
    get => this.dataLabels;
    set => this.dataLabels = value;
  }
}
