/*
 * Draws a Page onto GDI+ Graphics for the viewer; the two factory methods differ only in the draw
 * options given to Page.Draw. Size and Orientation are read from the page on every call, not
 * cached.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using System;
using System.Drawing;
using System.Drawing.Text;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
    internal sealed class RdfPageView : GraphicsPageView, IOrientedPageView
    {
        private readonly Page.DrawOptions _options;
        private readonly Page _page;

        public static GraphicsPageView Create(Page page)
        {
            return new RdfPageView(page, Page.DrawOptions.PageBorders);
        }

        public static GraphicsPageView CreateAnno(Page page)
        {
            return new RdfPageView(page, Page.DrawOptions.Anomalize);
        }

        private RdfPageView(Page page, Page.DrawOptions options)
        {
            if(page == null)
            {
                throw new ArgumentNullException("page");
            }
            _page = page;
            _options = options;
        }

        public override Size Size
        {
            get
            {
                return new Size(_page.Size.Width, _page.Size.Height);
            }
        }

        public override void Render(Graphics graphics)
        {
            // Draws into a rectangle at the origin with the page's own size, using scale 1 in both
            // directions and the system text hint.
            _page.Draw(graphics, new RectangleF(PointF.Empty, _page.Size), TextRenderingHint.SystemDefault, 1, 1, _options);
        }

        public Common.Model.PageSetup.Orientation? Orientation
        {
            get
            {
                // Default maps to null rather than Portrait; any orientation other than Default
                // and Landscape maps to Portrait.
                if(_page.Orientation == PageOrientation.Default)
                {
                    return null;
                }
                return _page.Orientation == PageOrientation.Landscape
                           ? Common.Model.PageSetup.Orientation.Landscape
                           : Common.Model.PageSetup.Orientation.Portrait;
            }
        }
    }
}
