/*
 * Meridian grid lines: a sealed MapGridLines subclass that adds no members and hands its
 * definition, evaluator and style factory to the base constructor.
 */
using GrapeCity.QuaveRen.Core.Rendering;
using ModelMapGrid = GrapeCity.QuaveRen.PageReportModel.MapGridLines;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class MapMeridians : MapGridLines
    {
        public MapMeridians(ModelMapGrid definition, IExpressionEvaluatorService evaluator, IStyleFactory styleFactory)
            : base(definition, evaluator, styleFactory)
        {
        }
    }
}
