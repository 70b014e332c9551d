/*
 * Builds the report's parameter collection from the report definition on first access and links
 * parameters that depend on each other. Each report parameter is wrapped, then links are drawn
 * from default-value and valid-value expressions and from the queries of data sets those
 * reference. Parameters referenced by any data set's query parameters are flagged as used in
 * query, and a dependency cycle aborts with an exception. The order is required: links must exist
 * before the cycle check walks them, and the check runs before parameters without dependencies are
 * passed to ValidateAndUpdateDependents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Persistence;
using GrapeCity.BI.Data.Implementation.ExpressionsIntegration;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters
{
    internal sealed class ReportParametersProvider : IReportParametersProvider
    {
        private readonly PageReport _pageReport;
        private readonly IParameterInfo _parameterInfo;
        private readonly IDictionary<string, IDataSet> _dataSets;
        /// <summary>
        /// Null until Parameters is first read, then built once and reused.
        /// </summary>
        private ParameterCollection _parameters;

        public ReportParametersProvider(PageReport pageReport, IParameterInfo parameterInfo, IDictionary<string, IDataSet> dataSets)
        {
            if (pageReport == null) throw new ArgumentNullException("pageReport");
            if (parameterInfo == null) throw new ArgumentNullException("parameterInfo");
            if (dataSets == null) throw new ArgumentNullException("dataSets");
            _pageReport = pageReport;
            _parameterInfo = parameterInfo;
            _dataSets = dataSets;
        }

        public ParameterCollection Parameters
        {
            get
            {
                if (_parameters == null)
                {
                    // Assigned before InitializeParameters runs because every helper looks
                    // parameters up by name through _parameters.
                    _parameters = new ParameterCollection();
                    InitializeParameters();
                }
                return _parameters;
            }
        }

        private void InitializeParameters()
        {
            foreach (var rdlReportParameter in _pageReport.Report.ReportParameters)
                _parameters.Add(new Parameter(rdlReportParameter, _parameterInfo));

            // Links must be complete before CheckOnCyclicParameters, which follows MyDependencies.
            SetParameterDependencies();
            MarkQueryParameters();

            CheckOnCyclicParameters();

            // Only parameters with a null or empty MyDependencies start validation, and only after
            // the cycle check has passed.
            foreach (var parameter in _parameters)
                if (parameter.MyDependencies == null || parameter.MyDependencies.Count <= 0)
                    parameter.ValidateAndUpdateDependents();
        }

        private void SetParameterDependencies()
        {
            foreach (var parameter in _parameters)
            {
                // A data set reference with a non-empty name wins; the literal Values expressions
                // are scanned only when there is none. The unbraced else binds to the inner if, so
                // a null DefaultValue skips both.
                if (parameter.RdlParameter.DefaultValue != null)
                    if (parameter.RdlParameter.DefaultValue.DataSetReference != null &&
                        !string.IsNullOrEmpty(parameter.RdlParameter.DefaultValue.DataSetReference.DataSetName))
                        SetDependenciesByReferencedParameters(parameter,
                            parameter.RdlParameter.DefaultValue.DataSetReference.DataSetName);
                    else if (parameter.RdlParameter.DefaultValue.Values.Count > 0)
                    {
                        foreach (var expr in parameter.RdlParameter.DefaultValue.Values)
                            SetDependenciesByReferencedParameters(parameter, expr);
                    }
                if (parameter.RdlParameter.ValidValues != null)
                    if (parameter.RdlParameter.ValidValues.DataSetReference != null &&
                        !string.IsNullOrEmpty(parameter.RdlParameter.ValidValues.DataSetReference.DataSetName))
                        SetDependenciesByReferencedParameters(parameter,
                            parameter.RdlParameter.ValidValues.DataSetReference.DataSetName);
                    else if (parameter.RdlParameter.ValidValues.ParameterValues != null)
                    {
                        foreach (var paramVal in parameter.RdlParameter.ValidValues.ParameterValues)
                        {
                            // Null entries are skipped, and Label and Value are scanned
                            // separately, so a reference in either one creates a dependency.
                            if (paramVal == null) continue;

                            if (paramVal.Label != null)
                                SetDependenciesByReferencedParameters(parameter, paramVal.Label);

                            if (paramVal.Value != null)
                                SetDependenciesByReferencedParameters(parameter, paramVal.Value);
                        }
                    }
            }
        }

        /// <summary>
        /// A data set name missing from _dataSets yields no dependencies rather than an error; a
        /// shared data set is resolved through the report's resource locator so its own query is
        /// the one inspected.
        /// </summary>
        private void SetDependenciesByReferencedParameters(Parameter parameter, string dataSetName)
        {
            var dataSet = _dataSets.ContainsKey(dataSetName) ? _dataSets[dataSetName] : null;
            if (dataSet != null)
            {
                if (dataSet.SharedDataSet != null)
                    dataSet = SharedDocumentsManager.ResolveSharedDataSet(dataSet, _pageReport.ResourceLocator);
                // The command text and each non-null query parameter value are scanned, but only
                // when QueryParameters is non-null.
                if (dataSet.Query != null && dataSet.Query.QueryParameters != null)
                {
                    SetDependenciesByReferencedParameters(parameter, dataSet.Query.CommandText);
                    foreach (var queryParameter in dataSet.Query.QueryParameters)
                        if (queryParameter.Value != null)
                            SetDependenciesByReferencedParameters(parameter, queryParameter.Value);
                }
            }
        }

        /// <summary>
        /// Names in the expression that match no parameter in the collection are ignored. Example:
        /// if B's default value references A, A records B as depending on it and B adds A to its
        /// own dependencies.
        /// </summary>
        private void SetDependenciesByReferencedParameters(Parameter parameter, ExpressionInfo expr)
        {
            if (parameter == null) throw new ArgumentNullException("parameter");
            if (expr == null) throw new ArgumentNullException("expr");

            var parameterNames = ExpressionHelper.GetReferencedParameters(expr);
            foreach (var parameterName in parameterNames)
            {
                var p = _parameters[parameterName];
                if (p != null)
                {
                    p.SetDependentOnMeParameter(parameter);
                    parameter.SetMyDependentParameter(p);
                }
            }
        }

        /// <summary>
        /// Looks at every data set in the report as declared, without resolving shared data sets;
        /// an unknown parameter name is only traced as an error and does not stop the scan.
        /// </summary>
        private void MarkQueryParameters()
        {
            foreach (var ds in _pageReport.Report.DataSets)
                if (ds.Query != null && ds.Query.QueryParameters != null)
                {
                    foreach (var queryParameter in ds.Query.QueryParameters)
                        if (queryParameter.Value != null)
                        {
                            var parameterNames = ExpressionHelper.GetReferencedParameters(queryParameter.Value);
                            foreach (var parameterName in parameterNames)
                            {
                                var parameter = _parameters[parameterName];
                                if (parameter != null)
                                    parameter.RdlParameter.UsedInQuery = ReportParameterUsedInQuery.True;
                                else
                                    DiagContext.Render.TraceError("The query parameter ({0}) was not found!",
                                        parameterName);
                            }
                        }
                }
        }

        /// <summary>
        /// Throws on the first parameter that can reach itself through MyDependencies; the error
        /// data carries its Prompt, or its Name when the prompt is null or empty.
        /// </summary>
        private void CheckOnCyclicParameters()
        {
            foreach (var parameter in _parameters)
                if (IsDependentParameter(parameter, parameter.MyDependencies))
                {
                    var ex = new ReportParameterException("Cyclic report parameter references.");
                    ex.ErrorCode = ReportProcessingError.CyclicParameter;
                    ex.ErrorData = new[] {string.IsNullOrEmpty(parameter.Prompt) ? parameter.Name : parameter.Prompt};
                    throw ex;
                }
        }

        /// <summary>
        /// Recursive walk over the dependency graph; each parameter is followed at most once, so
        /// a cycle that does not pass through parameterToMatch ends the walk without a match.
        /// </summary>
        private static bool IsDependentParameter(Parameter parameterToMatch, IEnumerable dependencies)
        {
            // Each starting parameter gets a fresh visited set.
            return IsDependentParameter(parameterToMatch, dependencies, new HashSet<Parameter>());
        }

        /// <summary>
        /// Any stops at the first match, and a parameter already in visited makes Add return false,
        /// so it is not expanded again. Example: A depends on B and B depends on A; starting at A,
        /// B is not A, so B is added and its dependencies are searched, where A matches and the
        /// result is true.
        /// </summary>
        private static bool IsDependentParameter(Parameter parameterToMatch, IEnumerable dependencies, HashSet<Parameter> visited)
        {
            return dependencies.Cast<Parameter>().Any(p =>
                p == parameterToMatch || (visited.Add(p) && IsDependentParameter(parameterToMatch, p.MyDependencies, visited)));
        }
    }
}
