using System;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Contains a set of extension methods that allow to check ExpressionInfo values for being equal to some common string constants.
	/// </summary>
	public static class StyleExpressionExtensions
	{
		/// <summary>
		/// Returns a value indicating whether ExpressionInfo value equals to "Inherit"
		/// </summary>
		/// <param name="value">ExpressionInfo with string constant assigned to check.</param>
		/// <returns>True if ExpressionInfo value is equal to "Inherit"</returns>
		public static bool IsInheritedValue(this ExpressionInfo value) => value != null && string.Equals(value.ToString(), "Inherit", StringComparison.OrdinalIgnoreCase);
	}
}
