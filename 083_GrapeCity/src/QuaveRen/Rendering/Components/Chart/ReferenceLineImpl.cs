using System;
using System.Globalization;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    /// <summary>
    /// Represents a reference line impl
    /// </summary>
    internal sealed class ReferenceLineImpl : IReferenceLine
    {
        /// <summary>
        /// Style is cached after first read, but Value re-evaluates its expression on every read.
        /// </summary>
        private readonly ReferenceLine _referenceLine;
        private readonly IExpressionEvaluatorService _expressionEvaluator;
        private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;
        private IStyle _style;

        /// <summary>
        /// Initializes a new instance of the ReferenceLine impl class.
        /// </summary>
        /// <param name="referenceLine">The chart reference line definition to create the reference line from</param>
        /// <param name="expressionEvaluator">An expression evaluator to be used to obtain evaluated values for dynamic properties.</param>
        /// <param name="styleEvaluatorFactory">A style evaluator factory.</param>
        public ReferenceLineImpl(ReferenceLine referenceLine, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
        {
            if (referenceLine == null)
                throw new ArgumentNullException("referenceLine");
            if (expressionEvaluator == null)
                throw new ArgumentNullException("expressionEvaluator");

            // styleEvaluatorFactory is stored without a null check, so a null factory only fails
            // when Style is first read.
            _referenceLine = referenceLine;
            _expressionEvaluator = expressionEvaluator;
            _styleEvaluatorFactory = styleEvaluatorFactory;
        }

        /// <summary>
        /// Gets the style
        /// </summary>
        public IStyle Style { get { return _style ?? (_style = _styleEvaluatorFactory.CreateStyleEvaluator(_referenceLine.Style, _expressionEvaluator)); } }

        /// <summary>
        /// Gets the value of the reference line
        /// </summary>
        public double Value { get { return GetDoubleFromExpression(_referenceLine.Value, double.NaN); } }

        /// <summary>
        /// Gets a value to display in the legend
        /// </summary>
        public string LegendLabel { get { return _referenceLine.LegendLabel; } }

        /// <summary>
        /// Gets if the reference line should be visible
        /// </summary>
        public bool Visible
        {
            // Visibility depends only on whether a value expression is set, not on whether it
            // evaluates to a number, so a visible line can still report NaN from Value.
            get { return _referenceLine.Value != null && !_referenceLine.Value.IsEmptyString; }
        }

        /// <summary>
        /// Returns defaultValue when the expression is an empty string, when its result is not a
        /// number, or when its text cannot be parsed. A null expression throws on IsEmptyString, so
        /// Value relies on callers checking Visible first.
        /// </summary>
        private double GetDoubleFromExpression(ExpressionInfo expression, double defaultValue)
        {
            var value = defaultValue;

            if (expression.IsEmptyString)
                return value;

            // Evaluated afresh on each call, since nothing here caches the result.
            var evaluatedExpression = _expressionEvaluator.Evaluate(expression);

            // Numeric results are converted directly, skipping the string round trip and any
            // culture formatting.
            if (CoreUtil.IsNumber(evaluatedExpression))
                return Convert.ToDouble(evaluatedExpression);

            // Text such as "1,250.5" parses to 1250.5 because NumberStyles.Any allows thousands
            // separators and the invariant culture fixes '.' as the decimal point.
            var stringValue = Convert.ToString(evaluatedExpression);
            if (double.TryParse(stringValue, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                return value;

            // TryParse sets value to 0 on failure, so defaultValue must be returned explicitly
            // rather than value.
            return defaultValue;
        }

    }
}
