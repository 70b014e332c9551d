/*
 * Describes a filter as one expression, an operator and a list of value expressions. Validate
 * collects errors instead of throwing. It checks that the expression is set and that the number of
 * values suits the operator. It then validates each expression and reads an optional
 * "FilterSource" string from the context to ban aggregates for DataSet and DataRegion, or
 * RunningValue and RowNumber for Grouping. In ServerOrInteractive mode it also checks the result
 * types of the values for the Top and Bottom operators.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
	using System.Globalization;
	using System;
	using System.Collections.Generic;
	using GrapeCity.Enterprise.Data.Expressions;
	using GrapeCity.QuaveRen.Core.Rdl.Serialization;
	using GrapeCity.QuaveRen.Rdl.AssemblyResources;
	using Rdl;
	using GrapeCity.QuaveRen.Rdl.Tools;

	/// <summary>
	/// Filter on a data set extract.
	/// </summary>
	[Serializable]
	public sealed class Filter: IValidateable
	{
	    #region Fields
		private FilterOperator _operator;
		private ExpressionInfo _filterExpression = ExpressionInfo.EmptyString;
		/// <summary>
		/// This field is readonly, so callers can change the contents of the list but cannot
		/// replace the list itself.
		/// </summary>
		private readonly ExpressionInfoCollection _filterValues = new ExpressionInfoCollection();
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the expression.
		/// </summary>
		public ExpressionInfo FilterExpression
		{
			get { return _filterExpression; }
			// Unlike the Operator setter, this setter accepts null as it is, which is why Validate
			// tests for null separately from an empty expression.
			set { _filterExpression = value; }
		}

		/// <summary>
		/// Gets or sets the operator.
		/// </summary>
		public FilterOperator Operator
		{
			get { return _operator; }
			set
			{
				// The enum check runs before the field is assigned, so any rejection from it
				// happens before the stored operator changes.
				Validator2.ValidateEnum(value, typeof(FilterOperator));
				_operator = value;
			}
		}

		/// <summary>
		/// Gets a collection of values needed to evaluate this filter.
		/// </summary>
		public ExpressionInfoCollection FilterValues
		{
			get { return _filterValues; }
		}
		#endregion

		#region IValidateable Members

		#region Validate
		/// <summary>
		/// Validates according to the specified context.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>An array of <see cref="ValidationEntry"/> structures.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="context"/> is null.</exception>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			List<ValidationEntry> result = new List<ValidationEntry>();
			String filterSource = "";
			// A null expression and an empty expression produce the same must-be-assigned message.
			if (FilterExpression == null)
			{
				String message = String.Format(Resources.ErrorMustBeAssigned, "Filter", "FilterExpression");
				result.Add(new ValidationEntry(Severity.Error, message,
					new InvalidOperationException(message), this));
			}
			else
			{
				if (FilterExpression.IsEmptyString)
				{
					String message = String.Format(Resources.ErrorMustBeAssigned, "Filter", "FilterExpression");
					result.Add(new ValidationEntry(Severity.Error, message,
						new InvalidOperationException(message), this));
				}
			}
			if (FilterValues.Count == 0)
			{
				String message = String.Format(Resources.ErrorMustBeAssigned, "Filter", "FilterValues");
				result.Add(new ValidationEntry(Severity.Error, message,
					new InvalidOperationException(message), this));
			}
			// Every operator except Between and In needs exactly one value. For example, such an
			// operator with zero values produces two entries: this one and the FilterValues
			// must-be-assigned entry above.
			if (FilterOperator.Between != Operator && FilterOperator.In != Operator && FilterValues.Count != 1)
			{
				String message = Resources.ErrorFilterValueCount1;
				result.Add(new ValidationEntry(Severity.Error, message,
					new InvalidOperationException(message), this));
			}
			// Between needs exactly two values, so three values produce the ErrorFilterValueCount2
			// entry.
			if (FilterOperator.Between == Operator && FilterValues.Count != 2)
			{
				String message = Resources.ErrorFilterValueCount2;
				result.Add(new ValidationEntry(Severity.Error, message,
					new InvalidOperationException(message), this));
			}
			// In accepts any count of one or more. A count of zero also triggers the earlier
			// FilterValues entry, so the result holds two entries for it.
			if (FilterOperator.In == Operator && FilterValues.Count < 1)
			{
				String message = Resources.ErrorFilterValueCountMany;
				result.Add(new ValidationEntry(Severity.Error, message,
					new InvalidOperationException(message), this));
			}

			// FilterSource is optional. Its value is compared without regard to case, and any
			// value other than DataSet, DataRegion or Grouping skips the restrictions below.
			if (context.ContextualInformation.Contains("FilterSource"))
			{
				filterSource = context.ContextualInformation["FilterSource"] as string;
			}
			ExpressionValidator.Validate(FilterExpression, result, context,
				"InvalidFilterExpression",
				new object[] { "Filter", "FilterExpression", FilterExpression }, Severity.Error, this, false);
			if (!string.IsNullOrEmpty(filterSource))
			{
				if (string.Compare(filterSource, "DataSet", true, CultureInfo.InvariantCulture) == 0 || string.Compare(filterSource, "DataRegion", true, CultureInfo.InvariantCulture) == 0)
				{
					// When the source is a DataSet or DataRegion, the filter expression must not
					// contain aggregates.
					if (FilterExpression != null && FilterExpression.ContainsAggregates())
					{
						String message = String.Format(Resources.ErrorFilterExpressionCannotContainAggregates, FilterExpression);
						result.Add(new ValidationEntry(Severity.Error, message,
							new InvalidOperationException(message), this));
					}
				}
				else if (string.Compare(filterSource, "Grouping", true, CultureInfo.InvariantCulture) == 0)
				{
					// When the source is Grouping, the filter expression must not contain
					// RunningValue or RowNumber.
					if (FilterExpression.ContainsRunningValueOrRowNumber())
					{
						String message = String.Format(Resources.ErrorGroupingExpressionCannotContainRunningValueOrRowNumber, FilterExpression);
						result.Add(new ValidationEntry(Severity.Error, message,
							new InvalidOperationException(message), this));
					}
				}
			}

			foreach (ExpressionInfo e in FilterValues)
			{
				// Empty values are skipped entirely. They get neither expression validation nor
				// the checks based on FilterSource.
				if (!e.IsEmptyString)
				{
					ExpressionValidator.Validate(e, result, context,
						"InvalidFilterExpressionValueExpression",
						new object[] { "Filter", "Value", e }, Severity.Error, this, false);
					if (!string.IsNullOrEmpty(filterSource))
					{
						if (string.Compare(filterSource, "DataSet", true, CultureInfo.InvariantCulture) == 0 || string.Compare(filterSource, "DataRegion", true, CultureInfo.InvariantCulture) == 0)
						{
							if (e.ContainsAggregates())
							{
								String message = String.Format(Resources.ErrorFilterExpressionCannotContainAggregates, e);
								result.Add(new ValidationEntry(Severity.Error, message,
									new InvalidOperationException(message), this));
							}
						}
						else if (string.Compare(filterSource, "Grouping", true, CultureInfo.InvariantCulture) == 0)
						{
							if (e.ContainsRunningValueOrRowNumber())
							{
								String message = String.Format(Resources.ErrorGroupingExpressionCannotContainRunningValueOrRowNumber, e);
								result.Add(new ValidationEntry(Severity.Error, message,
									new InvalidOperationException(message), this));
							}
						}
					}
				}
			}
			// Result types are checked only in ServerOrInteractive mode. TopN and BottomN need
			// Integer values, so a Float value is flagged. TopPercent and BottomPercent accept
			// Integer or Float. Other operators get no type check.
			if (context.Mode == ServerMode.ServerOrInteractive)
			{
				switch (Operator)
				{
					case FilterOperator.TopN:
					case FilterOperator.BottomN:
						foreach (ExpressionInfo e in FilterValues)
						{
							if (e.ResultType != ExpressionResultType.Integer)
							{
								String message = String.Format(Resources.ErrorTopNMustBeInteger, e);
								result.Add(new ValidationEntry(Severity.Error, message,
									new InvalidOperationException(message), this));
							}
						}
						break;

					case FilterOperator.TopPercent:
					case FilterOperator.BottomPercent:
						foreach (ExpressionInfo e in FilterValues)
						{
							if (e.ResultType != ExpressionResultType.Integer && e.ResultType != ExpressionResultType.Float)
							{
								String message = String.Format(Resources.ErrorTopPercentMustBeInteger, e);
								result.Add(new ValidationEntry(Severity.Error, message,
									new InvalidOperationException(message), this));
							}
						}
						break;
				}
			}

			// Entries come back in the order the checks ran, with all errors collected rather than
			// stopping at the first one.
			return result.ToArray();
		}

		#endregion

		#endregion
	}
}
