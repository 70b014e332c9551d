/*
 * Lists chart types numbered from zero in declared order, so inserting a member shifts every later
 * value.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    public enum ChartType
    {
        Column, Bar, Line, Pie, Scatter, Bubble, Area, Doughnut, Stock, Funnel, Pyramid,
        ThreeLineBreak, Kagi, Renko, PointAndFigure, Gantt, DotPlot
    }
}
