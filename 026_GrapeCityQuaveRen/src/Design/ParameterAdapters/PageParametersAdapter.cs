/*
 * Keeps a page report dataset's query parameters in line with the parameters used in its SQL.
 * EnsureParameters reuses existing query parameter values by name and binds new ones through
 * BindToReportParameter. That method adds any missing report parameter via the supplied callback
 * and returns an expression that reads the parameter's value.
 */
using GrapeCity.QuaveRen.Design.QueryDesignerImpl;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.ParameterAdapters
{
    internal class PageParametersAdapter : IParametersAdapter
    {
        private readonly Report _report;
        /// <summary>
        /// Callback that adds a newly created parameter to the report. This class does not add it
        /// itself.
        /// </summary>
        private readonly Action<Report, ReportParameter> _addParameterToReportMethod;

        public PageParametersAdapter(Report report, Action<Report, ReportParameter> addParameterToReportMethod)
        {
            _report = report;
            _addParameterToReportMethod = addParameterToReportMethod;
        }

        public void EnsureParameters(IEnumerable<QueryParameterInfo> usedParameters, IDataSet dataSet, SqlDialect dialect)
        {
            // With no report, nothing is bound and the dataset is left untouched.
            if (_report == null)
            {
                return;
            }
            var oldParameters = dataSet.Query.QueryParameters.OfType<QueryParameter>().ToList();
            // Unnamed placeholders are positional, so the list is rebuilt in the order of
            // usedParameters, keeping old values for matching names. Old parameters that are no
            // longer used are appended afterward.
            if (dialect.UnnamedParameters)
            {
                var names = new HashSet<string>(StringComparer.Ordinal);
                dataSet.Query.QueryParameters.Clear();
                foreach (var parameter in usedParameters)
                {
                    var queryParameter = oldParameters.FirstOrDefault(x => string.Equals(x.Name, parameter.Name, StringComparison.Ordinal));
                    dataSet.Query.QueryParameters.Add(new QueryParameter
                    {
                        Name = parameter.Name,
                        Value = queryParameter != null ? queryParameter.Value :
                            BindToReportParameter(parameter.Name, parameter.Type, ParameterPromptGenerator.GeneratePrompt(parameter.Name))
                    });
                    names.Add(parameter.Name);
                }
                foreach (var oldParameter in oldParameters.Where(x=>!names.Contains(x.Name)))
                {
                    dataSet.Query.QueryParameters.Add(oldParameter);
                }
            }
            else
            {
                // For named dialects, only names missing from the old list are added. Existing
                // parameters keep their values, and unused ones stay in place.
                foreach (var parameter in usedParameters.Where(x =>
                    oldParameters.All(y => !string.Equals(y.Name, x.Name, StringComparison.Ordinal))))
                {
                    // Checks the live collection, so a name repeated in usedParameters is added
                    // only once.
                    if (!dataSet.Query.QueryParameters.OfType<QueryParameter>().Any(x => string.Equals(x.Name, parameter.Name, StringComparison.Ordinal)))
                    {
                        dataSet.Query.QueryParameters.Add(
                            new QueryParameter
                            {
                                Name = parameter.Name,
                                Value = BindToReportParameter(parameter.Name, parameter.Type, ParameterPromptGenerator.GeneratePrompt(parameter.Name))
                            });
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the report parameter by exact, case-sensitive name. For CustomerId it returns
        /// =Parameters!CustomerId.Value, whether or not the parameter had to be created.
        /// </summary>
        private ExpressionInfo BindToReportParameter(string name, Type type, string promt)
        {
            var reportParameter = _report.ReportParameters.OfType<ReportParameter>().FirstOrDefault(x =>
                string.Equals(x.Name, name, StringComparison.Ordinal));
            if (reportParameter == null)
            {
                reportParameter = new ReportParameter
                {
                    Name = name,
                    DataType = ParametersAdapterHelper.GetReportParameterDataType(type),
                    Prompt = promt
                };
                _addParameterToReportMethod(_report, reportParameter);
            }
            return ExpressionInfo.FromString(@"=Parameters!" + name + @".Value");
        }
    }
}
