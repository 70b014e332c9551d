/*
 * Describes a drillthrough target: the name of the report to open, its parameters, and a factory
 * that builds the target page document on demand. No document exists at construction. Each
 * CreatePageDocument call runs the factory, so the cost and any failure of building it occur at
 * that call.
 */
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Pagination;
using GrapeCity.QuaveRen.PageReportModel;
using System;

using GrapeCity.QuaveRen.Rendering.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal sealed class Drillthrough : IDrillthrough
    {
        private readonly Func<PageDocument> _createPageDocument;

        internal Drillthrough(string reportName, DrillthroughParameter[] parameters, Func<PageDocument> createPageDocument)
        {
            ReportName = reportName;
            Parameters = parameters;
            _createPageDocument = createPageDocument;
        }

        /// <summary>
        /// With a null context or definition, this logs a failure and returns a placeholder with an
        /// empty name, a null value and Omit true instead of throwing. Omit goes through
        /// Convert.ToBoolean, so an expression that evaluates to null counts as not omitted.
        /// </summary>
        private static DrillthroughParameter EvalParam(IExpressionEvaluatorService evalService, Parameter parameterDefinition)
        {
            if (parameterDefinition == null || evalService == null)
            {
                DiagContext.Data.Fail("Invalid ExressionContext or parameter definition");
                return new DrillthroughParameter("", null, true);
            }

            bool isOmitted = Convert.ToBoolean(evalService.Evaluate(parameterDefinition.Omit));
            string name = parameterDefinition.Name;
            object value = evalService.Evaluate(parameterDefinition.Value);

            return new DrillthroughParameter(name, value, isOmitted);
        }

        public DrillthroughParameter[] Parameters
        {
            get; private set;
        }

        public int NumberOfParameters
        {
            // A null Parameters array is reported as zero parameters instead of throwing.
            get
            {
                if (Parameters == null)
                {
                    return 0;
                }

                return Parameters.Length;
            }
        }

        public string ReportName
        {
            get; private set;
        }

        /// <summary>
        /// The result is a PageDocument typed as IDisposable.
        /// </summary>
        public IDisposable CreatePageDocument()
        {
            return _createPageDocument();
        }
    }
}
