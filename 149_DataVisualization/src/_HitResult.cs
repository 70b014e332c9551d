/*
 * Pairs the area chosen by a hit test with its distance.
 */
namespace DataVisualization
{
    internal class _HitResult
    {
        public _IHitArea area;
        public double distance;
    }
}
