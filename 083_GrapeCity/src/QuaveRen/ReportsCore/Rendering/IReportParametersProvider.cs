/*
 * Exposes the report's parameters; the using alias fixes ParameterCollection to the expression
 * object model type rather than any same-named type in the other imported namespaces.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.ReportsCore.Data;
using GrapeCity.QuaveRen.SectionReportModel;
using ParameterCollection = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterCollection;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering
{
    public interface IReportParametersProvider
    {
        ParameterCollection Parameters { get; }
    }
}
