/*
 * Builds a readable label for a report expression. A field reference becomes its name split into
 * words. An aggregate function over a field becomes "Name (Aggregate)". Anything else falls back
 * to the expression's own text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal static class DisplayNameHelper
	{
		private static List<string> aggregates = new List<string>() { "Empty","Sum", "Avg", "Max", "Min", "Count", "CountDistinct", "CountRows", "StDev", "StDevP", "Var", "VarP", "First", "Last", "Aggregate", "Median", "Mode", "DistinctSum", "AggregateIf", "ToArray" };

		public static string GetDisplayName(this ExpressionInfo Expression)
		{
			// Empty-string expressions get a fixed placeholder label instead of an empty one.
			if (Expression.IsEmptyString)
				return "stubField";

			var baseName = TryGetFieldBaseName(Expression);
			if (!string.IsNullOrEmpty(baseName))
			{
				// Inserts a space before a capital that follows a non-capital character, so
				// "OrderDate" becomes "Order Date" while "ID" stays intact.
				return Regex.Replace(baseName, "([^A-Z ])([A-Z])", "$1 $2", RegexOptions.Compiled).Trim();
			}

			var fn = Expression as FunctionExpressionInfo;

			// Matches the first entry that contains the method name as a substring, so "Count"
			// yields "Count" because it precedes "CountDistinct".
			var method = fn != null ? aggregates.Where(name => name.Contains(fn.MethodName)).FirstOrDefault() : null;

			if (method != null)
			{
				// Only the function's first child is checked for a field reference.
				var fieldName = TryGetFieldBaseName(Expression.Children().FirstOrDefault());
				if (!string.IsNullOrEmpty(fieldName))
				{
					fieldName = Regex.Replace(fieldName, "([^A-Z ])([A-Z])", "$1 $2", RegexOptions.Compiled).Trim();
					return fieldName + " (" + method + ")";
				}
			}
			return Expression.Expression;
		}

		private static string TryGetFieldBaseName(ExpressionInfo expression)
		{
			var exp = expression as IdentifierExpressionInfo;
			if (exp != null)
			{
				// A name is produced only for an identifier "Value" whose qualifier yields a
				// "Fields" reference, and it is null in every other case.
				if (exp.Identifier == "Value")
				{
					var qr = exp.Qualifier.FindReference("Fields");
					if (qr != null)
					{
						var ok = qr as ConstantExpressionInfo;
						return ok == null ? qr.ToString() : ok.Value.ToString();
					}
				}
			}
			return null;
		}
	}
}
