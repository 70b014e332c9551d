using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;


namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Holds one sort rule: an expression and a direction. The parameterless constructor leaves the
	/// expression empty, which Validate reports as an error until it is set.
	/// </summary>
	[Serializable]
	public sealed class SortBy : IValidateable
	{
		private ExpressionInfo _sortExpression;
		private SortByDirection _direction;

		public SortBy() : this(ExpressionInfo.EmptyString, SortByDirection.Ascending)
		{
		}

		/// <summary>
		/// Creates a new object with the specified sort expression and sort direction.
		/// </summary>
		/// <param name="sortExpression">
		/// The expression to be used to sort.
		/// </param>
		/// <param name="direction">
		/// The direction to sort.
		/// </param>
		public SortBy(ExpressionInfo sortExpression, SortByDirection direction)
		{
			// Null is rejected here, but the SortExpression setter accepts null, so Validate still
			// has to handle a null expression.
			if (sortExpression == null)
				throw new ArgumentNullException("sortExpression");

			_sortExpression = sortExpression;
			_direction = direction;
		}

		public ExpressionInfo SortExpression
		{
			get { return _sortExpression; }
			set { _sortExpression = value; }
		}

		public SortByDirection Direction
		{
			get { return _direction; }
			set { _direction = value; }
		}

		#region IValidateable Members

		/// <param name="context">Context with report and CodeModuleClassLoader instances</param>
		/// <returns>Validation result</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			List<ValidationEntry> entries = new List<ValidationEntry>();
			//Sort expression is required.
			if (SortExpression == null || SortExpression == ExpressionInfo.EmptyString)
			{
				string message = DdrResources.GetString(DdrResources.ResourceKey.PropertyIsRequired, "SortBy", "SortExpression");
				entries.Add(
						new ValidationEntry(
						Severity.Error,
						message,
						new InvalidOperationException(message),
						this)
						);
			}
			//an expression of a bad form is not allowed.
			if (SortExpression != null && SortExpression != ExpressionInfo.EmptyString)
			{
				// Syntax is checked only when an expression is present, so a missing expression
				// yields only the "required" entry and never a syntax error as well.
				ContextualValidationTools.CheckIfExpressionIsBad(
				SortExpression,
				entries,
				context,
				DdrResources.ResourceKey.ExpressionHasBadSyntax,
				new object[] { "SortBy", "SortExpressions", SortExpression.Expression },
				this,
				false
				);

				// Sorting on running values or row numbers is rejected, since these values depend
				// on the row order that the sort itself produces.
				if (ExpressionHelperReports.ContainsRunningValueOrRowNumber(SortExpression))
				{
					string message = DdrResources.GetString(DdrResources.ResourceKey.ExpressionContainsOLAPFunction, SortExpression.Expression);
					entries.Add(
						new ValidationEntry(
						Severity.Error,
						message,
						new InvalidOperationException(message),
						this)
						);
				}
			}
			// An empty array means the rule is valid. Both checks can add entries for the same
			// expression.
			return entries.ToArray();
		}
		#endregion IValidateable Members
	}
}
