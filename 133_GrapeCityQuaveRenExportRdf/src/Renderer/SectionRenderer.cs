/*
 * Renders a page header, detail or footer section and brackets its output with section begin and
 * end markers on the page. Between the markers it does a full container render only when the
 * section has something visible of its own: a background color, a background image or a border.
 * Otherwise it renders just the section's children within bounds computed from the area. Begin
 * must come before any child output, and End must come after it, so the children are recorded
 * inside the section.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Layout.Areas;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using System.Drawing;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
    internal class SectionRenderer : ContainerRenderer
    {
        private const string PageHeaderSectionName = "PageHeader";
        private const string DetailSectionName = "Body";
        private const string PageFooterSectionName = "PageFooter";

        public override void Render(RdfRenderContext context, ILayoutArea area, Page page)
        {
            // Areas that are not layout sections are ignored entirely, so no section markers are
            // written for them.
            if (!(area is ILayoutSection section))
                return;

            if (section.SectionType == LayoutPageSectionType.Header)
                ((global::GrapeCity.QuaveRen.Core.Document.Page)page).SectionInfoBegin(SectionType.PageHeader, PageHeaderSectionName);
            else if (section.SectionType == LayoutPageSectionType.Detail)
                ((global::GrapeCity.QuaveRen.Core.Document.Page)page).SectionInfoBegin(SectionType.Detail, DetailSectionName);
            else if (section.SectionType == LayoutPageSectionType.Footer)
                ((global::GrapeCity.QuaveRen.Core.Document.Page)page).SectionInfoBegin(SectionType.PageFooter, PageFooterSectionName);

            // When nothing of the section itself is visible, the container's own drawing is
            // skipped, but the children are still rendered.
            if (IsSectionHasStyle(context, area))
                base.Render(context, area, page);
            else
                RenderChildren(context, area, page, CalculateBounds(area));

            ((global::GrapeCity.QuaveRen.Core.Document.Page)page).SectionInfoEnd();
        }

        /// <summary>
        /// Returns true as soon as any of the three checks finds something to draw. The checks
        /// short-circuit left to right, so the image lookup runs only when there is no visible
        /// background color.
        /// </summary>
        private static bool IsSectionHasStyle(RdfRenderContext context, ILayoutArea section)
        {
            var sectionStyle = section.GetStyle();
            return NeedRenderSectionBackgroundColor(sectionStyle)
                || NeedRenderSectionBackgroundImage(context, section)
                || Utils.NeedRenderBorder(sectionStyle);
        }

        /// <summary>
        /// A color that resolves to Transparent or Empty counts as no fill.
        /// </summary>
        private static bool NeedRenderSectionBackgroundColor(IStyle sectionStyle)
        {
            var color = Utils.GetColor(sectionStyle.BackgroundColor);
            return color != Color.Transparent && color != Color.Empty;
        }

        /// <summary>
        /// Asks the context's image locator for the section's image, passing true as the second
        /// argument. It counts only when both the image data and its stream exist.
        /// </summary>
        private static bool NeedRenderSectionBackgroundImage(RdfRenderContext context, ILayoutArea section)
        {
            var imageData = context.ImageLocator.GetImageData(section, true);
            return imageData != null && imageData.Stream != null;
        }
    }
}
