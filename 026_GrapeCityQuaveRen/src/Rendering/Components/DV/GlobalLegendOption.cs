/*
 * Wraps the report model's global legend settings behind IGlobalLegendOption. Hidden, Orientation,
 * Position and Wrapping are forwarded from the model on every read. The three styles are built by
 * the style evaluator factory with the shared expression evaluator on first read, then cached.
 * Unlike LegendOptionAdapter, it exposes no title text, only a title style.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using Position = GrapeCity.QuaveRen.PageReportModel.Position;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    /// <summary>
    /// Legend options.
    /// </summary>
    public class GlobalLegendOption : IGlobalLegendOption
    {
        /// <summary>
        /// Fully qualified because the model type has the same name as this class.
        /// </summary>
        private readonly GrapeCity.QuaveRen.PageReportModel.DV.GlobalLegendOption _globalLegendOption;
        private readonly IExpressionEvaluatorService _expressionEvaluator;
        private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;

        /// <summary>
        /// Null until the matching style property is first read; after that, the same style object
        /// is returned each time.
        /// </summary>
        private IStyle _style;
        private IStyle _textStyle;
        private IStyle _titleStyle;

        /// <summary>
        /// Initializes a new <see cref="GlobalLegendOption" /> instance.
        /// </summary>
        /// <param name="globalLegendOption">The global legend options.</param>
        /// <param name="expressionEvaluator">The expression evaluator.</param>
        /// <param name="styleEvaluatorFactory">The style factory.</param>
        public GlobalLegendOption(GrapeCity.QuaveRen.PageReportModel.DV.GlobalLegendOption globalLegendOption, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
        {
            // A null model or evaluator throws ArgumentNullException here, so the forwarding
            // properties can dereference them without checks. The factory is not checked.
            _globalLegendOption = globalLegendOption ?? throw new ArgumentNullException(nameof(globalLegendOption));
            _expressionEvaluator = expressionEvaluator ?? throw new ArgumentNullException(nameof(expressionEvaluator));
            _styleEvaluatorFactory = styleEvaluatorFactory;
        }

        ///<inheritdoc/>
        public bool Hidden => _globalLegendOption.Hidden;
        ///<inheritdoc/>
        public Orientation Orientation => _globalLegendOption.Orientation;
        ///<inheritdoc/>
        public Position Position => _globalLegendOption.Position;
        ///<inheritdoc/>
        public IStyle Style => _style ?? (_style = _styleEvaluatorFactory.CreateStyleEvaluator(_globalLegendOption.Style, _expressionEvaluator));
        ///<inheritdoc/>
        public IStyle TextStyle => _textStyle ?? (_textStyle = _styleEvaluatorFactory.CreateStyleEvaluator(_globalLegendOption.TextStyle, _expressionEvaluator));
        ///<inheritdoc/>
        public IStyle TitleStyle => _titleStyle ?? (_titleStyle = _styleEvaluatorFactory.CreateStyleEvaluator(_globalLegendOption.TitleStyle, _expressionEvaluator));
        ///<inheritdoc/>
        public bool Wrapping => _globalLegendOption.Wrapping;
    }
}
