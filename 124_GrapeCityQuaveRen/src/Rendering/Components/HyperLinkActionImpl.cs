/*
 * Wraps a hyperlink as a report action. Through IAction it reports a HyperLink action type and
 * returns the link as the hyperlink target. It gives an empty bookmark and a null drillthrough.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// HyperLinkActionImplです
    /// </summary>
    internal sealed class HyperLinkActionImpl : HyperLinkAction, IAction
    {
        /// <summary>
        /// HyperLinkActionImplの新しいインスタンスを初期化する
        /// </summary>
        /// <param name="link">リンク</param>
        public HyperLinkActionImpl(string link)
        {
            Link = link;
        }

        /// <summary>
        /// リンク
        /// </summary>
        public override string Link { get; }

        string IAction.BookmarkLink => string.Empty;

        string IAction.HyperLink => Link;

        IDrillthrough IAction.Drillthrough => null;

        ActionType IAction.ActionType => ActionType.HyperLink;

        /// <summary>
        /// A null or empty link marks this action as empty.
        /// </summary>
        internal override bool IsEmpty => string.IsNullOrEmpty(Link);
    }
}
