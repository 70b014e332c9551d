using System;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
    using ExpressionResultType = GrapeCity.Enterprise.Data.Expressions.ExpressionResultType;
    using TickMark = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.TickMark;
    using AxisLocation = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.AxisLocation;
    using AxisLabelOrientation = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.AxisLabelOrientation;
    /// <summary>
    /// Represents an Axis element in a rendered document.
    /// </summary>
    /// <seealso cref="IAxis" />
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class AxisImpl : IAxis
    {
        private readonly PageReportModel.Axis _axis;
        private readonly IExpressionEvaluatorService _expressionEvaluator;
        private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;

        private IStyle _style;
        private IAxisTitle _title;
        private IStyle _majorGridStyle;
        private IStyle _minorGridStyle;
        private IReferenceLine _referenceLine;

        public AxisImpl(PageReportModel.Axis axis, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
        {
            // The axis and the evaluator are required. The style evaluator factory is not checked
            // here, but Style and the grid styles call it, and the reference line and title pass
            // it on.
            if (axis == null)
            {
                throw new ArgumentNullException("axis");
            }

            if (expressionEvaluator == null)
            {
                throw new ArgumentNullException("expressionEvaluator");
            }

            _axis = axis;
            _expressionEvaluator = expressionEvaluator;
            _styleEvaluatorFactory = styleEvaluatorFactory;
        }

        /// <summary>
        /// Gets the style of the axis.
        /// </summary>
        /// <value>The style.</value>
        public IStyle Style
        {
            get
            {
                // The style is evaluated on first access and reused after that.
                if (_style == null)
                {
                    var axisStyle = _axis.Style;
                    // This writes the default onto the model's style object before the evaluator
                    // is built, so a border width that is not set renders as 0.36pt. It runs only
                    // once per instance because _style is cached.
                    axisStyle.BorderWidth.Default = ExpressionInfo.Parse("0.36pt");
                    _style = _styleEvaluatorFactory.CreateStyleEvaluator(axisStyle, _expressionEvaluator);
                }
                return _style;
            }
        }

        /// <summary>
        /// Gets the name of the axis.
        /// </summary>
        /// <value>The name of the axis.</value>
        public string Name => _axis.Name;

        /// <summary>
        /// Gets the location of the axis.
        /// </summary>
        /// <value>The location.</value>
        public AxisLocation Location => (AxisLocation)_axis.Location;

        /// <summary>
        /// Gets the offset of the axis.
        /// </summary>
        /// <value>The offset.</value>
        public Length Offset => _axis.Offset;

        /// <summary>
        /// Gets the reference line of the axis.
        /// </summary>
        /// <value>The reference line.</value>
        public IReferenceLine ReferenceLine
        {
            get
            {
                // The model is checked on every access, so a reference line that is absent gives
                // null and nothing is cached.
                if (_axis.ReferenceLine == null)
                {
                    return null;
                }

                if (_referenceLine == null)
                {
                    _referenceLine = new ReferenceLineImpl(_axis.ReferenceLine, _expressionEvaluator, _styleEvaluatorFactory);
                }
                return _referenceLine;
            }
        }

        /// <summary>
        /// Gets the title of the axis.
        /// </summary>
        /// <value>The title.</value>
        public IAxisTitle Title
        {
            get
            {
                // Like the reference line, the title is null when the model has none, and is built
                // and cached only when it exists.
                if (_axis.Title == null)
                {
                    return null;
                }

                if (_title == null)
                {
                    _title = new AxisTitleImpl(_axis.Title, _expressionEvaluator, _styleEvaluatorFactory);
                }
                return _title;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this axis is interlaced.
        /// </summary>
        /// <value><c>true</c> if interlaced; otherwise, <c>false</c>.</value>
        public bool Interlaced => _axis.Interlaced;

        /// <summary>
        /// Gets a value indicating whether this axis is displayed in reverse order.
        /// </summary>
        /// <value><c>true</c> if reverse; otherwise, <c>false</c>.</value>
        public bool Reverse => _axis.Reverse;

        /// <summary>
        /// Gets a value indicated whether this axis is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        public bool Visible => _axis.Visible;

        /// <summary>
        /// Gets a value indicating whether the X-axis is a scalar axis; otherwise, <c>false</c>.
        /// </summary>
        /// <value><c>true</c> if scalar; otherwise <c>false</c>.</value>
        public bool Scalar => _axis.Scalar;

        /// <summary>
        /// Gets a value indicating whether logarithmic scale is used on this axis; otherwise, <c>false</c>.
        /// </summary>
        /// <value><c>true</c> if logscale; otherwise <c>false</c>.</value>
        public bool LogScale => _axis.LogScale;

        /// <summary>
        /// Gets the text orientation of the labels.
        /// </summary>
        /// <value>The labels text orientation.</value>
        public AxisLabelOrientation LabelsTextOrientation => (AxisLabelOrientation)_axis.LabelsTextOrientation;

        /// <summary>
        /// Gets a value indicating whether the margins should be displayed.
        /// </summary>
        /// <value><c>true</c> if margins should be displayed; otherwise <c>false</c>.</value>
        public bool Margin => _axis.Margin;

        /// <summary>
        /// Gets a value indicating whether the labels are angled (the older flag that
        /// LabelsTextOrientation replaced: Angled reads as true).
        /// </summary>
        public bool AngledLabels => LabelsTextOrientation == AxisLabelOrientation.Angled;

        /// <summary>
        /// Gets the end cap.
        /// </summary>
        /// <value>The end cap.</value>
        public string EndCap => EvaluateExpressionAsString(_axis.EndCap);

        /// <summary>
        /// Gets the style of the major grid lines.
        /// </summary>
        /// <value>The major grid lines style.</value>
        public IStyle MajorGridStyle
        {
            get
            {
                // The grid styles are created lazily and cached. These expect MajorGridLines and
                // MinorGridLines to be non-null in the model.
                return _majorGridStyle ?? (_majorGridStyle = _styleEvaluatorFactory.CreateStyleEvaluator(_axis.MajorGridLines.Style, _expressionEvaluator));
            }
        }

        /// <summary>
        /// Gets the style of the minor grid lines.
        /// </summary>
        /// <value>The minor grid lines style.</value>
        public IStyle MinorGridStyle
        {
            get
            {
                return _minorGridStyle ?? (_minorGridStyle = _styleEvaluatorFactory.CreateStyleEvaluator(_axis.MinorGridLines.Style, _expressionEvaluator));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the major grid lines are displayed.
        /// </summary>
        /// <value><c>true</c> if major grid lines should be displayed; otherwise <c>false</c>.</value>
        public bool ShowMajorGridLines => _axis.MajorGridLines.ShowGridLines;

        /// <summary>
        /// Gets a value indicating whether the minor grid lines are displayed.
        /// </summary>
        /// <value><c>true</c> if minor grid lines should be displayed; otherwise <c>false</c>.</value>
        public bool ShowMinorGridLines => _axis.MinorGridLines.ShowGridLines;

        /// <summary>
        /// Gets the tick mark on the major grid lines.
        /// </summary>
        /// <value>The major tick marks.</value>
        public TickMark MajorTickMarks => (TickMark)_axis.MajorTickMarks;

        /// <summary>
        /// Gets the tick mark on the minor grid lines.
        /// </summary>
        /// <value>The minor tick marks.</value>
        public TickMark MinorTickMarks => (TickMark)_axis.MinorTickMarks;

        /// <summary>
        /// Gets the min value of this axis.
        /// </summary>
        /// <value>Null if undefined, otherwise a double value.</value>
        public double? Min => EvalDouble(_axis.Min);

        /// <summary>
        /// Gets the max value of this axis.
        /// </summary>
        /// <value>Null if undefined, otherwise a double value.</value>
        public double? Max => EvalDouble(_axis.Max);

        /// <summary>
        /// Get the major interval of this axis.
        /// </summary>
        /// <value>Null if undefined, otherwise a double value.</value>
        public double? MajorInterval => EvalDouble(_axis.MajorInterval);

        /// <summary>
        /// Gets the minor interval of this axis.
        /// </summary>
        /// <value>Null if undefined, otherwise a double value.</value>
        public double? MinorInterval => EvalDouble(_axis.MinorInterval);

        /// <summary>
        /// Gets a value indicating where the axis crosses.
        /// </summary>
        /// <value>Null if undefined, otherwise a double value.</value>
        public double? CrossAt => EvalDouble(_axis.CrossAt);

        /// <summary>
        /// The expression is evaluated on every call and nothing is cached.
        /// </summary>
        private string EvaluateExpressionAsString(ExpressionInfo expression)
        {
            var val = _expressionEvaluator.Evaluate(expression);
            // A null result becomes an empty string, so EndCap never returns null.
            return (val != null) ? val.ToString() : string.Empty;
        }

        private double? EvalDouble(ExpressionInfo expression)
        {
            return EvalDouble(expression, null);
        }

        private double? EvalDouble(ExpressionInfo expression, double? defaultValue)
        {
            double result;

            // An expression that is an empty string means the value is not set, so evaluation is
            // skipped and the result is null.
            if (expression.IsEmptyString)
            {
                return null;
            }

            var o = _expressionEvaluator.Evaluate(expression);
            if (expression.ResultType == ExpressionResultType.Float || expression.ResultType == ExpressionResultType.Integer)
            {
                // Float and Integer results convert directly, with no string parsing and no
                // culture involved.
                return Convert.ToDouble(o);
            }

            // A date limit maps to its OLE Automation number, so a date axis compares on the same
            // double scale as numeric values.
            if (o is DateTime)
            {
                return ((DateTime)o).ToOADate();
            }

            var value = Convert.ToString(o, CultureInfo.InvariantCulture);
            // A null result, or one whose text is empty, also counts as not set.
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            // Parsing uses the invariant culture, so "1.5" reads as one and a half whatever the
            // thread culture is. Text that fails to parse yields defaultValue, which is null
            // through the one-argument overload.
            if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                return defaultValue;
            }

            return result;
        }
    }
}
