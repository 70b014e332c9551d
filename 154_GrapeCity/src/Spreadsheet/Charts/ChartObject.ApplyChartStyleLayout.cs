/*
 * Maps a chart style id onto concrete layout settings for one chart: legend placement, tick marks,
 * axis and gridline visibility, data labels, the chart title, 3D view angles, gap depth, doughnut
 * hole size and box-and-whisker options. ApplyChartStyleLayout looks up the plot area, the first
 * chart group and its axes once, then runs the switch case for the current style id, and each case
 * calls plot-area and chart helpers in a fixed order. The static type predicates let a case vary
 * its settings by the chart's actual type, and ResetView3DRotation gives several 3D cases a shared
 * camera. Every path, including ids with no case, ends by applying gap width and overlap.
 */
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GridLinesVisibility = GrapeCity.Spreadsheet.Charts.PlotArea.GridLinesVisibility;

namespace GrapeCity.Spreadsheet.Charts
{
  public partial class ChartObject : GraphicObject, IChartObject, IDrawingObject, IShapeRange, IShapeBase, ICompositeShape, ISheet, IShapes, IChart, ICellRangeDataSourceOwner<NumberValue>, ICellRangeDataSourceOwner<GrapeCity.Spreadsheet.Charts.Data.StringValue>, ICellRangeDataSourceOwner<double>, IChartGroups
  {
    /// <summary>
    /// Applies the layout tied to this.Style.Id to the chart's legend, title, axes, gridlines,
    /// labels and 3D view. oldStyle is optional and defaults to null. Many helpers receive it, and
    /// several cases pass extra gridline masks or different box-whisker settings only when it is
    /// non-null, so calling with and without it can change different elements. Style must be
    /// non-null because its Id is read directly. The first chart group must also be non-null,
    /// because its axis ids are read before the switch.
    /// </summary>
    internal void ApplyChartStyleLayout(ChartStyle oldStyle = null)
    {
      // All plot-area work in the switch goes through this one reference, so every case acts on
      // the plot area the chart holds when the method starts.
      var plotArea1 = this._plotArea;
      // Only the first chart group is read. Its axis ids select the value and category axes below,
      // and it is the object whose GapDepth and doughnut HoleSizeInternal are assigned in the 3D
      // and doughnut cases.
      var chart1 = plotArea1.GetChart(0);
      // This is null when the first group is not a ChartEx. Cases 389 and 397 call
      // HideConnectorLine through the null-conditional operator, so for other chart groups that
      // step is simply skipped.
      var chartEx = chart1 as ChartEx;
      // The value and category axes are resolved by the ids stored on the first group. Cases 307
      // to 311 and 310 test these locals for null before they set tick marks or Deleted on them.
      var valueAxis = plotArea1.GetAxis(chart1.ValueAxisId);
      var categoryAxis = plotArea1.GetAxis(chart1.CategoryAxisId);
      // The series axis is looked up apart from the chart group's ids. Only the 307 to 309 group
      // and case 311 use it, each behind a null test.
      var seriesAxis = plotArea1.GetSeriesAxis();
      // This workbook is passed to ShowChartTitle and ShowLegend. Some cases pass
      // Worksheet.Workbook again instead of this local; both read the same property.
      var book = Worksheet.Workbook;
      // The chart type is read once before the switch and drives every type-dependent branch: bar,
      // scatter, bubble, doughnut, surface top view, stock, histogram and Pareto. Calls made
      // inside a case do not refresh this local, except in case 272, which reads it again.
      var actualChartType1 = this.GetChartType();
      // These are gridline masks built per case. glv is passed as the first mask to
      // ShowHideGridlines. hiddenGlv is passed as the second mask, and only cases 270 and 272 use
      // it.
      GridLinesVisibility glv;
      GridLinesVisibility hiddenGlv;
      // gapDepth holds the computed GapDepth for the 293/294 and 347 to 349 groups. flag holds the
      // marker choice for 332/342. All four of these locals are assigned only inside the cases
      // that read them.
      int gapDepth;
      bool flag;
      // Each id or group of ids has its own sequence of calls. An id with no matching case changes
      // nothing here and goes straight to ApplyGapWidthAndOverlap after the switch. Inside a case
      // the calls run in the order written. Some cases differ from another only in that order; for
      // example, 216 positions the legend after the axis and gridline calls, while 215 does it
      // first.
      switch (this.Style.Id)
      {
        // Style 201 places the legend at the bottom and clears both tick mark arguments. It calls
        // the Axis layout with two true flags, puts major gridlines on the value axis only, and
        // calls the minor-gridline layout with no axis list.
        case 201:
          // SetLegendPosition is called only when a legend already exists; this case never creates
          // one. After positioning, _layout is set to null. Because that runs after
          // SetLegendPosition, whatever layout object the legend holds at that point is discarded.
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Bottom, true, true);
            this._legend._layout = null;
          }
          // Both nullable arguments are TickMark.None. The same call appears in most cases below
          // and is how those cases clear tick marks before or after their axis steps.
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          // In this form the Axis element takes two booleans. Most other cases pass an explicit
          // AxisType list instead, as 203 does with Value and Category.
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, true, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          // This call passes no axis list. Cases that put minor gridlines on an axis, such as 212,
          // pass AxisType.Value explicitly, so this bare form is what the styles without named
          // minor gridlines use.
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 202 places the legend on top. Only the category axis goes to the Axis layout, with
        // a trailing true. Major gridlines go on the category axis, and value labels with leader
        // lines sit at OutsideEnd.
        case 202:
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Top, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, new AxisType[] { AxisType.Category }, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          // The labels show the value plus leader lines at OutsideEnd. oldStyle is forwarded as
          // the last argument, as in every ShowDataLabels call in this method.
          plotArea1.ShowDataLabels(this, DataLabelPosition.OutsideEnd, false, false, DataLabelVisibilities.Value | DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          break;
        // Style 203 places the legend on top, like 202, but passes both the value and category
        // axes to the Axis layout. Its major-gridline call names no axis.
        case 203:
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Top, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 204 matches 202 except that its major-gridline call names no axis and its value
        // labels sit at InsideEnd instead of OutsideEnd.
        case 204:
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Top, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, new AxisType[] { AxisType.Category }, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          plotArea1.ShowDataLabels(this, DataLabelPosition.InsideEnd, false, false, DataLabelVisibilities.Value | DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          break;
        // Style 205 places the legend at the bottom and passes only the category axis to the Axis
        // layout. It puts major gridlines on the value axis and adds InsideEnd value labels with
        // leader lines.
        case 205:
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Bottom, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, new AxisType[] { AxisType.Category }, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          plotArea1.ShowDataLabels(this, DataLabelPosition.InsideEnd, false, false, DataLabelVisibilities.Value | DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          break;
        // Styles 206, 207, 209 and 340 share one layout: bottom legend, no tick marks, value and
        // category axes, and major gridlines on the value axis only. Styles 210 and 215 repeat
        // exactly these calls in their own cases.
        case 206:
        case 207:
        case 209:
        case 340:
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Bottom, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 208 differs from the 206 group only in that its major-gridline call also names the
        // category axis.
        case 208:
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Bottom, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 210 runs the same calls, in the same order, as the 206 group.
        case 210:
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Bottom, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 211 places the legend on top and lays out the value and category axes. Its
        // major-gridline call names no axis.
        case 211:
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Top, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 212 names the value axis for both the major-gridline and the minor-gridline calls;
        // case 225 later does the same.
        case 212:
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Top, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor, AxisType.Value);
          break;
        // Style 213 places the legend on top and puts major gridlines on both the value and
        // category axes.
        case 213:
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Top, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 214 places the legend on top and puts major gridlines on the category axis only.
        case 214:
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Top, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 215 runs the same calls as the 206 group.
        case 215:
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Bottom, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 216 makes the same calls as 215, but the legend step comes last instead of first.
        case 216:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Bottom, true, true);
            this._legend._layout = null;
          }
          break;
        // Cases 217 to 226 position the legend without clearing _layout afterwards, so the legend
        // keeps whatever layout SetLegendPosition leaves in place.
        case 217:
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 218 adds InsideEnd value labels without leader lines, placed between the axis call
        // and the gridline calls.
        case 218:
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowDataLabels(this, DataLabelPosition.InsideEnd, false, false, DataLabelVisibilities.Value, false, null, true, oldStyle);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Styles 219 and 220 run the 206 group's calls without clearing the legend's _layout.
        case 219:
        case 220:
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 221 sets tick marks through the two per-axis helpers instead of ShowTickMarks.
        // Each helper gets Outside as its first argument and None for all the rest.
        case 221:
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          // This helper takes six TickMark arguments and the secondary-category helper on the next
          // line takes four. Only the first argument of each is Outside here.
          plotArea1.ShowPrimaryAxisTickMarks(TickMark.Outside, TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
          plotArea1.ShowSecondaryCatAxisTickMarks(TickMark.Outside, TickMark.None, TickMark.None, TickMark.None);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 222 also calls ShowChartTitle with the workbook, between the tick mark step and
        // the axis step.
        case 222:
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          this.ShowChartTitle(book);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 223 does not call ShowChartTitle. It only clears Overlay on a title that already
        // exists, and it positions the legend last.
        case 223:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          if (this._title != null)
            this._title.Overlay = false;
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          break;
        // Style 224 places the legend on top and sets Outside on the first tick mark argument of
        // each per-axis helper. Its major-gridline call names no axis.
        case 224:
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          plotArea1.ShowPrimaryAxisTickMarks(TickMark.Outside, TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
          plotArea1.ShowSecondaryCatAxisTickMarks(TickMark.Outside, TickMark.None, TickMark.None, TickMark.None);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 225 shows the title between tick mark calls, names the value axis for both major
        // and minor gridlines, and places the legend on top as its final step.
        case 225:
          plotArea1.ShowPrimaryAxisTickMarks(TickMark.Outside, TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
          plotArea1.ShowSecondaryCatAxisTickMarks(TickMark.Outside, TickMark.None, TickMark.None, TickMark.None);
          this.ShowChartTitle(book);
          plotArea1.ShowPrimaryAxisTickMarks(TickMark.Outside, TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor, AxisType.Value);
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          break;
        // Style 226 is the 206 layout with the legend on top instead of at the bottom.
        case 226:
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Styles 240 and 250 choose gridlines first from the style id and then from the chart
        // type. The type checks replace the id-based choice rather than adding to it.
        case 240:
        case 250:
          // For example, style 250 on a chart that is neither bar nor scatter gives
          // PrimaryCatMajor. On a scatter chart that is replaced by PrimaryValMajor |
          // PrimaryCatMajor. On a bar chart, either id ends with value major plus category major
          // and minor.
          glv = this.Style.Id == 240 ? GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor : GridLinesVisibility.PrimaryCatMajor;
          if (ChartObject.IsBarChartType(actualChartType1))
            glv = GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryCatMinor;
          else if (ChartObject.IsScatterChartType(actualChartType1))
            glv = GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor;
          // The second mask is PrimaryCatMinor when oldStyle is non-null and None otherwise.
          // Category minor gridlines therefore reach this slot only when a previous style was
          // passed in.
          plotArea1.ShowHideGridlines(this, glv, oldStyle != null ? GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          // Here the Axis layout runs after the gridline and legend steps, the reverse of the
          // order used in cases 201 to 215.
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, true, true);
          break;
        // Styles 242, 246 and 248 give bubble charts a separate tick mark setup: every
        // primary-axis argument is None, and the first two secondary-category arguments are
        // Outside. All other chart types clear tick marks with ShowTickMarks.
        case 242:
        case 246:
        case 248:
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          if (ChartObject.IsBubbleChartType(actualChartType1))
          {
            plotArea1.ShowPrimaryAxisTickMarks(TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
            plotArea1.ShowSecondaryCatAxisTickMarks(TickMark.Outside, TickMark.Outside, TickMark.None, TickMark.None);
          }
          else
            plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          // Value and category major gridlines are passed as the first mask. When oldStyle is set,
          // value and category minor go in the second mask; otherwise it is None.
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor, oldStyle != null ? GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          break;
        // Style 249 starts from value major gridlines only and widens to value and category major
        // for scatter charts. The title is shown before the axis layout.
        case 249:
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          this.ShowChartTitle(book);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, true, true);
          glv = GridLinesVisibility.PrimaryValMajor;
          if (ChartObject.IsScatterChartType(actualChartType1))
            glv = GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor;
          plotArea1.ShowHideGridlines(this, glv, oldStyle != null ? GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          break;
        // The nested switch picks glv from the style id: value major for 241 and 244, and value
        // major plus category major and minor for 245 and 247. A scatter chart then replaces
        // either choice with value and category major.
        case 241:
        case 244:
        case 245:
        case 247:
          switch (this.Style.Id)
          {
            case 241:
            case 244:
              glv = GridLinesVisibility.PrimaryValMajor;
              break;
            default:
              glv = GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryCatMinor;
              break;
          }
          if (ChartObject.IsScatterChartType(actualChartType1))
            glv = GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor;
          plotArea1.ShowHideGridlines(this, glv, oldStyle != null ? GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, true, true);
          break;
        // Unlike 240 to 250, style 243 puts value minor gridlines in the first mask. For scatter
        // charts it passes all four primary sets, and its second mask is None whether or not
        // oldStyle is set.
        case 243:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, true, true);
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          glv = GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryValMinor;
          if (ChartObject.IsScatterChartType(actualChartType1))
            glv = GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor;
          plotArea1.ShowHideGridlines(this, glv, GridLinesVisibility.None);
          break;
        // The legend goes to the bottom for 269 and to the top for 271 and 274. Tick marks follow
        // the same bubble split as the 242 group.
        case 269:
        case 271:
        case 274:
          if (this._legend != null)
            this.SetLegendPosition(this.Style.Id == 269 ? Position.Bottom : Position.Top, true, true);
          if (ChartObject.IsBubbleChartType(actualChartType1))
          {
            plotArea1.ShowPrimaryAxisTickMarks(TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
            plotArea1.ShowSecondaryCatAxisTickMarks(TickMark.Outside, TickMark.Outside, TickMark.None, TickMark.None);
          }
          else
            plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          this.ShowChartTitle(book);
          // Overlay is set on _title without a null test, so this case relies on the title
          // existing once ShowChartTitle returns. Cases 270, 272, 289, 311, 372, 389, 395 to 400,
          // 410 to 418, 423 and the 416 group do the same.
          this._title.Overlay = false;
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          break;
        // Style 270 passes value major as the first mask, and value major, value minor and
        // category minor as the second. For bubble charts the first mask becomes None and the
        // second holds all four primary sets.
        case 270:
          this.ShowChartTitle(book);
          this._title.Overlay = false;
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          glv = GridLinesVisibility.PrimaryValMajor;
          hiddenGlv = GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor;
          if (ChartObject.IsBubbleChartType(actualChartType1))
          {
            glv = GridLinesVisibility.None;
            hiddenGlv = GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor;
          }
          plotArea1.ShowHideGridlines(this, glv, hiddenGlv);
          break;
        // Style 272 repeats 270's gridline choice, adds centered value labels after the axis
        // layout and places the legend at the bottom. It also reads the chart type again at the
        // start of the case.
        case 272:
          actualChartType1 = this.GetChartType();
          this.ShowChartTitle(book);
          this._title.Overlay = false;
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          if (ChartObject.IsBubbleChartType(actualChartType1))
          {
            plotArea1.ShowPrimaryAxisTickMarks(TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
            plotArea1.ShowSecondaryCatAxisTickMarks(TickMark.Outside, TickMark.Outside, TickMark.None, TickMark.None);
          }
          else
            plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowDataLabels(this, DataLabelPosition.Center, false, false, DataLabelVisibilities.Value, false, null, true, oldStyle);
          glv = GridLinesVisibility.PrimaryValMajor;
          hiddenGlv = GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor;
          if (ChartObject.IsBubbleChartType(actualChartType1))
          {
            glv = GridLinesVisibility.None;
            hiddenGlv = GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor;
          }
          plotArea1.ShowHideGridlines(this, glv, hiddenGlv);
          break;
        // The legend goes on top only for 275. Style 343 skips the centered value labels that 273
        // and 275 add. Tick marks follow the same bubble split as the 242 group.
        case 273:
        case 275:
        case 343:
          if (this._legend != null)
            this.SetLegendPosition(this.Style.Id == 275 ? Position.Top : Position.Bottom, true, true);
          if (this.Style.Id != 343)
            plotArea1.ShowDataLabels(this, DataLabelPosition.Center, false, false, DataLabelVisibilities.Value, false, null, true, oldStyle);
          if (ChartObject.IsBubbleChartType(actualChartType1))
          {
            plotArea1.ShowPrimaryAxisTickMarks(TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
            plotArea1.ShowSecondaryCatAxisTickMarks(TickMark.Outside, TickMark.Outside, TickMark.None, TickMark.None);
          }
          else
            plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, true, true);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          break;
        // Styles 251 to 258 call ShowLegend before SetLegendPosition, so unlike the axis styles
        // they position the legend without a null test on _legend.
        case 251:
          this.ShowChartTitle(Worksheet.Workbook);
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Bottom, true, true);
          // The cast to DoughnutChart is made only after IsDoughnutChartType passes for the chart
          // type read at entry. The hole size is 75 for 251, 254, 255 and 257, and 70 for 252, 256
          // and 261.
          if (ChartObject.IsDoughnutChartType(actualChartType1))
            (chart1 as DoughnutChart).HoleSizeInternal = 75;
          break;
        case 252:
          this.ShowChartTitle(Worksheet.Workbook);
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Top, true, true);
          // Style 252 uses best-fit labels whose visibility flags hold only leader lines, with the
          // legend on top.
          plotArea1.ShowDataLabels(this, DataLabelPosition.BestFit, false, false, DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          if (ChartObject.IsDoughnutChartType(actualChartType1))
            (chart1 as DoughnutChart).HoleSizeInternal = 70;
          break;
        case 253:
          this.ShowChartTitle(Worksheet.Workbook);
          this.ShowLegend(Worksheet.Workbook, true);
          // Style 253 puts the legend on the right with centered percentage labels and leader
          // lines, and leaves the hole size unchanged.
          this.SetLegendPosition(Position.Right, true, true);
          plotArea1.ShowDataLabels(this, DataLabelPosition.Center, false, false, DataLabelVisibilities.Percentage | DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          break;
        // Styles 254, 255 and 257 run the same calls as 251: title, bottom legend and a hole of 75
        // for doughnut types.
        case 254:
        case 255:
        case 257:
          this.ShowChartTitle(Worksheet.Workbook);
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Bottom, true, true);
          if (ChartObject.IsDoughnutChartType(actualChartType1))
            (chart1 as DoughnutChart).HoleSizeInternal = 75;
          break;
        // Style 256 puts the legend on the right and sets a hole of 70 for doughnut types, with no
        // label changes.
        case 256:
          this.ShowChartTitle(Worksheet.Workbook);
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Right, true, true);
          if (ChartObject.IsDoughnutChartType(actualChartType1))
            (chart1 as DoughnutChart).HoleSizeInternal = 70;
          break;
        // Style 258 places the legend on top with InsideEnd percentage labels and leader lines.
        case 258:
          this.ShowChartTitle(Worksheet.Workbook);
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Top, true, true);
          plotArea1.ShowDataLabels(this, DataLabelPosition.InsideEnd, false, false, DataLabelVisibilities.Percentage | DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          break;
        // Style 259 hides the legend. When a 3D view exists, it sets perspective 30, right-angle
        // axes off, height 65 percent and depth 100. Category-name labels with leader lines sit at
        // OutsideEnd.
        case 259:
          this.ShowChartTitle(Worksheet.Workbook);
          this.HideLegend();
          if (this.view3D != null)
          {
            // Surface top view types keep their current X rotation. All other view settings in
            // this block still apply to them.
            if (!ChartObject.IsSurfaceTopViewChartType(actualChartType1))
              this.view3D._rotX = 30;
            this.view3D._perspective = 30;
            this.view3D._rAngAx = false;
            this.view3D.SetHeightPercentage(65);
            this.view3D.DepthPercent = 100;
          }
          plotArea1.ShowDataLabels(this, DataLabelPosition.OutsideEnd, false, false, DataLabelVisibilities.CategoryName | DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          break;
        // Style 260 hides the legend and shows InsideEnd labels with category name, percentage and
        // leader lines. It does not touch the view or the title.
        case 260:
          this.HideLegend();
          plotArea1.ShowDataLabels(this, DataLabelPosition.InsideEnd, false, false, DataLabelVisibilities.CategoryName | DataLabelVisibilities.Percentage | DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          break;
        // Style 261 uses X rotation 50 and perspective 60, with height and depth 100. It then
        // shows the title, a bottom legend and InsideEnd percentage labels, and sets a hole of 70
        // for doughnut types.
        case 261:
          if (this.view3D != null)
          {
            if (!ChartObject.IsSurfaceTopViewChartType(actualChartType1))
              this.view3D._rotX = 50;
            this.view3D._perspective = 60;
            this.view3D._rAngAx = false;
            this.view3D.SetHeightPercentage(100);
            this.view3D.DepthPercent = 100;
          }
          this.ShowChartTitle(Worksheet.Workbook);
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowDataLabels(this, DataLabelPosition.InsideEnd, false, false, DataLabelVisibilities.Percentage | DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          if (ChartObject.IsDoughnutChartType(actualChartType1))
            (chart1 as DoughnutChart).HoleSizeInternal = 70;
          break;
        // Style 263 shows the labels first, then adjusts the view (X rotation 50, perspective 30),
        // and hides the legend last.
        case 263:
          plotArea1.ShowDataLabels(this, DataLabelPosition.InsideEnd, false, false, DataLabelVisibilities.CategoryName | DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          if (this.view3D != null)
          {
            if (!ChartObject.IsSurfaceTopViewChartType(actualChartType1))
              this.view3D._rotX = 50;
            this.view3D._perspective = 30;
            this.view3D._rAngAx = false;
            this.view3D.SetHeightPercentage(100);
            this.view3D.DepthPercent = 100;
          }
          this.HideLegend();
          break;
        // Style 264 shows centered percentage labels and a right-hand legend, then sets the same
        // view values as 263.
        case 264:
          plotArea1.ShowDataLabels(this, DataLabelPosition.Center, false, false, DataLabelVisibilities.Percentage | DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Right, true, true);
          if (this.view3D != null)
          {
            if (!ChartObject.IsSurfaceTopViewChartType(actualChartType1))
              this.view3D._rotX = 50;
            this.view3D._perspective = 30;
            this.view3D._rAngAx = false;
            this.view3D.SetHeightPercentage(100);
            this.view3D.DepthPercent = 100;
          }
          break;
        // Style 267 shows a right-hand legend and sets X rotation 30 and perspective 50, leaving
        // labels and title unchanged.
        case 267:
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Right, true, true);
          if (this.view3D != null)
          {
            if (!ChartObject.IsSurfaceTopViewChartType(actualChartType1))
              this.view3D._rotX = 30;
            this.view3D._perspective = 50;
            this.view3D._rAngAx = false;
            this.view3D.SetHeightPercentage(100);
            this.view3D.DepthPercent = 100;
          }
          break;
        // Style 286 sets GapDepth 150 on the first group. If a 3D view exists, it sets Y rotation
        // 20, X rotation 15, right-angle axes on, perspective 30, and height and depth 100.
        case 286:
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          chart1.GapDepth = 150;
          if (this.view3D != null)
          {
            if (!ChartObject.IsSurfaceTopViewChartType(actualChartType1))
            {
              this.view3D._rotY = 20;
              this.view3D._rotX = 15;
              // CorrectVerticalAxisPosition runs only when a previous style was passed and the
              // chart is not a surface top view. It runs right after the rotations are changed, as
              // in every 3D case that calls it.
              if (oldStyle != null)
                this.CorrectVerticalAxisPosition();
            }
            this.view3D._rAngAx = true;
            this.view3D._perspective = 30;
            this.view3D.SetHeightPercentage(100);
            this.view3D.DepthPercent = 100;
          }
          // The series axis is included in the Axis layout here. In these 3D cases ShowTickMarks
          // comes last, after the axis and gridline calls, whereas cases 201 to 215 clear tick
          // marks before their axis step.
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          break;
        // Style 287 sets GapDepth 0 and Y rotation 0, takes the X rotation from
        // ChartObject.DefaultLabelOffset, and turns right-angle axes off. The legend goes on top
        // and the major-gridline call names no axis.
        case 287:
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          chart1.GapDepth = 0;
          if (this.view3D != null)
          {
            if (!ChartObject.IsSurfaceTopViewChartType(actualChartType1))
            {
              this.view3D._rotY = 0;
              this.view3D._rotX = ChartObject.DefaultLabelOffset;
              if (oldStyle != null)
                this.CorrectVerticalAxisPosition();
            }
            this.view3D._perspective = 30;
            this.view3D._rAngAx = false;
            this.view3D.SetHeightPercentage(100);
            this.view3D.DepthPercent = 100;
          }
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          break;
        // Style 288 flattens the view: both rotations are 0, perspective is 100 and depth is 60
        // percent. _hPercent is written directly and is also set through SetHeightPercentage.
        case 288:
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          chart1.GapDepth = 150;
          if (this.view3D != null)
          {
            if (!ChartObject.IsSurfaceTopViewChartType(actualChartType1))
            {
              this.view3D._rotY = 0;
              this.view3D._rotX = 0;
              if (oldStyle != null)
                this.CorrectVerticalAxisPosition();
            }
            this.view3D._perspective = 100;
            this.view3D._rAngAx = false;
            this.view3D._hPercent = 100;
            this.view3D.SetHeightPercentage(100);
            this.view3D.DepthPercent = 60;
          }
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          break;
        // Only 289 shows a title, with Overlay off. Both ids clear every primary tick mark
        // argument up front and call ShowTickMarks again at the end.
        case 289:
        case 290:
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          if (this.Style.Id == 289)
          {
            this.ShowChartTitle(book);
            this._title.Overlay = false;
          }
          plotArea1.ShowPrimaryAxisTickMarks(TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
          chart1.GapDepth = 150;
          if (this.view3D != null)
          {
            if (!ChartObject.IsSurfaceTopViewChartType(actualChartType1))
            {
              this.view3D._rotY = 20;
              this.view3D._rotX = 15;
              if (oldStyle != null)
                this.CorrectVerticalAxisPosition();
            }
            this.view3D._perspective = 30;
            this.view3D._rAngAx = true;
            this.view3D.SetHeightPercentage(100);
            this.view3D.DepthPercent = 100;
          }
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          break;
        // Style 291 sets GapDepth 53 and leaves the value axis out of the Axis layout. It adds
        // value labels with position Unspecified and places the legend on top.
        case 291:
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          chart1.GapDepth = 53;
          if (this.view3D != null)
          {
            if (!ChartObject.IsSurfaceTopViewChartType(actualChartType1))
            {
              this.view3D._rotY = 20;
              this.view3D._rotX = 15;
              if (oldStyle != null)
                this.CorrectVerticalAxisPosition();
            }
            this.view3D._perspective = 30;
            this.view3D._rAngAx = true;
            this.view3D.SetHeightPercentage(100);
            this.view3D.DepthPercent = 100;
          }
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          plotArea1.ShowDataLabels(this, DataLabelPosition.Unspecified, false, false, DataLabelVisibilities.Value, false, null, true, oldStyle);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          break;
        // Style 292 makes the same calls as 286: GapDepth 150, the same view, and major gridlines
        // on the value axis.
        case 292:
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          chart1.GapDepth = 150;
          if (this.view3D != null)
          {
            if (!ChartObject.IsSurfaceTopViewChartType(actualChartType1))
            {
              this.view3D._rotY = 20;
              this.view3D._rotX = 15;
              if (oldStyle != null)
                this.CorrectVerticalAxisPosition();
            }
            this.view3D._perspective = 30;
            this.view3D._rAngAx = true;
            this.view3D.SetHeightPercentage(100);
            this.view3D.DepthPercent = 100;
          }
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          break;
        // For example, 294 gives gapDepth 150 and 293 gives 0. The value is computed before the
        // legend step and assigned to GapDepth after it.
        case 293:
        case 294:
          gapDepth = this.Style.Id == 294 ? 150 : 0;
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          chart1.GapDepth = gapDepth;
          if (this.view3D != null)
          {
            if (!ChartObject.IsSurfaceTopViewChartType(actualChartType1))
            {
              this.view3D._rotY = 20;
              this.view3D._rotX = 15;
              if (oldStyle != null)
                this.CorrectVerticalAxisPosition();
            }
            this.view3D._perspective = 30;
            this.view3D._rAngAx = true;
            this.view3D.SetHeightPercentage(100);
            this.view3D.DepthPercent = 100;
          }
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          break;
        // Style 295 sets GapDepth 0, keeps right-angle axes off, and puts major gridlines on the
        // category and series axes instead of the value axis.
        case 295:
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          chart1.GapDepth = 0;
          if (this.view3D != null)
          {
            if (!ChartObject.IsSurfaceTopViewChartType(actualChartType1))
            {
              this.view3D._rotY = 20;
              this.view3D._rotX = 15;
              if (oldStyle != null)
                this.CorrectVerticalAxisPosition();
            }
            this.view3D._perspective = 30;
            this.view3D._rAngAx = false;
            this.view3D.SetHeightPercentage(100);
            this.view3D.DepthPercent = 100;
          }
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          break;
        // Style 296 matches 292 but also names the value axis for minor gridlines.
        case 296:
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          chart1.GapDepth = 150;
          if (this.view3D != null)
          {
            if (!ChartObject.IsSurfaceTopViewChartType(actualChartType1))
            {
              this.view3D._rotY = 20;
              this.view3D._rotX = 15;
              if (oldStyle != null)
                this.CorrectVerticalAxisPosition();
            }
            this.view3D._perspective = 30;
            this.view3D._rAngAx = true;
            this.view3D.SetHeightPercentage(100);
            this.view3D.DepthPercent = 100;
          }
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor, AxisType.Value);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          break;
        // Styles 297 to 306 call ShowHideGridlines and fill its second mask only when oldStyle is
        // set. Styles 297, 301, 302, 304 and 305 have identical bodies: value major first, the
        // other primary sets second, and the legend at the bottom.
        case 297:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          break;
        // Style 298 passes only the category axis to the Axis layout and uses category major
        // gridlines. It adds value labels with position Unspecified and places the legend on top.
        case 298:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, new AxisType[] { AxisType.Category }, true);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryCatMajor, oldStyle != null ? GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          plotArea1.ShowDataLabels(this, DataLabelPosition.Unspecified, false, false, DataLabelVisibilities.Value, false, null, true, oldStyle);
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          break;
        // Style 299 is the 297 layout with the legend on top, positioned before the axis step.
        case 299:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          break;
        // Style 300 lays out only the category axis, uses value major gridlines and Unspecified
        // value labels, and places the legend at the bottom.
        case 300:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, new AxisType[] { AxisType.Category }, true);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          plotArea1.ShowDataLabels(this, DataLabelPosition.Unspecified, false, false, DataLabelVisibilities.Value, false, null, true, oldStyle);
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          break;
        // Style 301 makes the same calls as 297.
        case 301:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          break;
        case 302:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          break;
        // Style 303 puts value and category major in the first mask, and value and category minor
        // in the second when oldStyle is set.
        case 303:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor, oldStyle != null ? GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          break;
        case 304:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          break;
        case 305:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          break;
        // Style 306 puts value major and minor in the first mask, and category major and minor in
        // the second when oldStyle is set. The legend goes on top.
        case 306:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryValMinor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          break;
        // Styles 307 to 309 set tick marks field by field on the resolved axes instead of through
        // the plot-area helpers: Outside major on the category and series axes, and None
        // everywhere else. Each axis is skipped when its lookup returned null.
        case 307:
        case 308:
        case 309:
          // Only the depth is set here; rotation and perspective keep their current values.
          if (this.view3D != null)
            this.view3D.DepthPercent = 100;
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          if (categoryAxis != null)
          {
            categoryAxis.MajorTickMark = TickMark.Outside;
            categoryAxis.MinorTickMark = TickMark.None;
          }
          if (valueAxis != null)
          {
            valueAxis.MajorTickMark = TickMark.None;
            valueAxis.MinorTickMark = TickMark.None;
          }
          if (seriesAxis != null)
          {
            seriesAxis.MajorTickMark = TickMark.Outside;
            seriesAxis.MinorTickMark = TickMark.None;
          }
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 310 marks the value axis as Deleted rather than passing it to an Axis layout. Only
        // category major gridlines go in the first mask.
        case 310:
          plotArea1.ShowPrimaryAxisTickMarks(TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          plotArea1.ShowDataLabels(this, DataLabelPosition.Unspecified, false, false, DataLabelVisibilities.Value, false, null, true, oldStyle);
          if (valueAxis != null)
            valueAxis.Deleted = true;
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryCatMajor, oldStyle != null ? GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          break;
        // Style 311 sets every tick mark on the three resolved axes to None, shows the title with
        // Overlay off, and otherwise follows 307.
        case 311:
          this.ShowChartTitle(book);
          this._title.Overlay = false;
          if (categoryAxis != null)
          {
            categoryAxis.MajorTickMark = TickMark.None;
            categoryAxis.MinorTickMark = TickMark.None;
          }
          if (valueAxis != null)
          {
            valueAxis.MajorTickMark = TickMark.None;
            valueAxis.MinorTickMark = TickMark.None;
          }
          if (seriesAxis != null)
          {
            seriesAxis.MajorTickMark = TickMark.None;
            seriesAxis.MinorTickMark = TickMark.None;
          }
          if (this.view3D != null)
            this.view3D.DepthPercent = 100;
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 312 puts Outside on the first two primary arguments, and 315 on the first and
        // third. Both hide drop lines and finish with ResetView3DRotation, so the 3D view ends at
        // that method's fixed values whatever it held before.
        case 312:
        case 315:
          if (this.Style.Id == 312)
            plotArea1.ShowPrimaryAxisTickMarks(TickMark.Outside, TickMark.Outside, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
          else
            plotArea1.ShowPrimaryAxisTickMarks(TickMark.Outside, TickMark.None, TickMark.Outside, TickMark.None, TickMark.None, TickMark.None);
          plotArea1.HideDropLines();
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          this.ResetView3DRotation();
          break;
        // Style 313 passes Outside as the first ShowTickMarks argument. It names the category and
        // value axes for major gridlines and resets the view last.
        case 313:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.Outside), new TickMark?(TickMark.None));
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Category, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          plotArea1.HideDropLines();
          this.ResetView3DRotation();
          break;
        // Style 314 hides drop lines first and puts Outside only on the second primary tick mark
        // argument.
        case 314:
          plotArea1.HideDropLines();
          plotArea1.ShowPrimaryAxisTickMarks(TickMark.None, TickMark.Outside, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          this.ResetView3DRotation();
          break;
        // Style 316 leaves the value axis out of the Axis layout, adds centered value labels with
        // leader lines, and resets the view.
        case 316:
          plotArea1.HideDropLines();
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          plotArea1.ShowDataLabels(this, DataLabelPosition.Center, false, false, DataLabelVisibilities.Value | DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          this.ResetView3DRotation();
          break;
        // Styles 317, 318, 319 and 321 clear all six primary tick mark arguments, place the legend
        // on top and put major gridlines on the value axis.
        case 317:
        case 318:
        case 319:
        case 321:
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          plotArea1.ShowPrimaryAxisTickMarks(TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 320 differs from the 317 group only in also giving the category axis major
        // gridlines.
        case 320:
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          plotArea1.ShowPrimaryAxisTickMarks(TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // For 322 to 326, the last argument of the major-gridline call is true only when the chart
        // type is StockVHLC or StockVOHLC. For every other type it is false. The minor-gridline
        // call passes false for both flags.
        case 322:
        case 323:
        case 324:
        case 325:
        case 326:
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Category, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, new AxisType[] { AxisType.Value }, actualChartType1 == ChartType.StockVHLC || actualChartType1 == ChartType.StockVOHLC);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor, false, false);
          break;
        // Style 327 lays out the axes with two true flags and names the category and value axes
        // for major gridlines. It makes no minor-gridline call.
        case 327:
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, true, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Category, AxisType.Value);
          break;
        // Styles 328 and 329 pass true and false to the major-gridline layout and false for both
        // flags to the minor one.
        case 328:
        case 329:
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Category, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, true, false);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor, false, false);
          break;
        // Style 330 passes false for both flags to both gridline calls, while the Axis call gets
        // true for both.
        case 330:
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, true, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, false, false);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor, false, false);
          break;
        // Style 331 places the legend on top and names the value axis, with a trailing true, for
        // both the major and minor gridline calls.
        case 331:
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, true, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, new AxisType[] { AxisType.Value }, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor, new AxisType[] { AxisType.Value }, true);
          break;
        // Style 333 shows the title and a bottom legend, with best-fit labels whose visibility
        // flags hold only leader lines.
        case 333:
          this.ShowChartTitle(book);
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowDataLabels(this, DataLabelPosition.BestFit, false, false, DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          break;
        // Style 334 uses a right-hand legend and centered percentage labels without leader lines.
        case 334:
          this.ShowChartTitle(book);
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Right, true, true);
          plotArea1.ShowDataLabels(this, DataLabelPosition.Center, false, false, DataLabelVisibilities.Percentage, false, null, true, oldStyle);
          break;
        // Styles 335, 336 and 338 run the same calls as 333.
        case 335:
        case 336:
        case 338:
          this.ShowChartTitle(book);
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowDataLabels(this, DataLabelPosition.BestFit, false, false, DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          break;
        // Style 337 is the 333 layout with the legend on the right.
        case 337:
          this.ShowChartTitle(book);
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Right, true, true);
          plotArea1.ShowDataLabels(this, DataLabelPosition.BestFit, false, false, DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          break;
        // Style 339 puts major gridlines on both the value and category axes and positions the
        // legend on top last.
        case 339:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          break;
        // Style 341 shows the title after the axis layout and before the gridline calls.
        case 341:
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          this.ShowChartTitle(book);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 344 runs the same calls as 333, passing Worksheet.Workbook instead of the local.
        case 344:
          this.ShowChartTitle(Worksheet.Workbook);
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowDataLabels(this, DataLabelPosition.BestFit, false, false, DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          break;
        // Style 351 passes the value and category axes as an array followed by true and false, a
        // form no other case uses.
        case 351:
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, new AxisType[2]
          {
            AxisType.Value,
            AxisType.Category
          }, true, false);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 352 runs the same calls as 328 and 329.
        case 352:
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Category, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, true, false);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor, false, false);
          break;
        // Styles 262, 265, 266, 268 and 345 set X rotation 30 unless the chart is a surface top
        // view. They set perspective 30 and height and depth 100, then show a bottom legend.
        case 262:
        case 265:
        case 266:
        case 268:
        case 345:
          if (this.view3D != null)
          {
            if (!ChartObject.IsSurfaceTopViewChartType(actualChartType1))
              this.view3D._rotX = 30;
            this.view3D._perspective = 30;
            this.view3D._rAngAx = false;
            this.view3D.SetHeightPercentage(100);
            this.view3D.DepthPercent = 100;
          }
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Bottom, true, true);
          break;
        // For example, 349 stores gapDepth 0, while 347 and 348 store 150. Unlike 293/294,
        // GapDepth is written before the view and legend steps.
        case 347:
        case 348:
        case 349:
          gapDepth = this.Style.Id == 349 ? 0 : 150;
          chart1.GapDepth = gapDepth;
          if (this.view3D != null)
          {
            if (!ChartObject.IsSurfaceTopViewChartType(actualChartType1))
            {
              this.view3D._rotY = 20;
              this.view3D._rotX = 15;
              if (oldStyle != null)
                this.CorrectVerticalAxisPosition();
            }
            this.view3D._perspective = 30;
            this.view3D._rAngAx = true;
            this.view3D.SetHeightPercentage(100);
            this.view3D.DepthPercent = 100;
          }
          // These three ids use ShowHideGridlines with value major first, instead of the
          // ApplyAxisLayout gridline calls that the other 3D cases make.
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          break;
        // Style 350 lays out the axes first and sets tick marks afterwards: Outside on the first
        // and third primary arguments. It then hides drop lines and resets the view.
        case 350:
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          plotArea1.ShowPrimaryAxisTickMarks(TickMark.Outside, TickMark.None, TickMark.Outside, TickMark.None, TickMark.None, TickMark.None);
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.HideDropLines();
          this.ResetView3DRotation();
          break;
        // Styles 366, 369, 370 and 371 all clear tick marks first. For 369 to 371 the chart type
        // then chooses the path; 366 skips those tests and always runs the shared block below.
        case 366:
        case 369:
        case 370:
        case 371:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          if (this.Style.Id != 366)
          {
            // For bubble charts the axes are laid out with both flags true, axis titles are turned
            // off and gridlines get major only. Title overlay is cleared and the legend hidden,
            // then the case ends.
            if (ChartObject.IsBubbleChartType(actualChartType1))
            {
              plotArea1.ApplyAxisLayout(this, ChartElement.Axis, true, true);
              plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle, false, false);
              plotArea1.ApplyAxisLayout(this, ChartElement.Title, true, true);
              plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, true, true);
              plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor, false, false);
              if (this._title != null)
                this._title.Overlay = false;
              this.HideLegend();
              break;
            }
            // For 369 to 371, any type other than bubble, Histogram or Pareto leaves the case
            // after only the tick mark step. It then reaches ApplyGapWidthAndOverlap.
            if (actualChartType1 != ChartType.Histogram && actualChartType1 != ChartType.Pareto)
              break;
          }
          // This is the shared block for 366 and for Histogram or Pareto charts. It puts major
          // gridlines on the value axis, shows the title, hides the legend, and lays out axes,
          // titles and both axis elements with all three axis types.
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          this.ShowChartTitle(book);
          this.HideLegend();
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.Title, true, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle);
          plotArea1.ApplyAxisLayout(this, ChartElement.CategoryAxis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.ValueAxis, AxisType.Value, AxisType.Category, AxisType.Series);
          // Overlay is cleared only when a title exists, even though ShowChartTitle ran just
          // above.
          if (this._title != null)
            this._title.Overlay = false;
          break;
        // Style 367 follows 369, but for bubble charts it passes false for both flags to the
        // major-gridline call, and the Histogram or Pareto block names no axis for major
        // gridlines.
        case 367:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          if (ChartObject.IsBubbleChartType(actualChartType1))
          {
            plotArea1.ApplyAxisLayout(this, ChartElement.Axis, true, true);
            plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle, false, false);
            plotArea1.ApplyAxisLayout(this, ChartElement.Title, true, true);
            plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, false, false);
            plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor, false, false);
            if (this._title != null)
              this._title.Overlay = false;
            this.HideLegend();
            break;
          }
          // Any type other than bubble, Histogram or Pareto leaves after the tick mark step, as in
          // the 369 group.
          if (actualChartType1 != ChartType.Histogram && actualChartType1 != ChartType.Pareto)
            break;
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          this.ShowChartTitle(book);
          this.HideLegend();
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.Title, true, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle);
          plotArea1.ApplyAxisLayout(this, ChartElement.CategoryAxis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ApplyAxisLayout(this, ChartElement.ValueAxis, AxisType.Value, AxisType.Category, AxisType.Series);
          if (this._title != null)
            this._title.Overlay = false;
          break;
        // For bubble charts, style 368 shows labels to the right with value and bubble size, hides
        // the legend, and turns the axes and axis titles off while keeping major gridlines.
        case 368:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          if (ChartObject.IsBubbleChartType(actualChartType1))
          {
            plotArea1.ShowDataLabels(this, DataLabelPosition.Right, false, false, DataLabelVisibilities.Value | DataLabelVisibilities.BubbleSize, false, null, true, oldStyle);
            this.HideLegend();
            plotArea1.ApplyAxisLayout(this, ChartElement.Axis, false, false);
            plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle, false, false);
            plotArea1.ApplyAxisLayout(this, ChartElement.Title, true, true);
            plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, true, true);
            plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor, false, false);
            if (this._title != null)
              this._title.Overlay = false;
            break;
          }
          // Histogram passes false and true to the Axis layout. Pareto passes only the category
          // axis with false. Any other type leaves the case here, before the title and labels.
          if (actualChartType1 == ChartType.Histogram)
            plotArea1.ApplyAxisLayout(this, ChartElement.Axis, false, true);
          else if (actualChartType1 == ChartType.Pareto)
            plotArea1.ApplyAxisLayout(this, ChartElement.Axis, new AxisType[] { AxisType.Category }, false);
          else
            break;
          this.ShowChartTitle(book);
          plotArea1.ShowDataLabels(this, DataLabelPosition.InsideEnd, false, false, DataLabelVisibilities.Value, false, null, true, oldStyle);
          this.HideLegend();
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle, false, false);
          plotArea1.ApplyAxisLayout(this, ChartElement.Title, true, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 373 shows the title and a bottom legend, with value major gridlines and no data
        // labels.
        case 373:
          this.ShowChartTitle(book);
          plotArea1.HideDataLabels();
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          // When oldStyle is null, the first set holds mean line, mean marker, non-outliers and
          // outliers, and the third argument is true. Otherwise only mean line and mean marker are
          // passed, with an empty nullable.
          if (oldStyle == null)
            plotArea1.SetBoxWhiskerOptions(SeriesElementVisibilities.MeanLine | SeriesElementVisibilities.MeanMarker | SeriesElementVisibilities.NonOutliers | SeriesElementVisibilities.Outliers, SeriesElementVisibilities.None, new bool?(true));
          else
            plotArea1.SetBoxWhiskerOptions(SeriesElementVisibilities.MeanLine | SeriesElementVisibilities.MeanMarker, SeriesElementVisibilities.None, new bool?());
          break;
        // Style 374 hides labels, sets box-whisker options, shows a top legend and sets the 3D
        // height and depth to 100 when a view exists. It names the value axis for both major and
        // minor gridlines.
        case 374:
          this.ShowChartTitle(book);
          plotArea1.HideDataLabels();
          // With no oldStyle, non-outliers, outliers and mean marker go in the first set, mean
          // line in the second, and true is passed third. With oldStyle, the first set is None and
          // only mean line stays in the second.
          if (oldStyle == null)
            plotArea1.SetBoxWhiskerOptions(SeriesElementVisibilities.NonOutliers | SeriesElementVisibilities.Outliers | SeriesElementVisibilities.MeanMarker, SeriesElementVisibilities.MeanLine, new bool?(true));
          else
            plotArea1.SetBoxWhiskerOptions(SeriesElementVisibilities.None, SeriesElementVisibilities.MeanLine, new bool?());
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Top, true, true);
          if (this.view3D != null)
          {
            this.view3D.SetHeightPercentage(100);
            this.view3D.DepthPercent = 100;
          }
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor, AxisType.Value);
          break;
        // Style 381 hides the legend only when oldStyle differs from the current Style by the !=
        // operator. A null oldStyle counts as different. It then shows category-name labels.
        case 381:
          if (oldStyle != this.Style)
            this.HideLegend();
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ShowDataLabels(this, DataLabelPosition.Unspecified, false, false, DataLabelVisibilities.CategoryName, false, null, true, oldStyle);
          break;
        // Style 382 shows the title and legend, places the legend on top and adds labels with
        // category name and value.
        case 382:
          this.ShowChartTitle(book);
          this.ShowLegend(book, true);
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          plotArea1.ShowDataLabels(this, DataLabelPosition.Unspecified, false, false, DataLabelVisibilities.CategoryName | DataLabelVisibilities.Value, false, null, true, oldStyle);
          break;
        // Styles 383 and 386 show a right-hand legend and category-name labels, and clear tick
        // marks last.
        case 383:
        case 386:
          this.ShowChartTitle(book);
          this.ShowLegend(book, true);
          if (this._legend != null)
            this.SetLegendPosition(Position.Right, true, true);
          plotArea1.ShowDataLabels(this, DataLabelPosition.Unspecified, false, false, DataLabelVisibilities.CategoryName, false, null, true, oldStyle);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          break;
        // Styles 384, 385, 387 and 388 are the 383 layout with the legend at the bottom.
        case 384:
        case 385:
        case 387:
        case 388:
          this.ShowChartTitle(book);
          this.ShowLegend(book, true);
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowDataLabels(this, DataLabelPosition.Unspecified, false, false, DataLabelVisibilities.CategoryName, false, null, true, oldStyle);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          break;
        // Style 406 passes the box-whisker masks as numeric casts. The third argument is true when
        // oldStyle is null and an empty nullable otherwise. The legend is hidden.
        case 406:
          this.ShowChartTitle(book);
          plotArea1.HideDataLabels();
          plotArea1.SetBoxWhiskerOptions((SeriesElementVisibilities) 20, (SeriesElementVisibilities) ChartObject.DefaultLabelOffset, oldStyle == null ? new bool?(true) : new bool?());
          this.HideLegend();
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 407 starts from non-outliers and outliers in the first set and mean line plus
        // marker in the second when oldStyle is null. With oldStyle, only mean marker is passed in
        // the second set. The legend goes on top.
        case 407:
          this.ShowChartTitle(book);
          plotArea1.HideDataLabels();
          if (oldStyle == null)
            plotArea1.SetBoxWhiskerOptions(SeriesElementVisibilities.NonOutliers | SeriesElementVisibilities.Outliers, SeriesElementVisibilities.MeanLine | SeriesElementVisibilities.MeanMarker, new bool?(true));
          else
            plotArea1.SetBoxWhiskerOptions(SeriesElementVisibilities.None, SeriesElementVisibilities.MeanMarker, new bool?());
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Top, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 408 passes both sets as None when oldStyle is set. Without oldStyle it matches
        // 374's first call. The legend goes at the bottom.
        case 408:
          this.ShowChartTitle(book);
          plotArea1.HideDataLabels();
          if (oldStyle == null)
            plotArea1.SetBoxWhiskerOptions(SeriesElementVisibilities.NonOutliers | SeriesElementVisibilities.Outliers | SeriesElementVisibilities.MeanMarker, SeriesElementVisibilities.MeanLine, new bool?(true));
          else
            plotArea1.SetBoxWhiskerOptions(SeriesElementVisibilities.None, SeriesElementVisibilities.None, new bool?());
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 409 makes the same calls as 373 but sets the box-whisker options last, after the
        // gridline calls.
        case 409:
          this.ShowChartTitle(book);
          plotArea1.HideDataLabels();
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          if (oldStyle == null)
            plotArea1.SetBoxWhiskerOptions(SeriesElementVisibilities.MeanLine | SeriesElementVisibilities.MeanMarker | SeriesElementVisibilities.NonOutliers | SeriesElementVisibilities.Outliers, SeriesElementVisibilities.None, new bool?(true));
          else
            plotArea1.SetBoxWhiskerOptions(SeriesElementVisibilities.MeanLine | SeriesElementVisibilities.MeanMarker, SeriesElementVisibilities.None, new bool?());
          break;
        // Styles 410, 417 and 418 show the title with Overlay off, a top legend and category-name
        // labels.
        case 410:
        case 417:
        case 418:
          this.ShowChartTitle(book);
          this._title.Overlay = false;
          this.ShowLegend(book, true);
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          plotArea1.ShowDataLabels(this, DataLabelPosition.Unspecified, false, false, DataLabelVisibilities.CategoryName, false, null, true, oldStyle);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          break;
        // Styles 411 and 414 are the 410 layout with the legend on the right.
        case 411:
        case 414:
          this.ShowChartTitle(book);
          this._title.Overlay = false;
          this.ShowLegend(book, true);
          if (this._legend != null)
            this.SetLegendPosition(Position.Right, true, true);
          plotArea1.ShowDataLabels(this, DataLabelPosition.Unspecified, false, false, DataLabelVisibilities.CategoryName, false, null, true, oldStyle);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          break;
        // Styles 412, 413 and 415 are the 410 layout with the legend at the bottom.
        case 412:
        case 413:
        case 415:
          this.ShowChartTitle(book);
          this._title.Overlay = false;
          this.ShowLegend(book, true);
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowDataLabels(this, DataLabelPosition.Unspecified, false, false, DataLabelVisibilities.CategoryName, false, null, true, oldStyle);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          break;
        // Style 423 hides labels and legend, lays out only the category axis and turns axis titles
        // on with both flags true.
        case 423:
          this.ShowChartTitle(Worksheet.Workbook);
          this._title.Overlay = false;
          plotArea1.HideDataLabels();
          this.HideLegend();
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle, true, true);
          break;
        // Styles 426 to 429 show the legend on top and clear its _layout; the others in this group
        // hide it. Since ShowLegend runs first, _legend is dereferenced without a null test.
        case 416:
        case 419:
        case 424:
        case 425:
        case 426:
        case 427:
        case 428:
        case 429:
          if (this.Style.Id == 426 || this.Style.Id == 427 || this.Style.Id == 428 || this.Style.Id == 429)
          {
            this.ShowLegend(Worksheet.Workbook, true);
            this.SetLegendPosition(Position.Top, true, true);
            this._legend._layout = null;
          }
          else
            this.HideLegend();
          // For example, 416 gets centered category-name labels. Styles 419, 424, 425 and 427 get
          // centered value labels. Styles 426, 428 and 429 hide labels.
          if (this.Style.Id == 416)
            plotArea1.ShowDataLabels(this, DataLabelPosition.Center, false, false, DataLabelVisibilities.CategoryName, false, null, true, oldStyle);
          else if (this.Style.Id != 426 && this.Style.Id != 428 && this.Style.Id != 429)
            plotArea1.ShowDataLabels(this, DataLabelPosition.Center, false, false, DataLabelVisibilities.Value, false, null, true, oldStyle);
          else
            plotArea1.HideDataLabels();
          this.ShowChartTitle(Worksheet.Workbook);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          this._title.Overlay = false;
          // Every id in this group except 416 lays out the category axis. All of them turn axis
          // titles off.
          if (this.Style.Id != 416)
            plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle, false, false);
          break;
        // Style 430 deletes the title instead of showing it, hides legend and labels, and turns
        // axis titles off.
        case 430:
          this.DeleteTitle();
          this.HideLegend();
          plotArea1.HideDataLabels();
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle, false, false);
          break;
        // Style 227 turns markers off and hides drop lines, with value major gridlines and a
        // bottom legend.
        case 227:
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowMarker(this, false);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.HideDropLines();
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          break;
        // Style 228 turns markers on, adds centered value labels with leader lines, and passes
        // false and true to the Axis layout.
        case 228:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ShowDataLabels(this, DataLabelPosition.Center, false, false, DataLabelVisibilities.Value | DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          plotArea1.ShowMarker(this, true);
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Bottom, true, true);
            this._legend._layout = null;
          }
          plotArea1.HideDropLines();
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, false, true);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          break;
        // The legend goes on the right for 229 and on the left for 230. Drop lines are shown,
        // markers are off, and the first gridline mask is None.
        case 229:
        case 230:
          if (this._legend != null)
          {
            this.SetLegendPosition(this.Style.Id == 229 ? Position.Right : Position.Left, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ShowDropLines(this);
          plotArea1.ShowMarker(this, false);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.None, oldStyle != null ? GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          break;
        // Style 231 sets Outside only on the first argument of each per-axis tick mark helper. It
        // turns markers off and hides drop lines.
        case 231:
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Bottom, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowPrimaryAxisTickMarks(TickMark.Outside, TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
          plotArea1.ShowSecondaryCatAxisTickMarks(TickMark.Outside, TickMark.None, TickMark.None, TickMark.None);
          plotArea1.ShowMarker(this, false);
          plotArea1.HideDropLines();
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          break;
        // Style 232 passes value major, category major and category minor as the first mask, and
        // None as the second whether or not oldStyle is set.
        case 232:
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Bottom, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ShowMarker(this, false);
          plotArea1.HideDropLines();
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryCatMinor, GridLinesVisibility.None);
          break;
        // Style 233 never touches the legend or the axis layout. It only clears tick marks,
        // markers and drop lines and sets value major gridlines.
        case 233:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ShowMarker(this, false);
          plotArea1.HideDropLines();
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          break;
        // Style 234 turns markers on, adds centered value labels and lays out only the category
        // axis, with None as the first gridline mask.
        case 234:
          plotArea1.ShowMarker(this, true);
          plotArea1.ShowDataLabels(this, DataLabelPosition.Center, false, false, DataLabelVisibilities.Value | DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Bottom, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.HideDropLines();
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, new AxisType[] { AxisType.Category }, true);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.None, oldStyle != null ? GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          break;
        // Style 235 puts value major and minor gridlines in the first mask and places the legend
        // on top.
        case 235:
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Top, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ShowMarker(this, false);
          plotArea1.HideDropLines();
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryValMinor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          break;
        // Styles 236 and 237 put value and category major in the first mask, with the legend on
        // top.
        case 236:
        case 237:
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Top, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ShowMarker(this, false);
          plotArea1.HideDropLines();
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor, oldStyle != null ? GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          break;
        // Style 238 shows drop lines and centered value labels, and lays out only the category
        // axis, with None as the first gridline mask.
        case 238:
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Top, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ShowDropLines(this);
          plotArea1.ShowMarker(this, false);
          plotArea1.ShowDataLabels(this, DataLabelPosition.Center, false, false, DataLabelVisibilities.Value | DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, new AxisType[] { AxisType.Category }, true);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.None, oldStyle != null ? GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          break;
        // Style 239 turns markers on, with category major as the only gridlines in the first mask.
        case 239:
          if (this._legend != null)
          {
            this.SetLegendPosition(Position.Top, true, true);
            this._legend._layout = null;
          }
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ShowMarker(this, true);
          plotArea1.HideDropLines();
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryCatMajor, oldStyle != null ? GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          break;
        // For example, 332 sets flag true, so markers are shown; 342 sets it false. The rest of
        // the two layouts are the same.
        case 332:
        case 342:
          flag = this.Style.Id == 332;
          plotArea1.HideDropLines();
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ShowMarker(this, flag);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          break;
        // Style 276 lays out all three axes, sets Outside on the first argument of each tick mark
        // helper, hides drop lines and resets the 3D view.
        case 276:
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          plotArea1.ShowPrimaryAxisTickMarks(TickMark.Outside, TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
          plotArea1.ShowSecondaryCatAxisTickMarks(TickMark.Outside, TickMark.None, TickMark.None, TickMark.None);
          plotArea1.HideDropLines();
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          this.ResetView3DRotation();
          break;
        // Style 277 sets Outside on the second argument of each tick mark helper and shows drop
        // lines. The legend goes on top and the view is not reset.
        case 277:
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          plotArea1.ShowPrimaryAxisTickMarks(TickMark.None, TickMark.Outside, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
          plotArea1.ShowSecondaryCatAxisTickMarks(TickMark.None, TickMark.Outside, TickMark.None, TickMark.None);
          plotArea1.ShowDropLines(this);
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          break;
        // Style 278 sets Outside on the first, second and fourth primary arguments and the first
        // three secondary-category arguments.
        case 278:
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          plotArea1.ShowPrimaryAxisTickMarks(TickMark.Outside, TickMark.Outside, TickMark.None, TickMark.Outside, TickMark.None, TickMark.None);
          plotArea1.ShowSecondaryCatAxisTickMarks(TickMark.Outside, TickMark.Outside, TickMark.Outside, TickMark.None);
          plotArea1.HideDropLines();
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          break;
        // Style 279 matches 277's tick marks but shows a title and hides drop lines instead of
        // showing them.
        case 279:
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          plotArea1.ShowPrimaryAxisTickMarks(TickMark.None, TickMark.Outside, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
          plotArea1.ShowSecondaryCatAxisTickMarks(TickMark.None, TickMark.Outside, TickMark.None, TickMark.None);
          this.ShowChartTitle(Worksheet.Workbook);
          plotArea1.HideDropLines();
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          break;
        // Styles 280, 281, 283 and 346 set tick marks before the axis layout, then hide drop lines
        // and reset the view.
        case 280:
        case 281:
        case 283:
        case 346:
          plotArea1.ShowPrimaryAxisTickMarks(TickMark.Outside, TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
          plotArea1.ShowSecondaryCatAxisTickMarks(TickMark.Outside, TickMark.None, TickMark.None, TickMark.None);
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          plotArea1.HideDropLines();
          this.ResetView3DRotation();
          break;
        // Style 282 puts value and category major in the first mask and clears tick marks after
        // the gridline step.
        case 282:
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category, AxisType.Series);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor, oldStyle != null ? GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          plotArea1.HideDropLines();
          this.ResetView3DRotation();
          break;
        // Style 284 shows the title and adds value labels with leader lines at position
        // Unspecified.
        case 284:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          this.ShowChartTitle(Worksheet.Workbook);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.PrimaryValMajor, oldStyle != null ? GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          plotArea1.ShowDataLabels(this, DataLabelPosition.Unspecified, false, false, DataLabelVisibilities.Value | DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          if (this._legend != null)
            this.SetLegendPosition(Position.Bottom, true, true);
          break;
        // Style 285 clears every tick mark argument on both helpers. It passes false and true to
        // the Axis layout, uses None as the first gridline mask and shows drop lines.
        case 285:
          plotArea1.ShowPrimaryAxisTickMarks(TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None, TickMark.None);
          plotArea1.ShowSecondaryCatAxisTickMarks(TickMark.None, TickMark.None, TickMark.None, TickMark.None);
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, false, true);
          plotArea1.ShowHideGridlines(this, GridLinesVisibility.None, oldStyle != null ? GridLinesVisibility.PrimaryValMajor | GridLinesVisibility.PrimaryCatMajor | GridLinesVisibility.PrimaryValMinor | GridLinesVisibility.PrimaryCatMinor : GridLinesVisibility.None);
          plotArea1.ShowDataLabels(this, DataLabelPosition.Unspecified, false, false, DataLabelVisibilities.Value | DataLabelVisibilities.LeaderLines, false, null, true, oldStyle);
          plotArea1.ShowDropLines(this);
          if (this._legend != null)
            this.SetLegendPosition(Position.Top, true, true);
          break;
        // Style 372 positions the legend after ShowLegend and clears its _layout without a null
        // test, then adds InsideEnd value labels.
        case 372:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          this.ShowChartTitle(Worksheet.Workbook);
          this._title.Overlay = false;
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Top, true, true);
          this._legend._layout = null;
          plotArea1.ShowDataLabels(this, DataLabelPosition.InsideEnd, false, false, DataLabelVisibilities.Value, false, null, true, oldStyle);
          break;
        // Style 389 hides data labels. When the first group is a ChartEx, it also hides its
        // connector line.
        case 389:
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          this.ShowChartTitle(Worksheet.Workbook);
          this._title.Overlay = false;
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Top, true, true);
          this._legend._layout = null;
          plotArea1.HideDataLabels();
          chartEx?.HideConnectorLine();
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 395 shows OutsideEnd value labels with a top legend and title, with Overlay off.
        case 395:
          this.ShowChartTitle(Worksheet.Workbook);
          this._title.Overlay = false;
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Top, true, true);
          this._legend._layout = null;
          plotArea1.ShowDataLabels(this, DataLabelPosition.OutsideEnd, false, false, DataLabelVisibilities.Value, false, null, true, oldStyle);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 396 matches 395 except that the axis-title call names only the category axis.
        case 396:
          this.ShowChartTitle(Worksheet.Workbook);
          this._title.Overlay = false;
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Top, true, true);
          this._legend._layout = null;
          plotArea1.ShowDataLabels(this, DataLabelPosition.OutsideEnd, false, false, DataLabelVisibilities.Value, false, null, true, oldStyle);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 397 hides the connector line on a ChartEx group and lays out only the category
        // axis.
        case 397:
          this.ShowChartTitle(Worksheet.Workbook);
          this._title.Overlay = false;
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Top, true, true);
          this._legend._layout = null;
          plotArea1.ShowDataLabels(this, DataLabelPosition.OutsideEnd, false, false, DataLabelVisibilities.Value, false, null, true, oldStyle);
          chartEx?.HideConnectorLine();
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 398 places the legend at the bottom and the value labels at InsideEnd.
        case 398:
          this.ShowChartTitle(Worksheet.Workbook);
          this._title.Overlay = false;
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Bottom, true, true);
          this._legend._layout = null;
          plotArea1.ShowDataLabels(this, DataLabelPosition.InsideEnd, false, false, DataLabelVisibilities.Value, false, null, true, oldStyle);
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 399 is the 395 layout with data labels hidden.
        case 399:
          this.ShowChartTitle(Worksheet.Workbook);
          this._title.Overlay = false;
          this.ShowLegend(Worksheet.Workbook, true);
          this.SetLegendPosition(Position.Top, true, true);
          this._legend._layout = null;
          plotArea1.HideDataLabels();
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Value);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
        // Style 400 hides the legend and labels and puts major gridlines on the category axis
        // instead of the value axis.
        case 400:
          this.ShowChartTitle(Worksheet.Workbook);
          this._title.Overlay = false;
          this.HideLegend();
          plotArea1.HideDataLabels();
          plotArea1.ShowTickMarks(new TickMark?(TickMark.None), new TickMark?(TickMark.None));
          plotArea1.ApplyAxisLayout(this, ChartElement.Axis, AxisType.Value, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.AxisTitle);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMajor, AxisType.Category);
          plotArea1.ApplyAxisLayout(this, ChartElement.GridlineMinor);
          break;
      }
      // This runs after every case, including ids with no case and cases that leave early. It
      // receives true only when no oldStyle was passed.
      this.ApplyGapWidthAndOverlap(oldStyle == null);
    }

    /// <summary>
    /// Sets the same Y rotation, X rotation and perspective (20, 15, 30) that case 286 sets inline,
    /// but with right-angle axes off. It does not check for surface top view or call
    /// CorrectVerticalAxisPosition. It does nothing when the chart has no 3D view.
    /// </summary>
    private void ResetView3DRotation()
    {
      if (this.view3D == null)
        return;
      this.view3D.SetHeightPercentage(100);
      this.view3D.DepthPercent = 100;
      this.view3D._rAngAx = false;
      this.view3D._rotY = 20;
      this.view3D._rotX = 15;
      this.view3D._perspective = 30;
    }

    /// <summary>
    /// Only Bubble and Bubble3DEffect count. The cases that call this give those two types a
    /// separate tick mark, gridline and label setup.
    /// </summary>
    private static bool IsBubbleChartType(ChartType chartType)
    {
      return chartType == ChartType.Bubble || chartType == ChartType.Bubble3DEffect;
    }

    /// <summary>
    /// Only Doughnut and DoughnutExploded pass. The cases that set HoleSizeInternal rely on this
    /// test before casting the first chart group to DoughnutChart.
    /// </summary>
    private static bool IsDoughnutChartType(ChartType chartType)
    {
      return chartType == ChartType.Doughnut || chartType == ChartType.DoughnutExploded;
    }

    /// <summary>
    /// The view cases use this to leave the X and Y rotation, and the CorrectVerticalAxisPosition
    /// call, untouched for these two types while still setting the other view values.
    /// </summary>
    private static bool IsSurfaceTopViewChartType(ChartType chartType)
    {
      return chartType == ChartType.SurfaceTopView || chartType == ChartType.SurfaceTopViewWireframe;
    }

    /// <summary>
    /// Returns true for the five XY scatter variants listed and false for every other type,
    /// including the bubble types.
    /// </summary>
    private static bool IsScatterChartType(ChartType chartType)
    {
      switch (chartType)
      {
        case ChartType.XYScatter:
        case ChartType.XYScatterLines:
        case ChartType.XYScatterLinesNoMarkers:
        case ChartType.XYScatterSmooth:
        case ChartType.XYScatterSmoothNoMarkers:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Returns true for the three 2D and three 3D bar variants. Only case 240/250 uses it, to widen
    /// glv to value major plus category major and minor.
    /// </summary>
    private static bool IsBarChartType(ChartType chartType)
    {
      switch (chartType)
      {
        case ChartType.BarClustered:
        case ChartType.BarStacked:
        case ChartType.BarStacked100:
        case ChartType.Bar3DClustered:
        case ChartType.Bar3DStacked:
        case ChartType.Bar3DStacked100:
          return true;
        default:
          return false;
      }
    }
  }
}
