/*
 * Draws the annotations layer of a page. The wrapped graphics page is always rendered first. Then,
 * only on the active page and only when the view model has adorners, each adorner's handles other
 * than move handles are painted on top at screen scale. Size and device come from the wrapped
 * page. Caching is answered by a nested stub that reports the same size, returns itself when asked
 * to become cachable and has nothing to dispose.
 */
using System;
using System.Drawing;
using System.Linq;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.ViewModel;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.QuaveRen.Viewer.Win.Properties;


namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	// The engine's own GrapeCity.QuaveRen.Resources would be found first.
	using Resources = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;
	using Color = System.Drawing.Color;
	internal class AnnotationsLayerView : PageView, IGraphicsRenderer
	{
        private readonly GraphicsPageView _annoPageView;
        private readonly AnnotationLayerViewModel _model;
        /// <summary>
        /// Adorners are painted only when this is true, so inactive pages show just their content.
        /// </summary>
        private readonly bool _isActivePage;

        /// <summary>
        /// The model may be null; Render then draws only the wrapped page.
        /// </summary>
        public AnnotationsLayerView(AnnotationLayerViewModel model, GraphicsPageView annoPageView, bool isActivePage)
            : base(annoPageView.Device)
		{
		    if (annoPageView == null)
		        throw new ArgumentNullException(nameof(annoPageView));
            _model = model;
		    _annoPageView = annoPageView;
		    _isActivePage = isActivePage;
		}

	    public override GrapeCity.Viewer.Common.Size Size => _annoPageView.Size;

	    /// <summary>
	    /// The format is ignored, and no rendering is cached; the stub only carries this view's
	    /// device and size.
	    /// </summary>
	    public override CachedPageView AsCachable(CacheFormat format)
	    {
            return new CachablePageStub(this);
        }

        public void Render(Graphics graphics)
        {
            _annoPageView.Render(graphics);
            // This return comes after the page content is drawn, so content is never skipped, only
            // the adorners.
            if (_model == null || !_model.Adorners.Any() || !_isActivePage)
                return;

            using (var borderPen = new Pen(Color.Black))
            using (var handlePen = new Pen(Brushes.DarkGray))
            {
                // Handle areas are multiplied by these X and Y factors before drawing.
                var resultPageScale = GraphicsPageView.ScreenResolution;
                // Move handles are filtered out here, so only size handles and the two buttons
                // are painted.
                foreach (var toRender in from adorner in _model.Adorners
                                         from handle in adorner.Handles
                                         where AdornerHandleType.Move != handle.HandleType
                                         select new {handle, adorner})
                {
                    // For example, an area 0.1 wide scaled by an X factor of 96 becomes 9.6 wide.
                    var area = toRender.handle.Area.Scale(resultPageScale.X, resultPageScale.Y);
                    switch (toRender.handle.HandleType)
                    {
                        case AdornerHandleType.BottomLeft:
                        case AdornerHandleType.BottomCenter:
                        case AdornerHandleType.BottomRight:
                        case AdornerHandleType.MiddleLeft:
                        case AdornerHandleType.MiddleRight:
                        case AdornerHandleType.TopLeft:
                        case AdornerHandleType.TopCenter:
                        case AdornerHandleType.TopRight:
                            {
                                // Size handles are rounded to the nearest pixel, filled light and
                                // then outlined in black.
                                var r = Rectangle.Round(area.ToSystem());
                                graphics.FillRectangle(Brushes.WhiteSmoke, r);
                                graphics.DrawRectangle(borderPen, r);
                            }
                            break;
                        case AdornerHandleType.RemoveButton:
                        case AdornerHandleType.PropertiesButton:
                            {
                                // Buttons use Ceiling instead, and the icon goes into the area
                                // shrunk by 1 on every side, so it sits inside the gray border.
                                graphics.DrawRectangle(handlePen, Rectangle.Ceiling(area.ToSystem()));
                                graphics.DrawImage(
                                    toRender.handle.HandleType == AdornerHandleType.PropertiesButton ? Resources.Options : Resources.Remove,
                                    Rectangle.Ceiling(area.Inflate(-1, -1).ToSystem()));
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Serves as the cachable form of a page by forwarding size and device to it.
        /// </summary>
        private class CachablePageStub : CachedPageView
        {
            private readonly PageView _page;

            public CachablePageStub(PageView page)
                : base(page.Device)
            {
                _page = page;
            }

            public override GrapeCity.Viewer.Common.Size Size => _page.Size;

            public override CachedPageView AsCachable(CacheFormat format)
            {
                return this;
            }

            /// <summary>
            /// Empty because the stub owns nothing; the wrapped page is not disposed through it.
            /// </summary>
            public override void Dispose()
            {
            }
        }
    }
}
