/*
 * Computes running totals of text box values that carry over across report pages, for use as a
 * report expression function. Calculate parses an expression and an aggregate function name into
 * an AggregateInfo, then reads the stored total for the current page from the report's
 * CumulativeStateStore. The store must first get one Accumulate call per rendered page, in page
 * order. Each call aggregates the matching text boxes on that page's body and combines the result
 * with the earlier pages of the same group.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Textbox = GrapeCity.QuaveRen.Rendering.Components.TextBox;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static class CumulativeTotals
    {
        /// <summary>
        /// Returns Variant.Null when there is no current page, fewer than two arguments, or an
        /// aggregate that cannot be parsed or is not allowed; a null ctx throws instead.
        /// </summary>
        public static Variant Calculate(PageInformationProvider ctx, object[] args)
        {
            if (ctx == null)
                throw new ArgumentNullException(nameof(ctx));
            ILayoutPage page = ctx.CurrentPage;
            if (page == null || args == null || args.Length < 2)
                return Variant.Null;
            var aggregateInfo = ParseAggregateInfo(args);
            if (!aggregateInfo.HasValue)
                return Variant.Null;
            // Needs the current page to have been accumulated already, because the store reads its
            // per-page list at PageNumber - 1.
            return ctx.ReportState.CumulativeStates.GetCumulativeTotals(ctx.CurrentPage.PageNumber, aggregateInfo.Value);
        }

        public static AggregateInfo? GetAggregateInfo(ExpressionInfo expr)
        {
            // Any expression that is not a FunctionExpressionInfo makes this cast throw
            // InvalidCastException.
            var f = (FunctionExpressionInfo)expr;
            var args = f.Arguments;
            return ParseAggregateInfo(args);
        }

        /// <summary>
        /// args[0] is the expression that selects the text boxes and args[1] names the aggregate
        /// function.
        /// </summary>
        private static AggregateInfo? ParseAggregateInfo(object[] args)
        {
            var ei = args[0] as ExpressionInfo;
            if (ei.IsNullOrEmpty())
                return null;
            // Leading '=' characters are trimmed, so "=X" and "X" parse to the same function.
            var func = AggregateFunctions.Parse(Convert.ToString(args[1], CultureInfo.InvariantCulture).TrimStart(new []{'='}));
            // The unparsed default value and the counting and distinct-sum functions give null, so
            // those aggregates never get a cumulative total.
            switch (func)
            {
                case default(AggregateFunction):
                case AggregateFunction.Count:
                case AggregateFunction.CountRows:
                case AggregateFunction.CountDistinct:
                case AggregateFunction.DistinctSum:
                    return null;
            }

            return new AggregateInfo(func, ei);
        }

        /// <summary>
        /// A constant expression gives the text box name directly; any other expression is resolved
        /// as a report item reference.
        /// </summary>
        private static string GetTextBoxName(ExpressionInfo expr)
        {
            if (expr.IsConstant)
                return expr.EvalConstString();
            return ExpressionInfoExtensions.ResolveReportItemReference(expr);
        }

        /// <summary>
        /// A proxy is unwrapped to its prototype, so matching sees the underlying Textbox's Name
        /// and definition.
        /// </summary>
        private static Textbox GetTextBox(ITextBox textBox)
        {
            var proxy = textBox as TextboxProxy;
            if (proxy == null)
                return textBox as Textbox;
            return proxy.Prototype as Textbox;
        }

        /// <summary>
        /// Used as a dictionary key, so its default struct equality over Func and Argument decides
        /// when two requests share one total.
        /// </summary>
        public struct AggregateInfo
        {
            public readonly ExpressionInfo Argument;
            public readonly AggregateFunction Func;

            public AggregateInfo(AggregateFunction func, ExpressionInfo argument)
            {
                Argument = argument;
                Func = func;
            }
        }

        public class CumulativeStateStore
        {
            private readonly AggregateInfo[] _cumulativeAggregates;
            /// <summary>
            /// Keyed by page.GroupIndex; each value holds the latest running total per aggregate
            /// within that group.
            /// </summary>
            private readonly IDictionary<int, IDictionary<AggregateInfo, Aggregate>> _cumulativeGroupTotals = new Dictionary<int, IDictionary<AggregateInfo, Aggregate>>();
            /// <summary>
            /// One entry per accumulated page, in call order; index n holds the totals for page n +
            /// 1.
            /// </summary>
            private readonly IList<IDictionary<AggregateInfo, Aggregate>> _cumulativePageTotals = new List<IDictionary<AggregateInfo, Aggregate>>();

            public CumulativeStateStore(IEnumerable<ExpressionInfo> cumulativeExpressions)
            {
                _cumulativeAggregates = cumulativeExpressions
                    .Select(GetAggregateInfo)
                    .Where(info => info.HasValue)
                    .Select(info => info.Value)
                    .Uniq()
                    .ToArray();
            }

            /// <summary>
            /// Example: group 0 has page sums 10 and 5, then page 3 starts group 1 with a sum of 7,
            /// so the page totals are 10, 15 and 7.
            /// </summary>
            public void Accumulate(ILayoutPage page)
            {
                if (_cumulativeAggregates == null)
                    return;
                // When there are no aggregates, no page entry is added.
                if (_cumulativeAggregates.Length == 0)
                    return;

                var pageTotal = new Dictionary<AggregateInfo, Aggregate>();
                _cumulativePageTotals.Add(pageTotal);

                foreach (var info in _cumulativeAggregates)
                {
                    IDictionary<AggregateInfo, Aggregate> groupTotal;
                    if (!_cumulativeGroupTotals.TryGetValue(page.GroupIndex, out groupTotal))
                    {
                        groupTotal = new Dictionary<AggregateInfo, Aggregate>();
                        _cumulativeGroupTotals.Add(page.GroupIndex, groupTotal);
                    }

                    // A null result from a failed or unsupported aggregate skips this aggregate.
                    // The page then has no entry for it and the group's running total stays as it
                    // was.
                    var curPageTotal = Accumulate(page, info);
                    if (curPageTotal == null)
                        continue;
                    Aggregate prevPageTotal;
                    if (groupTotal.TryGetValue(info, out prevPageTotal))
                    {
                        // Combine merges the earlier group total into this page's aggregate, which
                        // carries the sum forward.
                        curPageTotal = prevPageTotal?.Combine(curPageTotal);
                    }

                    pageTotal[info] = curPageTotal;
                    groupTotal[info] = curPageTotal;
                }
            }

            public Variant GetCumulativeTotals(int pageNumber, AggregateInfo info)
            {
                // Returns Variant.Null when this page has no total for the given info.
                if (!_cumulativePageTotals[pageNumber - 1].TryGetValue(info, out var total))
                    return Variant.Null;
                return total.GetValue();
            }

            private static Aggregate Accumulate(ILayoutPage currentPage, AggregateInfo info)
            {
                var aggregate = Aggregate.Create(info.Func);
                // Only single-argument aggregates can take text box values one at a time.
                var one = aggregate as ISingleArgumentAggregate;
                if (one == null)
                    return null;
                string name;
                try
                {
                    name = GetTextBoxName(info.Argument);
                    // A text box matches on its name or when its definition value equals the
                    // aggregate's argument expression.
                    foreach (var t in LayoutAreaExtensions.GetTextBoxes(currentPage.BodyArea)
                                         .Select(i => new {i, t = GetTextBox(i)})
                                         .Where(b => b.t != null && (b.t.Name == name || Equals(b.t.ReportItemDefinition.Value, info.Argument)))
                                         .Select(b => b.t)
                                         .Select(t => Variant.FromObject(t.Value)))
                        one.Accumulate(t);
                }
                catch (Exception)
                {
                    // Any failure while resolving the name or reading values drops this page's
                    // contribution instead of failing the render.
                    return null;
                }

                return aggregate;
            }
        }
    }
}
