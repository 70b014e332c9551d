/*
 * Pairs an IntegerValue named Color with a string Caption. Both start null and are stored without
 * checks.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ErrorBarFormat
{
  private IntegerValue color;
  private string caption;

  public IntegerValue Color
  {
    get => this.color;
    set => this.color = value;
  }

  public string Caption
  {
    get => this.caption;
    set => this.caption = value;
  }
}
