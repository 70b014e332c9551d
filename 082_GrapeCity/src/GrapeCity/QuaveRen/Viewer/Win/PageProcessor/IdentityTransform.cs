/*
 * Returns each point unchanged; a single shared static instance is exposed for reuse by callers.
 */
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
    internal class IdentityTransform : ITransform
    {
        public static IdentityTransform Instance = new IdentityTransform();

        public Point Translate(Point sourcePt)
        {
            return sourcePt;
        }
    }
}
