/*
 * Abstract base for the segments a CurveGeometry keeps after its start point.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    internal abstract class PathSegment
    {
        protected PathSegment()
        {
        }
    }
}
