/*
 * Suppresses text box output. Both rendering entry points are overridden with empty bodies, so
 * nothing is drawn and no delayed text is queued, and the reported control type is Table.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rendering.Components;
using System.Drawing;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
    internal class TextBoxNullRenderer : TextBoxRenderer
    {

        public override ControlType GetControlType()
        {
            return ControlType.Table;
        }

        public override void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
        {
          
        }

        public override void Render(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds, ITextBox textbox, IBookmarkService bookmarkService)
        {
            
        }
    }
}
