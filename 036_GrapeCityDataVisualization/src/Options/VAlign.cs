/*
 * Vertical alignments; Center, center and middle are aliases of Middle, and the underscored and
 * lowercase top and bottom names are aliases of Top and Bottom.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum VAlign
    {
        Top,
        Middle,
        Bottom,
        up_inside,
        Center = Middle,
        _Bottom = Bottom,
        _Top = Top,
        bottom = Bottom,
        center = Middle,
        middle = Middle,
        top = Top
    }
}
