/*
 * Wraps one string Value with no checks; ChartTextInfo holds it as TextValue.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;

internal class TextValueHolder
{
  private string value;

  public string Value
  {
    get => this.value;
    set => this.value = value;
  }
}
