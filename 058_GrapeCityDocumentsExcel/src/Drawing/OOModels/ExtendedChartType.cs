/*
 * Eight extended chart kinds in alphabetical order, from boxWhisker at 0 to waterfall at 7.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum ExtendedChartType
    {
        boxWhisker,
        clusteredColumn,
        funnel,
        paretoLine,
        regionMap,
        sunburst,
        treemap,
        waterfall
    }
}
