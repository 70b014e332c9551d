/*
 * Presents either the up bars or the down bars of one chart as a format owner, chosen by the
 * upBars flag. ShapeProperties reads and writes the matching UpBarSpPr or DownBarSpPr on the
 * chart's UpDownBars object. The automatic format uses the matching UpBar or DownBar chart
 * element. Delete drops the whole UpDownBars object and repaints.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
#nullable disable

namespace GrapeCity.Spreadsheet.Charts
{
  internal sealed class UpDownBarsImpl : IUpDownBars, IChartFormatOwner
  {
    private ChartObject _chartObject;
    private Chart _chart;
    /// <summary>
    /// True selects the up bars and false selects the down bars, both for the stored formatting and
    /// for the automatic format.
    /// </summary>
    private bool _upBars;

    public UpDownBarsImpl(ChartObject chartObject, Chart chart, bool upBars)
    {
      this._chartObject = chartObject;
      this._chart = chart;
      this._upBars = upBars;
    }

    public IChartFormatOwner Parent => (IChartFormatOwner) null;

    public ShapeProperties GetAutoFormat(
      Theme theme,
      ChartObject chartObject)
    {
      return ChartElementImpl.GetAutoFormat(theme, this._chartObject, this.Parent, this._upBars ? ChartElement.UpBar : ChartElement.DownBar, (Chart) null);
    }

    SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject) => SchemeColor.Default;

    public IChartFormat Format => (IChartFormat) new ChartFormatImpl((IChartFormatOwner) this, this._chartObject);

    public ShapeProperties ShapeProperties
    {
      // Both accessors go through _chart.UpDownBars, so it must be non-null; Delete sets it to
      // null.
      get => this._upBars ? this._chart.UpDownBars.UpBarSpPr : this._chart.UpDownBars.DownBarSpPr;
      set
      {
        if (this._upBars)
          this._chart.UpDownBars.UpBarSpPr = value;
        else
          this._chart.UpDownBars.DownBarSpPr = value;
      }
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
      // Clears the up bars and the down bars together, not only the kind this wrapper stands for.
      this._chart.UpDownBars = (UpDownBars) null;
      this.NotifyUI();
    }

    private void NotifyUI() => this._chartObject.Repaint();

    public TextDocument GetAutoTextDocument(ChartObject chartObject) => (TextDocument) null;

    public void OnUpdatedText()
    {
    }
  }
}
