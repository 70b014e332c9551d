/*
 * Formatting node for one kind of auxiliary line on a chart group: drop lines, high-low lines,
 * series lines or data-label leader lines. The kind chooses the default line format and decides
 * which group flag Delete clears. Apply and Create move the line format between this node and its
 * EntryList model, and formats are created against the group's parent chart.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal class ChartLines: ChartNodeBase, IChartLines, IConverter<EntryList>
  {
    private readonly ChartGroup group;
    private readonly ChartLineKind kind;
    private EntryList model;

    public ChartLines(ChartGroup series, ChartLineKind type)
    {
      this.group = series;
      this.kind = type;
    }

    public IChartFormat Format => (IChartFormat) this.Extension;

    protected override ShapeFormat CreateDefaultFormat()
    {
      switch (this.kind)
      {
        case ChartLineKind.DropLines:
          return this.CreateDropLinesFormat();
        case ChartLineKind.HiLoLines:
          return this.CreateHiLoLinesFormat();
        case ChartLineKind.SeriesLines:
          return this.CreateSeriesLinesFormat();
        case ChartLineKind.DlblsLeaderLines:
          return this.CreateLeaderLinesFormat();
        default:
          // Any other kind falls back to the base default format.
          return base.CreateDefaultFormat();
      }
    }

    /// <summary>
    /// 9525 EMU is 0.75 pt, at 12700 EMU per point. Series, drop and leader lines all use Dark1 at
    /// brightness 0.65 with this weight.
    /// </summary>
    private ShapeFormat CreateSeriesLinesFormat()
    {
      var format = base.CreateDefaultFormat();
      format.Line.Color.ObjectThemeColor = ThemeColor.Dark1;
            ((SolidColorFormat)format.Line.Color).Brightness = 0.65;
      format.Line.Weight = FormulaUtil.EmuToPoints(9525L);
      return format;
    }

    /// <summary>
    /// Same weight as the other kinds, but a brightness of 0.25 instead of 0.65.
    /// </summary>
    private ShapeFormat CreateHiLoLinesFormat()
    {
      var format = base.CreateDefaultFormat();
      format.Line.Color.ObjectThemeColor = ThemeColor.Dark1;
            ((SolidColorFormat)format.Line.Color).Brightness = 0.25;
      format.Line.Weight = FormulaUtil.EmuToPoints(9525L);
      return format;
    }

    private ShapeFormat CreateDropLinesFormat()
    {
      var format = base.CreateDefaultFormat();
      format.Line.Color.ObjectThemeColor = ThemeColor.Dark1;
            ((SolidColorFormat)format.Line.Color).Brightness = 0.65;
      format.Line.Weight = FormulaUtil.EmuToPoints(9525L);
      return format;
    }

    private ShapeFormat CreateLeaderLinesFormat()
    {
      var format = base.CreateDefaultFormat();
      format.Line.Color.ObjectThemeColor = ThemeColor.Dark1;
            ((SolidColorFormat)format.Line.Color).Brightness = 0.65;
      format.Line.Weight = FormulaUtil.EmuToPoints(9525L);
      return format;
    }

    /// <summary>
    /// Only drop, high-low and series lines clear a flag on the group. Deleting leader lines, or
    /// any other kind, does nothing.
    /// </summary>
    public override void Delete()
    {
      switch (this.kind)
      {
        default:
          break;
        case ChartLineKind.DropLines:
          this.group.HasDropLines = false;
          break;
        case ChartLineKind.HiLoLines:
          this.group.HasHiLoLines = false;
          break;
        case ChartLineKind.SeriesLines:
          this.group.HasSeriesLines = false;
          break;
      }
    }

    /// <summary>
    /// A null model releases the format. Otherwise the model is kept so that Create can reuse it.
    /// </summary>
    public void Apply(EntryList model, WorkbookContext3 seriesContext)
    {
      this.model = model;
      if (model == null)
      {
        this.ReleaseFormat();
      }
      else
      {
        this.ApplyFormat(model.Settings, seriesContext);
      }
    }

    /// <summary>
    /// When copyValueContent is true, the stored model itself is returned and its Settings
    /// overwritten. When it is false, a clone is filled and the stored model stays as it was. The
    /// format is always extracted with true, whatever the flag.
    /// </summary>
    public EntryList Create(WorkbookContext3 seriesContext, bool copyValueContent = true)
    {
      EntryList result = null;
      if (this.model != null)
        result = copyValueContent ? this.model : this.model.Clone();
      else
        result = new EntryList();
      result.Settings = this.ExtractFormat(seriesContext, true);
      return result;
    }

    protected override ShapeFormat CreateFormat()
    {
      return new ShapeFormat(this.group.ParentChart, null, null, null, null);
    }
  }
}
