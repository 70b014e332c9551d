/*
 * Holds a page index and a point on that page as a hit-test result; any negative page index marks
 * the result as empty.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Framework.Implementation
{
    internal struct HitTestInfo
    {
        /// <summary>
        /// Empty uses page index -1 and the origin point.
        /// </summary>
        public static readonly HitTestInfo Empty = new HitTestInfo(-1, PointF.Empty);

        public bool IsEmpty { get { return PageIndex < 0; } }

        public HitTestInfo(int pageIndex, PointF point)
            : this()
        {
            PageIndex = pageIndex;
            Point = point;
        }

        public int PageIndex { get; private set; }
        public PointF Point { get; private set; }
    }
}
