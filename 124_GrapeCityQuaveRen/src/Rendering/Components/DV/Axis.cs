/*
 * Adapts a report-model chart axis to the IAxis and IDateAxis rendering interfaces. Most
 * properties pass the model's values straight through. Expression-backed ones (format, title,
 * styles and tick sizes) are evaluated on first read through the expression evaluator and kept in
 * fields for later reads. The numeric range settings (Min, Max, the units and Origin) are instead
 * evaluated again on every read by EvalDouble, which turns numbers, dates and numeric strings into
 * doubles or null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
	internal sealed class Axis : IAxis, IDateAxis
	{
		private readonly GrapeCity.QuaveRen.PageReportModel.DV.Axis _axis;
		private readonly IExpressionEvaluatorService _expressionEvaluator;
		private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;

		/// <summary>
		/// Style evaluators, one per axis part; each is created on the first read of its property
		/// and reused after that.
		/// </summary>
		private IStyle _labelStyle;
		private IStyle _lineStyle;
		private IStyle _majorGridStyle;
		private IStyle _majorTickStyle;
		private IStyle _minrorGridStyle;
		private IStyle _minrorTicksStyle;
		private IStyle _style;
		private IStyle _textStyle;
		private IStyle _titleStyle;

		/// <summary>
		/// Cached evaluation results; the two Length fields count as not yet evaluated while
		/// IsUndefined is true.
		/// </summary>
		private string _format;
		private GrapeCity.QuaveRen.PageReportModel.Length _majorTickSize;
		private GrapeCity.QuaveRen.PageReportModel.Length _minorTickSize;
		private string _title;

		public Axis(GrapeCity.QuaveRen.PageReportModel.DV.Axis axis, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
		{
			// The model axis and the evaluator are required up front because every property reads
			// one or both of them.
			_axis = axis ?? throw new ArgumentNullException(nameof(axis));
			_expressionEvaluator = expressionEvaluator ?? throw new ArgumentNullException(nameof(expressionEvaluator));
			_styleEvaluatorFactory = styleEvaluatorFactory;
		}

		public bool AxisLine => _axis.AxisLine;

		/// <summary>
		/// The cache keeps only a non-null result, so an expression that evaluates to null is
		/// evaluated again on each read.
		/// </summary>
		public string Format => _format ??= _expressionEvaluator.Evaluate(_axis.Format)?.ToString();

		public int LabelAngle => _axis.LabelAngle;

		public IStyle LabelStyle => _labelStyle ??= _styleEvaluatorFactory.CreateStyleEvaluator(_axis.LabelStyle, _expressionEvaluator);

		public bool Labels => _axis.Labels;

		public IStyle LineStyle => _lineStyle ??= _styleEvaluatorFactory.CreateStyleEvaluator(_axis.LineStyle, _expressionEvaluator);

		public double LogBase => _axis.LogBase;

		public bool MajorGrid => _axis.MajorGrid;

		public IStyle MajorGridStyle => _majorGridStyle ??= _styleEvaluatorFactory.CreateStyleEvaluator(_axis.MajorGridStyle, _expressionEvaluator);

		/// <summary>
		/// The length is evaluated once with 4pt passed as the default; MinorTickSize follows the
		/// same pattern with 2pt.
		/// </summary>
		public GrapeCity.QuaveRen.PageReportModel.Length MajorTickSize => _majorTickSize.IsUndefined
			? _majorTickSize = (GrapeCity.QuaveRen.PageReportModel.Length)_expressionEvaluator.EvaluateLength(_axis.MajorTickSize, defaultValue: "4pt")
			: _majorTickSize;

		public IStyle MajorTickStyle => _majorTickStyle ??= _styleEvaluatorFactory.CreateStyleEvaluator(_axis.MajorTickStyle, _expressionEvaluator);

		public TickMark MajorTicks => _axis.MajorTicks;

		/// <summary>
		/// This returns a boxed double?, which is null when the expression is absent or empty, and
		/// it is not cached.
		/// </summary>
		public object MajorUnit => EvalDouble(_axis.MajorUnit);

		public object Max => EvalDouble(_axis.Max);

		public object Min => EvalDouble(_axis.Min);

		public bool MinorGrid => _axis.MinorGrid;

		public IStyle MinorGridStyle => _minrorGridStyle ??= _styleEvaluatorFactory.CreateStyleEvaluator(_axis.MinorGridStyle, _expressionEvaluator);

		public GrapeCity.QuaveRen.PageReportModel.Length MinorTickSize => _minorTickSize.IsUndefined
			? _minorTickSize = (GrapeCity.QuaveRen.PageReportModel.Length)_expressionEvaluator.EvaluateLength(_axis.MinorTickSize, defaultValue: "2pt")
			: _minorTickSize;

		public IStyle MinorTickStyle => _minrorTicksStyle ??= _styleEvaluatorFactory.CreateStyleEvaluator(_axis.MinorTickStyle, _expressionEvaluator);

		public TickMark MinorTicks => _axis.MinorTicks;

		public object MinorUnit => EvalDouble(_axis.MinorUnit);

		public object Origin => EvalDouble(_axis.Origin);

		public AxisOverlappingLabels OverlappingLabels => _axis.OverlappingLabels;

		/// <summary>
		/// ToArray copies the model's list, so each read returns a new array and callers cannot
		/// change the model's plots through it.
		/// </summary>
		public IEnumerable<string> Plots => _axis.Plots.ToArray();

		public AxisPosition Position => _axis.Position;

		public bool Reversed => _axis.Reversed;

		public ValueScaleType Scale => _axis.Scale;

		public IStyle Style => _style ??= _styleEvaluatorFactory.CreateStyleEvaluator(_axis.Style, _expressionEvaluator);

		public IStyle TextStyle => _textStyle ??= _styleEvaluatorFactory.CreateStyleEvaluator(_axis.TextStyle, _expressionEvaluator);

		public string Title => _title ??= _expressionEvaluator.Evaluate(_axis.Title)?.ToString();

		public IStyle TitleStyle => _titleStyle ??= _styleEvaluatorFactory.CreateStyleEvaluator(_axis.TitleStyle, _expressionEvaluator);

		public AxisType Type => _axis.Type;

		public AxisDateMode DateMode => _axis.DateMode;

		public double? Width => _axis.Width;

		public double? MaxWidth => _axis.MaxWidth;

		public double? Height => _axis.Height;

		public double? MaxHeight => _axis.MaxHeight;

		public Enterprise.Data.Expressions.ExpressionInfo LabelField => _axis.LabelField;

		/// <summary>
		/// Converts an axis expression to a number. Absent or empty expressions give null. Float
		/// and Integer results are converted directly. DateTime values become OLE Automation day
		/// serials, so axis bounds given as dates can be compared with numeric chart values.
		/// Anything else is formatted as an invariant string and parsed. defaultValue is used only
		/// when that parse fails; every caller here leaves it null.
		/// </summary>
		private double? EvalDouble(Enterprise.Data.Expressions.ExpressionInfo expression, double? defaultValue = default)
		{
			if (expression == null || expression.IsEmptyString)
				return null;

			var val = _expressionEvaluator.Evaluate(expression);
			if (
				expression.ResultType == Enterprise.Data.Expressions.ExpressionResultType.Float ||
				expression.ResultType == Enterprise.Data.Expressions.ExpressionResultType.Integer)
				return Convert.ToDouble(val, CultureInfo.InvariantCulture);

			if (val is DateTime dateTime)
				return dateTime.ToOADate();

			// NumberStyles.Float accepts forms such as "1e3" (giving 1000) but not thousands
			// separators, so "1,000" fails to parse and returns defaultValue.
			var str = Convert.ToString(val, CultureInfo.InvariantCulture);
			if (string.IsNullOrEmpty(str))
				return null;

			return double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out var res) ? res : defaultValue;
		}
	}
}
