using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// <para>ICanvasItemRenderer is not functional for <see cref="SimpleDocumentRenderer"/> rendering.
    /// </para>
    /// </summary>
    public interface ICanvasItemRenderer
    {
        /// <summary>
        /// BeginPage and EndPage bracket the Render calls for one page.
        /// </summary>
        void BeginPage(Page page);
        void Render(CanvasItem item);
        void EndPage();
    }
}
