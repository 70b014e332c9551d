/*
 * Converts report-model sort and filter definitions into data-engine definitions, and walks a
 * report's items, styles, actions and page elements to collect the expressions that depend on
 * data. The Fields overloads all end in Fields(ExpressionInfo), which drops empty and constant
 * expressions and those for which IsDataTime is false, and adds RowNumberExpr when a row number is
 * referenced. The Exprs overloads gather the raw expressions of a report, its body, header, footer
 * and items. GetScopeItems flattens nested containers so that inner items are reached. Results are
 * lazy LINQ sequences, so the walking happens only when the caller enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.QuaveRen.Rdl.Tools;
using DataDefinitions = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    public static partial class ReportBuilder
    {
        /// <summary>
        /// A null sequence yields an empty array. Each SortBy keeps its expression and has its
        /// direction mapped, so an unmapped direction throws inside ToArray.
        /// </summary>
        private static DataDefinitions.Sort[] Sort(IEnumerable<SortBy> sorting) =>
            (sorting ?? Enumerable.Empty<SortBy>()).Select(s => new DataDefinitions.Sort(s.SortExpression, MapDirection(s.Direction))).ToArray();

        /// <summary>
        /// Each filter's values are copied into an array once and passed with the expression and
        /// the mapped operator. A null list gives an empty array, and an unknown operator throws
        /// from MapOp.
        /// </summary>
        private static DataDefinitions.Filter[] Filters(IEnumerable<Filter> filters) =>
            (filters ?? Enumerable.Empty<Filter>())
                .Select(f => new {f, vals = f.FilterValues.ToArray()})
                .Select(a => new DataDefinitions.Filter(a.f.FilterExpression, MapOp(a.f.Operator), a.vals)).ToArray();

        /// <summary>
        /// Only Ascending and Descending are accepted. Any other value, including an out-of-range
        /// cast integer, throws ArgumentOutOfRangeException.
        /// </summary>
        private static DataDefinitions.SortDirection MapDirection(SortByDirection dir)
        {
            switch (dir)
            {
                case SortByDirection.Ascending:
                    return DataDefinitions.SortDirection.Ascending;
                case SortByDirection.Descending:
                    return DataDefinitions.SortDirection.Descending;
                default:
                    throw new ArgumentOutOfRangeException("dir");
            }
        }

        /// <summary>
        /// Each of the thirteen listed model operators maps to the engine operator of the same
        /// name. Any other value throws rather than falling back to a default.
        /// </summary>
        private static DataDefinitions.FilterOperator MapOp(GrapeCity.QuaveRen.PageReportModel.FilterOperator op)
        {
            switch (op)
            {
                case PageReportModel.FilterOperator.Equal:
                    return DataDefinitions.FilterOperator.Equal;
                case PageReportModel.FilterOperator.Like:
                    return DataDefinitions.FilterOperator.Like;
                case PageReportModel.FilterOperator.NotEqual:
                    return DataDefinitions.FilterOperator.NotEqual;
                case PageReportModel.FilterOperator.GreaterThan:
                    return DataDefinitions.FilterOperator.GreaterThan;
                case PageReportModel.FilterOperator.GreaterThanOrEqual:
                    return DataDefinitions.FilterOperator.GreaterThanOrEqual;
                case PageReportModel.FilterOperator.LessThan:
                    return DataDefinitions.FilterOperator.LessThan;
                case PageReportModel.FilterOperator.LessThanOrEqual:
                    return DataDefinitions.FilterOperator.LessThanOrEqual;
                case PageReportModel.FilterOperator.TopN:
                    return DataDefinitions.FilterOperator.TopN;
                case PageReportModel.FilterOperator.BottomN:
                    return DataDefinitions.FilterOperator.BottomN;
                case PageReportModel.FilterOperator.TopPercent:
                    return DataDefinitions.FilterOperator.TopPercent;
                case PageReportModel.FilterOperator.BottomPercent:
                    return DataDefinitions.FilterOperator.BottomPercent;
                case PageReportModel.FilterOperator.In:
                    return DataDefinitions.FilterOperator.In;
                case PageReportModel.FilterOperator.Between:
                    return DataDefinitions.FilterOperator.Between;
                default:
                    throw new ArgumentOutOfRangeException("op");
            }
        }

        /// <summary>
        /// A grouping with no group expressions counts as a detail grouping. A null grouping is
        /// never a detail grouping.
        /// </summary>
        private static bool IsDetail(this Grouping g) => g != null && g.GroupExpressions.Count == 0;

        private static IEnumerable<ReportItem> GetScopeItems(IEnumerable<ReportItem> items)
            => items.SelectMany(GetScopeItems);

        /// <summary>
        /// The callback decides which children Flatten descends into.
        /// </summary>
        private static IEnumerable<ReportItem> GetScopeItems(ReportItem item)
            => item.Flatten(t =>
            {
                var ci = t as CustomReportItem;
                if (ci != null)
                {
                    // A custom item without CustomData exposes its own report items and, when
                    // present, its AltReportItem. A custom item with CustomData yields no
                    // children.
                    if (ci.CustomData == null)
                    {
                        var altItems = ci.AltReportItem == null
                            ? Enumerable.Empty<ReportItem>()
                            : new[] { ci.AltReportItem };
                        return GetScopeItems(ci.ReportItems).Concat(altItems);
                    }
                }
                // Other containers are searched recursively, but data regions are not, so items
                // inside a data region stay out of this scope.
                if (t is IRdlContainer rdl && !(rdl is DataRegion) && ci == null)
                    return GetScopeItems(rdl.ReportItems);
                return Enumerable.Empty<ReportItem>();
            });

        /// <summary>
        /// Drops null arguments, so callers can pass optional containers directly.
        /// </summary>
        private static IEnumerable<IRdlContainer> Containers(params IRdlContainer[] containers)
            => containers.Where(t => t != null);

        /// <summary>
        /// Collects the fields of the group label, and the fields of LevelExpr only when the
        /// grouping has a non-empty Parent. A null grouping yields nothing.
        /// </summary>
        private static IEnumerable<ExpressionInfo> GroupFields(Grouping grouping) =>
            grouping == null ? Enumerable.Empty<ExpressionInfo>() : Concat(
            Fields(grouping.Label),
            grouping.Parent.IsNullOrEmpty() ? Enumerable.Empty<ExpressionInfo>() : Fields(LevelExpr)
        );

        private static IEnumerable<ExpressionInfo> Fields(Style style) => Fields(Exprs(style));
        private static IEnumerable<ExpressionInfo> Fields(PageReportModel.Action action) => Fields(Exprs(action));
        private static IEnumerable<ExpressionInfo> Fields(Visibility v) => Fields(Exprs(v));

        /// <summary>
        /// A null property list yields nothing. Otherwise the value fields of all properties are
        /// concatenated in order.
        /// </summary>
        private static IEnumerable<ExpressionInfo> CustomPropsFields(IEnumerable<CustomPropertyDefinition> properties) =>
            (properties ?? Enumerable.Empty<CustomPropertyDefinition>()).SelectMany(p => Fields(p.Value), (p, f) => f);

        /// <summary>
        /// A null ActionInfo yields nothing. Otherwise the fields of each contained action are
        /// flattened in order.
        /// </summary>
        private static IEnumerable<ExpressionInfo> Fields(ActionInfo action)
        {
            if (action == null)
                return Enumerable.Empty<ExpressionInfo>();
            return action.Actions.SelectMany(a => Fields(a), (a, f) => f);
        }

        /// <summary>
        /// Only the Disabled and ResetPageNumber expressions of a page break are examined, and a
        /// null break yields nothing.
        /// </summary>
        private static IEnumerable<ExpressionInfo> Fields(PageBreak pbr)
        {
            if (pbr == null)
                return Enumerable.Empty<ExpressionInfo>();

            return Fields(pbr.Disabled).Concat(Fields(pbr.ResetPageNumber));
        }

        private static IEnumerable<ExpressionInfo> Fields(Report report) => Fields(Exprs(report));

        /// <summary>
        /// Starts from the item's own expressions, then adds nested content. Custom items without
        /// CustomData also add their custom properties and child items, while containers and fixed
        /// pages add their children. Any other item, data regions included, contributes only its
        /// own expressions.
        /// </summary>
        private static IEnumerable<ExpressionInfo> Fields(ReportItem item)
        {
            var fields = Fields(Exprs(item));
            switch (item)
            {
                case CustomReportItem customReportItem
                    when customReportItem.CustomData == null:
                    return Concat(fields, CustomPropsFields(customReportItem.CustomProperties), Fields(customReportItem.ReportItems));
                case Container container:
                    return Concat(fields, Fields(container.ReportItems));
                case FixedPage fixedPage:
                    return Concat(fields, Fields(fixedPage.ReportItems));
                default:
                    return fields;
            }
        }

        private static IEnumerable<ExpressionInfo> Fields(IEnumerable<ReportItem> items) =>
            items.SelectMany(it => Fields(it), (it, f) => f);

        private static IEnumerable<ExpressionInfo> Fields(IEnumerable<ExpressionInfo> expressions) =>
            expressions.SelectMany(Fields);

        private static IEnumerable<ExpressionInfo> Fields(params ExpressionInfo[] expressions) =>
            (expressions ?? Enumerable.Empty<ExpressionInfo>()).SelectMany(Fields);

        /// <summary>
        /// Empty and constant expressions, and those for which IsDataTime is false, give no fields.
        /// </summary>
        private static IEnumerable<ExpressionInfo> Fields(ExpressionInfo e)
        {
            if (e.IsNullOrEmpty() || e.IsConstant)
                return Enumerable.Empty<ExpressionInfo>();
            if (!e.IsDataTime())
                return Enumerable.Empty<ExpressionInfo>();
            // When an expression refers to the row number, RowNumberExpr is appended so that the
            // row number is also evaluated. The Equals check stops RowNumberExpr itself from being
            // added a second time.
            if (e.ContainsRowNumber() && !Equals(e, RowNumberExpr))
                return Exprs(e).Concat(new[] { RowNumberExpr });
            return Exprs(e);
        }

        /// <summary>
        /// Only style expressions are taken from each section, in the order body, footer, header. A
        /// null report yields nothing.
        /// </summary>
        private static IEnumerable<ExpressionInfo> Exprs(Report report) =>
            report == null ? Enumerable.Empty<ExpressionInfo>() : Concat(
            Exprs(report.Body),
            Exprs(report.PageFooter),
            Exprs(report.PageHeader));

        /// <summary>
        /// A null section or a section without a style contributes nothing.
        /// </summary>
        private static IEnumerable<ExpressionInfo> Exprs(PageHeaderFooter pageHeaderFooter)
            => pageHeaderFooter == null || pageHeaderFooter.Style == null ? Enumerable.Empty<ExpressionInfo>() : Exprs(pageHeaderFooter.Style);

        private static IEnumerable<ExpressionInfo> Exprs(Body body)
            => body == null || body.Style == null ? Enumerable.Empty<ExpressionInfo>() : Exprs(body.Style);

        /// <summary>
        /// A null item yields nothing. The common expressions are style, action, tooltip, label and
        /// bookmark.
        /// </summary>
        private static IEnumerable<ExpressionInfo> Exprs(ReportItem item)
        {
            if (item == null)
                return Enumerable.Empty<ExpressionInfo>();
            var e = Exprs(item.Style).Concat(Exprs(item.Action)).Concat(new[] {item.ToolTip, item.Label, item.Bookmark});
            var ei = ItemExprs(item);
            // For a Subreport, the item-specific expressions come before the common ones. Other
            // items put the common expressions first, then the item-specific ones, then
            // visibility. A List leaves out its visibility expressions entirely.
            if (item is Subreport)
                return ei.Concat(e).Concat(Exprs(item.Visibility));
            if (!(item is List))
                return e.Concat(ei).Concat(Exprs(item.Visibility));
            return e.Concat(ei);
        }
    }
}
