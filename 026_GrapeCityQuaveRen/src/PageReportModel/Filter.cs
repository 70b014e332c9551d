/*
 * Models one report filter: an expression, an operator and a list of value expressions, plus a
 * Validate method that checks they form a legal filter. Validate throws only when the context is
 * null. Every other problem becomes a ValidationEntry in one list, so a single call can return
 * several errors. It checks the required parts first, then the number of values each operator
 * needs. Next it checks the expressions against a "FilterSource" string read from the context's
 * contextual information. Last, and only in runtime mode, it checks the result types of the values
 * for the top and bottom operators. The caller must put "FilterSource" into the context
 * beforehand, or the source-specific rules are skipped.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using Newtonsoft.Json;
using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Filter object. Defines a filter to be performed on data before returning it to a report.
    /// </summary>
    [Serializable]
    public sealed class Filter : IValidateable
    {
        /// <summary>
        /// Starts as the empty-string expression, so a new filter fails the required-expression
        /// check until a real expression is set.
        /// </summary>
        private ExpressionInfo _filterExpression = ExpressionInfo.EmptyString;
        private FilterOperator _operator;
        /// <summary>
        /// Created once and never replaced, because there is no setter. Callers fill this list
        /// through the FilterValues getter.
        /// </summary>
        private readonly ExpressionInfoCollection _filterValues = new ExpressionInfoCollection();
        /// <summary>
        /// Filter object constuctor.
        /// </summary>
        public Filter()
        {
        }
        /// <summary>
        /// Expression value.
        /// </summary>
        public ExpressionInfo FilterExpression
        {
            // Null is accepted here, and the first check in Validate treats null the same as an
            // empty expression.
            set { _filterExpression = value; }
            get { return _filterExpression; }
        }
        /// <summary>
        /// Filter operator.
        /// </summary>
        public FilterOperator Operator
        {
            set
            {
                // The value goes through Validator2.ValidateEnum against FilterOperator before it
                // is stored. If that call throws, the field keeps its previous operator.
                Validator2.ValidateEnum(value, typeof(FilterOperator));
                _operator = value;
            }
            get { return _operator; }
        }
        /// <summary>
        /// The values of the filter expression.
        /// each value is an expression
        /// </summary>
        public ExpressionInfoCollection FilterValues
        {
            // Returns the stored collection itself, so adding or removing items through it changes
            // this filter.
            get { return _filterValues; }
        }

        /// <summary>
        /// Perform validation of the content of this object.
        /// </summary>
        /// <param name="context">Validation context</param>
        /// <returns>Array of validation error objects.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            // This is the only failure that throws; every later problem is added to the returned
            // array instead.
            if (null == context)
                throw new ArgumentNullException("context");

            List<ValidationEntry> entries = new List<ValidationEntry>();
            // Stays empty when the context has no FilterSource entry, and then the dataset,
            // dataregion and grouping rules below do not run.
            string filterSource = "";

            // Special check for case when Filter expression is nothing
            if (FilterExpression == null || FilterExpression.IsEmptyString)
            {
                // A null or empty filter expression is reported as a missing required element.
                string message = string.Format(
                    AssemblyResources.Resources.MissingRequiredElement,
                    "Filter", "FilterExpression");
                entries.Add(new ValidationEntry(Severity.Error, message, 
                    new InvalidOperationException(message), this));
            }
            
            // Must have at least 1 value element
            if (FilterValues.Count == 0)
            {
                // An empty value list is reported here, and one of the three count checks below
                // also fires for it. For example, an In filter with zero values gets this entry
                // and the "one or more" entry.
                string message = string.Format(
                    AssemblyResources.Resources.MissingRequiredElement,
                    "Filter", "FilterValues");
                entries.Add(new ValidationEntry(Severity.Error, message, 
                    new InvalidOperationException(message), this));
            }

            // Check number of filter values based on operator type
            if (Operator != FilterOperator.Between && Operator != FilterOperator.In &&
                FilterValues.Count != 1)
            {

                // Every operator except Between and In needs exactly one value. For example, TopN
                // with the two values 5 and 10 ends up here.
                string message = AssemblyResources.Resources.InvalidFilterValuesExpectedOne;
                entries.Add(new ValidationEntry(Severity.Error, message, 
                    new InvalidOperationException(message), this));
            }
            // Between needs exactly two values, the two bounds, so one value or three values both
            // produce this error.
            if (Operator == FilterOperator.Between && FilterValues.Count != 2)
            {
                string message = AssemblyResources.Resources.InvalidFilterValuesExpectedTwo;
                entries.Add(new ValidationEntry(Severity.Error, message, 
                    new InvalidOperationException(message), this));
            }
            // In accepts any positive count, so this fires only for an empty list.
            if (Operator == FilterOperator.In && FilterValues.Count < 1)
            {
                string message = AssemblyResources.Resources.InvalidFilterValuesExpectedOneOrMore;
                entries.Add(new ValidationEntry(Severity.Error, message, 
                    new InvalidOperationException(message), this));
            }

            // Get the source (dataset, grouping, dataregion, other) to determine what
            //  expressions are legal
            if (context.ContextualInformation.Contains("FilterSource"))
                filterSource = context.ContextualInformation["FilterSource"] as string;

            // Check the expressions
            ReportValidationHelpers.ValidateExpression(FilterExpression, entries, context, "InvalidFilterExpression", 
                new object[] {"Filter", "FilterExpression", FilterExpression}, Severity.Error, this, false);
            // Source names are compared case-insensitively with the invariant culture, so
            // "DataSet" and "dataset" both match.
            if (!(string.IsNullOrEmpty(filterSource)))
            {
                if (string.Compare(filterSource, "dataset", true, CultureInfo.InvariantCulture) == 0 ||
                    string.Compare(filterSource, "dataregion", true, CultureInfo.InvariantCulture) == 0)
                {
                    // At dataset or dataregion level, an expression that contains any aggregate is
                    // an error.
                    if (FilterExpression != null && FilterExpression.GetAggregates().Length > 0)
                    {
                        string message = string.Format(
                            AssemblyResources.Resources.InvalidDataSetDataRegionFilterExpression,
                            FilterExpression);
                        entries.Add(new ValidationEntry(Severity.Error, message, 
                            new InvalidOperationException(message), this));
                    }
                }
                else if (string.Compare(filterSource, "grouping", true, 
                    System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    // At grouping level, running values and row numbers are not allowed in the
                    // expression.
                    if (FilterExpression.ContainsRunningValueOrRowNumber())
                    {
                        string message = string.Format(
                            AssemblyResources.Resources.InvalidGroupingFilterExpression, 
                            FilterExpression);
                        entries.Add(new ValidationEntry(Severity.Error, message, 
                            new InvalidOperationException(message), this));
                    }
                }
            }
            // Each value expression gets the same validity check and the same source rules as the
            // filter expression itself.
            foreach (ExpressionInfo vs in FilterValues)
            {
                // Empty values skip the expression and source checks here, but they are still
                // included in the runtime result-type loops below.
                if (vs.IsEmptyString)
                    continue;
                ReportValidationHelpers.ValidateExpression(vs, entries, context,
                    "InvalidFilterExpressionValueExpression", new object[] { "Filter", "Value", vs }, Severity.Error, this, false);
                // These source rules match the ones applied to FilterExpression above, but the
                // messages name the value instead.
                if (filterSource.Length > 0)
                {
                    if (string.Compare(filterSource, "dataset", true, CultureInfo.InvariantCulture) == 0 ||
                        string.Compare(filterSource, "dataregion", true, CultureInfo.InvariantCulture) == 0)
                    {
                        if (vs.GetAggregates().Length > 0)
                        {
                            string message = string.Format(
                                AssemblyResources.Resources.InvalidDataSetDataRegionFilterExpression,
                                vs);
                            entries.Add(new ValidationEntry(Severity.Error, message, 
                                new InvalidOperationException(message), this));
                        }
                    }
                    else if (string.Compare(filterSource, "grouping", true, CultureInfo.InvariantCulture) == 0)
                    {
                        if (vs.ContainsRunningValueOrRowNumber())
                        {
                            string message = string.Format(AssemblyResources.Resources.InvalidGroupingFilterExpression, 
                                vs);
                            entries.Add(new ValidationEntry(Severity.Error, message, 
                                new InvalidOperationException(message), this));
                        }
                    }
                }

            }

            // Check the Values based on filterOperator
            if (context.Mode == ExecutionMode.Runtime)
            {
                // These result-type checks run only in runtime mode. For TopN and BottomN, every
                // value must be integer-typed: a count of 10 passes, while a float of 2.5 adds an
                // error.
                if (Operator == FilterOperator.TopN || Operator == FilterOperator.BottomN)
                {
                    foreach (ExpressionInfo ei in FilterValues)
                    {
                        if (ei.ResultType != ExpressionResultType.Integer)
                        {
                            string message = string.Format(
                                AssemblyResources.Resources.InvalidTopNBottomNExpression,
                                ei);
                            entries.Add(new ValidationEntry(Severity.Error, message, 
                                new InvalidOperationException(message), this));
                        }
                    }
                }
                else if (Operator == FilterOperator.TopPercent ||
                    Operator == FilterOperator.BottomPercent)
                {
                    // Percent operators also accept floats, so both 10 and 12.5 pass, while a
                    // value of any other result type adds an error.
                    foreach (ExpressionInfo ei in FilterValues)
                    {
                        if (ei.ResultType != ExpressionResultType.Integer &&
                            ei.ResultType != ExpressionResultType.Float)
                        {
                            string message = string.Format(
                                AssemblyResources.Resources.InvalidTopPercentBottomPercentExpression,
                                ei);
                            entries.Add(new ValidationEntry(Severity.Error, message, 
                                new InvalidOperationException(message), this));
                        }
                    }
                }
            }

            // An empty array means the filter passed every check that ran.
            return entries.ToArray();
        }
    }
}
