/*
 * Ways to handle overlapping labels, ranging from showing or hiding them to shifting them or using
 * smart layout; lowercase none is an alias of None.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum OverlappingLabels
    {
        Auto,
        Show,
        Hide,
        HideAll,
        Smart,
        Block,
        Default,
        Layout,
        None,
        OutsideBasedOnCenter,
        OutsideBasedOnEdge,
        Overlap,
        Shift,
        SmartLabels,
        rectangleInSeries,
        none = None,
        Bumping,
        Adjust
    }
}
