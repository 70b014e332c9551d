/*
 * Transform that returns each point unchanged, exposed through one shared static instance.
 */
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
    internal class IdentityTransform : ITransform
    {
        public Point Translate(Point sourcePt)
        {
            return sourcePt;
        }

        public static IdentityTransform Instance = new IdentityTransform();
    }
}
