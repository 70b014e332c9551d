/*
 * Wraps one DoubleOrTextValue TextStyle; ChartTextInfo keeps an instance in its TextStyleInfo
 * slot.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;

internal class TextStyleHolder
{
  private DoubleOrTextValue textStyle;

  public DoubleOrTextValue TextStyle
  {
    get => this.textStyle;
    set => this.textStyle = value;
  }
}
