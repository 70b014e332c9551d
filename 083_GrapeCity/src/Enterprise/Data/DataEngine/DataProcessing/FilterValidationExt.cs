/*
 * Decides whether a filter can be applied at region or group level by scanning its expression and
 * each of its values for calls that level does not allow. Every node of each expression tree is
 * visited. An unqualified function call fails if its name is in that level's set, and an
 * unqualified ReportItems identifier fails at both levels. Region level rejects every aggregate
 * function name plus CumulativeTotal, while group level rejects only CumulativeTotal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	internal static class FilterValidationExt
	{
		private static readonly string[] UnsupportedFuncs =
		{
			"CumulativeTotal"
		};

		/// <summary>
		/// Names match case-insensitively, so "sum" and "SUM" are both rejected when "Sum" is an
		/// aggregate name.
		/// </summary>
		private static readonly HashSet<string> UnsupportedRegionFuncs =
			new HashSet<string>(AggregateFunctions.All.Select(t => AggregateFunctions.Name(t)).Concat(UnsupportedFuncs),
				StringComparer.OrdinalIgnoreCase);

		private static readonly HashSet<string> UnsupportedGroupFuncs =
			new HashSet<string>(UnsupportedFuncs, StringComparer.OrdinalIgnoreCase);

		public static bool IsInvalidForRegion(this Def.Filter filter)
		{
			// The filter is invalid as soon as its expression or any one of its values contains a
			// disallowed node.
			return new[] {filter.Expression}.Concat(filter.Values).Any(IsInvalidForRegion);
		}

		public static bool IsInvalidForGroup(this Def.Filter filter)
		{
			return new[] {filter.Expression}.Concat(filter.Values).Any(IsInvalidForGroup);
		}

		private static bool IsInvalidForRegion(ExpressionInfo e)
		{
			return IsInvalid(e, UnsupportedRegionFuncs);
		}

		private static bool IsInvalidForGroup(ExpressionInfo e)
		{
			return IsInvalid(e, UnsupportedGroupFuncs);
		}

		private static bool IsInvalid(ExpressionInfo e, HashSet<string> unsupportedFuncs)
		{
			return e.Flatten(t => t.Children()).Any(t =>
			{
				var fe = t as FunctionExpressionInfo;
				// A call that has a qualifier is never rejected here, whatever its name.
				if (fe != null)
					return fe.Qualifier == null && unsupportedFuncs.Contains(fe.MethodName);

				// Nodes that are not function calls fail only when they are the bare ReportItems
				// identifier.
				return IsReportItems(t);
			});
		}

		private static bool IsReportItems(ExpressionInfo e)
		{
			var ide = e as IdentifierExpressionInfo;
			return ide != null && ide.Qualifier == null &&
			       string.Equals(ide.Identifier, "ReportItems", StringComparison.OrdinalIgnoreCase);
		}
	}
}
