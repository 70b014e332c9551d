/*
 * Holds a filter's test expression, its operator and its list of value expressions, and checks
 * them. Validate collects every problem as a ValidationEntry and throws only on a null context. It
 * reads an optional "FilterSource" entry from the context's ContextualInformation, which
 * DataSet.Validate sets to "DataSet" around its filter loop. That entry chooses which functions
 * are rejected: aggregates for dataset or dataregion sources, and RunningValue or RowNumber for
 * grouping sources. Strict mode adds numeric checks on the values of the TopN, BottomN, TopPercent
 * and BottomPercent operators.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	/// <summary>
	/// Describes a <see cref="Filter" /> to apply to a dataset.
	/// </summary>
	[Serializable]
	public sealed class Filter: IValidateable
	{
		/// <summary>
		/// Starts as EmptyString, but the setter accepts null, so Validate tests for both null and
		/// empty.
		/// </summary>
		private ExpressionInfo _filterExpression = ExpressionInfo.EmptyString;
		private FilterOperator _operator;
		/// <summary>
		/// Readonly: callers add and remove values through this collection and never replace it.
		/// </summary>
		private readonly ExpressionInfoCollection _filterValues = new ExpressionInfoCollection();
		/// <summary>
		/// Initializes a new instance of the <see cref="Filter" /> class.
		/// </summary>
		public Filter()
		{
		}

		///<summary>
		/// Gets or sets filter expression.
		///</summary>
		public ExpressionInfo FilterExpression
		{
			get
			{
				return _filterExpression;
			}
			set
			{
				_filterExpression = value;
			}
		}

		/// <summary>
		/// Gets or sets filter operator.
		/// </summary>
		public FilterOperator Operator
		{
			get
			{
				return _operator;
			}
			set
			{
				ArgumentValidator.ValidateEnum(value, typeof(FilterOperator));

				_operator = value;
			}
		}

		/// <summary>
		/// Gets filter values.
		/// </summary>
		public ExpressionInfoCollection FilterValues
		{
			get
			{
				return _filterValues;
			}
		}

		/// <summary>
		/// Validates the filter.
		/// </summary>
		/// <param name="context">Validation context.</param>
		/// <returns>Errors for current level found during validation.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			List<ValidationEntry> ret = new List<ValidationEntry>();
			// Stays empty when the context has no source, and then the source-specific function
			// checks below are skipped.
			string filterSource = "";

			if ((FilterExpression == null) || (FilterExpression.IsEmptyString))
			{
				ValidationReportException e = ValidationReportException.MissingRequiredElement("Filter", "FilterExpression");
				ret.Add(new ValidationEntry(Severity.Error, e.Message, e, this));
			}

			// Any operator with zero values gets two entries: this one, plus the count error for
			// its operator below. For example, Equal with no values fails both here and at the
			// exactly-one check.
			if (FilterValues.Count == 0)
			{
				ValidationReportException e = ValidationReportException.MissingRequiredElement("Filter", "FilterValues");
				ret.Add(new ValidationEntry(Severity.Error, e.Message, e, this));
			}

			// Each operator except Between and In takes exactly one value, so Equal with the
			// values "1" and "2" is reported here.
			if (Operator != FilterOperator.Between &&
			    Operator != FilterOperator.In &&
			    FilterValues.Count != 1)
			{
				String s = Resources.Filter_Validation_ValueCount;
				ret.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
			}

			// Between needs exactly two values, the two bounds of its range.
			if (Operator == FilterOperator.Between &&
			    FilterValues.Count != 2)
			{
				String s = Resources.Filter_Validation_BetweenCount;
				ret.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
			}

			if (Operator == FilterOperator.In &&
			    FilterValues.Count < 1)
			{
				String s = Resources.Filter_Validation_InCount;
				ret.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
			}

			if (context.ContextualInformation.Contains("FilterSource"))
				filterSource = context.ContextualInformation["FilterSource"] as String;

			ReportComponentChecks.ValidateExpression(FilterExpression, ret, context, "InvalidFilterExpression", new object[] { "Filter", "FilterExpression", FilterExpression }, Severity.Error, this, false);
			if (!string.IsNullOrEmpty(filterSource))
			{
				// The comparison ignores case under the invariant culture, so the "DataSet"
				// written by DataSet.Validate matches "dataset".
				if (String.Compare(filterSource, "dataset", true, CultureInfo.InvariantCulture) == 0 ||
				    String.Compare(filterSource, "dataregion", true, CultureInfo.InvariantCulture) == 0)
				{
					if (FilterExpression != null && FilterExpression.ContainsAggregates())
					{
						String s = string.Format(Resources.Filter_Validation_ExpressionAggregate, FilterExpression);
						ret.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
					}
				}
				else if (String.Compare(filterSource, "grouping", true, CultureInfo.InvariantCulture) == 0)
				{
					// Grouping filters may use aggregates, but not RunningValue or RowNumber.
					if (FilterExpression.ContainsRunningValueOrRowNumber())
					{
						String s = string.Format(Resources.Filter_Validation_ExpressionRunningValue, FilterExpression);
						ret.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
					}
				}
			}

			foreach (ExpressionInfo ei in FilterValues)
			{
				// Empty entries skip both the expression check and the function checks.
				if (!ei.IsEmptyString)
				{
                    ReportComponentChecks.ValidateExpression(ei, ret, context, "InvalidFilterExpressionValueExpression", new object[] { "Filter", "Value", ei }, Severity.Error, this, false);
					if (filterSource.Length > 0)
					{
						if (String.Compare(filterSource, "dataset", true, CultureInfo.InvariantCulture) == 0 ||
						    String.Compare(filterSource, "dataregion", true, CultureInfo.InvariantCulture) == 0)
						{
							if (ei.ContainsAggregates())
							{
								String s = string.Format(Resources.Filter_Validation_ExpressionAggregate, ei);
								ret.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
							}
						}
						else if (String.Compare(filterSource, "grouping", true, CultureInfo.InvariantCulture) == 0)
						{
							if (ei.ContainsRunningValueOrRowNumber())
							{
								String s = string.Format(Resources.Filter_Validation_ExpressionRunningValue, ei);
								ret.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
							}
						}
					}
				}
			}

			// The numeric checks apply only to literal values. A value marked as an expression
			// always passes. The literal "5" passes because it parses, while "abc" fails unless
			// its ResultType is Integer.
			if (context.Mode == ValidationMode.Strict)
			{
				if (Operator == FilterOperator.TopN || Operator == FilterOperator.BottomN)
				{
					foreach (ExpressionInfo fv in FilterValues)
					{
						int tmp;
						if (!fv.IsExpression && !int.TryParse((string)fv, out tmp)
                    && fv.ResultType != ExpressionResultType.Integer)
						{
							String s = string.Format(Resources.Filter_Validation_TopBottomN, fv);
							ret.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
						}
					}
				}

				if (Operator == FilterOperator.TopPercent || Operator == FilterOperator.BottomPercent)
				{
					foreach (ExpressionInfo fv in FilterValues)
					{
						float tmp;
						// Percent values may be fractional and are parsed under the invariant
						// culture, so "12.5" passes and "ten" fails unless its ResultType is
						// Integer or Float.
						if (!fv.IsExpression && !float.TryParse((string)fv, NumberStyles.Any, CultureInfo.InvariantCulture, out tmp)
							&& fv.ResultType != ExpressionResultType.Integer
							&& fv.ResultType != ExpressionResultType.Float)
						{
							String s = string.Format(Resources.Filter_Validation_TopBottomPercent, fv);
							ret.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
						}
					}
				}
			}


			// An empty array means no problem was found at this level.
			return ret.ToArray();
		}
	}
}
