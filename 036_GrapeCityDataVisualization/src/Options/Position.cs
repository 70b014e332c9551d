/*
 * General positions; End, Start and the lowercase side, auto and none names are aliases, so End
 * and end, for instance, share one value.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum Position
    {
        Left,
        Top,
        Right,
        Bottom,
        None,
        BestFit,
        Inside,
        end,
        start,
        Auto,
        End = end,
        Start = start,
        auto = Auto,
        bottom = Bottom,
        left = Left,
        none = None,
        right = Right,
        top = Top,
        InnerLeft
    }
}
