/*
 * An IAction of type HyperLink that carries only the link given to its constructor, with an empty
 * BookmarkLink and a null Drillthrough.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class HyperlinkAction2 : IAction
    {
        public HyperlinkAction2(string link)
        {
            HyperLink = link;
        }

        public string BookmarkLink => string.Empty;

        public string HyperLink { get; private set; }

        public IDrillthrough Drillthrough => null;

        public ActionType ActionType => ActionType.HyperLink;
    }
}
