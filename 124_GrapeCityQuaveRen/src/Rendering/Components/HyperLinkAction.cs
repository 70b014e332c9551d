/*
 * Wraps a hyperlink string as an IAction of type HyperLink, with an empty bookmark and a null
 * drillthrough; the link is not validated.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal sealed class HyperLinkAction : IAction
    {
        public HyperLinkAction(string link) => this.HyperLink = link;

        public string BookmarkLink => string.Empty;

        public string HyperLink { get; private set; }

        public IDrillthrough Drillthrough => (IDrillthrough)null;

        public ActionType ActionType => ActionType.HyperLink;
    }
}
