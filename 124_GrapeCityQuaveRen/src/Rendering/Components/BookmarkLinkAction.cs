/*
 * Wraps a bookmark link as an IAction of type BookmarkLink, with an empty hyperlink and a null
 * drillthrough.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal sealed class BookmarkLinkAction : IAction
    {
        /// <summary>
        /// The link is stored as given; null or empty is not checked here.
        /// </summary>
        public BookmarkLinkAction(string link) => this.BookmarkLink = link;

        public string BookmarkLink { get; private set; }

        public string HyperLink => string.Empty;

        public IDrillthrough Drillthrough => (IDrillthrough)null;

        public ActionType ActionType => ActionType.BookmarkLink;
    }
}
