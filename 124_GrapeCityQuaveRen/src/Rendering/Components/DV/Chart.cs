/*
 * Exposes a chart report item to renderers as an IChart. It builds the row data eagerly in the
 * constructor. The bar, header, footer, legend, plot area, plots and custom palette are built as
 * wrapper objects on first access, evaluated through the item's expression evaluator, and then
 * cached. ChartData gathers every field expression the plots need: encoding fields, action and
 * template expressions, and axis label fields. It evaluates them once per member of the list data
 * scope, giving one caption-keyed dictionary per row. OnClick resolves a clicked image-map region
 * to an action registered in Actions.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using DataRegion = GrapeCity.QuaveRen.Rendering.Components.Common.DataRegion;
using FieldItem = GrapeCity.QuaveRen.PageReportModel.DV.FieldItem;
using IDataScope = GrapeCity.QuaveRen.Rendering.Data.IDataScope;
using IServiceProvider = GrapeCity.QuaveRen.Extensibility.Rendering.IServiceProvider;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    internal sealed class Chart : DataRegion, IChart
    {
        IDictionary<string, IAction> IChart.Actions => Actions;
        /// <summary>
        /// Filled by outside code and read by OnClick, which uses image-map ids as keys.
        /// </summary>
        public IDictionary<string, IAction> Actions { get; } = new Dictionary<string, IAction>();


        public Chart(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
        {
            // Built here rather than lazily, so Definition, ExpressionEvaluator and DataScope must
            // already be usable once the base constructor returns.
            ChartData = BuildChartData();
        }

        #region IChart members

        public IBarOption Bar => _bar ?? (_bar = new BarOption(Definition.Bar));

        private IItemCollection<IPlot> _plots;
        private IBarOption _bar;
        private IHeaderFooterOption _footer;
        private IHeaderFooterOption _header;
        private IGlobalLegendOption _legend;
        private string[] _customPalette;
        private IPlotArea _plotArea;

        public IHeaderFooterOption Footer => _footer ?? (_footer = new HeaderFooterOption(Definition.Footer, this.ExpressionEvaluator, RenderingContext));

        public IHeaderFooterOption Header => _header ?? (_header = new HeaderFooterOption(Definition.Header, this.ExpressionEvaluator, RenderingContext));

        public IGlobalLegendOption Legend => _legend ?? (_legend = new GlobalLegendOption(Definition.Legend, this.ExpressionEvaluator, RenderingContext));

        public ChartPalette Palette => Definition.Palette;

        /// <summary>
        /// A palette entry whose evaluation yields null becomes "Silver". When the definition has
        /// no custom palette the result is null, so nothing is cached and the check runs again on
        /// each access.
        /// </summary>
        public string[] CustomPalette => _customPalette ?? (_customPalette = Definition.CustomPalette?.Select(p => ExpressionEvaluator.Evaluate(p)?.ToString() ?? "Silver").ToArray());

        public IPlotArea PlotArea => _plotArea ?? (_plotArea = new PlotArea(Definition.PlotArea, this.ExpressionEvaluator, RenderingContext));

        public IItemCollection<IPlot> Plots => _plots ?? (_plots = Definition.Plots
                   .Select(plot => new Plot(plot, this.ExpressionEvaluator, RenderingContext))
                   .ToItemCollection());

        #endregion

        public IReadOnlyList<object> ChartData { get; }

        /// <summary>
        /// Builds one dictionary per data scope member. Each dictionary maps a field caption to
        /// that member's evaluated value, and the key "#" holds the member's position.
        /// </summary>
        private IReadOnlyList<object> BuildChartData()
        {
            var scopes = Definition.Plots.SelectMany(plot => plot.Encodings.GetFieldItems().Select(
                x =>
                {
                    // A caption written as an expression is evaluated once against the chart's
                    // evaluator, not per row. The resulting text then serves as the dictionary
                    // key.
                    if (!string.IsNullOrEmpty(x.Caption) && ExpressionInfo.Parse(x.Caption).IsExpression)
                        return new FieldItem(x.Value,
                            ExpressionEvaluator.Evaluate(ExpressionInfo.Parse(x.Caption))?.ToString());
                    return x;
                }));
            // Action expressions from the color, shape and size encodings and the expressions
            // found in the text and tooltip templates all get FieldItems with no caption, so
            // Create later keys them by display name.
            var expressions = Definition.Plots.SelectMany(plot =>
                                    Concat(
                                        GetActionFields(plot.Encodings.Color.Action),
                                        GetActionFields(plot.Encodings.Shape.Action),
                                        GetActionFields(plot.Encodings.Size.Action),
                                        ChartRenderer.TemplateExpressions(plot.Config.Text.Template, plot.Encodings)
                                            .Select(x => new FieldItem(x)),
                                        ChartRenderer.TemplateExpressions(plot.Config.Tooltip.Template, plot.Encodings)
                                            .Select(x => new FieldItem(x))
                                    ))
                                .Uniq();
            // Axes with a label field get a caption made from the hash code of the label
            // expression. The row value is therefore found under that hash string.
            var axesExpressions = Definition.PlotArea.Axes
                .Where(axis => !axis.LabelField.IsEmptyString)
                .Select(axis => new FieldItem(axis.LabelField, axis.LabelField.Expression.GetHashCode().ToString()));
            // Order matters here: encoding fields come first, then action and template fields,
            // then axis fields. Create keeps only the first item per caption, so on a caption
            // clash the earlier source wins.
            expressions = scopes.Concat(expressions).Concat(axesExpressions).Uniq();

            // DataScope must be a ListData for this cast to succeed. The lambda index becomes the
            // "#" entry, for example 0, 1, 2 for three members.
            return ((ListData)DataScope).GetMembers()
                .Select((scope, idx) => Create(scope, expressions, idx)).ToList().AsReadOnly();
        }

        /// <summary>
        /// Evaluates a caption that parses as an expression, which may return null. Otherwise it
        /// returns the constant's text.
        /// </summary>
        public string EvaluateCaption(string caption)
        {
            var info = ExpressionInfo.Parse(caption);
            if (info.IsExpression)
                return ExpressionEvaluator.Evaluate(info)?.ToString();
            return info.EvalConst(false).ToString();
        }

        private IEnumerable<FieldItem> GetActionFields(PageReportModel.Action action)
        {
            // Hyperlink and bookmark expressions are always included. Empty ones are dropped later
            // in Create by its empty-expression filter.
            return new[] { action.Hyperlink, action.BookmarkLink }
                   .Concat(Exprs(action.Drillthrough))
                   .Concat(Exprs(action.Slice))
                   .Select(e => new FieldItem(e));
        }

        private static IEnumerable<ExpressionInfo> Exprs(SliceAction slice)
        {
            // Yields nothing when there is no slice action or it has no slicers.
            return slice == null || slice.Slicers.Count == 0
                       ? Enumerable.Empty<ExpressionInfo>()
                       : slice.Slicers.Select(x => x.Value);
        }

        private static IEnumerable<ExpressionInfo> Exprs(Drillthrough d)
        {
            // A drillthrough adds expressions only when it names a report. It then adds each
            // parameter's Value and Omit, followed by the report name.
            if (string.IsNullOrEmpty(d?.ReportName))
                return Enumerable.Empty<ExpressionInfo>();
            return d.Parameters.SelectMany(p => new[] { p.Value, p.Omit }, (p, e) => e).Concat(new[] { d.ReportName });
        }

        private static Dictionary<string, object> Create(IDataScopeInternal data, IEnumerable<FieldItem> fieldItems, int index)
        {
            List<FieldItem> items = new List<FieldItem>();
            foreach (var item in fieldItems)
            {
                // An item without a caption is keyed by its expression's display name.
                FieldItem itemCopy = new FieldItem(item.Value, string.IsNullOrEmpty(item.Caption) ? item.Value.GetDisplayName() : item.Caption);
                // Keeps the first item per caption. This stops ToDictionary below from getting
                // duplicate keys.
                if (!items.Any(x => x.Caption == itemCopy.Caption))
                {
                    items.Add(itemCopy);
                }
            }
            var fields = items.Where(x => !string.IsNullOrEmpty(x.Value.Expression))
                              .ToDictionary(x => x.Caption,
                                            x =>
                                            {
                                                object val = data.Evaluate(x.Value);
                                                // Only constant expressions are coerced. A constant
                                                // "5" becomes int 5, "2.5" fails the int parse and
                                                // becomes double 2.5, and anything else stays as
                                                // evaluated.
                                                if (!x.Value.IsConstant)
                                                    return val;
                                                if (int.TryParse(val.ToString(), out var i))
                                                    return i;
                                                if (double.TryParse(val.ToString(), out var d))
                                                    return d;
                                                if (float.TryParse(val.ToString(), out var f))
                                                    return f;
                                                return val;
                                            });
            // Row position under the fixed key "#", added after all field captions.
            fields.Add("#", index);
            return fields;
        }

        private static IEnumerable<T> Concat<T>(params IEnumerable<T>[] sets) where T : class
        {
            // Skips null sets and null elements, so callers can pass optional expression groups
            // directly.
            return sets.Where(s => s != null).SelectMany(s => s, (s, e) => new { s, e }).Where(a => a.e != null).Select(a => a.e);
        }

        public new PageReportModel.DV.Chart Definition => (ReportItemDefinition as PageReportModel.DV.Chart)!;

        #region Public Properties
        public IEvaluationContext EvaluationContext => DataScope.EvaluationContext;

        public string AccessibleDescription => this.ExpressionEvaluator.Evaluate(this.Definition.AccessibleDescription) as string;
        /// <inheritdoc />
        public override ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
        {
            // Clicks are ignored when the services report more than one theme.
            if (Program?.Services.ThemeCount > 1)
                return ChangeResult.None;

            if (imageMapId == null)
                throw new ArgumentNullException(nameof(imageMapId));

            // Looks up the action registered for the clicked image-map region. An unknown id
            // yields no change.
            if (Actions != null && Actions.TryGetValue(imageMapId, out IAction action))
            {
                return new ChangeResult(action, ChangeType.Action);
            }

            return ChangeResult.None;
        }
        #endregion
    }
}
