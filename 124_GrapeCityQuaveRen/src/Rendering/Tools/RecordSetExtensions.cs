/*
 * Applies report filters to a set of records and evaluates expressions per row. It builds a
 * one-list report definition that carries the filters and expressions, runs it through the data
 * processor over the records, and reads back one value array per group. Before that, filter values
 * have their parameter references replaced with quoted parameter values, and an In filter over an
 * array parameter is expanded into one value per element.
 */
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.Linq;
using FupFilterOperator = GrapeCity.QuaveRen.PageReportModel.FilterOperator;
using Def = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
    static class RecordSetExtensions
    {
        public static IEnumerable<object[]> EvalExpressions(this IEnumerable<Record> recordSet, System.Collections.Generic.IList<GrapeCity.QuaveRen.PageReportModel.Filter> filters, ExpressionInfo[] expressions, IDictionary<string, object> parameterValues)
        {
            // The list has no group expressions and puts the expressions in its group content, so
            // each resulting group holds one row's evaluated values in expression order.
            var report = new Def.Report("Parameter", new Def.Content(null, new[]
            {
                List(string.Empty, GetFilters(filters, parameterValues), expressions)
            }));

            // The list definition does not name a dataset; the records are registered under the
            // single key "dataset".
            var dataSets = new Dictionary<string, IEnumerable<Record>>
            {
                { "dataset", recordSet }
            };

            // The casts assume the processor returns a data region whose first region is the list
            // built above, and they throw otherwise.
            var proposalTree = (DataTree<object>.List)((DataTree<object>.DataRegion)DataProcessor.Run(report, dataSets)).Scope.Regions[0];
            return proposalTree.Groups.Select(g => g.Values);
        }

        /// <summary>
        /// The detail content is empty, and sorting is left null unless a sort is passed in.
        /// </summary>
        static Def.List List(string name, IEnumerable<Def.Filter> filters, IEnumerable<ExpressionInfo> fields, IEnumerable<Def.Sort> sort = null)
        {
            return new Def.List(
               name,
               Def.Content.Empty,
               group: Def.Group.Empty,
               filters: filters,
               sort: sort,
               groupContent: new Def.Content(fields, null));
        }

        static IEnumerable<Def.Filter> GetFilters(IList<GrapeCity.QuaveRen.PageReportModel.Filter> filters,
            IDictionary<string, object> parameterValues)
        {
            List<Def.Filter> result = new List<Def.Filter>();

            // Filters that end up with no usable values are dropped rather than passed on.
            foreach (var filter in filters)
            {
                var preparedFilter = CreateFilter(parameterValues, filter);
                if (preparedFilter != null)
                {
                    result.Add(preparedFilter);
                }
            }

            return result.ToArray();
        }

        static Def.Filter CreateFilter(IDictionary<string, object> parameterValues, GrapeCity.QuaveRen.PageReportModel.Filter filter)
        {
            // The model operator is mapped to the engine operator by name, and Enum.Parse throws
            // if no engine operator has that name.
            var functionName = (Def.FilterOperator)System.Enum.Parse(typeof(Def.FilterOperator), filter.Operator.ToString());
            var paramValues = new List<ExpressionInfo>();

            // Special case: an In filter with a single value whose qualifier is a one-argument
            // call on the Parameters identifier. When the argument text is a key in
            // parameterValues whose value is an object array, the filter expands to the array's
            // elements.
            if (filter.Operator == FupFilterOperator.In && filter.FilterValues.Count == 1
                             && filter.FilterValues[0] is IdentifierExpressionInfo identifier
                             && identifier.Qualifier is FunctionExpressionInfo function
                             && function.Arguments.Length == 1
                             && function.Qualifier is IdentifierExpressionInfo idenfier
                             && idenfier.Identifier == "Parameters"
                             && parameterValues.TryGetValue(function.Arguments[0].ToString(), out var val)
                             && val is object[] values)
            {
                // Null elements are skipped, and each remaining element's text is parsed as its
                // own expression.
                paramValues.AddRange(values.Where(x => x != null).Select(paramValue => ExpressionInfo.Parse(paramValue.ToString())));
            }
            else
            {
                foreach (var filterValue in filter.FilterValues)
                {
                    // All other values are rewritten textually, and a value left as an empty
                    // expression is omitted.
                    ExpressionInfo preparedexpressionInfo = ReplaceParametersWithValues(filterValue, parameterValues);
                    if (!string.IsNullOrEmpty(preparedexpressionInfo.Expression))
                    {
                        paramValues.Add(preparedexpressionInfo);
                    }
                }
            }

            // A filter with no values at all yields null, so GetFilters drops it.
            return paramValues.Any() ? new Def.Filter(filter.FilterExpression, functionName, paramValues.ToArray()) : null;
        }

        private static ExpressionInfo ReplaceParametersWithValues(ExpressionInfo expression, IDictionary<string, object> parameterValues)
        {
            // Works on the expression text and converts back to ExpressionInfo on return.
            string result = expression;
            foreach (var parameterValue in parameterValues)
            {
                string tempValue = parameterValue.Value?.ToString();
                if (!string.IsNullOrEmpty(tempValue))
                    tempValue = "\"" + tempValue.Replace("\"", "\"\"") + "\"";
                // A null or empty value deletes the reference text, which can leave the whole
                // expression empty.
                result = result.Replace("Parameters!" + parameterValue.Key + ".Value", tempValue);
            }
            return result;
        }
    }
}
