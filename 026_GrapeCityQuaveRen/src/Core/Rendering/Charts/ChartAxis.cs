/*
 * Exposes a report-model chart axis through IAxis, turning its expressions into values by way of
 * the expression evaluator. Styles, format, title and tick sizes are computed on first read and
 * then cached in fields, while minimum, maximum, units and origin are evaluated again on each
 * read. Plain flags and enums are passed straight through from the model.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using IStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using Axis = GrapeCity.QuaveRen.PageReportModel.DV.Axis;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class ChartAxis : IAxis
	{
		private readonly Axis axis;
		private readonly IExpressionEvaluatorService expressionEvaluator;
		private readonly IStyleEvaluatorFactory styleEvaluatorFactory;
		private IStyle labelStyle;
		private IStyle lineStyle;
		private IStyle majorGridStyle;
		private IStyle majorTickStyle;
		private IStyle minorGridStyle;
		private IStyle minorTickStyle;
		private IStyle style;
		private IStyle textStyle;
		private IStyle titleStyle;
		private string format;
		private Length majorTickSize;
		private Length minorTickSize;
		private string title;

		public ChartAxis(
			Axis axis,
			IExpressionEvaluatorService expressionEvaluator,
			IStyleEvaluatorFactory styleEvaluatorFactory)
		{
			this.axis = axis ?? throw new ArgumentNullException(nameof(axis));
			this.expressionEvaluator = expressionEvaluator ?? throw new ArgumentNullException(nameof(expressionEvaluator));
			// The style factory is not checked for null, unlike the axis and the evaluator.
			this.styleEvaluatorFactory = styleEvaluatorFactory;
		}

		public bool AxisLine => this.axis.AxisLine;

		/// <summary>
		/// The cache test is a null check, so a format that evaluates to null is evaluated again on
		/// every read; Title behaves the same way.
		/// </summary>
		public string Format => this.format ?? (this.format = this.expressionEvaluator.Evaluate(this.axis.Format)?.ToString());

		public int LabelAngle => this.axis.LabelAngle;

		public IStyle LabelStyle => this.labelStyle ?? (this.labelStyle = this.styleEvaluatorFactory.CreateStyleEvaluator(this.axis.LabelStyle, this.expressionEvaluator));

		public bool Labels => this.axis.Labels;

		public IStyle LineStyle => this.lineStyle ?? (this.lineStyle = this.styleEvaluatorFactory.CreateStyleEvaluator(this.axis.LineStyle, this.expressionEvaluator));

		public double LogBase => this.axis.LogBase;

		public bool MajorGrid => this.axis.MajorGrid;

		public IStyle MajorGridStyle => this.majorGridStyle ?? (this.majorGridStyle = this.styleEvaluatorFactory.CreateStyleEvaluator(this.axis.MajorGridStyle, this.expressionEvaluator));

		/// <summary>
		/// An undefined length marks the value as not yet computed; the evaluator gets "4pt" as its
		/// default, and minor ticks use "2pt".
		/// </summary>
		public Length MajorTickSize => this.majorTickSize.IsUndefined ?
			this.majorTickSize = (Length)this.expressionEvaluator.EvaluateLength(this.axis.MajorTickSize, "4pt") :
			this.majorTickSize;

		public IStyle MajorTickStyle => this.majorTickStyle ?? (this.majorTickStyle = this.styleEvaluatorFactory.CreateStyleEvaluator(this.axis.MajorTickStyle, this.expressionEvaluator));

		public TickMark MajorTicks => this.axis.MajorTicks;

		/// <summary>
		/// Boxes a nullable double, so an empty or unparsable expression reaches the caller as
		/// null.
		/// </summary>
		public object MajorUnit => EvaluateDouble(this.axis.MajorUnit);

		public object Max => EvaluateDouble(this.axis.Max);

		public object Min => EvaluateDouble(this.axis.Min);

		public bool MinorGrid => this.axis.MinorGrid;

		public IStyle MinorGridStyle => this.minorGridStyle ?? (this.minorGridStyle = this.styleEvaluatorFactory.CreateStyleEvaluator(this.axis.MinorGridStyle, this.expressionEvaluator));

		public Length MinorTickSize => this.minorTickSize.IsUndefined ?
			this.minorTickSize = (Length)this.expressionEvaluator.EvaluateLength(this.axis.MinorTickSize, "2pt") :
			this.minorTickSize;

		public IStyle MinorTickStyle => this.minorTickStyle ?? (this.minorTickStyle = this.styleEvaluatorFactory.CreateStyleEvaluator(this.axis.MinorTickStyle, this.expressionEvaluator));

		public TickMark MinorTicks => this.axis.MinorTicks;

		public object MinorUnit => EvaluateDouble(this.axis.MinorUnit);

		public object Origin => EvaluateDouble(this.axis.Origin);

		public AxisOverlappingLabels OverlappingLabels => this.axis.OverlappingLabels;

		/// <summary>
		/// Copies the plot names into an array on each read, so callers get a fresh snapshot.
		/// </summary>
		public IEnumerable<string> Plots => this.axis.Plots.ToArray();

		public AxisPosition Position => this.axis.Position;

		public bool Reversed => this.axis.Reversed;

		public ValueScaleType Scale => this.axis.Scale;

		public IStyle Style => this.style ?? (this.style = this.styleEvaluatorFactory.CreateStyleEvaluator(this.axis.Style, this.expressionEvaluator));

		public IStyle TextStyle => this.textStyle ?? (this.textStyle = this.styleEvaluatorFactory.CreateStyleEvaluator(this.axis.TextStyle, this.expressionEvaluator));

		public string Title => this.title ?? (this.title = this.expressionEvaluator.Evaluate(this.axis.Title)?.ToString());

		public IStyle TitleStyle => this.titleStyle ?? (this.titleStyle = this.styleEvaluatorFactory.CreateStyleEvaluator(this.axis.TitleStyle, this.expressionEvaluator));

		public AxisType Type => this.axis.Type;

		/// <summary>
		/// Numeric expressions convert directly, dates become OLE Automation date numbers, and
		/// anything else is parsed as invariant-culture text. A null or empty-string expression, or
		/// empty text, gives null; text that fails to parse gives defaultValue.
		/// </summary>
		private double? EvaluateDouble(ExpressionInfo expression, double? defaultValue = null)
		{
			if (expression == null || expression.IsEmptyString) return null;

			var value = this.expressionEvaluator.Evaluate(expression);

			if (expression.ResultType == ExpressionResultType.Float || expression.ResultType == ExpressionResultType.Integer)
				return Convert.ToDouble(value, CultureInfo.InvariantCulture);
			if (value is DateTime dateTimeValue)
				return dateTimeValue.ToOADate();

			var stringValue = Convert.ToString(value, CultureInfo.InvariantCulture);

			if (string.IsNullOrEmpty(stringValue)) return null;

			// NumberStyles.Float allows a sign, decimal point and exponent but no thousands
			// separators, so "1.5" gives 1.5 while "1,5" fails and yields defaultValue, which is
			// null for every caller here.
			return double.TryParse(stringValue, System.Globalization.NumberStyles.Float,
					CultureInfo.InvariantCulture, out var result)
							? (double?)result : defaultValue;
		}
	}
}
