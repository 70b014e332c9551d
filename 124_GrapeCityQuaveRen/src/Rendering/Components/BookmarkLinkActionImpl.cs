/*
 * Wraps a bookmark (document map) link as a report action. Through IAction it reports itself as a
 * BookmarkLink action and returns the link as the bookmark target. It gives an empty hyperlink and
 * a null drillthrough.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// 文書マップ リンク
    /// </summary>
    internal sealed class BookmarkLinkActionImpl : BookmarkLinkAction, IAction
    {
        /// <summary>
        /// BookmarkLinkActionImplの新しいインスタンスを初期化する
        /// </summary>
        /// <param name="link">マップへのリンク</param>
        public BookmarkLinkActionImpl(string link)
        {
            Link = link;
        }

        /// <summary>
        /// マップへのリンク
        /// </summary>
        public override string Link { get; }

        /// <summary>
        /// Only the bookmark slot carries the link; the hyperlink and drillthrough slots below stay
        /// blank.
        /// </summary>
        string IAction.BookmarkLink => Link;

        string IAction.HyperLink => string.Empty;

        IDrillthrough IAction.Drillthrough => null;

        ActionType IAction.ActionType => ActionType.BookmarkLink;

        /// <summary>
        /// A null or empty link marks this action as empty.
        /// </summary>
        internal override bool IsEmpty => string.IsNullOrEmpty(Link);
    }
}
