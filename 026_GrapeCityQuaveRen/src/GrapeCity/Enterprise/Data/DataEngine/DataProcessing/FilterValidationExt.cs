/*
 * Decides whether a report filter uses expressions that cannot be evaluated at a given scope. Each
 * public check walks the filter's main expression and every one of its values as full expression
 * trees. It flags any unqualified call whose name is in a forbidden set, and any unqualified
 * ReportItems identifier. The region set forbids every aggregate function name plus
 * CumulativeTotal, while the group set forbids only CumulativeTotal.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    using GrapeCity.Enterprise.Data.DataEngine.Extensions;

    internal static class FilterValidationExt
    {
        private static readonly string[] UnsupportedFuncs = new string[] { "CumulativeTotal" };

        /// <summary>
        /// Name lookups ignore case, so a call is matched whatever its casing.
        /// </summary>
        private static readonly HashSet<string> UnsupportedRegionFuncs = new HashSet<string>(
            AggregateFunctions.All.Select(t => AggregateFunctions.Name(t)).Concat(UnsupportedFuncs),
            StringComparer.OrdinalIgnoreCase);

        private static readonly HashSet<string> UnsupportedGroupFuncs = new HashSet<string>(
            UnsupportedFuncs,
            StringComparer.OrdinalIgnoreCase);

        public static bool IsInvalidForRegion(this Definitions.Filter filter)
        {
            // The main expression is checked first, and Any stops at the first flagged expression.
            return Enumerable.Concat(new ExpressionInfo[] { filter.Expression }, filter.Values)
                .Any(IsInvalidForRegion);
        }

        public static bool IsInvalidForGroup(this Definitions.Filter filter)
        {
            return Enumerable.Concat(new ExpressionInfo[] { filter.Expression }, filter.Values)
                .Any(IsInvalidForGroup);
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
                FunctionExpressionInfo fn = t as FunctionExpressionInfo;
                if (fn != null)
                {
                    // A qualified call passes even if its method name matches, and function nodes
                    // are never tested as ReportItems.
                    return fn.Qualifier == null && unsupportedFuncs.Contains(fn.MethodName);
                }
                return IsReportItems(t);
            });
        }

        private static bool IsReportItems(ExpressionInfo e)
        {
            IdentifierExpressionInfo id = e as IdentifierExpressionInfo;
            return id != null && id.Qualifier == null
                && string.Equals(id.Identifier, "ReportItems", StringComparison.OrdinalIgnoreCase);
        }
    }
}
