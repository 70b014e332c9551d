/*
 * Tags a layout area as a Figure in the PDF structure tree before it is drawn, attaching the
 * area's title, bounds and accessible description as alternate text.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Export.Pdf.EldeRa.Tags;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Structure;

namespace GrapeCity.QuaveRen.Core.Export.Pdf.Page.Extensions
{
    internal class FigureTagRenderer : TagRenderer
    {
        public FigureTagRenderer(PageTagState state) : base(state, TagType.Figure)
        {

        }

        public override void PreRender(ILayoutArea area, GrapeCity.Documents.Pdf.Page page, StructElement? parent = null)
        {
            var contents = TagRenderer.GetNamedAreas(area);

            // Child 0 of the structure root is taken as the top-level element; PageTagger's
            // constructor adds a Document element there.
            var structTreeRoot = page.Doc.StructTreeRoot.Children[0];

            // An explicit parent wins; otherwise one is searched for among the area's named areas,
            // starting from that element.
            var current = parent ?? FindParent(structTreeRoot, contents);

            var tag = CreateTag(page, Type, GetTitle(area), new RectangleF(area.Left, area.Top, area.Left + area.Width, area.Top + area.Height), GetAlternateText(area));

            AddMarkedContent(page, current, tag, area);
        }

        /// <summary>
        /// Items that are not accessible, and empty descriptions, both give an empty string.
        /// </summary>
        private static string GetAlternateText(ILayoutArea area)
        {
            if (area.ReportItem is IAccessibleItem accessibleItem)
            {
                if (!string.IsNullOrEmpty(accessibleItem.AccessibleDescription))
                    return accessibleItem.AccessibleDescription;
                return string.Empty;
            }
            return string.Empty;
        }
    }
}
