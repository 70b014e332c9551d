/*
 * Groups the parts of one chart document in a single mutable object: a data source, a package,
 * drawing shape styles, document styles, strings, styles and text metadata. Every property is a
 * plain get/set with no checks, so any part may be unset. The caller decides which parts to fill
 * and in what order.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class ChartExDocument
  {
    private ChartDataSource sheet;
    private ChartPackage workbook;
    private ShapeStyleSet drawing;
    private DocumentStyles chart;
    private ChartExStringSet strings;
    private ChartExStyleSet styles;
    private TextItemList metadata;

    public ChartDataSource Sheet
    {
      get => this.sheet;
      set => this.sheet = value;
    }

    public ChartPackage Workbook
    {
      get => this.workbook;
      set => this.workbook = value;
    }

    public ShapeStyleSet Drawing
    {
      get => this.drawing;
      set => this.drawing = value;
    }

    public DocumentStyles Chart
    {
      get => this.chart;
      set => this.chart = value;
    }

    public ChartExStringSet Strings
    {
      get => this.strings;
      set => this.strings = value;
    }

    public ChartExStyleSet Styles
    {
      get => this.styles;
      set => this.styles = value;
    }

    public TextItemList Metadata
    {
      get => this.metadata;
      set => this.metadata = value;
    }
  }
}
