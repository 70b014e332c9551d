/*
 * Enumerates two internal collection kinds for the chart designer: chart areas and legends.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Designer
{
    internal enum CollectionType
    {
        ChartAreas,
        Legends
    }
}
