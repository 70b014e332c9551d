/*
 * Builds a report layout in one call by wrapping the report, device kind, interactivity and
 * pagination options in a layout info and passing it to the engine.
 */
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;

namespace GrapeCity.QuaveRen.Rendering.Export
{
    public static class LayoutEngineExtensions
    {
        public static IReportLayout Layout(this ILayoutEngine engine, IReport report, ITextMetricsProvider textMetricsProvider,
            TargetDeviceKind targetDevice, InteractivityType interactivity, bool paginated = true, bool pro = true)
        {
            // The fourth TargetDevice argument is always true, and paginated and pro default to
            // true.
            var li = new LayoutInfo(report, new TargetDevice(report, targetDevice, interactivity, true, paginated: paginated, pro: pro),
                textMetricsProvider);
            return engine.BuildReportLayout(li);
        }
    }
}
