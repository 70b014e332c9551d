/*
 * A textbox renderer that draws nothing. Both the content entry point and the direct Render
 * overload are empty, so delayed-content queuing is skipped too, and it reports ControlType.None.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;

using Page = GrapeCity.QuaveRen.Document.Section.Page;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
   internal class TextBoxNullRenderer : TextBoxRenderer
   {
      public override ControlType GetControlType()
      {
         return ControlType.None;
      }

      public override void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
      {
      }

      public override void Render(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds, ITextBox textbox, IBookmarkService bookmarkService)
      {
      }
   }
}
