using System;
using System.Globalization;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    internal sealed class AxisImpl : IAxis
    {
        private readonly Axis _axis;
        private readonly IExpressionEvaluatorService _expressionEvaluator;
        private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;
        private IStyle _style;
        private IAxisTitle _title;
        private IStyle _majorGridStyle;
        private IStyle _minorGridStyle;
        private IReferenceLine _referenceLine;

        /// <summary>
        /// A null style factory is accepted here, but the style members then throw when first read.
        /// </summary>
        public AxisImpl(Axis axis, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
        {
            if (axis == null) throw new ArgumentNullException(nameof(axis));
            if (expressionEvaluator == null) throw new ArgumentNullException(nameof(expressionEvaluator));

            _axis = axis;
            _expressionEvaluator = expressionEvaluator;
            _styleEvaluatorFactory = styleEvaluatorFactory;
        }

        /// <summary>
        /// A <see cref="IStyle"/> interface that represents the style of the axis
        /// </summary>
        public IStyle Style => _style ?? (_style = GetActiveAxisStyle());

        /// <summary>
        /// A string value that contains the name of the axis
        /// </summary>
        public string Name => _axis.Name;

        /// <summary>
        /// A <see cref="AxisLocation"/> enum that represents the location of axes
        /// </summary>
        public AxisLocation Location => _axis.Location;

        /// <summary>
        /// A <see cref="Length"/> object that represents the offset of the axis
        /// from the plot area
        /// </summary>
        public Length Offset => _axis.Offset;

        /// <summary>
        /// A <see cref="IReferenceLine"/> specifies options for drawing a line at
        /// a specific location within the chart
        /// </summary>
        public IReferenceLine ReferenceLine => _axis.ReferenceLine != null
            ? _referenceLine ?? (_referenceLine = new ReferenceLineImpl(_axis.ReferenceLine, _expressionEvaluator, _styleEvaluatorFactory))
            : null;

        /// <summary>
        /// A <see cref="IAxisTitle"/> that specifies the title of the axis
        /// </summary>
        public IAxisTitle Title => _axis.Title != null
            ? _title ?? (_title = new AxisTitle(_axis.Title, _expressionEvaluator, _styleEvaluatorFactory))
            : null;

        /// <summary>
        /// A boolean value that specifies whether the color of the alternating
        /// gridlines is drawn 
        /// </summary>
        public bool Interlaced => _axis.Interlaced;

        /// <summary>
        /// A boolean value that specifies whether the axis is reversed
        /// </summary>
        public bool Reverse => _axis.Reverse;

        /// <summary>
        /// A boolean value that represents the visibility of the axis
        /// </summary>
        public bool Visible => _axis.Visible;

        /// <summary>
        /// A boolean value that controls whether to scale the axis 
        /// to make it equivalent unit for X and Y axes 
        /// </summary>
        public bool Scalar => _axis.Scalar;

        /// <summary>
        /// A boolean value that represents whether to use logarithmic scaling for the axis. 
        /// </summary>
        public bool LogScale => _axis.LogScale;

        /// <summary>
        /// A <see cref="bool"/> value that represents whether labels are angled
        /// </summary>
        [Obsolete("This property has been deprecated. Please, use LabelsTextOrientation instead.")]
        public bool AngledLabels => _axis.AngledLabels;

        /// <summary>Gets an orientation (inclination) of labels of this axis.</summary>
        public AxisLabelOrientation LabelsTextOrientation => _axis.LabelsTextOrientation;

        /// <summary>
        /// A <see cref="bool"/> value that specifies whether the axis is indented
        /// from the chart plot area by using a margin. 
        /// </summary>
        public bool Margin => _axis.Margin;

        /// <summary>
        /// An expression that evaluates to the text string displayed between 
        /// the value axis and the plot area. 
        /// </summary>
        public string EndCap => EvaluateExpressionAsString(_axis.EndCap);

        /// <summary>
        /// A <see cref="IStyle"/> interface that represents the color, 
        /// transparency and line style for major gridlines 
        /// </summary>
        public IStyle MajorGridStyle => _majorGridStyle ?? (_majorGridStyle = _styleEvaluatorFactory.CreateStyleEvaluator(_axis.MajorGridLines.Style, _expressionEvaluator));

        /// <summary>
        /// A <see cref="IStyle"/> interface that represents the color, 
        /// transparency and line style for minor gridlines 
        /// </summary>
        public IStyle MinorGridStyle => _minorGridStyle ?? (_minorGridStyle = _styleEvaluatorFactory.CreateStyleEvaluator(_axis.MinorGridLines.Style, _expressionEvaluator));

        /// <summary>
        /// A boolean value that represents the visibitlity for major gridlines 
        /// </summary>
        public bool ShowMajorGridLines => _axis.MajorGridLines.ShowGridLines;

        /// <summary>
        /// A boolean value that represents the visibility for minor gridlines 
        /// </summary>
        public bool ShowMinorGridLines => _axis.MinorGridLines.ShowGridLines;

        /// <summary>
        /// A <see cref="TickMark"/> that specifies the appearance of major tick marks
        /// </summary>
        public TickMark MajorTickMarks => _axis.MajorTickMarks;

        /// <summary>
        /// A <see cref="TickMark"/> that specifies the appearance of minor tick marks
        /// </summary>
        public TickMark MinorTickMarks => _axis.MinorTickMarks;

        /// <summary>
        /// A double value that represents the minimum value of the axis
        /// </summary>
        public double? Min => EvalDouble(_axis.Min);

        /// <summary>
        /// A double value that represents the maximum value for the axis
        /// </summary>
        public double? Max => EvalDouble(_axis.Max);

        /// <summary>
        /// A double value that represents the interval that will be used
        /// between major tick marks 
        /// </summary>
        public double? MajorInterval => EvalDouble(_axis.MajorInterval);

        /// <summary>
        /// A double value that represents the interval that will be used
        /// between minor tick marks
        /// </summary>
        public double? MinorInterval => EvalDouble(_axis.MinorInterval);

        /// <summary>
        /// An expression that returns a value along the axis at which this
        /// axis will cross the perpendicular axis. 
        /// </summary>
        public double? CrossAt => EvalDouble(_axis.CrossAt);

        /// <summary>
        /// A null result becomes an empty string, never null.
        /// </summary>
        private string EvaluateExpressionAsString(ExpressionInfo expression)
        {
            var resolved = _expressionEvaluator.Evaluate(expression);
            return resolved == null ? string.Empty : resolved.ToString();
        }

        /// <summary>
        /// An empty expression or an empty result gives null, meaning the value is not set. Numeric
        /// result types are converted directly. Dates become OLE automation numbers, for example
        /// 1900-01-01 becomes 2. Other text is parsed with the invariant culture, so "1.5" works
        /// but "1,5" falls back to defaultValue.
        /// </summary>
        private double? EvalDouble(ExpressionInfo expression, double? defaultValue = null)
        {
            if (expression.IsEmptyString)
                return null;

            var resolved = _expressionEvaluator.Evaluate(expression);

            if (expression.ResultType == ExpressionResultType.Float || expression.ResultType == ExpressionResultType.Integer)
                return Convert.ToDouble(resolved);

            if (resolved is DateTime)
                return ((DateTime)resolved).ToOADate();

            var str = Convert.ToString(resolved);
            if (string.IsNullOrEmpty(str))
                return null;

            if (!double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out var result))
                return defaultValue;

            return result;
        }
        /// <summary>
        /// Sets a 0.25pt default border width on the definition's own style object before building
        /// the evaluator.
        /// </summary>
        private IStyle GetActiveAxisStyle ()
        {
            var styles = _axis.Style;
            styles.BorderWidth.Default = ExpressionInfo.Parse("0.25pt");
            return _styleEvaluatorFactory.CreateStyleEvaluator(styles, _expressionEvaluator);
        }
    }
}
