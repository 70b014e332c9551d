/*
 * A report item program for data regions, adding an evaluated NoRows string.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
    internal interface IDataRegionProgram<out T> : IReportItemProgram<T>
    {
        EvalFunc<string> NoRows { get; }
    }
}
