/*
 * Horizontal alignments; lowercase center, left and right are aliases of their capitals, but
 * automatic has its own value.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum SwapBarHAlign
    {
        Auto,
        Left,
        Center,
        Right,
        automatic,
        center = Center,
        left = Left,
        right = Right
    }
}
