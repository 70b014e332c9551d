/*
 * Formats the back wall, the side wall, or both together on a chart object, chosen by two flags.
 * Writes go to each selected wall's Surface. When both walls are selected, reading ShapeProperties
 * returns a merged object that holds only the line settings the walls share, and Thickness reports
 * the back wall's value. ClearFormats rebuilds the wall formatting from the chart style and the
 * color style.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
#nullable disable

namespace GrapeCity.Spreadsheet.Charts
{
  internal sealed class WallsImpl : IWalls, IChartFormatOwner
  {
    private ChartObject _chartObject;
    private bool _backWall;
    private bool _sideWall;

    internal WallsImpl(ChartObject chartObject, bool backWall, bool sideWall)
    {
      this._chartObject = chartObject;
      this._backWall = backWall;
      this._sideWall = sideWall;
    }

    public IChartFormatOwner Parent => (IChartFormatOwner) null;

    public ShapeProperties GetAutoFormat(
      Theme theme,
      ChartObject chartObject)
    {
      return ChartElementImpl.GetAutoFormat(theme, this._chartObject, this.Parent, ChartElement.Wall, (Chart) null);
    }

    SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject) => SchemeColor.Default;

    public void ClearFormats()
    {
      // Styled properties for the Wall element are recolored with the chart's color style and
      // marked Immune before being assigned.
      ShapeProperties shapeProperties1 = this._chartObject.ApplyChartStyle((ShapeProperties) null, ChartElement.Wall, (Chart) null);
      if (shapeProperties1 != null)
      {
        shapeProperties1 = shapeProperties1.ApplyChartStyleColor(this._chartObject.ColorStyle);
        shapeProperties1.Immune();
      }
      if (this._backWall)
      {
        Surface backWall = this._chartObject._backWall;
        ShapeProperties shapeProperties3;
        // When both walls are reset, the back wall gets a clone, so the two walls never share one
        // ShapeProperties instance. The side wall keeps the original.
        if (!this._sideWall)
        {
          shapeProperties3 = shapeProperties1;
        }
        else
        {
          shapeProperties3 = (shapeProperties1 != null ? shapeProperties1.Clone(false) : (ShapeProperties) null);
        }
        backWall.ShapeProperties = shapeProperties3;
      }
      if (this._sideWall)
        this._chartObject._sideWall.ShapeProperties = shapeProperties1;
      this.NotifyUI();
    }

    private void NotifyUI() => this._chartObject.Repaint();

    public TextDocument GetAutoTextDocument(ChartObject chartObject) => (TextDocument) null;

    public IChartFormat Format => (IChartFormat) new ChartFormatImpl((IChartFormatOwner) this, this._chartObject);

    public ShapeProperties ShapeProperties
    {
      get
      {
        // Side wall only returns the side wall's properties, back wall only returns the back
        // wall's, and both returns a fresh merged object. With neither flag set, the side wall's
        // properties are returned.
        if (!this._backWall)
          return this._chartObject._sideWall.ShapeProperties;
        return !this._sideWall ? this._chartObject._backWall.ShapeProperties : (ShapeProperties) new WallsImpl.WallsShapeProperties(this._chartObject);
      }
      set
      {
        if (this._backWall)
        {
          ShapeProperties spPr = this._chartObject._backWall.ShapeProperties;
          // The value is composited onto each selected wall's current properties rather than
          // replacing them, and each result is marked Immune.
          this._chartObject._backWall.ShapeProperties = spPr = spPr.Composite(value, false);
          spPr.Immune();
        }
        if (!this._sideWall)
          return;
        ShapeProperties spPr1 = this._chartObject._sideWall.ShapeProperties;
        this._chartObject._sideWall.ShapeProperties = spPr1 = spPr1.Composite(value, false);
        spPr1.Immune();
      }
    }

    public TextDocument TextDocument
    {
      get => (TextDocument) null;
      set
      {
      }
    }

    public int Thickness
    {
      // When both walls are selected, the back wall's thickness is reported.
      get => !this._backWall ? this._chartObject._sideWall.Thickness : this._chartObject._backWall.Thickness;
      set
      {
        if (this._backWall)
          this._chartObject._backWall.Thickness = value;
        if (this._sideWall)
          this._chartObject._sideWall.Thickness = value;
        this.NotifyUI();
      }
    }

    public bool CanChangeShapeType => false;

    void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
    {
    }

    public void SetText(string text, ChartObject chartObject)
    {
    }

    public void OnUpdatedText()
    {
    }

    /// <summary>
    /// Built for the both-walls case. The constructor keeps only the line properties that GetCommon
    /// finds shared by the two walls. If either wall has no line properties, this class sets no
    /// line settings.
    /// </summary>
    private sealed class WallsShapeProperties : ShapeProperties
    {
      private ChartObject _chartObject;
      private ShapeProperties _spPr;

      public WallsShapeProperties(ChartObject chartObject)
        : base(false)
      {
        this._chartObject = chartObject;
        this.UpdateCommonStyle(chartObject._backWall.ShapeProperties, chartObject._sideWall.ShapeProperties);
      }

      private void UpdateCommonStyle(ShapeProperties spPr1, ShapeProperties spPr2)
      {
        if (spPr1._lineProperties == null || spPr2._lineProperties == null)
          return;
        this._lineProperties = spPr1._lineProperties.GetCommon(spPr2._lineProperties);
      }
    }
  }
}
