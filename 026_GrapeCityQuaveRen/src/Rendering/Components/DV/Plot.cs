/*
 * Exposes a report model plot through IPlot. Type, name and encodings are returned straight from
 * the model. The plot's configuration is wrapped in a PlotConfig that receives the same expression
 * evaluator and style factory.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    /// <summary>
    /// Model for chart <see cref="GrapeCity.QuaveRen.PageReportModel.DV.Plot"/>.
    /// </summary>
    public class Plot : IPlot
    {
        private readonly GrapeCity.QuaveRen.PageReportModel.DV.Plot _plot;
        private readonly IExpressionEvaluatorService _expressionEvaluator;
        private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;
        /// <summary>
        /// Created on the first Config read and reused afterwards.
        /// </summary>
        private IPlotConfig _config;

        /// <summary>
        /// Initializes a new <see cref="Plot"/> instance.
        /// </summary>
        /// <param name="plot">Plot instance.</param>
        /// <param name="expressionEvaluator">Expression evaluator.</param>
        /// <param name="styleEvaluatorFactory">Style evaluator factory.</param>
        public Plot(GrapeCity.QuaveRen.PageReportModel.DV.Plot plot, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
        {
            // The model is required; Type, Name and Encodings read it directly.
            _plot = plot ?? throw new ArgumentNullException(nameof(plot));
            _expressionEvaluator = expressionEvaluator ?? throw new ArgumentNullException(nameof(expressionEvaluator));
            _styleEvaluatorFactory = styleEvaluatorFactory;
        }

        /// <inheritdoc />
        public ChartType Type => _plot.Type;

        /// <inheritdoc />
        public string Name => _plot.Name;

        /// <inheritdoc />
        public PlotEncodings Encodings => _plot.Encodings;

        /// <inheritdoc />
        public IPlotConfig Config
        {
            get
            {
                // Builds the wrapper once. PlotConfig throws ArgumentNullException if the model's
                // Config is null, and since nothing is cached in that case, every later read
                // throws again.
                if (_config == null)
                    _config = new PlotConfig(_plot.Config, _expressionEvaluator, _styleEvaluatorFactory);
                return _config;
            }
        }
    }
}
