using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;
using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)

/// <summary>
/// Inner holder that AxisHolder creates on the first ShapeFormat set. Until then it is absent.
/// </summary>
internal class ShapeHolder
{
  private TextRun2 shapeFormat;

  public TextRun2 ShapeFormat
  {
    get => this.shapeFormat;
    set => this.shapeFormat = value;
  }
}
