/*
 * Draws a report item into its layout area by calling a renderer obtained from a factory on each
 * draw, with the canvas clipped to the area. The explicit IGraphicsRenderer.Render entry point
 * passes the context's canvas and metrics provider to RenderItem. RenderItem saves canvas state,
 * clips, computes the target rectangle and delegates to the renderer. If rendering throws, the
 * exception is caught and a white box with a red border and the exception text is painted in its
 * place.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using IReportItem = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem;
using ILayoutArea = GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea;
using BasicReportItemRenderContext = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IRenderingContext;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Layout;
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Renders layout areas by delegating to renderer instances created on demand.
    /// </summary>
    internal sealed class DelegatingGraphicsRenderer : IGraphicsRenderer, IRenderer
    {
        /// <summary>
        /// The factory is called once per RenderItem, so each draw uses whatever instance it
        /// returns.
        /// </summary>
        private readonly Func<ChartRenderer2> rendererFactory;

        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegatingGraphicsRenderer" /> class.
        /// </summary>
        /// <param name="renderer">A function that creates instances of <see cref="ChartRenderer2"/>.</param>
        /// <exception cref="System.ArgumentNullException" />
        public DelegatingGraphicsRenderer(Func<ChartRenderer2> renderer)
        {
            if (null == renderer)
            {
                throw new ArgumentNullException("renderer");
            }
            rendererFactory = renderer;
        }

        #endregion

        #region Draw

        /// <summary>
        /// Renders the image degum Layout Area. 
        /// It is expected current defaults of the "twips" measurement system for the canvas.
        /// </summary>
        internal void RenderItem(ILayoutArea area, IDrawingCanvas canvas, ITextMetricsProvider textMetrics)
        {
            IReportItem reportItem = area.ContentRange.Owner;
            // An area with no owning item is only traced and skipped, so nothing is drawn for it.
            if (null == reportItem)
            {
                System.Diagnostics.Trace.TraceError("IGraphicsRenderer was configured improperly.");
                return;
            }
            RectangleF rect = new RectangleF(area.Left, area.Top, area.Width, area.Height);
            // This check runs before the try block, so a missing canvas reaches the caller instead
            // of becoming an error box.
            if (null == canvas)
            {
                throw new ArgumentNullException("canvas");
            }
            try
            {
                try
                {
                    canvas.PushState();
                    // The clip uses the area's own bounds and is set before the rectangle may be
                    // widened below, so drawing outside the area is cut off.
                    canvas.IntersectClip(rect);
                    var inner = area.ContentRange as IStaticContentRange;
                    // For a static content range, the rectangle becomes the whole item shifted
                    // back by the range's start offsets. For example, Left 1000 and StartHorzRange
                    // 400 give X 600, so only the slice being shown falls inside the clip.
                    if (inner != null)
                        rect = new RectangleF(area.Left - inner.StartHorzRange, area.Top - inner.StartVertRange, (float)inner.ItemWidth, (float)inner.ItemHeight);
                    rendererFactory().Render(reportItem, canvas, textMetrics, rect);
                }
                finally
                {
                    // This restores the state pushed above even when Render throws, so the error
                    // box below is drawn without that clip.
                    canvas.PopState();
                }
            }
            catch (Exception ex)
            {
                #region Paint a red box with the error text to represent a render error

                using (BrushEx brush = canvas.CreateSolidBrush(Color.FromArgb(255, 255, 255, 255)))
                {
                    canvas.FillRectangle(brush, rect);
                }

                using (PenEx penRed = canvas.CreatePen(Color.FromArgb(255, 255, 0, 0)))
                {
                    // Five points, the last equal to the first, outline the rectangle as a closed
                    // border.
                    canvas.DrawPolygon(penRed, new[] { new PointF(rect.X, rect.Y), new PointF(rect.X + rect.Width, rect.Y), new PointF(rect.X + rect.Width, rect.Y + rect.Height), new PointF(rect.X, rect.Y + rect.Height), new PointF(rect.X, rect.Y) });
                }

                FontInfo fontInfo = new FontInfo("Arial", 9);

                using (BrushEx brush = canvas.CreateSolidBrush(Color.FromArgb(255, 0, 0, 0)))
                {
                    StringFormatEx format = StringFormatEx.GetGenericDefault;
                    canvas.DrawString(ex.ToString(), fontInfo, brush, rect, format);
                }
                #endregion
            }
        }
        #endregion

        #region IGraphicsRenderer Members
        void IGraphicsRenderer.Render(GraphicsRenderContext context, ILayoutArea area)
        {
            RenderItem(area, context.Canvas, context.MetricsProvider);
        }
        #endregion
    }
}
