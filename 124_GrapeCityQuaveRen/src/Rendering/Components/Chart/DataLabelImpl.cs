/*
 * Wraps a data label definition for rendering and evaluates its value and style through the given
 * expression evaluator. The style evaluator and the value string are created on first read and
 * then cached. Visibility, position and rotation are read directly from the definition each time.
 */
using System;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;
using Position = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    /// <summary>
    /// Represents a data label.
    /// </summary>
    internal sealed class DataLabelImpl : IDataLabel
    {
        private readonly DataLabel _dataLabel;
        private readonly IExpressionEvaluatorService _expressionEvaluator;
        private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;
        private IStyle _style;
        private string _value;

        public DataLabelImpl(DataLabel dataLabel, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
        {
            if (dataLabel == null)
            {
                throw new ArgumentNullException("dataLabel");
            }
            if (expressionEvaluator == null)
            {
                throw new ArgumentNullException("expressionEvaluator");
            }

            _dataLabel = dataLabel;
            _expressionEvaluator = expressionEvaluator;
            _styleEvaluatorFactory = styleEvaluatorFactory;
        }

        public bool Visible
        {
            get
            {
                return _dataLabel.Visible;
            }
        }

        public IStyle Style
        {
            get
            {
                return _style ?? (_style = _styleEvaluatorFactory.CreateStyleEvaluator(_dataLabel.Style, _expressionEvaluator));
            }
        }

        public string Value
        {
            get
            {
                // Evaluated once: the helper never returns null, so the cache holds after the
                // first read even when the expression yields null.
                return _value ?? (_value = EvaluateExpressionAsString(_dataLabel.Value));
            }
        }

        public Position Position
        {
            get {
                // Converts through byte between the model enum and the extensibility enum, so it
                // depends on both enums using the same numeric values.
                return (Position)(byte)_dataLabel.Position;
            }
        }

        public int? Rotation
        {
            get
            {
                // Null means the definition sets no rotation.
                return _dataLabel.Rotation;
            }
        }
        private string EvaluateExpressionAsString(ExpressionInfo expression)
        {
            object value = _expressionEvaluator.Evaluate(expression);
            // A null result becomes an empty string, so Value is never null.
            return value == null ? String.Empty : value.ToString();
        }
    }
}
