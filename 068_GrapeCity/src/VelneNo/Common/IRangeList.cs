/*
 * Sorted range list with one extra call that repositions a range from a point and a delta.
 */
namespace VelneNo.Common
{
    internal interface IRangeList : ISortList<IRange>
    {
        bool UpdatePosition(IRange range, int x, int y, int deltaX, int deltaY);
    }
}
