/*
 * Offers two flat properties over two inner holders that are created only when needed: TickLabels
 * lives in a TickHolder and ShapeFormat in a ShapeHolder. Reads return null until the matching
 * setter has run, and each setter creates its holder on first use.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;
using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)

internal class AxisHolder
{
  private TickHolder tickHolder;
  private ShapeHolder shapeHolder;

  public Series TickLabels
  {
    get => this.tickHolder?.TickLabels;
    set
    {
      if (this.tickHolder == null)
        this.tickHolder = new TickHolder();
      this.tickHolder.TickLabels = value;
    }
  }

  public TextRun2 ShapeFormat
  {
    get => this.shapeHolder?.ShapeFormat;
    set
    {
      if (this.shapeHolder == null)
        this.shapeHolder = new ShapeHolder();
      this.shapeHolder.ShapeFormat = value;
    }
  }
}
