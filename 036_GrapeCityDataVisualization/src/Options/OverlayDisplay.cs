/*
 * Overlay display modes; no member is an alias, so the 23 names take the distinct values 0 to 22
 * in declaration order, and Front at 0 is the default.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum OverlayDisplay
    {
        Front,
        Back,
        FrontOfPlot,
        BackOfPlot,
        Above,
        All,
        CartesianItem,
        NORMAL,
        NotClip,
        Off,
        OverPlot,
        PlotView,
        ShowInNoEmphasisLevel,
        absolute,
        afterAll,
        afterElement,
        afterSeries,
        beforeAll,
        beforeSeries,
        data,
        inSeries,
        inside,
        over
    }
}
