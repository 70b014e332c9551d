/*
 * Presents a chart title to the renderer: the caption comes from the chart's no-rows message or
 * from evaluating the title's caption expression, and the style is built from the title's style
 * through the evaluator factory. Caption and style are computed on first read and cached in
 * fields. The constructor that takes a chart accepts a null title and then falls back to the
 * chart's style, an empty caption, a centered position and horizontal text.
 */
using System;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using TitlePosition = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.TitlePosition;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{

    class TitleImpl : ITitle
    {
        private readonly Title _title;
        private readonly IExpressionEvaluatorService _expressionEvaluator;
        private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;

        private string _caption;
        private IStyle _style;

        public TitleImpl(Title title, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
        {
            if (title == null) throw new ArgumentNullException("title");
            if (expressionEvaluator == null) throw new ArgumentNullException("expressionEvaluator");
            _title = title;
            _expressionEvaluator = expressionEvaluator;
            _styleEvaluatorFactory = styleEvaluatorFactory;
        }

        /// <summary>
        /// Unlike the other constructor, title may be null here.
        /// </summary>
        public TitleImpl(IChart chart, Title title, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory renderingContext)
        {
            if (chart == null) throw new ArgumentNullException("chart");
            if (expressionEvaluator == null) throw new ArgumentNullException("expressionEvaluator");
            _title = title;
            _expressionEvaluator = expressionEvaluator;
            _styleEvaluatorFactory = renderingContext;

            // When the chart has no rows its message replaces the title caption; an empty message
            // is stored as null so Caption evaluates the title expression instead.
            if (chart.NoRows)
            {
                _caption = chart.NoRowsMessage;
                if (string.IsNullOrEmpty(_caption))
                    _caption = null;
            }

            if (_title == null) _style = chart.Style;
        }

        public string Caption
        {
            get
            {
                // Literal backslash-n pairs in the result become real line breaks, so a result
                // typed as A\nB renders on two lines; a missing title or caption gives an empty
                // string, which is then cached like any other caption.
                if (_caption == null)
                    if (_title != null && _title.Caption != null)
                        _caption = EvaluateExpressionAsString(_title.Caption).Replace("\\n", "\n");
                    else
                        _caption = String.Empty;
                return _caption;
            } 
        }

        public IStyle Style
        {
            // When the title is null the chart constructor has already set _style from the chart,
            // so _title.Style is read only when a title exists.
            get { return _style ?? (_style = _styleEvaluatorFactory.CreateStyleEvaluator(_title.Style, _expressionEvaluator)); }
        }
        public TitlePosition Position
        {
            get
            {
                if (_title != null)
                    return _title.Position;
                return TitlePosition.Center;
            }
        }
        public bool Vertical
        {
            get
            {
                // Like Position this checks for a null title and then falls back to
                // horizontal.
                return _title != null && _title.Vertical;
            }
        }

        string EvaluateExpressionAsString(ExpressionInfo expression)
        {
            object result = _expressionEvaluator.Evaluate(expression);
            // A null result becomes an empty caption instead of throwing.
            if (result == null) return String.Empty;
            return result.ToString();
        }
    }

}
