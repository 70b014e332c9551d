/*
 * Line corner joins; ROUND is the same value as Round.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum LineJoin
    {
        Miter,
        Bevel,
        Round,
        ROUND = Round
    }
}
