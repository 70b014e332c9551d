/*
 * Legend positions: the four sides and None, then TopRight and LeftBottom as values 5 and 6.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum SjsLegendPosition
    {
        Left,
        Top,
        Right,
        Bottom,
        None,

        TopRight,
        LeftBottom
    }
}
