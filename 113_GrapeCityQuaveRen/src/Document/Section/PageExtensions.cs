/*
 * Draws a page onto a GDI+ Graphics by clipping to the target bounds, applying scale through a
 * translate-and-scale transform, rendering the page's canvas items through a GdiCanvasItemRenderer
 * and then drawing annotations on top. The public Draw overloads all funnel into the internal
 * Draw, which sets rendering quality, clip and transform, runs RenderPage, and restores the
 * previous clip and transform in a finally block. RenderPage switches text hint and smoothing per
 * control and restores them when the matching ControlInfoEnd item appears. Image resources created
 * during rendering are collected in a dictionary and disposed once drawing ends.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Adapters;
using GrapeCity.QuaveRen.Document.Section;
using CanvasItem = GrapeCity.QuaveRen.Document.Section.CanvasItem;
using GrapeCity.QuaveRen.Document.Section.Annotations;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Provides methods for drawing document pages and annotations.
    /// </summary>
    public static class PageExtensions
    {
        private static void Draw(this AnnotationCollection annotations, Graphics graphics, PointF location, bool printing, bool evaluation)
        {
            foreach (Annotation annotation in annotations)
            {
                // Each annotation's renderer is created on first draw and stored on the
                // annotation, so later draws reuse it.
                if (annotation.Renderer == null)
                {
                    annotation.Renderer = AnnotationRendererFactory.CreateRenderer(annotation);
                }
                ((IAnnotationRenderer)annotation.Renderer).Render(graphics, location, printing, evaluation);

            }
        }

        /// <summary>
        /// Returns the renderer's State, or null without drawing anything when either scale factor
        /// is 0.01 or less.
        /// </summary>
        internal static RenderState Draw(this Page page, Graphics graphics, RectangleF bounds, TextRenderingHint textRenderHint,
            SizeF scale, bool printing, DrawOptions options)
        {
            if (scale.Width <= 0.01f || scale.Height <= 0.01f)
                return null;
            var images = new Dictionary<int, IDisposable>();
            var renderer = new GdiCanvasItemRenderer(images);
            // The OR means a printer device forces printing mode on, while a caller's true can
            // never be turned off here.
            printing |= GdiExtensions.IsPrinterDeviceSafe(graphics);
            try
            {
                // Locking on the page keeps concurrent draws of the same page from interleaving.
                lock (page)
                {
                    // When either axis is scaled down, higher-quality interpolation and
                    // antialiased text are used; otherwise the caller's text hint applies.
                    if (scale.Width < 1f || scale.Height < 1f)
                    {
                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                    }
                    else
                    {
                        graphics.TextRenderingHint = textRenderHint;
                        graphics.InterpolationMode = InterpolationMode.High;
                    }
                    graphics.PixelOffsetMode = PixelOffsetMode.None;
                    graphics.SmoothingMode = SmoothingMode.None;
                    // Smoothing for non-picture controls is chosen from the value
                    // GdiExtensions.GetFontSmoothing returns; RenderPage applies it only when not
                    // printing.
                    var controlsSmoothing = "2" == GdiExtensions.GetFontSmoothing() ? SmoothingMode.HighQuality : SmoothingMode.Default;

                    var oldClip = graphics.Clip;

                    Matrix oldTransform = null;
                    // Bounds are multiplied by 100 units when printing, otherwise by the device
                    // DPI, and width and height are divided by the scale. Example: X 1, Width 8.5,
                    // scale 0.5, DpiX 96 gives X 96 and Width 8.5 / 0.5 * 96 = 1632.
                    RectangleF effectiveBounds = new RectangleF(bounds.X * (printing ? 100 : graphics.DpiX), bounds.Y * (printing ? 100 : graphics.DpiY),
                        bounds.Width / scale.Width * (printing ? 100 : graphics.DpiX), bounds.Height / scale.Height * (printing ? 100 : graphics.DpiY));
                    var boundsRegion = new Region(effectiveBounds);
                    try
                    {
                        graphics.Clip = boundsRegion;

                        if (scale.Width != 1f || scale.Height != 1f)
                        {
                            oldTransform = graphics.Transform.Clone();
                            // Translating by X * (1 - scale) before scaling keeps the top-left
                            // corner fixed: with X 96 and scale 0.5, dx is 48 and 96 * 0.5 + 48 =
                            // 96. The scaled width is then 1632 * 0.5 = 816, the original 8.5 *
                            // 96.
                            var dx = effectiveBounds.X * (1 - scale.Width);
                            var dy = effectiveBounds.Y * (1 - scale.Height);
                            graphics.TranslateTransform(dx, dy);
                            graphics.ScaleTransform(scale.Width, scale.Height);
                        }

                        renderer.Graphics = graphics;
                        // The renderer is reset with the same clip region on every call, before
                        // Origin and Printing are assigned.
                        renderer.Reset(boundsRegion);

                        // Origin stays in the caller's bounds units, not the DPI-converted ones.
                        renderer.Origin.X = bounds.Left;
                        renderer.Origin.Y = bounds.Top;
                        renderer.Printing = printing;

                        if ((options & DrawOptions.DrawPageItems) != 0)
                        {
                            // EndPage runs in finally so every BeginPage is paired even if
                            // rendering throws.
                            renderer.BeginPage(page);
                            try
                            {
                                RenderPage(page, graphics, printing, controlsSmoothing, renderer);
                            }
                            finally
                            {
                                renderer.EndPage();
                            }
                        }

                        if ((options & DrawOptions.DrawAnno) != 0 && page.Annotations != null && page.Annotations.Count > 0)
                        {
                            // The bounds clip is reapplied so annotations are clipped to the page
                            // bounds whatever clip page rendering left behind.
                            graphics.Clip = boundsRegion;
                            page.Annotations.Draw(graphics, bounds.Location, printing, page.IsEval);
                        }
                    }
                    finally
                    {
                        // The transform is restored only when it was replaced; the saved clip is
                        // restored before both regions are disposed.
                        if (oldTransform != null)
                            graphics.Transform = oldTransform;
                        graphics.Clip = oldClip;
                        oldClip.Dispose();
                        boundsRegion.Dispose();
                    }
                }
            }
            finally
            {
                // Images gathered by the renderer are disposed even when drawing throws, and
                // before State is returned.
                foreach (var v in images.Values)
                    v.Dispose();
            }
            return renderer.State;
        }

        /// <summary>
        /// State changes are paired with the control markers in the item stream: each ControlInfo
        /// pushes the current setting, and each ControlInfoEnd pops back. TextBox controls push
        /// both a text hint and a smoothing mode, PictureBox controls push neither, and other
        /// controls push only smoothing. When printing nothing is pushed, and the Count checks make
        /// unmatched pops no-ops.
        /// </summary>
        private static void RenderPage(Page page, Graphics graphics, bool printing, SmoothingMode controlsSmoothing, GdiCanvasItemRenderer renderer)
        {
            var trHints = new Stack<TextRenderingHint>();
            var smoothings = new Stack<SmoothingMode>();
            // Null entries in the canvas item list are skipped.
            foreach(var canvasItem in page.CanvasItems.Where(i => i != null))
            {
                if (canvasItem is ControlInfo control && !printing)
                {
                    if (control.ControlType == ControlType.TextBox)
                    {
                        trHints.Push(graphics.TextRenderingHint);
                        graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                    }
                    if (control.ControlType != ControlType.PictureBox)
                    {
                        smoothings.Push(graphics.SmoothingMode);
                        graphics.SmoothingMode = controlsSmoothing;
                    }
                }
                renderer.Render(canvasItem);
                if (canvasItem is ControlInfoEnd)
                {
                    if(trHints.Count > 0)
                        graphics.TextRenderingHint = trHints.Pop();
                    if (smoothings.Count > 0)
                        graphics.SmoothingMode = smoothings.Pop();
                }
            }
            // Eval items render after all canvas items, so they appear above page content.
            if (page.IsEval)
            {
                foreach (var item in page.EvalItems)
                {
                    renderer.Render(item);
                }
            }
        }

        /// <summary>
        /// Draws page with specified dimension and resolution.
        /// </summary>
        /// <param name="page">Page to draw.</param>
        /// <param name="graphics">Graphic object.</param>
        /// <param name="bounds">Rectangle that specifies where the image is drawn.</param>
        public static void Draw(this Page page, Graphics graphics, RectangleF bounds)
        {
            // Scale is target size over page size; a bounds width of 4.25 for a page width of 8.5
            // gives 0.5.
            var scaleFactorX = bounds.Width / page.Width;
            var scaleFactorY = bounds.Height / page.Height;
            Draw(page, graphics, bounds, scaleFactorX, scaleFactorY);
        }

        /// <summary>
        /// Draws page with specified dimension and resolution.
        /// </summary>
        /// <param name="page">Page to draw.</param>
        /// <param name="graphics">Graphic object.</param>
        /// <param name="bounds">Rectangle that specifies where the image is drawn.</param>
        /// <param name="scaleFactorX">Horizontal scaling coefficient.</param>
        /// <param name="scaleFactorY">Vertical scaling coefficient.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Draw(this Page page, Graphics graphics, RectangleF bounds, float scaleFactorX, float scaleFactorY)
        {
            // Uses the system default text hint, non-printing mode (a printer device still forces
            // it on) and all draw options.
            Draw(page, graphics, bounds, TextRenderingHint.SystemDefault, new SizeF(scaleFactorX, scaleFactorY), false, DrawOptions.DrawAll);
        }

        /// <summary>
        /// Draws page with specified dimension and resolution. Allows drawing smoother text for printing.
        /// </summary>
        /// <param name="page">Page to draw.</param>
        /// <param name="graphics">Graphic object.</param>
        /// <param name="bounds">Rectangle that specifies where the image is drawn.</param>
        /// <param name="scaleFactorX">Horizontal scaling coefficient.</param>
        /// <param name="scaleFactorY">Vertical scaling coefficient.</param>
        /// <param name="printing">Specifies smoother text for printing.</param>
        public static void Draw(this Page page, Graphics graphics, RectangleF bounds, float scaleFactorX, float scaleFactorY,
            bool printing)
        {
            // Same as the overload above except the caller chooses printing mode.
            Draw(page, graphics, bounds, TextRenderingHint.SystemDefault, new SizeF(scaleFactorX, scaleFactorY), printing, DrawOptions.DrawAll);
        }
        
        /// <summary>
        /// Draws page with specified dimension and resolution.
        /// </summary>
        /// <param name="page">Page to draw.</param>
        /// <param name="graphics">Graphic object.</param>
        /// <param name="bounds">Rectangle that specifies where the image is drawn.</param>
        /// <param name="scaleFactorX">Horizontal scaling coefficient.</param>
        /// <param name="scaleFactorY">Vertical scaling coefficient.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Draw(this Page page, Graphics graphics, RectangleF bounds, TextRenderingHint textRenderHint, float scaleFactorX,
            float scaleFactorY, DrawOptions options)
        {
            // Printing mode starts false here, but a printer device still forces it on.
            Draw(page, graphics, bounds, textRenderHint, new SizeF(scaleFactorX, scaleFactorY), false, options);
        }
    }
}
