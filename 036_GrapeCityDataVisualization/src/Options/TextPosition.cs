/*
 * Label positions; Middle and lowercase center are aliases of Center, while Start and start stay
 * separate members with values 9 and 12.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum TextPosition
    {
        Auto,
        Outside,
        Center,
        Inside,
        Smart,
        BestFit,
        Left,
        MiddleInside,
        OutEnd,
        Start,
        outInsideEnd,
        outsideEnd,
        start,
        Middle = Center,
        auto = Auto,
        center = Center,
        inside = Inside,
        outside = Outside

    }
}
