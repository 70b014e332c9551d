/*
 * Builds data-engine region definitions for three kinds of report item: data visualization charts,
 * fixed pages and custom report item groupings. Each builder gathers the expressions its item
 * refers to, removes duplicates with DistinctExtensions.Uniq, and wraps them in Definitions.List
 * or Definitions.TablixMember objects together with filters, grouping and sorting. The shared
 * ReportBuilder helpers Fields, Concat, Filters, Group, Sort and Regions do the per-part
 * extraction.
 */
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using System.Linq;
using Definitions = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    public static partial class ReportBuilder
  {
    static class DVChart
    {
      /// <summary>
      /// Splits chart expressions into two sets: fields are chart-wide values from styles, palette,
      /// header, footer, legends and axes, while the per-plot data values are collected separately
      /// below.
      /// </summary>
      public static Definitions.Region Build(Context ctx, PageReportModel.DV.Chart chart)
      {
        var fields = DistinctExtensions.Uniq(Concat(new IEnumerable<ExpressionInfo>[] {
          Fields(chart),
          Fields(chart.NoRows),
          chart.CustomPalette.SelectMany(Fields),
          MapOrDefault(chart.Header, t => Concat(new IEnumerable<ExpressionInfo>[] { Fields(t.Style), Fields(t.TextStyle), Fields(t.Title) })),
          MapOrDefault(chart.Footer, t => Concat(new IEnumerable<ExpressionInfo>[] { Fields(t.Style), Fields(t.TextStyle), Fields(t.Title) })),
          MapOrDefault(chart.Legend, l => Concat(new IEnumerable<ExpressionInfo>[] { Fields(l.Style), Fields(l.TextStyle), Fields(l.TitleStyle) })),
          Fields(chart.PlotArea.Style),
          chart.PlotArea.Axes.SelectMany(axis => Concat(new IEnumerable<ExpressionInfo>[] {
            Fields(axis.Format),
            Fields(axis.LabelStyle),
            Fields(axis.LineStyle),
            Fields(axis.MajorGridStyle),
            Fields(axis.MinorGridStyle),
            Fields(axis.MajorTickSize),
            Fields(axis.MinorTickSize),
            Fields(axis.MajorTickStyle),
            Fields(axis.MinorTickStyle),
            Fields(axis.TitleStyle),
            Fields(axis.TextStyle),
            Fields(axis.Style),
            Fields(axis.Min),
            Fields(axis.Max),
            Fields(axis.MinorUnit),
            Fields(axis.MajorUnit),
            Fields(axis.Origin)
          })),
          chart.PlotArea.Legends.SelectMany(legend => Concat(new IEnumerable<ExpressionInfo>[] {
            Fields(legend.Style),
            Fields(legend.TextStyle),
            Fields(legend.TitleStyle),
            Fields(legend.Title)
          })),
          chart.Plots.SelectMany(plot => Concat(new IEnumerable<ExpressionInfo>[] {
            Fields(plot.Config.Style),
            Fields(plot.Config.SymbolStyle),
            Fields(plot.Config.Text.ConnectingLine),
            Fields(plot.Config.Text.Style)
          }))
        }));

        // These come only from plots: encoding field values, actions, and the expressions that
        // ChartRenderer finds in text and tooltip templates given the plot's encodings.
        var expressions = DistinctExtensions.Uniq(chart.Plots.SelectMany(plot => Concat(new IEnumerable<ExpressionInfo>[] {
            plot.Encodings.GetFieldItems().Select(x => x.Value),
            Fields(plot.Config.Action),
            ChartRenderer.TemplateExpressions(plot.Config.Text.Template, plot.Encodings),
            ChartRenderer.TemplateExpressions(plot.Config.Tooltip.Template, plot.Encodings)
          })));

        // The chart-wide fields form the outer content and the plot expressions form the detail
        // content. The group takes the chart's name and null for its other arguments, and the last
        // argument is always false here.
        return new Definitions.List(chart.Name, new Definitions.Content(fields, null),
          Filters(chart.Filters), new Definitions.Group(chart.Name, null, null, null), null,
          new Definitions.Content(expressions, null), false
        );
      }
    }

    static class FixedPage
    {
      public static Definitions.Region Build(Context ctx, PageReportModel.FixedPage item, bool handleEmptyGroups = true)
      {
        // Materialized once because the items are used three times: to register toggles and sorts,
        // to collect fields, and to build child regions.
        var reportItems = GetScopeItems(item.ReportItems).ToArray();
        ctx.RegisterToggleAndSort(reportItems);
        var fields = DistinctExtensions.Uniq(Concat(new IEnumerable<ExpressionInfo>[] {
          GroupFields(item.Grouping),
          Fields(reportItems)
        }));
        // A grouping with zero group expressions counts as no grouping at all, just like a null
        // one.
        var grp = item.Grouping != null && item.Grouping.GroupExpressions.Count > 0 ? item.Grouping : null;
        var tableContent = new Definitions.Content(item.Pages.SelectMany(p => Fields(p.Style)), Enumerable.Empty<Definitions.Region>());
        // Item filters are applied only when a real grouping exists; otherwise the list gets no
        // filters.
        var tableFilter = grp != null ? Filters(item.Filters) : Enumerable.Empty<Definitions.Filter>();
        var group = grp ?? new PageReportModel.Grouping();
        // When there is no grouping and empty groups are not handled, the constant expression "=1"
        // gives every row the same key, so all rows fall into one group.
        if (grp == null && !handleEmptyGroups)
        {
          group = new PageReportModel.Grouping();
          group.GroupExpressions.Add("=1");
        }
        return new Definitions.List(
          item.Name, tableContent, tableFilter,
          Group(group),
          Sort(item.Sorting),
          new Definitions.Content(fields, Regions(ctx, reportItems, true, true)),
          handleEmptyGroups
        );
      }
    }

    static partial class CustomReportItem
    {
      /// <summary>
      /// Returns a single tablix member whose children come from recursing into each nested
      /// DataGrouping. For example, a grouping with two children that each have one child yields
      /// one member with two members, each holding one member.
      /// </summary>
      static IEnumerable<Definitions.TablixMember> Members(Context ctx, PageReportModel.DataGrouping def)
      {
        // Static groupings produce a null group; a dynamic one with no Grouping still gets an
        // empty group.
        var grp = def.Static
          ? null
          : Group(def.Grouping ?? new PageReportModel.Grouping());
        var sort = Sort(def.Sorting);
        var content = new Definitions.Content(
          DistinctExtensions.Uniq(Concat(new IEnumerable<ExpressionInfo>[] {
            GroupFields(def.Grouping),
            Fields(def.Visibility),
            CustomPropsFields(def.CustomProperties),
            Fields(def.ReportItems)
          })),
          Regions(ctx, GetScopeItems(def.ReportItems), false, true)
            .ToArray()
        );

        // The result selector keeps only the child member, which flattens each child's one-element
        // array.
        var members = def.DataGroupings
          .SelectMany(g => Members(ctx, g), (g, m) => m)
          .ToArray();

        var member = new Definitions.TablixMember(grp, sort, content, members);
        return new[] { member };
      }
    }
  }
}
