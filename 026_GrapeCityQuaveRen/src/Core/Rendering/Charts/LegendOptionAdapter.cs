/*
 * Adapts a LegendOption model to the ILegendOption interface. Plain settings are read straight
 * from the model on each access. The three styles and the title are computed from the model on
 * first read, using the shared expression evaluator, and are then cached in fields for the
 * adapter's lifetime.
 */
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Rendering.Components;
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using Position = GrapeCity.QuaveRen.PageReportModel.Position;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Legend options.
    /// </summary>
    internal class LegendOptionAdapter : ILegendOption
    {
        private readonly LegendOption _legendOption;
        private readonly IExpressionEvaluatorService _expressionEvaluator;
        private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;

        /// <summary>
        /// Lazy caches that stay null until the matching property is first read. A null result is
        /// not remembered, so that property recomputes on each read.
        /// </summary>
        private IStyle _style;
        private IStyle _textStyle;
        /// <summary>
        /// Holds the model's Title expression after it is evaluated and converted with ToString. If
        /// the evaluation yields null, the title stays null and is evaluated again on the next
        /// read.
        /// </summary>
        private string _title;
        private IStyle _titleStyle;

        /// <summary>
        /// Initializes a new <see cref="LegendOptionAdapter" /> instance.
        /// </summary>
        /// <param name="legendOption">The legend options.</param>
        /// <param name="expressionEvaluator">The expression evaluator.</param>
        /// <param name="styleEvaluatorFactory">The style factory.</param>
        public LegendOptionAdapter(LegendOption legendOption, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
        {
            _legendOption = legendOption ?? throw new ArgumentNullException(nameof(legendOption));
            _expressionEvaluator = expressionEvaluator ?? throw new ArgumentNullException(nameof(expressionEvaluator));
            // Not checked for null like the other two arguments; it is first used when Style,
            // TextStyle or TitleStyle is read.
            _styleEvaluatorFactory = styleEvaluatorFactory;
        }

        ///<inheritdoc/>
        public bool Hidden => _legendOption.Hidden;
        ///<inheritdoc/>
        public Orientation Orientation => _legendOption.Orientation;
        ///<inheritdoc/>
        public Position Position => _legendOption.Position;
        ///<inheritdoc/>
        public IStyle Style => _style ?? (_style = _styleEvaluatorFactory.CreateStyleEvaluator(_legendOption.Style, _expressionEvaluator));
        ///<inheritdoc/>
        public IStyle TextStyle => _textStyle ?? (_textStyle = _styleEvaluatorFactory.CreateStyleEvaluator(_legendOption.TextStyle, _expressionEvaluator));
        ///<inheritdoc/>
        public string Title => _title ?? (_title = _expressionEvaluator.Evaluate(_legendOption.Title)?.ToString());
        ///<inheritdoc/>
        public IStyle TitleStyle => _titleStyle ?? (_titleStyle = _styleEvaluatorFactory.CreateStyleEvaluator(_legendOption.TitleStyle, _expressionEvaluator));
        ///<inheritdoc/>
        public LegendType Type => _legendOption.Type;
    }
}
