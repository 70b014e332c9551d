/*
 * Draws nothing for items hidden on the target device. Render, RenderContents and RenderChildren
 * are all overridden as empty, so neither the item nor its children reach the page.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using System.Drawing;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
  internal class NullRenderer : ReportItemRenderer
  {
    public override ControlType GetControlType()
    {
      return ControlType.None;
    }

    public override void Render(RdfRenderContext context, ILayoutArea area, Page page)
    {
      // do nothing
    }

    public override void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
    {
      // do nothing
    }

    public override void RenderChildren(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
    {
      // do nothing
    }
  }
}
