/*
 * Computes a T from a data scope.
 */
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
    internal delegate T EvalLambda<T>(IDataScopeInternal scope);
}
