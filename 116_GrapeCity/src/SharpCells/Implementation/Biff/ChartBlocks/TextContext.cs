/*
 * Chart text kinds numbered 0 to 5, from the chart itself to series-axis titles.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
    enum TextContext
    {
        Chart = 0, 
        Legend = 1, 
        DefaultText = 2, 
        ValueAxisTitle = 3, 
        CategoryAxisTitle = 4, 
        SeriesAxisTitle = 5
    }
}
