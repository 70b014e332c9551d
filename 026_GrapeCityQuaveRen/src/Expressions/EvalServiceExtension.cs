/*
 * Evaluates report expressions into typed values, with a default to fall back on. Each typed
 * Evaluate overload returns the default when the evaluator is missing or the expression is null or
 * empty. Otherwise it asks the evaluator for a raw object and passes it through ConvertTo, which
 * turns null into the default and converts other values with the invariant culture. Enum targets
 * go through the string overload and a lookup by name. The ExpressionInfo overload runs without
 * any evaluator service, compiling the expression against an empty record set.
 */
using System;
using System.Globalization;

namespace GrapeCity.QuaveRen.Expressions
{
	public static class EvalServiceExtension
	{
		/// <summary>
		/// Returns defVal for a missing evaluator, an empty expression or a null result. A Length
		/// value goes through its explicit string conversion; anything else goes through
		/// Convert.ToString with the current culture, not the invariant one.
		/// </summary>
		public static string EvaluateLength(this IExpressionEvaluatorService evaluator, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo exp, string defVal)
		{
			if (evaluator == null)
			{
				return defVal;
			}
			if (GrapeCity.Enterprise.Data.Expressions.ExpressionExtensions.IsNullOrEmpty(exp))
			{
				return defVal;
			}
			object obj = evaluator.Evaluate(exp);
			if (obj == null)
			{
				return defVal;
			}
			if (obj is GrapeCity.QuaveRen.PageReportModel.Length)
			{
				return (string)(GrapeCity.QuaveRen.PageReportModel.Length)obj;
			}
			return Convert.ToString(obj);
		}

		/// <summary>
		/// Uses default(T) as the fallback, so a missing result reads as 0, false or null,
		/// depending on T.
		/// </summary>
		public static T Evaluate<T>(this IExpressionEvaluatorService evaluator, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo exp)
		{
			return Evaluate<T>(evaluator, exp, default(T));
		}

		public static bool EvaluateBool(this IExpressionEvaluatorService evaluator, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo exp)
		{
			return Evaluate(evaluator, exp, false);
		}

		public static bool Evaluate(this IExpressionEvaluatorService evaluator, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo exp, bool defVal)
		{
			if (evaluator != null)
			{
				if (GrapeCity.Enterprise.Data.Expressions.ExpressionExtensions.IsNullOrEmpty(exp))
				{
					return defVal;
				}
				object refValue;
				// Constant expressions are evaluated directly through EvalConst, without calling
				// the evaluator service.
				if (exp.IsConstant)
				{
					refValue = GrapeCity.Enterprise.Data.Expressions.Evaluation.ExpressionExtensions.EvalConst(exp, false);
				}
				else
				{
					refValue = evaluator.Evaluate(exp);
				}
				// A null value gives defVal; an unconvertible value throws rather than falling back to defVal.
				return (bool)ConvertTo(refValue, typeof(bool), defVal);
			}
			return defVal;
		}

		public static T Evaluate<T>(this IExpressionEvaluatorService evaluator, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo exp, T defVal)
		{
			if (evaluator == null)
			{
				return defVal;
			}
			if (GrapeCity.Enterprise.Data.Expressions.ExpressionExtensions.IsNullOrEmpty(exp))
			{
				return defVal;
			}
			Type type = typeof(T);
			// Enums are matched by member name. The value is read as a string and must equal a
			// defined name exactly, so a numeric string such as "1" or a name in a different case
			// gives defVal.
			if (type.IsEnum)
			{
				string text = Evaluate<string>(evaluator, exp);
				if (text == null || !Enum.IsDefined(type, text))
				{
					return defVal;
				}
				return (T)Enum.Parse(type, text);
			}
			object returnValue = evaluator.Evaluate(exp);
			return (T)ConvertTo(returnValue, type, defVal);
		}

		/// <summary>
		/// Worked case: for type int? the target becomes int, and the string "42" becomes 42
		/// through ChangeType. For double, "1.5" parses as 1.5 whatever the current culture is.
		/// </summary>
		private static object ConvertTo(object refValue, Type type, object defVal)
		{
			if (refValue == null)
			{
				return defVal;
			}
			Type underlyingType = Nullable.GetUnderlyingType(type);
			if (underlyingType != null)
			{
				type = underlyingType;
			}
			switch (Type.GetTypeCode(type))
			{
			case TypeCode.Single:
				if (object.Equals(refValue, "NaN"))
				{
					return float.NaN;
				}
				break;

			case TypeCode.Double:
				if (object.Equals(refValue, "NaN"))
				{
					return double.NaN;
				}
				break;

			case TypeCode.String:
				return Convert.ToString(refValue, CultureInfo.InvariantCulture);
			}
			return Convert.ChangeType(refValue, type, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Compiles the expression and runs it once against an empty record set in the given
		/// context; a null expression gives null rather than throwing.
		/// </summary>
		public static object Evaluate(this GrapeCity.Enterprise.Data.Expressions.ExpressionInfo expr, GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.IExpressionContext context)
		{
			if (expr == null)
			{
				return null;
			}

			var variant = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval.Compile(expr, null).Invoke(new GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval.Context(GrapeCity.Enterprise.Data.DataEngine.DataProcessing.RecordSet.Empty, context));
			return variant.ToObject();
		}
	}
}
