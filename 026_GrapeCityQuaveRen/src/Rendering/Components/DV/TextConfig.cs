/*
 * Wraps a plot's text label settings as ITextConfig. Position, offset, overlap mode and template
 * come straight from the model. The label style and the connecting-line style are built by the
 * style evaluator factory on first read and then cached.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    /// <summary>
    /// Text option for chart.
    /// </summary>
    public class TextConfig : ITextConfig
    {
        private readonly GrapeCity.QuaveRen.PageReportModel.DV.TextConfig _textConfig;
        /// <summary>
        /// Handed only to the style evaluators. Template is returned as stored and is not run
        /// through this evaluator.
        /// </summary>
        private readonly IExpressionEvaluatorService _expressionEvaluator;
        private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;

        /// <summary>
        /// Null until Style or ConnectingLine is first read; the evaluator built then is returned
        /// on every later read.
        /// </summary>
        private IStyle _style;
        private IStyle _connectingLine;

        /// <summary>
        /// Initializes a new <see cref="TextConfig"/> instance.
        /// </summary>
        /// <param name="textConfig">The text plot options.</param>
        /// <param name="expressionEvaluator">The expression evaluator.</param>
        /// <param name="styleEvaluatorFactory">The style factory.</param>
        public TextConfig(GrapeCity.QuaveRen.PageReportModel.DV.TextConfig textConfig, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
        {
            // A null model or evaluator throws ArgumentNullException. When PlotConfig.Text builds
            // this object from a null text model, the exception reaches the caller of that
            // property.
            _textConfig = textConfig ?? throw new ArgumentNullException(nameof(textConfig));
            _expressionEvaluator = expressionEvaluator ?? throw new ArgumentNullException(nameof(expressionEvaluator));
            _styleEvaluatorFactory = styleEvaluatorFactory;
        }

        ///<inheritdoc/>
        public IStyle ConnectingLine => _connectingLine ?? (_connectingLine = _styleEvaluatorFactory.CreateStyleEvaluator(_textConfig.ConnectingLine, _expressionEvaluator));
        ///<inheritdoc/>
        public LinePosition LinePosition => _textConfig.LinePosition;
        ///<inheritdoc/>
        public double Offset => _textConfig.Offset;
        ///<inheritdoc/>
        public OverlappingLabels OverlappingLabels => _textConfig.OverlappingLabels;
        ///<inheritdoc/>
        public TextPosition TextPosition => _textConfig.TextPosition;
        ///<inheritdoc/>
        public string Template => _textConfig.Template;
        ///<inheritdoc/>
        public IStyle Style => _style ?? (_style = _styleEvaluatorFactory.CreateStyleEvaluator(_textConfig.Style, _expressionEvaluator));
    }
}
