/*
 * Presents the series lines of one chart as an ISeriesLines format owner. Its shape properties are
 * the chart's SeriesLine field, read and written directly. The element has no parent, and its text
 * members do nothing. Delete clears the field and repaints.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
#nullable disable

namespace GrapeCity.Spreadsheet.Charts
{
  internal sealed class SeriesLinesImpl : ISeriesLines, IChartFormatOwner
  {
    private Chart _chart;
    private ChartObject _chartObject;

    public SeriesLinesImpl(ChartObject chartObject, Chart chart)
    {
      this._chart = chart;
      this._chartObject = chartObject;
    }

    public IChartFormatOwner Parent => (IChartFormatOwner) null;

    public ShapeProperties GetAutoFormat(
      Theme theme,
      ChartObject chartObject)
    {
      // The automatic format is taken from the SeriesLine chart element of the stored chart
      // object, not from the chartObject argument.
      return ChartElementImpl.GetAutoFormat(theme, this._chartObject, this.Parent, ChartElement.SeriesLine, (Chart) null);
    }

    SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject) => SchemeColor.Default;

    /// <summary>
    /// A new wrapper bound to this owner is created on each access.
    /// </summary>
    public IBorder Border => (IBorder) new ChartBorder((IChartFormatOwner) this, this._chartObject);

    public IChartFormat Format => (IChartFormat) new ChartFormatImpl((IChartFormatOwner) this, this._chartObject);

    public ShapeProperties ShapeProperties
    {
      get => this._chart.SeriesLine;
      set => this._chart.SeriesLine = value;
    }

    public TextDocument TextDocument
    {
      get => (TextDocument) null;
      set
      {
      }
    }

    public bool CanChangeShapeType => false;

    void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
    {
    }

    public void SetText(string text, ChartObject chartObject)
    {
    }

    public void Delete()
    {
      // A null SeriesLine removes the lines, and the repaint that follows shows the change.
      this._chart.SeriesLine = (ShapeProperties) null;
      this.NotifyUI();
    }

    private void NotifyUI() => this._chartObject.Repaint();

    public TextDocument GetAutoTextDocument(ChartObject chartObject) => (TextDocument) null;

    public void OnUpdatedText()
    {
    }
  }
}
