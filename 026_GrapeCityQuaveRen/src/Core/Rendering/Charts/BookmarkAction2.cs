/*
 * An IAction of type BookmarkLink that carries only the link given to its constructor, with an
 * empty HyperLink and a null Drillthrough.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class BookmarkAction2 : IAction
    {
        public BookmarkAction2(string link)
        {
            BookmarkLink = link;
        }

        public string BookmarkLink { get; private set; }

        public string HyperLink => string.Empty;

        public IDrillthrough Drillthrough => null;

        public ActionType ActionType => ActionType.BookmarkLink;
    }
}
