/*
 * Per-parameter hooks: one signals that a query parameter changed, the other resolves values for a
 * given Parameter.
 */
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters
{
    internal interface IParameterInfo
    {
        void QueryParameterChanged();
        void ResolveParameterValues(Parameter parameter);
    }
}
