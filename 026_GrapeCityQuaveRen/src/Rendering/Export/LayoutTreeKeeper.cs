using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.Rendering.Export
{
    /// <summary>
    /// Represents a LayoutTree retrieved by <see cref="GrapeCity.QuaveRen.Export.Html.Page.Html5Export"/> by request.
    /// </summary>
    public sealed class LayoutTreeKeeper
    {
        /// <summary>
        /// Raises PageReady for the page with the layout tree as sender; returns true only when a
        /// handler sets Cancel. With no handlers, rendering is never cancelled.
        /// </summary>
        internal bool IsCancelled(int currentPage)
        {
            if (PageReady != null)
            {
                var eventArgs = new RenderingPageEventArgs(currentPage);
                PageReady(LayoutTree, eventArgs);
                if (eventArgs.Cancel)
                    return true;
            }
            return false;
        }

        /// <summary>Occurs before the page is rendered.</summary>
        public event RenderingPageEventHandler PageReady;
        /// <summary>Gets or sets layout tree of document.</summary>
        public ILayoutTree LayoutTree { get; set; }
        /// <summary>Gets or sets paginated state of document</summary>
        public bool IsPaginated { set; get; }
        /// <summary>Version of rendering</summary>
        public string Version { set; get; }

        /// <param name="sender">The layout tree being rendered.</param>
        /// <param name="e">
        /// The page number of the layout tree to be rendered; set
        /// <see cref="RenderingPageEventArgs.Cancel" /> to stop rendering.
        /// </param>
        public delegate void RenderingPageEventHandler(object sender, RenderingPageEventArgs e);
    }
}
