using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.Core;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree
{
    /// <summary>
    /// Static factory class that creates expression and evaluation contexts.
    /// Several overloads are provided.
    /// </summary>
    public static class ExpressionContextBuilder
    {
        /// <summary>
        /// Eventually, an <see cref="IExpressionContext"/> is built up from several provided components.
        /// </summary>
        /// <param name="reportName">Name of currently executing report, used to allow the <code>Globals.ReportName</code> expression.</param>
        /// <param name="context">A data execution context whose report parameters are used to support report parameter
        ///     expressions on the target report.</param>
        /// <param name="dataParameters">Result of data source query parameters evaluation, passed to <code>DataSet.Parameters</code>
        /// expression parser</param>
        /// <param name="customContext">Custom values available to the expressions.</param>
        /// <returns>An <see cref="IExpressionContext"/> ready for use, referencing global functions, theme constants and data source parameters</returns>
        public static IExpressionContext Build(string reportName, EngineDataProcessor.DataExecutionContext context, DataParameter[] dataParameters,
            IReadOnlyDictionary<string, object> customContext = null)
        {
            // Parameters are built only on first use, so a context whose expressions never touch
            // report or query parameters never evaluates their defaults.
            var evaluatedParameters = new Lazy<Parameters>(() => CreateParameters(context.ReportParameters, dataParameters));

            // No report path is known here; only the report name is supplied for
            // Globals.ReportName.
            var info = new ReportInformationService(string.Empty, reportName);
            // No page information exists at this stage, so page-related expressions get an empty
            // page service.
            var pageInfo = new PageInformationService(null);

            return ReportEval.MakeContext(info, pageInfo, customContext, evaluatedParameters);
        }

        /// <summary>
        /// Eventually, an <see cref="IEvaluationContext"/> is built up.
        /// This context provides a full context for evaluating any expressions found anywhere in a report.
        /// </summary>
        /// <param name="resourceLocator">Must not be null, just pass a LocalizationService.</param>
        /// <returns>An <see cref="IEvaluationContext"/> ready for use, referencing global functions, theme constants, page paraeters, etc.</returns>
        public static IEvaluationContext Build(Report reportDef, Lazy<Parameters> parameters, ResourceLocator resourceLocator,
            IReportInformationService ris, IReadOnlyDictionary<string, Func<CustomContextArgs, object>> customContext = null)
        {
            // The argument object is created once and shared by every custom value, and only when
            // custom values exist.
            var customContextArgs = customContext != null ? new CustomContextArgs(reportDef, parameters) : null;

            // Each custom value is wrapped in a Lazy, so its factory runs at most once and only
            // when an expression reads it; a null factory yields null.
            var customValues = customContext?.ToDictionary(p => p.Key, p => (object)new Lazy<object>(() => p.Value?.Invoke(customContextArgs)));

            var info = new ThemeService(reportDef, resourceLocator);
            // The zero argument is passed as is to MakeContext.
            var context = ReportEval.MakeContext(reportDef, info, ris, resourceLocator, parameters, 0, customValues);
            return context;
        }

        /// <summary>
        /// Turns report parameter definitions into a Parameters collection. A null sequence gives
        /// an empty collection instead of failing. Each parameter takes its value from a matching
        /// query parameter when one exists, and otherwise from its default values.
        /// </summary>
        internal static Parameters CreateParameters(IEnumerable<ReportParameter> parameters, DataParameter[] dataParameters,
            Lazy<IEvaluationContext> evaluationContext = null)
        {
            var headerCol = new ParameterCollection();
            if (parameters == null)
                return new Parameters(headerCol);
            foreach (var p in parameters)
            {
                // Every parameter is created with the DateTime type and the HasValidValue state,
                // whatever its declared definition.
                var reportParameter = Parameter.Create(p.Name, p.Prompt, ParameterType.DateTime, ParameterState.HasValidValue, p.Nullable,
                    p.AllowBlank, p.Hidden, p.MultiValue, false, p.Multiline, p.DateOnly);

                SetValue(reportParameter, p.DefaultValue, dataParameters, evaluationContext);

                headerCol.Add(reportParameter);
            }
            return new Parameters(headerCol);
        }

        private static void SetValue(Parameter reportParameter, DefaultValue defaultValue, DataParameter[] dataParameters,
            Lazy<IEvaluationContext> evaluationContext)
        {
            // Parameters are matched to query parameters by exact, case-sensitive name. A null
            // array behaves like no match.
            var dataParameter =
                (dataParameters?.Where(p => p.Name == reportParameter.Name) ?? Enumerable.Empty<DataParameter>()).ToArray();

            // A single-value parameter takes only the first default value, or null when there are
            // none. A multi-value parameter takes a copy of all default values. When query
            // parameters share the name, only the first match is used.
            var parameterValue = dataParameter.Length == 0
                ? (!reportParameter.MultiValue ? (object)defaultValue.Values.FirstOrDefault() : defaultValue.Values.Select(v => v).ToArray())
                : dataParameter[0].Value;

            // A multi-value parameter whose value is not an enumerable of objects, such as a
            // scalar query value, is wrapped as one element.
            var values = !reportParameter.MultiValue
                ? new List<object> { parameterValue }
                : new List<object>(parameterValue as IEnumerable<object> ?? new[] { parameterValue });

            // When no evaluation context is supplied, defaults are evaluated in a context with no
            // report, page or parameter information. Expressions that depend on those will not
            // resolve.
            var emptyContext = evaluationContext?.Value ?? ReportEval.MakeContext(
                new ReportInformationService((IReportInformationService)null),
                new PageInformationService(null),
                null,
                null);

            reportParameter.Values.AddRange(values.Select(v =>
            {
                var p = new ParameterValue();
                var expression = v as ExpressionInfo;
                // Default values that are expressions are evaluated here. Literal values are
                // stored unchanged.
                p.Value = expression != null
                    ? ReportEval.Evaluate(expression, emptyContext)
                    : v;
                return p;
            }).ToArray());
        }
    }
}
