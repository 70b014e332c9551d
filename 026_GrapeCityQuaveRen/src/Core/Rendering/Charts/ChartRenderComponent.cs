/*
 * Exposes a page-report chart definition to renderers as an IChart, wrapping each part of the
 * definition in a DV adapter that evaluates expressions on first access and caches the result. At
 * construction it captures one expression-value dictionary per group member of the data scope,
 * covering the expressions used by each plot's encodings and its text and tooltip templates. A
 * click resolves an image-map id to a stored action, unless the program reports more than one
 * theme.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using DV = GrapeCity.QuaveRen.Rendering.Components.DV;
using ModelDV = GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class ChartRenderComponent : DataRegionItemBase, IChart
    {
        private IItemCollection<IPlot> _plots;
        private IBarOption _bar;
        private IHeaderFooterOption _footer;
        private IHeaderFooterOption _header;
        private IGlobalLegendOption _legend;
        private string[] _customPalette;
        private IPlotArea _plotArea;
        /// <summary>
        /// Filled once by the constructor; ChartData hands out this same read-only list on every
        /// call.
        /// </summary>
        private readonly IReadOnlyList<object> _chartData;
        public ChartRenderComponent(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope)
            : base(program, dataScope)
        {
            _chartData = GetChartData();
        }

        /// <summary>
        /// Each adapter property below builds its wrapper on first access and reuses it; the
        /// rendering context is passed as the style evaluator factory.
        /// </summary>
        public IBarOption Bar => _bar ?? (_bar = new DV.BarOption(Definition.Bar));

        public IHeaderFooterOption Footer => _footer ?? (_footer = new DV.HeaderFooterOption(Definition.Footer, ExpressionEvaluator, RenderingContext));

        public IHeaderFooterOption Header => _header ?? (_header = new DV.HeaderFooterOption(Definition.Header, ExpressionEvaluator, RenderingContext));

        public IGlobalLegendOption Legend => _legend ?? (_legend = new DV.GlobalLegendOption(Definition.Legend, ExpressionEvaluator, RenderingContext));

        public ChartPalette Palette => Definition.Palette;

        /// <summary>
        /// Null when the definition has no custom palette; otherwise each entry is evaluated, and
        /// an entry that evaluates to null becomes "Silver".
        /// </summary>
        public string[] CustomPalette =>
            _customPalette ?? (_customPalette = Definition.CustomPalette
                                                ?.Select(p => ExpressionEvaluator.Evaluate(p)?.ToString() ?? "Silver")
                                                .ToArray());
        public IPlotArea PlotArea => _plotArea ?? (_plotArea = new DV.PlotArea(Definition.PlotArea, ExpressionEvaluator, RenderingContext));

        public IItemCollection<IPlot> Plots => _plots ?? (_plots = Definition.Plots.Select(plot => new DV.Plot(plot, ExpressionEvaluator, RenderingContext)).ToItemCollection());

        public IReadOnlyList<object> ChartData => _chartData;

        private IReadOnlyList<object> GetChartData()
        {
            // The double cast compiles against any scope type but throws InvalidCastException at
            // run time unless DataScope really is a GroupDataScope.
            var members = ((GroupDataScope)(object)DataScope).GetMembers();
            // For each plot, gathers its encoding expressions followed by those referenced in the
            // text and tooltip templates, then passes the combined sequence to Uniq.
            var expressions = Definition.Plots.SelectMany(plot => GroupExpressions(plot.Encodings.GetExpressions(),
                DV.ChartRenderer.TemplateExpressions(plot.Config.Text.Template, plot.Encodings),
                DV.ChartRenderer.TemplateExpressions(plot.Config.Tooltip.Template, plot.Encodings))).Uniq();
            // ToList materialises one dictionary per member immediately, so the values are taken
            // while the scope is current rather than on later enumeration.
            return members.Select(scope => new ExpressionValueDictionary(scope, expressions)).ToList().AsReadOnly();
        }

        /// <summary>
        /// Flattens the sets in order, skipping any null set and any null element, so a plot with
        /// no template contributes nothing rather than failing.
        /// </summary>
        private static IEnumerable<T> GroupExpressions<T>(params IEnumerable<T>[] sets) where T : class => sets.Where(s => s != null).SelectMany(s => s, (s, e) => new { s, e }).Where(b => b.e != null).Select(b => b.e);

        /// <summary>
        /// Hides the base Definition; the `as` cast yields null when the report item is not a DV
        /// chart.
        /// </summary>
        public new ModelDV.Chart Definition => ReportItemDefinition as ModelDV.Chart;

        IDictionary<string, IAction> IChart.Actions => Actions;

        /// <summary>
        /// Keyed by image-map id, which is what ProcessMouseAction looks up.
        /// </summary>
        public IDictionary<string, IAction> Actions { get; } = new Dictionary<string, IAction>();

        public override ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
        {
            // With a null Program the comparison sees a null count and yields false, so the click
            // is still processed.
            var themeSupported = Program?.Services.ThemeCount > 1;
            return themeSupported ? ChangeResult.None : ProcessMouseAction();

            ChangeResult ProcessMouseAction()
            {
                // Only reached when themes are not supported; a null id is rejected instead of
                // being treated as a miss.
                if (imageMapId == null)
                    throw new ArgumentNullException(nameof(imageMapId));

                IAction action;
                if (Actions != null && Actions.TryGetValue(imageMapId, out action))
                    return new ChangeResult(action, ChangeType.Action);

                // An unknown id is logged and ignored rather than raised as an error.
                System.Diagnostics.Trace.TraceInformation("OnClick handler failed to locate data point, ignoring event");
                return ChangeResult.None;
            }
        }
    }
}
