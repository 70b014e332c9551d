/*
 * Program for one report item, pairing its definition of type T with EvalFunc delegates for
 * bookmark, tooltip, label and hidden, plus style and action programs, size and target device. T
 * is covariant, so a program for a derived definition can stand where one for its base is
 * expected.
 */
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using System;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
    internal interface IReportItemProgram<out T> : IProgram
    {
        T Definition { get; }
        EvalFunc<string> Bookmark { get; }
        EvalFunc<string> ToolTip { get; }
        EvalFunc<string> Label { get; }
        EvalFunc<bool> Hidden { get; }
        StyleProgram Style { get; }
        ActionProgram Action { get; }
        bool RequiresRenderingServices { get; }
        bool IsDynamicallyHidden { get; }
        bool IsDelayedHidden { get; }
        Length Width { get; }
        Length Height { get; }
        bool IsHostedInFixedPage { get; }
        TargetDeviceKind TargetDevice { get; }
    }
}
