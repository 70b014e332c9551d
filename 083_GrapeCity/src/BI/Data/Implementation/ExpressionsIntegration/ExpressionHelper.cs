/*
 * Offers static helpers for report expressions. Aggregate lookup and the lists of referenced
 * fields, parameters and report items are passed on to other helper classes. Field names are
 * pulled from raw expression text with a local compiled regular expression.
 */
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.BI.Data.Implementation.ExpressionsIntegration
{
	public static class ExpressionHelper
	{
		public static AggregateInfo[] GetAggregates(ExpressionInfo e)
		{
			return AggregateHelper.GetAggregates(e, false).ToArray<AggregateInfo>();
		}

		public static string GetFieldNameFromExpression(string expression)
		{
			// Only the first match is used, and a parameter reference matches as well as a field.
			// For example, "=Fields!Amount.Value" gives "Amount", because "!" and "." fill the
			// non-word gaps; text with no match yields null.
			Match match = ExpressionHelper.FieldsRegularExpression.Match(expression);
			return (!match.Success ? null : match.Groups["Field"].Value);
		}

		private static readonly Regex FieldsRegularExpression = new Regex("(?<Expression>((?<ExpressionType>(Fields|Parameters))[\\W]+(?:Item[\\W]+)?(?<Field>[\\w ]+)((([\\W]+Properties)?[(\" ]+Value[)\" ]+)|([\\W]+Value))))+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);

		public static string[] GetReferencedFields(ExpressionInfo expression)
		{
			return GrapeCity.QuaveRen.Rdl.Tools.ExpressionInfoExtensions.GetReferencedFields(expression);
		}

		public static string[] GetReferencedParameters(ExpressionInfo expression)
		{
			return GrapeCity.QuaveRen.Rdl.Tools.ExpressionInfoExtensions.GetReferencedParameters(expression);
		}

		public static string[] GetReferencedReportItems(ExpressionInfo expression)
		{
			return GrapeCity.QuaveRen.Rdl.Tools.ExpressionInfoExtensions.GetReferencedReportItems(expression);
		}
	}
}
