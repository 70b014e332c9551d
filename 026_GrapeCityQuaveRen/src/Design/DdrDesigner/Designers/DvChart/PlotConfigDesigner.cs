using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    /// <summary>
    /// Property grid proxy for a plot's configuration. The plot designer grabs these properties,
    /// and PlotVisibilityConverter hides the ones its chart type doesn't use.
    /// </summary>
    internal class PlotConfigDesigner : ItemDesignerBase<PlotConfig>, IReportItemChild
    {
        public PlotConfigDesigner(PlotConfig component, ReportItem parent) : base(component)
        {
            Parent = parent;
            ComponentProperties(Categories.Config, x => x.InnerRadius, x => x.Radial, x => x.Sweep, x => x.StartAngle,
                x => x.SwapAxes, x => x.Offset, x => x.BarLines, x => x.LineAspect, x => x.Opacity, x => x.SymbolOpacity);
            // The plot's fill; the plot designer drops it again for line, bar and column plots.
            GrabProperties(new StyleDesignerEx(component.Style, Styles.BackgroundColor));
        }

        public ReportItem Parent { get; }
    }
}
