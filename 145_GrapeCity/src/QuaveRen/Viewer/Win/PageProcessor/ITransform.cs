/*
 * Maps a source-page point to its translated position; layout strategies return one per page.
 */
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
    internal interface ITransform
    {
        Point Translate(Point sourcePt);
    }
}
