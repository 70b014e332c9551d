/*
 * Turns link requests into interactive areas on a single layout area. Each rectangle is moved by
 * the area's Left and Top, and each area is named with the layout area's name plus a running
 * counter. Bookmark, hyperlink and drill-through requests add an area only when the layout area
 * has an interactivity list, while toggle, sorting and FinishLinks do nothing. Hyperlinks on a
 * static content range are also shifted by the range's offset and are kept only when the range's
 * current page is the area's page.
 */
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class LayoutAreaLinks : ActionLinkRecorder
    {
        private readonly ILayoutArea layoutArea;
        /// <summary>
        /// The counter is incremented for each area created. For a layout area named "Chart1" this
        /// gives names such as "Chart10" and then "Chart11".
        /// </summary>
        private int linkCounter;

        public LayoutAreaLinks(ILayoutArea area)
        {
            layoutArea = area;
        }

        public void AddBookmarkLink(string bookmarkLink, int pageNumber, RectangleF area)
        {
            // Without an interactivity list the call returns at once, and the counter is not
            // advanced.
            if (layoutArea.InteractivityAreas == null)
                return;
            var link = new BookmarkAction2(bookmarkLink);
            // pageNumber is not used here. The rectangle is moved from area-local to layout
            // coordinates: for example, (10,5) in an area at Left 100 and Top 50 becomes (110,55).
            layoutArea.InteractivityAreas.Add(new GrapeCity.QuaveRen.Rendering.Components.InteractiveArea($"{layoutArea.Name}{linkCounter++}",
                RegionEx.CreateRegion(new RectangleF(area.Location + new SizeF(layoutArea.Left, layoutArea.Top), area.Size)),
                link));
        }

        public void AddHyperLink(string hyperLink, int pageNumber, RectangleF area)
        {
            if (layoutArea.InteractivityAreas == null) return;

            var transform = PointF.Empty;
            var currentPageNumber = 1;

            // The offset stays zero and the page stays 1 unless the content range implements
            // IItemOffset.
            if (layoutArea.ContentRange is IItemOffset layoutAreaContentRange)
            {
                transform = layoutAreaContentRange.Offset;
                currentPageNumber = layoutAreaContentRange.CurrentPageNumber;
            }
            // The range offset is added to the rectangle only for static content ranges.
            if (layoutArea.ContentRange is IStaticContentRange)
                area = new RectangleF(new PointF(area.X + transform.X, area.Y + transform.Y), area.Size);

            // The counter advances here even when the check below then leaves the area out.
            var interactiveArea = new GrapeCity.QuaveRen.Rendering.Components.InteractiveArea($"{layoutArea.Name}{linkCounter++}",
                RegionEx.CreateRegion(new RectangleF(area.Location + new SizeF(layoutArea.Left, layoutArea.Top), area.Size)),
                new HyperlinkAction2(hyperLink));

            // The area is always added for a non-static range or when Page is null. For a static
            // range it is added only when the range's current page number equals the page's
            // number.
            if (!(layoutArea.ContentRange is IStaticContentRange) || layoutArea.Page == null || currentPageNumber == layoutArea.Page.PageNumber)
                layoutArea.InteractivityAreas.Add(interactiveArea);
        }

        public void AddDrillThroughLink(string reportName, IDictionary<string, object> parameters, int pageNumber, RectangleF area)
        {
            if (layoutArea.InteractivityAreas == null)
                return;
            // Each dictionary entry becomes a DrillthroughParameter, with false passed as the
            // third argument.
            var link = new DrillthroughAction2(new DrillthroughTarget(reportName,
                parameters.Select(p => new DrillthroughParameter(p.Key, p.Value, false)).ToArray()));
            layoutArea.InteractivityAreas.Add(new GrapeCity.QuaveRen.Rendering.Components.InteractiveArea($"{layoutArea.Name}{linkCounter++}",
                RegionEx.CreateRegion(new RectangleF(area.Location + new SizeF(layoutArea.Left, layoutArea.Top), area.Size)), link));
        }

        /// <summary>
        /// Links are added as soon as they are requested, so this method does nothing.
        /// </summary>
        public void FinishLinks()
        {
        }

        /// <summary>
        /// Toggle and sorting requests are accepted but record no interactive area.
        /// </summary>
        public void AddToggle(string bookmarkLink, int pageNumber, RectangleF area)
        {
        }

        public void AddSorting(string bookmarkLink, int pageNumber, RectangleF area)
        {
        }
    }
}
