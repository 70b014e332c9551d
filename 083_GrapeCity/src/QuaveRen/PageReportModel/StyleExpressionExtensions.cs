/*
 * Tells whether a style expression's text is the keyword Inherit, ignoring case, and treats a null
 * expression as not inherited.
 */
using System;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public static class StyleExpressionExtensions
	{
		public static bool IsInheritedValue(this ExpressionInfo value)
		{
			return value != null && string.Equals(value.ToString(), "Inherit", StringComparison.OrdinalIgnoreCase);
		}
	}
}
