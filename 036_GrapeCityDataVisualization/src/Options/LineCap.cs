/*
 * Line end caps; ROUND is an alias with the same value as Round.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum LineCap
    {
        Butt,
        Round,
        Square,
        Flat,
        ROUND = Round
    }
}
