/*
 * Supplies report parameters for a snapshot by wrapping each report parameter in a Parameter whose
 * valid values are set once, in the constructor. Label and value expressions are evaluated against
 * an empty record set and the context returned by getExprCtx. One nested info object holds that
 * evaluator and is shared by all parameters. Query validation and data refresh do nothing, so the
 * collection stays as it was built.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Linq;
using Eval = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters
{
    internal sealed class SnapshotReportParametersManager : IReportParametersManager
    {
        public ParameterCollection Parameters { get; }

        public SnapshotReportParametersManager(Report report, Func<Enterprise.Data.DataEngine.ExpressionEvaluation.IExpressionContext> getExprCtx)
        {
            // Every evaluation compiles its expression again and fetches a fresh context, so the
            // callback must be usable while the constructor runs.
            var snapshotReportParameterInfo = new SnapshotReportParameterInfo(expression =>
            {
                var evalFunc = Eval.Compile(expression);
                Enterprise.Data.DataEngine.ExpressionEvaluation.IExpressionContext exprContext = getExprCtx();
                return evalFunc(new Eval.Context(Enterprise.Data.DataEngine.DataProcessing.RecordSet.Empty, exprContext)).ToObject();
            });

            Parameters = new ParameterCollection();
            foreach (ReportParameter rdlParam in report.ReportParameters)
            {
                var expressionParam = new Parameter(rdlParam, snapshotReportParameterInfo);
                // Valid values are resolved before the parameter is added, so the collection never
                // holds a parameter without them.
                snapshotReportParameterInfo.ResolveParameterValues(expressionParam);
                Parameters.Add(expressionParam);
            }
        }

        /// <summary>
        /// Snapshot parameters take no query data, so these members are left empty.
        /// </summary>
        public void ValidateQueryParameters() {}

        public void RefreshParameterData() {}

        private sealed class SnapshotReportParameterInfo : IParameterInfo
        {
            private readonly Func<ExpressionInfo, object> _evalExpr;

            public SnapshotReportParameterInfo(Func<ExpressionInfo, object> evalExpr)
            {
                _evalExpr = evalExpr;
            }

            public void ResolveParameterValues(Parameter parameter)
            {
                // Parameters without an RDL definition or without listed valid values keep
                // whatever valid values they already have.
                var validValues = parameter.RdlParameter?.ValidValues?.ParameterValues;
                if (validValues != null && parameter.RdlParameter.ValidValues.ParameterValues.Count > 0)
                {
                    var values = validValues
                        .OfType<PageReportModel.ParameterValue>()
                        .Select(pvRdl => new Expressions.ExpressionObjectModel.ParameterValue(parameter)
                        {
                            Label = Convert.ToString(_evalExpr(pvRdl.Label)),
                            Value = _evalExpr(pvRdl.Value),
                        });
                    // Multi-value parameters drop entries whose evaluated value is null.
                    if (parameter.MultiValue)
                        values = values.Where(p => p.Value != null);
                    if (values != null)
                        parameter.SetValidValues(values);
                }
            }
        }
    }
}
