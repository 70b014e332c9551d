/*
 * Holds the settings of an interactive user sort (the sort expression and its scope and target
 * names) and validates them. Setters turn a null scope or target into an empty string, and the
 * expression starts as the empty-string expression. Validate skips every check when nothing is
 * set. Otherwise it adds expression warnings and requires a scope for an aggregate expression that
 * carries no scope of its own.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections.Generic;
	using GrapeCity.QuaveRen.Rdl.Tools;
	using GrapeCity.QuaveRen.Rdl.Validation;
	using GrapeCity.QuaveRen.Core.Rdl.Serialization;
	using GrapeCity.Enterprise.Data.Expressions;
	using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

	public sealed class UserSort : IValidateable
	{
		private ExpressionInfo
			_sortExpression = ExpressionInfo.EmptyString;

		private string
			_sortExpressionScope = string.Empty;

		private string
			_sortTarget = string.Empty;

		public UserSort()
		{
		}

		public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo SortExpression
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
				throw new ArgumentNullException("context");

			var
				results = new List<ValidationEntry>();
			// A sort with no expression, no scope and no target counts as unset and yields no
			// entries; once any one of them is set, the remaining checks run.
			if ((SortExpression == null || SortExpression == ExpressionInfo.EmptyString) &&
				String.IsNullOrEmpty(SortExpressionScope) && String.IsNullOrEmpty(SortTarget))
				return results.ToArray();

			ReportComponentChecks.AddWarning(SortExpression, results, context, "InvalidUnnamedElementExpression", new object[] {"UserSort", "SortExpression", SortExpression}, this);

			// An error is raised only when ContainsAggregates is true, ContainsAggregatesWithScope
			// is false and SortExpressionScope is empty; supplying a scope name clears it.
			if (SortExpression != null && SortExpression.ContainsAggregates() && !SortExpression.ContainsAggregatesWithScope() &&
				String.IsNullOrEmpty(SortExpressionScope))
			{
				var
					vre = new ValidationReportException(ValidationReportException.ErrorCodes.InvalidUserSortSortExpressionNoScope, AssemblyResources.Resources.rdlerr_DataSource_InvalidUserSortSortExpressionNoScope);
				results.Add(new ValidationEntry(Severity.Error, vre.Message, vre, this));
			}

			return results.ToArray();
		}
	}
}
