/*
 * Exposes a text item's text, bounds, hyperlink flag and link target.
 */
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
    internal interface ITextItemAdapter
    {
        bool IsHyperLink { get; }
        string Link { get; }
        Rect Bounds { get; }
        string Text { get; }
    }
}
