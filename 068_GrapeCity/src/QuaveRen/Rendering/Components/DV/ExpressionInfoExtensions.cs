/*
 * Turns an expression into a readable label: its field name split at capitals, an aggregate over
 * its first child's field as "Field (Aggregate)", or the raw expression text.
 */
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System.Linq;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
	public static class ExpressionInfoExtensions
	{
		public static string GetDisplayName(this ExpressionInfo exp)
		{
			if (exp.IsEmptyString)
				return "stubField";

			string fieldName = exp.GetFieldName();
			if (string.IsNullOrEmpty(fieldName))
			{
				var aggregate = exp.GetAggregateFunction();
				if (aggregate != AggregateFunction.Empty)
				{
					string field = exp.Children().FirstOrDefault()?.GetFieldName();
					if (!string.IsNullOrEmpty(field))
					{
						// Puts a space before each capital that follows a character other than a
						// capital or space, so "UnitPrice" becomes "Unit Price" and "ID" stays
						// whole.
						field = Regex.Replace(field, "([^A-Z ])([A-Z])", "$1 $2", RegexOptions.Compiled).Trim();
						return $"{field} ({aggregate})";
					}
				}
				// Reached when there is no aggregate or its first child has no field name.
				return exp.Expression;
			}

			return Regex.Replace(fieldName, "([^A-Z ])([A-Z])", "$1 $2", RegexOptions.Compiled).Trim();
		}
	}
}
