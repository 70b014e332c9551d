/*
 * Builds a style for a data scope in two steps: it first gets the style program from the context
 * and then creates the style from that program.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
    static class IReportRenderingContextExtensions
    {
        public static IStyle GetStyle(this IReportRenderingContext context, Style style, IDataScopeInternal dataScope)
        {
            // The third argument is passed as null.
            StyleProgram program = context.GetProgram(style, dataScope, null);
            return context.CreateStyle(program, dataScope);
        }
    }
}
