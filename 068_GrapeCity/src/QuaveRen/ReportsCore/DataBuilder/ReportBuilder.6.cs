/*
 * Turns three kinds of report item into data-engine regions: a fixed page, the data groupings of a
 * custom report item, and a DV chart. Each builder collects the field expressions the item uses
 * with Fields, GroupFields and Concat. It removes duplicates with Uniq and wraps the result in
 * Content objects, which feed either a List region or tablix members. The fixed page and custom
 * item builders pass their scope items, with the shared Context, to Regions to build child
 * regions. The chart builder passes null child regions instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Resources;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.Expressions;
namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
  public static partial class ReportBuilder
  {
    private static class FixedPage
    {
      /// <summary>
      /// Returns a List region named after the page. The outer Content holds the fields used by
      /// every page's style and has no child regions. The inner Content holds the deduplicated
      /// grouping and item fields together with the child regions. The last argument passes
      /// handleEmptyGroups on to the List.
      /// </summary>
      public static Region Build(ReportBuilder.Context ctx, GrapeCity.QuaveRen.PageReportModel.FixedPage item, bool handleEmptyGroups = true)
      {
        // Materialized once because the items are read three times: by RegisterToggleAndSort, by
        // Fields and by Regions.
        ReportItem[] array = ReportBuilder.GetScopeItems(item.ReportItems).ToArray<ReportItem>();
        Grouping grouping = null;
        // Toggles and sorts are registered on the context before Regions builds the child regions
        // from the same items.
        ctx.RegisterToggleAndSort(array);
        ExpressionInfo[] array2 = ReportBuilder.Concat<ExpressionInfo>(ReportBuilder.GroupFields(item.Grouping), ReportBuilder.Fields(array)).Uniq<ExpressionInfo>();
        IEnumerable<Region> regions = ReportBuilder.Regions(ctx, array, true, true);
        // A Grouping with zero expressions is treated the same as a missing one, so grouping stays
        // null.
        if (item.Grouping != null && item.Grouping.GroupExpressions.Count > 0)
          grouping = item.Grouping;
        // With no real grouping, filters are dropped and a replacement Grouping is used. If
        // handleEmptyGroups is true, the replacement is an empty Grouping. If it is false, the
        // replacement groups on the constant "=1", which gives every row the same key and so forms
        // a single group. Example: a page whose Grouping has no expressions and
        // handleEmptyGroups=false gets no filters and the one "=1" group.
        return new List(item.Name, new Content(item.Pages.SelectMany<Page, ExpressionInfo>((Func<Page, IEnumerable<ExpressionInfo>>) (p => ReportBuilder.Fields(p.Style))), Enumerable.Empty<Region>()), grouping == null ? Enumerable.Empty<Filter>() : (IEnumerable<Filter>) ReportBuilder.Filters(item.Filters), ReportBuilder.Group(grouping ?? (!handleEmptyGroups ? new Grouping()
        {
          GroupExpressions = {
            (ExpressionInfo) "=1"
          }
        } : new Grouping())), (IEnumerable<Sort>) ReportBuilder.Sort(item.Sorting), new Content(array2, regions), handleEmptyGroups);
      }
    }

    private static partial class CustomReportItem
    {
      /// <summary>
      /// Builds one TablixMember for the given DataGrouping and recurses into its child
      /// DataGroupings to nest their members. A static grouping gets a null Group. A missing
      /// Grouping is replaced by an empty one before ReportBuilder.Group is called.
      /// </summary>
      private static IEnumerable<TablixMember> Members(ReportBuilder.Context ctx, DataGrouping def)
      {
        Group group = def.Static ? (Group) null : ReportBuilder.Group(def.Grouping ?? new GrapeCity.QuaveRen.PageReportModel.Grouping());
        Sort[] sort = ReportBuilder.Sort(def.Sorting);
        // Collects the member's fields from its grouping, visibility, custom properties and
        // contained report items, which are then deduplicated for the Content.
        IEnumerable<ExpressionInfo> expressionInfos = ReportBuilder.Concat<ExpressionInfo>(ReportBuilder.GroupFields(def.Grouping), ReportBuilder.Fields(def.Visibility), ReportBuilder.CustomPropsFields(def.CustomProperties), ReportBuilder.Fields(def.ReportItems));
        Content content = new Content(expressionInfos.Uniq<ExpressionInfo>(), ReportBuilder.Regions(ctx, ReportBuilder.GetScopeItems(def.ReportItems), false, true).ToArray<Region>());
        // The result selector (g, m) => m keeps only the member, so SelectMany just flattens the
        // children. Each recursive call yields exactly one member, so the number of children
        // equals the number of DataGroupings.
        return new TablixMember[] { new TablixMember(group, sort, content, def.DataGroupings.SelectMany<DataGrouping, TablixMember, TablixMember>((Func<DataGrouping, IEnumerable<TablixMember>>) (g => ReportBuilder.CustomReportItem.Members(ctx, g)), (Func<DataGrouping, TablixMember, TablixMember>) ((g, m) => m)).ToArray<TablixMember>()) };
      }
    }

    private static class DVChart
    {
      /// <summary>
      /// Returns a List region with a single Group named after the chart, null sorting and no child
      /// regions. The last List argument is false.
      /// </summary>
      public static Region Build(ReportBuilder.Context ctx, GrapeCity.QuaveRen.PageReportModel.DV.Chart chart)
      {
        // Gathers the style-level fields: the chart itself, NoRows, the custom palette, header,
        // footer and global legend (through MapOrDefault), plot area style, every axis setting,
        // every plot-area legend, and each plot's style, symbol and text settings.
        ExpressionInfo[] source = ReportBuilder.Concat<ExpressionInfo>(ReportBuilder.Fields((ReportItem) chart), ReportBuilder.Fields(chart.NoRows), chart.CustomPalette.SelectMany<ExpressionInfo, ExpressionInfo>(new Func<ExpressionInfo, IEnumerable<ExpressionInfo>>(ReportBuilder.Fields)), ReportBuilder.MapOrDefault<GrapeCity.QuaveRen.PageReportModel.DV.HeaderFooterOption, IEnumerable<ExpressionInfo>>(chart.Header, (Func<GrapeCity.QuaveRen.PageReportModel.DV.HeaderFooterOption, IEnumerable<ExpressionInfo>>) (t => ReportBuilder.Concat<ExpressionInfo>(ReportBuilder.Fields(t.Style), ReportBuilder.Fields(t.TextStyle), ReportBuilder.Fields(t.Title)))), ReportBuilder.MapOrDefault<GrapeCity.QuaveRen.PageReportModel.DV.HeaderFooterOption, IEnumerable<ExpressionInfo>>(chart.Footer, (Func<GrapeCity.QuaveRen.PageReportModel.DV.HeaderFooterOption, IEnumerable<ExpressionInfo>>) (t => ReportBuilder.Concat<ExpressionInfo>(ReportBuilder.Fields(t.Style), ReportBuilder.Fields(t.TextStyle), ReportBuilder.Fields(t.Title)))), ReportBuilder.MapOrDefault<GrapeCity.QuaveRen.PageReportModel.DV.GlobalLegendOption, IEnumerable<ExpressionInfo>>(chart.Legend, (Func<GrapeCity.QuaveRen.PageReportModel.DV.GlobalLegendOption, IEnumerable<ExpressionInfo>>) (l => ReportBuilder.Concat<ExpressionInfo>(ReportBuilder.Fields(l.Style), ReportBuilder.Fields(l.TextStyle), ReportBuilder.Fields(l.TitleStyle)))), ReportBuilder.Fields(chart.PlotArea.Style), chart.PlotArea.Axes.SelectMany<GrapeCity.QuaveRen.PageReportModel.DV.Axis, ExpressionInfo>((Func<GrapeCity.QuaveRen.PageReportModel.DV.Axis, IEnumerable<ExpressionInfo>>) (axis => ReportBuilder.Concat<ExpressionInfo>(ReportBuilder.Fields(axis.Format), ReportBuilder.Fields(axis.LabelStyle), ReportBuilder.Fields(axis.LineStyle), ReportBuilder.Fields(axis.MajorGridStyle), ReportBuilder.Fields(axis.MinorGridStyle), ReportBuilder.Fields(axis.MajorTickSize), ReportBuilder.Fields(axis.MinorTickSize), ReportBuilder.Fields(axis.MajorTickStyle), ReportBuilder.Fields(axis.MinorTickStyle), ReportBuilder.Fields(axis.TitleStyle), ReportBuilder.Fields(axis.TextStyle), ReportBuilder.Fields(axis.Style), ReportBuilder.Fields(axis.Min), ReportBuilder.Fields(axis.Max), ReportBuilder.Fields(axis.MinorUnit), ReportBuilder.Fields(axis.MajorUnit), ReportBuilder.Fields(axis.Origin)))), chart.PlotArea.Legends.SelectMany<GrapeCity.QuaveRen.PageReportModel.DV.LegendOption, ExpressionInfo>((Func<GrapeCity.QuaveRen.PageReportModel.DV.LegendOption, IEnumerable<ExpressionInfo>>) (legend => ReportBuilder.Concat<ExpressionInfo>(ReportBuilder.Fields(legend.Style), ReportBuilder.Fields(legend.TextStyle), ReportBuilder.Fields(legend.TitleStyle), ReportBuilder.Fields(legend.Title)))), chart.Plots.SelectMany<GrapeCity.QuaveRen.PageReportModel.DV.Plot, ExpressionInfo>((Func<GrapeCity.QuaveRen.PageReportModel.DV.Plot, IEnumerable<ExpressionInfo>>) (plot => ReportBuilder.Concat<ExpressionInfo>(ReportBuilder.Fields(plot.Config.Style), ReportBuilder.Fields(plot.Config.SymbolStyle), ReportBuilder.Fields(plot.Config.Text.ConnectingLine), ReportBuilder.Fields(plot.Config.Text.Style))))).Uniq<ExpressionInfo>();
        // The inner Content holds each plot's data-bound expressions: its encodings, its action,
        // and the expressions that ChartRenderer.TemplateExpressions takes from the text and
        // tooltip templates using those encodings.
        return new List(chart.Name, new Content(source, (Region[]) null), (IEnumerable<Filter>) ReportBuilder.Filters(chart.Filters), new Group(chart.Name, (ExpressionInfo[]) null, (DataAggregate[]) null, (ScopedDataAggregate[]) null), (IEnumerable<Sort>) null, new Content(chart.Plots.SelectMany<GrapeCity.QuaveRen.PageReportModel.DV.Plot, ExpressionInfo>((Func<GrapeCity.QuaveRen.PageReportModel.DV.Plot, IEnumerable<ExpressionInfo>>) (plot => ReportBuilder.Concat<ExpressionInfo>(plot.Encodings.GetExpressions(), ReportBuilder.Fields(plot.Config.Action), GrapeCity.QuaveRen.Rendering.Components.DV.ChartRenderer.TemplateExpressions(plot.Config.Text.Template, plot.Encodings), GrapeCity.QuaveRen.Rendering.Components.DV.ChartRenderer.TemplateExpressions(plot.Config.Tooltip.Template, plot.Encodings)))).Uniq<ExpressionInfo>(), (Region[]) null), false);
      }
    }
  }
}
