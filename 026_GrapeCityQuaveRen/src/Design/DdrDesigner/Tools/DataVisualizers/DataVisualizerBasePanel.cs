using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DataVisualizers
{
	/// <summary>
	/// Parent class for all data visualizer panels.
	/// </summary>
	public abstract class DataVisualizerBasePanel : TableLayoutPanel
	{
		protected readonly IExpressionEvaluatorService _expressionEvaluator;
		protected readonly IServiceProvider _serviceProvider;

		/// <summary>
		/// This override should return report definition expression that represents
		/// this data visualizer.
		/// </summary>
		public abstract string GetExpression();

		/// <summary>
		/// Set this data visualizer panel to represent a report definition expression.
		/// </summary>
		public abstract void SetExpression(ExpressionInfo[] arguments, string functionName = null);

		/// <summary>
		/// Both services are stored for derived panels; the evaluator may be null, which
		/// ExpressionToColor handles.
		/// </summary>
		protected DataVisualizerBasePanel(IServiceProvider provider, IExpressionEvaluatorService expressionEvaluator)
		{
			_serviceProvider = provider;
			_expressionEvaluator = expressionEvaluator;
		}

		/// <summary>
		/// Convert from a dialog field expression to RDL expression.
		/// </summary>
		/// <returns>Report definition expression</returns>
		protected string ConvertToExpression(string text)
		{
			// Text that already starts with "=" is an expression and is passed on without the
			// sign.
			if (text.Length > 0 && text.Substring(0, 1) == "=")
			{
				return text.Substring(1);
			}
			var exp = ExpressionInfo.FromString("=" + text);
			// Text that is invalid, untyped or a constant with no result type is quoted as a
			// string literal; valid typed text stays as an expression. Without an evaluator only
			// the type is checked, so a number such as "0" stays a number.
			if ((_expressionEvaluator != null && !_expressionEvaluator.IsValid(exp)) ||
				exp.ResultType == ExpressionResultType.Variant ||
				(exp.IsConstant && exp.ResultType == default(ExpressionResultType)))
			{
				return string.Format(CultureInfo.InvariantCulture, "\"{0}\"", text);
			}
			return text;
		}

		/// <summary>
		/// Convert a report definition expression to the color it represents.
		/// </summary>
		/// <param name="def">Value to be returned if expression != valid color</param>
		protected System.Drawing.Color ExpressionToColor(ExpressionInfo e, System.Drawing.Color def)
		{
			// Any empty, unevaluable or unparsable color yields the default, so preview painting
			// never throws here.
			if (_expressionEvaluator == null || Utils.IsEmptyExpression(e))
			{
				return def;
			}
			try
			{
				var value = _expressionEvaluator.Evaluate(e).ToString();
				if (string.IsNullOrEmpty(value))
				{
					return def;
				}
				// ColorTranslator accepts both color names and "#RRGGBB" values.
				return ColorTranslator.FromHtml(value);
			}
			catch (Exception)
			{
			}
			return def;
		}
	}
}
