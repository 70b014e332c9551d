/*
 * Common base of programs: rendering context, report, and a static flag.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
    internal interface IProgram
    {
        ReportRenderingContext RenderingContext { get; }
        IReport Report { get; }
        bool IsStatic { get; }
    }
}
