/*
 * Adapts the DV chart model's header/footer, plot area and bar options to the rendering
 * interfaces. Numeric and alignment values pass straight through from the model, while titles,
 * styles, axes and legends are built lazily through the expression evaluator and the style
 * evaluator factory, then cached in fields. Constructors reject a null model or evaluator but
 * accept whatever style factory is given.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using Model = GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    public class HeaderFooterOption : IHeaderFooterOption
    {
        private readonly Model.HeaderFooterOption _headerFooterOption;
        private readonly IExpressionEvaluatorService _expressionEvaluator;
        private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;
        private IStyle _style;
        private IStyle _textStyle;
        private string _title;

        public HeaderFooterOption(
            Model.HeaderFooterOption headerFooterOption,
            IExpressionEvaluatorService expressionEvaluator,
            IStyleEvaluatorFactory styleEvaluatorFactory)
        {
            // The model and evaluator are required; the style factory is stored as given and only
            // used once TextStyle or Style is read.
            _headerFooterOption = headerFooterOption ?? throw new ArgumentNullException(nameof(headerFooterOption));
            _expressionEvaluator = expressionEvaluator ?? throw new ArgumentNullException(nameof(expressionEvaluator));
            _styleEvaluatorFactory = styleEvaluatorFactory;
        }

        /// <summary>
        /// Cached via `??`, so a title that evaluates to null is re-evaluated on every read rather
        /// than remembered.
        /// </summary>
        public string Title => _title ?? (_title = _expressionEvaluator.Evaluate(_headerFooterOption.Title)?.ToString());

        public double? Height => _headerFooterOption.Height;

        public HAlign HAlign => _headerFooterOption.HAlign;

        public VAlign VAlign => _headerFooterOption.VAlign;

        /// <summary>
        /// Text style and outer style are separate evaluators built from different model styles,
        /// each created once.
        /// </summary>
        public IStyle TextStyle => _textStyle ?? (_textStyle = _styleEvaluatorFactory.CreateStyleEvaluator(_headerFooterOption.TextStyle, _expressionEvaluator));

        public IStyle Style => _style ?? (_style = _styleEvaluatorFactory.CreateStyleEvaluator(_headerFooterOption.Style, _expressionEvaluator));
    }

    public class PlotArea : IPlotArea
    {
        private readonly Model.PlotArea _plotArea;
        private readonly IExpressionEvaluatorService _expressionEvaluator;
        private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;
        private IStyle _style;
        private IItemCollection<IAxis> _axes;
        private IItemCollection<ILegendOption> _legends;

        public PlotArea(
            Model.PlotArea plotArea,
            IExpressionEvaluatorService expressionEvaluator,
            IStyleEvaluatorFactory styleEvaluatorFactory)
        {
            _plotArea = plotArea ?? throw new ArgumentNullException(nameof(plotArea));
            _expressionEvaluator = expressionEvaluator ?? throw new ArgumentNullException(nameof(expressionEvaluator));
            _styleEvaluatorFactory = styleEvaluatorFactory;
        }

        /// <summary>
        /// Each model axis becomes a ChartAxis sharing this adapter's evaluator and style factory;
        /// the collection is built on first read and then reused.
        /// </summary>
        public IItemCollection<IAxis> Axes =>
            _axes ?? (_axes = _plotArea.Axes.Select(axis => new ChartAxis(axis, _expressionEvaluator, _styleEvaluatorFactory)).ToItemCollection());

        /// <summary>
        /// Legends are wrapped the same way as axes, preserving the model's order.
        /// </summary>
        public IItemCollection<ILegendOption> Legends =>
            _legends ?? (_legends = _plotArea.Legends.Select(legend => new LegendOptionAdapter(legend, _expressionEvaluator, _styleEvaluatorFactory)).ToItemCollection());

        public IStyle Style => _style ?? (_style = _styleEvaluatorFactory.CreateStyleEvaluator(_plotArea.Style, _expressionEvaluator));
    }

    /// <summary>
    /// Holds no evaluator: every value comes directly from the model with no expression evaluation.
    /// </summary>
    public class BarOption : IBarOption
    {
        private readonly Model.BarOption _barOption;

        public BarOption(Model.BarOption barOption)
        {
            _barOption = barOption ?? throw new ArgumentNullException(nameof(barOption));
        }

        public double? BottomWidth => _barOption.BottomWidth;

        public double? NeckHeight => _barOption.NeckHeight;

        /// <summary>
        /// Unlike the other properties, Overlap is non-nullable: an unset model value reads as 0.
        /// </summary>
        public double Overlap => _barOption.Overlap.GetValueOrDefault();

        public double? TopWidth => _barOption.TopWidth;

        public double? Width => _barOption.Width;
    }
}
