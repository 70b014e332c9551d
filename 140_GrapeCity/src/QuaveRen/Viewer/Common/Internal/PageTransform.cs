/*
 * Identity transform: Translate returns each point unchanged, and one static Instance is shared
 * for reuse.
 */
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    internal class PageTransform : IPageTransform
    {
        public Point Translate(Point sourcePt) => sourcePt;
        public static PageTransform Instance = new PageTransform();
    }
}
