/*
 * Provides an extension that evaluates a length expression into its text form, returning a default
 * when anything is missing.
 */
using System;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Component
{
	internal static class Helper
	{
		/// <summary>
		/// Checks run in order. A null evaluator, an empty expression or a null result each return
		/// defVal, which is "" unless given. A Length result uses its string conversion, and any
		/// other value uses Convert.ToString, so 5 gives "5".
		/// </summary>
		public static string EvaluateLength(this IExpressionEvaluatorService evaluator, ExpressionInfo exp, string defVal = "")
		{
			if (evaluator == null)
				return defVal;
			if (exp.IsNullOrEmpty())
				return defVal;
			object result = evaluator.Evaluate(exp);
			if (result == null)
				return defVal;
			if (result is Length length)
				return (string)length;
			return Convert.ToString(result);
		}
	}
}
