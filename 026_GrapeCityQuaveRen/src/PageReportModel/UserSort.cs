/*
 * Describes interactive sorting on a text box: a sort expression, the scope it is evaluated in,
 * and the sort target. Validate treats a UserSort with no expression, scope or target as unused
 * and returns no entries. Otherwise it checks the expression. If the expression contains
 * aggregates and none of them reports a scope of its own, it requires SortExpressionScope to be
 * set and adds an error when it is empty.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using System.Linq;
using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class UserSort : IValidateable
	{
		private ExpressionInfo _sortExpression = ExpressionInfo.EmptyString;
		/// <summary>
		/// The two string setters turn null into an empty string, so the Length checks in Validate
		/// never meet null. SortExpression is not coalesced, hence its separate null checks.
		/// </summary>
		private string _sortExpressionScope = string.Empty;
		private string _sortTarget = string.Empty;

		public UserSort()
		{
		}

		public ExpressionInfo SortExpression
		{
		    get { return _sortExpression; }
		    set { _sortExpression = value; }
		}

		public string SortExpressionScope
		{
		    get { return _sortExpressionScope; }
		    set { _sortExpressionScope = value ?? string.Empty; }
		}

		public string SortTarget
		{
		    get { return _sortTarget; }
		    set { _sortTarget = value ?? string.Empty; }
		}

		public ValidationEntry[] Validate(ValidationContext context)
		{
		    if (context == null)
		    {
		        throw new ArgumentNullException("context");
		    }

		    var entries = new List<ValidationEntry>();

			if (SortExpression == null || SortExpression == ExpressionInfo.EmptyString)
			{
				// A SortExpression that is null or empty counts as unset only when scope and
				// target are also empty; a scope or target alone still goes through validation.
				if (SortExpressionScope.Length == 0 && SortTarget.Length == 0)
					return entries.ToArray();
			}

		    ReportValidationHelpers.AddExpressionWarning(SortExpression, entries, context, "InvalidUnnamedElementExpression", new object[] { "UserSort", "SortExpression", SortExpression }, this);

		    if (SortExpression == null)
		        return entries.ToArray();
		    var aggregateInfos = SortExpression.GetAggregates();
		    // No aggregates, or at least one aggregate with IsScopeSpecified true, means no scope
		    // is needed. Example: aggregates that all report IsScopeSpecified false, with
		    // SortExpressionScope "", give the error below; the same expression with a non-empty
		    // scope gives none.
		    if (aggregateInfos.Length == 0 || IsAggregatesScopeSpecified(aggregateInfos))
		        return entries.ToArray();

            if (SortExpressionScope.Length == 0)
            {
                var errorMessage = string.Format(AssemblyResources.Resources.InvalidUserSortSortExpressionNoScope, "UserSort", "SortExpression");
                entries.Add(new ValidationEntry(Severity.Error, errorMessage, new InvalidOperationException(errorMessage), this));
            }
		    return entries.ToArray();
		}

		private static bool IsAggregatesScopeSpecified(IEnumerable<AggregateInfo> aggregates)
		{
		    return aggregates.Any(t => t.IsScopeSpecified);
		}
	}
}
