/*
 * Converts literal text into typed values. One overload turns case-insensitive "true" or "false"
 * into a bool and returns other strings unchanged; the other converts an expression's text
 * according to its declared result type.
 */
using System;
using System.Globalization;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
	internal static class Literal
	{
		internal static object Parse(string s)
		{
			if (string.Equals(s, bool.FalseString, StringComparison.OrdinalIgnoreCase))
				return false;

			if (string.Equals(s, bool.TrueString, StringComparison.OrdinalIgnoreCase))
				return true;

			return s;
		}

		internal static object Parse(ExpressionInfo expression)
		{
			switch (expression.ResultType)
			{
				// The Integer and Boolean conversions pass no culture.
				case ExpressionResultType.Integer:
					// DateTime and Float results are parsed with the invariant culture, so they
					// do not depend on the thread's culture settings.
					return Convert.ToInt32(expression.Expression);

				case ExpressionResultType.DateTime:
					return Convert.ToDateTime(expression.Expression, CultureInfo.InvariantCulture);

				case ExpressionResultType.Float:
					return Convert.ToSingle(expression.Expression, CultureInfo.InvariantCulture);

				case ExpressionResultType.Boolean:
					return Convert.ToBoolean(expression.Expression);

				// Any other result type is returned as text via Convert.ToString.
				default:
					return Convert.ToString(expression.Expression);
			}
		}
	}
}
