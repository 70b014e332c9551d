using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    using LegendLayout = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.LegendLayout;
    using LegendPosition = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.LegendPosition;
    /// <summary>
    /// Represents a chart legend impl
    /// </summary>
    internal sealed class LegendImpl : ILegend
    {
        /// <summary>
        /// The wrapped definition is never replaced, so every property reads its current settings
        /// rather than a snapshot taken at construction.
        /// </summary>
        private readonly Legend _legend;
        private readonly IExpressionEvaluatorService _expressionEvaluator;
        private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;
        /// <summary>
        /// Null until Style is first read, then reused for the life of this instance.
        /// </summary>
        private IStyle _style;

        /// <summary>
        /// Initializes a new instance of the Legend impl class.
        /// </summary>
        /// <param name="legend">The chart legend definition to create the legend from</param>
        /// <param name="expressionEvaluator">An expression evaluator to be used to obtain evaluated values for dynamic properties.</param>
        /// <param name="styleEvaluatorFactory">A style evaluator factory.</param>
        public LegendImpl(Legend legend, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
        {
            if (legend == null)
                throw new ArgumentNullException("legend");
            if (expressionEvaluator == null)
                throw new ArgumentNullException("expressionEvaluator");

            // styleEvaluatorFactory is stored without a null check, so a null factory only fails
            // when Style is first read.
            _legend = legend;
            _expressionEvaluator = expressionEvaluator;
            _styleEvaluatorFactory = styleEvaluatorFactory;
        }

        /// <summary>
        /// Gets if the legend should be visible
        /// </summary>
        public bool Visible { get { return _legend.Visible; } }

        /// <summary>
        /// Gets if the legend should use smart settings for getting the layout and position values
        /// </summary>
        public bool UseSmartSettings { get { return _legend.UseSmartSettings; } }

        /// <summary>
        /// Gets if the legend is in the plot area or outside of the plot area
        /// </summary>
        public bool InsidePlotArea { get { return _legend.InsidePlotArea; } }

        /// <summary>
        /// Gets the style
        /// </summary>
        public IStyle Style { get { return _style ?? (_style = _styleEvaluatorFactory.CreateStyleEvaluator(_legend.Style, _expressionEvaluator)); } }

        /// <summary>
        /// Gets how legend items are laid out in the legend
        /// </summary>
        public LegendLayout Layout { get { return (LegendLayout)_legend.Layout; } }

        /// <summary>
        /// Gets the position of the legend
        /// </summary>
        public LegendPosition Position { get { return (LegendPosition)_legend.Position; } }

    }
}
