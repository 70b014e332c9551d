using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    /// <summary>
    /// Represents a chart plot area impl
    /// </summary>
    internal sealed class PlotAreaImpl : IPlotArea
    {
        /// <summary>
        /// Both style caches below stay null until first read and are then kept, so the evaluator
        /// is created at most once per style.
        /// </summary>
        private readonly PlotArea _plotArea;
        private readonly IExpressionEvaluatorService _expressionEvaluator;
        private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;
        private IStyle _style;
        private IStyle _seriesLineStyle;

        /// <summary>
        /// Initializes a new instance of the PlotArea impl class.
        /// </summary>
        /// <param name="plotArea">The chart plot area definition to create the plot area from</param>
        /// <param name="expressionEvaluator">An expression evaluator to be used to obtain evaluated values for dynamic properties.</param>
        /// <param name="styleEvaluatorFactory">A style evaluator factory.</param>
        public PlotAreaImpl(PlotArea plotArea, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
        {
            if (plotArea == null)
                throw new ArgumentNullException("plotArea");
            if (expressionEvaluator == null)
                throw new ArgumentNullException("expressionEvaluator");

            _plotArea = plotArea;
            _expressionEvaluator = expressionEvaluator;
            // styleEvaluatorFactory is not checked for null here; a null value throws from Style
            // or SeriesLineStyle on first access instead of at construction.
            _styleEvaluatorFactory = styleEvaluatorFactory;
        }

        /// <summary>
        /// Gets the style
        /// </summary>
        public IStyle Style { get { return _style ?? (_style = _styleEvaluatorFactory.CreateStyleEvaluator(_plotArea.Style, _expressionEvaluator)); } }

        /// <summary>
        /// Gets the style of all series lines
        /// </summary>
        public IStyle SeriesLineStyle { get { return _seriesLineStyle ?? (_seriesLineStyle = _styleEvaluatorFactory.CreateStyleEvaluator(_plotArea.SeriesLineStyle, _expressionEvaluator)); } }

    }
}
