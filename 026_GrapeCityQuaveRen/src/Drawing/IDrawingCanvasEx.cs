using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Drawing
{
    /// <summary>
    /// A drawing canvas that also takes the page's interactivity and text whose content is known
    /// only later (page numbers): actions on areas, and strings drawn once their value is known.
    /// </summary>
    public interface IDrawingCanvasEx : IDrawingCanvas
    {
        /// <summary>
        /// Called before an area is drawn; false skips the area.
        /// </summary>
        bool PreRender(ILayoutArea layoutArea);

        /// <summary>
        /// Called after an area is drawn.
        /// </summary>
        void PostRender(ILayoutArea layoutArea);

        /// <summary>
        /// Reserves the place of a text item whose content is drawn later.
        /// </summary>
        void DrawStringWithDelayedContent(FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox);

        /// <summary>
        /// Draws the later known content of a text item.
        /// </summary>
        void DrawDelayedString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox);

        /// <summary>
        /// Gets whether <see cref="DrawStringWithDelayedContent"/> is served.
        /// </summary>
        bool IsDrawStringWithDelayedContentSupported { get; }

        /// <summary>
        /// Records the action of an area on the given page.
        /// </summary>
        void RenderAction(IAction action, RectangleF area, int pageNumber);
    }
}
