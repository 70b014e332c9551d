/*
 * Holds one TextBodyWrapper2; ShapeContainer creates this wrapper on first assignment to Workbook.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class WorkbookWrapper
{
  private TextBodyWrapper2 workbook;

  public TextBodyWrapper2 Workbook
  {
    get => this.workbook;
    set => this.workbook = value;
  }
}
