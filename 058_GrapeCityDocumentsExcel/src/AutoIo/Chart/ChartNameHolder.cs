/*
 * Wraps one string Text with no checks; null and empty values are stored as given.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;

internal class ChartNameHolder
{
  private string text;

  public string Text
  {
    get => this.text;
    set => this.text = value;
  }
}
