/*
 * Title positions: Start, End, Left or Right, with Start as the default.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum TitlePosition
    {
        Start,
        End,
        Left,
        Right
    }
}
