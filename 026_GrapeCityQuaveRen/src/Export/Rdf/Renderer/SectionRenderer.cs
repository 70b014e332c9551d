/*
 * Renders a layout section into an RDF page and wraps its output in section info. The section info
 * takes its type and fixed name from whether the section is a header, body or footer. Sections
 * with a visible background colour, a background image with data, or a border go through the full
 * container rendering. Other sections only render their children, within bounds computed from the
 * area.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Layout.Areas;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Image;
using System.Drawing;

using Page = GrapeCity.QuaveRen.Document.Section.Page;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
   internal class SectionRenderer : ContainerRenderer
   {
      private const string PageHeaderSectionName = "PageHeader";
      private const string DetailSectionName = "Body";
      private const string PageFooterSectionName = "PageFooter";

      public override void Render(RdfRenderContext context, ILayoutArea area, GrapeCity.QuaveRen.Document.Section.Page page)
      {
         // Areas that are not layout sections are ignored and open no section info.
         if (!(area is ILayoutSection section))
            return;

         // Header, body and footer map to PageHeader, Detail and PageFooter, named "PageHeader",
         // "Body" and "PageFooter"; any other section type begins no section info.
         switch (section.SectionType)
         {
            case LayoutPageSectionType.SectionHeader:
               page.SectionInfoBegin(GrapeCity.QuaveRen.Document.Section.SectionType.PageHeader, PageHeaderSectionName);
               break;
            case LayoutPageSectionType.SectionBody:
               page.SectionInfoBegin(GrapeCity.QuaveRen.Document.Section.SectionType.Detail, DetailSectionName);
               break;
            case LayoutPageSectionType.SectionFooter:
               page.SectionInfoBegin(GrapeCity.QuaveRen.Document.Section.SectionType.PageFooter, PageFooterSectionName);
               break;
         }

         // When the style would show nothing, the children are drawn directly, without the
         // container's own pass.
         if (IsSectionHasStyle(context, area))
            base.Render(context, area, page);
         else
            RenderChildren(context, area, page, CalculateBounds(area));

         page.SectionInfoEnd();
      }

      private static bool IsSectionHasStyle(RdfRenderContext context, ILayoutArea section)
      {
         IStyle style = section.GetStyle();
         return NeedRenderSectionBackgroundColor(style) ||
                NeedRenderSectionBackgroundImage(context, section) ||
                Utils.NeedRenderBorder(style);
      }

      private static bool NeedRenderSectionBackgroundColor(IStyle sectionStyle)
      {
         Color sectionBackgroundColor = sectionStyle.BackgroundColor.GetColor();
         // Both Transparent and Empty count as no background, so either one keeps this check
         // false.
         return sectionBackgroundColor != Color.Transparent && sectionBackgroundColor != Color.Empty;
      }

      private static bool NeedRenderSectionBackgroundImage(RdfRenderContext context, ILayoutArea section)
      {
         // A located image with no stream has nothing to draw, so it counts as absent; so does
         // a report without an image locator, as ReportItemRenderer takes it.
         var image = context.ImageLocator?.GetImageData(section, true);
         return image != null && image.Stream != null;
      }
   }
}
