/*
 * Keeps a data set's query parameters in step with the parameters a parsed query uses, and creates
 * matching report parameters for new ones. EnsureParameters works in one of two modes chosen by
 * the SQL dialect. For positional (unnamed) parameters it rebuilds the whole query parameter list
 * in usage order. For named parameters it only appends the missing ones. Each newly created query
 * parameter gets its value from BindToReportParameter, which finds or creates a report parameter
 * through the injected callback and returns an expression that reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using QueryParameterInfo = GrapeCity.QuaveRen.QueryDesigner.Implementation.QueryParameterInfo;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal class ReportParameterSynchronizer : ReportParameterSynchronizerBase
    {
        private readonly Report _report;
        private readonly Action<Report, ReportParameter> _addParameterToReportMethod;

        public ReportParameterSynchronizer(Report report, Action<Report, ReportParameter> addParameterToReportMethod)
        {
            _report = report;
            _addParameterToReportMethod = addParameterToReportMethod;
        }

        public void EnsureParameters(IEnumerable<QueryParameterInfo> usedParameters, IDataSet dataSet, SqlDialect dialect)
        {
            // With no report there is nowhere to create report parameters, so the data set is left
            // untouched.
            if (_report == null)
            {
                return;
            }

            // The snapshot is taken before any clearing, so existing values can be carried over by
            // name.
            var queryParameters = dataSet.Query.QueryParameters.OfType<QueryParameter>().ToList();
            // Unnamed parameters are matched by position, so the list is cleared and refilled in
            // the exact order of usedParameters. A name used twice yields two entries.
            if (dialect.UnnamedParameters)
            {
                var names = new HashSet<string>(StringComparer.Ordinal);
                dataSet.Query.QueryParameters.Clear();
                foreach (var parameter in usedParameters)
                {
                    // If an entry with the same ordinal name already existed, its value is kept.
                    // Otherwise a new report parameter binding is made.
                    var setParameter = queryParameters.FirstOrDefault(x => string.Equals(x.Name, parameter.Name, StringComparison.Ordinal));
                    dataSet.Query.QueryParameters.Add(new QueryParameter
                    {
                        Name = parameter.Name,
                        Value = setParameter != null
                            ? setParameter.Value
                            : BindToReportParameter(parameter.Name, parameter.Type,
                                ParameterPromptFactory.GeneratePrompt(parameter.Name))
                    });
                    names.Add(parameter.Name);
                }
                // Old entries whose names the query no longer uses are appended after the used
                // ones, so their values are not lost.
                foreach (var queryParameter in queryParameters.Where(x => !names.Contains(x.Name)))
                {
                    dataSet.Query.QueryParameters.Add(queryParameter);
                } 
            }
            else
            {
                // Named mode adds only names absent from the snapshot. The live-collection check
                // below stops a name repeated in usedParameters from being added twice.
                foreach (var parameter in usedParameters.Where(x => queryParameters.All(y => !string.Equals(y.Name, x.Name, StringComparison.Ordinal))))
                {
                    if(!dataSet.Query.QueryParameters.OfType<QueryParameter>().Any(x => string.Equals(x.Name, parameter.Name,StringComparison.Ordinal)))
                        dataSet.Query.QueryParameters.Add(new QueryParameter { Name = parameter.Name, Value = BindToReportParameter(parameter.Name, parameter.Type, ParameterPromptFactory.GeneratePrompt(parameter.Name)) });
                }
            }

        }

        /// <summary>
        /// Reuses a report parameter with the same ordinal name or creates one with a mapped type
        /// and the given promt. Either way it returns an expression such as "=Parameters!Id.Value"
        /// for name "Id".
        /// </summary>
        private ExpressionInfo BindToReportParameter(string name, Type type, string promt)
        {
            var parameter = _report.ReportParameters.OfType<ReportParameter>()
                   .FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.Ordinal));
            if (parameter == null)
            {
                parameter = new ReportParameter
                {
                    Name = name,
                    DataType = ReportParameterTypeMapper.GetReportParameterDataType(type),
                    Prompt = promt,
                };
                _addParameterToReportMethod(_report, parameter);
            }
            return ExpressionInfo.FromString("=Parameters!" + name + ".Value");
        }
    }
}
