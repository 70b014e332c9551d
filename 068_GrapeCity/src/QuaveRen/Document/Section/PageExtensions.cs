using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using GcCanvasItem = GrapeCity.QuaveRen.Document.Section.CanvasItem;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations;
using GrapeCity.QuaveRen.VisualStudio;
using GrapeCity.QuaveRen.Core.Document.Interfaces;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Provides extension methods for drawing to the screen.
    /// </summary>
    public static class PageExtensions
    {
        internal static RenderState Draw(
            this Core.Document.Page page, Graphics graphics,
            RectangleF bounds, TextRenderingHint textRenderHint, SizeF scale, bool printing,
            DrawOptions options)
        {
            // Scales at or below 0.01 draw nothing and return null, which also guards the
            // divisions by scale further down.
            if (scale.Width <= 0.01 || scale.Height <= 0.01)
                return null;

            var renderer = new GdiCanvasItemRenderer();
            // A printer device forces printing mode even when the caller passed false, so unit
            // conversion and per-control hints follow the real target.
            printing |= graphics.IsPrinterDevice();
            var pg = page;
            // Locking the page serializes concurrent draws of the same page, since canvas items,
            // annotations and eval items are read while drawing.
            lock (pg)
            {
                // When either axis is zoomed out, high-quality interpolation and anti-aliased text
                // keep shrunken images and glyphs legible; otherwise the caller's hint applies.
                if (scale.Width < 1 || scale.Height < 1)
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

                // Smoothing used for non-barcode controls on screen: anti-aliasing only when the
                // registry setting equals the resource string, else the default mode.
                var fastGraphMode = StringResources.GetString(16750) == GdiHelpers.ReadRegistrySetting()
                    ? SmoothingMode.AntiAlias : SmoothingMode.Default;

                // The original clip is kept so it can be restored after drawing.
                var clip = graphics.Clip;
                // Bounds come in inches and are converted to device units: hundredths of an inch
                // when printing, pixels by DPI on screen. Width and height are divided by scale
                // because the transform below multiplies them back; e.g. 8.5 in wide at 96 DPI and
                // scale 2 gives 408 here, drawn as 816 pixels.
                var paperBounds = new RectangleF(
                    bounds.X * (printing ? 100 : graphics.DpiX),
                    bounds.Y * (printing ? 100 : graphics.DpiY),
                    bounds.Width / scale.Width * (printing ? 100 : graphics.DpiX),
                    bounds.Height / scale.Height * (printing ? 100 : graphics.DpiY));
                var newClip = new Region(paperBounds);
                //we need to set a new clip region 
                graphics.Clip = newClip;

                Matrix transform = null;
                //if document has scale != 1:1 we need to scale the canvas
                //in simple cases we can just use the dpi coefficient from the page scale factor (zoom level)
                //and draw each control with bigger or smaller size
                //but in case when there is rotated or transformed text box (and maybe other controls) 
                //we definitely need to apply transformation to the canvas itself
                if (scale.Width != 1 || scale.Height != 1)
                {
                    transform = graphics.Transform.Clone();
                    // Pre-translating by X*(1-scale) cancels the shift that scaling adds to the
                    // page origin, so the page stays at paperBounds.X; e.g. X=96, scale 2:
                    // translate -96, then 96*2-96 = 96.
                    float newX = paperBounds.X * (1 - scale.Width);
                    float newY = paperBounds.Y * (1 - scale.Height);
                    graphics.TranslateTransform(newX, newY);
                    graphics.ScaleTransform(scale.Width, scale.Height);
                }

                renderer.Graphics = graphics;
                renderer.Reset(newClip);
                // Origin stays in the caller's units; the renderer offsets item positions by it.
                renderer.Origin.X = bounds.Left;
                renderer.Origin.Y = bounds.Top;
                renderer.Printing = printing;

                if ((options & DrawOptions.DrawPageItems) != 0)
                {
                    // Stacks hold the rendering state replaced at a control's start; it is
                    // restored when the matching ControlInfoEnd is rendered.
                    var smoothings = new Stack<SmoothingMode>();
                    var textHints = new Stack<TextRenderingHint>();
                    renderer.BeginPage(page);
                    foreach (var canvasItem in page.CanvasItems.Where(i => i != null))
                    {
                        try
                        {
                            var ci = canvasItem as ControlInfo;
                            // Text hint and smoothing are only overridden on screen; printing
                            // keeps the settings chosen above.
                            if (ci != null && !printing)
                            {
                                if (ci.ControlType == ControlType.RichText)
                                {
                                    textHints.Push(graphics.TextRenderingHint);
                                    graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                                }
                                // Barcodes are left out of smoothing so their bars stay crisp.
                                if (ci.ControlType != ControlType.Barcode)
                                {
                                    smoothings.Push(graphics.SmoothingMode);
                                    graphics.SmoothingMode = fastGraphMode;
                                }
                            }
                            renderer.Render(canvasItem);
                            // Restoring only pops when something was pushed, so an end marker
                            // without overrides leaves the state unchanged.
                            if (canvasItem is ControlInfoEnd)
                            {
                                if (textHints.Count > 0)
                                    graphics.TextRenderingHint = textHints.Pop();
                                if (smoothings.Count > 0)
                                    graphics.SmoothingMode = smoothings.Pop();
                            }
                        }
                        catch (System.Exception)
                        {
                            //we don't want this to stop the report
                        }
                    }
                    renderer.EndPage();
                }
                if ((options & DrawOptions.DrawAnno) != 0 && page.Annotations != null && page.Annotations.Count > 0)
                {
                    // The clip is set again because item rendering may have altered it.
                    graphics.Clip = newClip;
                    page.Annotations.Draw(graphics, bounds.Location, printing, page.IsEval);
                }
                // Eval notices are drawn last so they sit on top of items and annotations.
                DrawEval(page, renderer);

                // The saved transform is restored only when scaling replaced it.
                if (transform != null)
                    graphics.Transform = transform;
                graphics.Clip = clip;
                // The saved clip is disposed after being assigned, so the Graphics keeps its own
                // copy.
                clip.Dispose();
                newClip.Dispose();
            }
            // Returns the renderer's state after drawing, or null when the scale was too small to
            // draw.
            return renderer.State;
        }

        /// <summary>
        /// Draws eval notices only for eval pages, as a separate page pass on the same renderer.
        /// </summary>
        private static void DrawEval(Core.Document.Page page, CanvasItemRenderer renderer)
        {
            if (!page.IsEval)
                return;
            renderer.BeginPage(page);

            // bug 19329 - The eval msgs should not be cached, because currentdate/time shouldn't change over time
            foreach (GcCanvasItem item in page.EvalItems)
            {
                try
                {
                    renderer.Render(item);
                }
                catch (System.Exception)
                {
                    //we don't want this to stop the report
                }
            }
            renderer.EndPage();
        }

        private static void Draw(this Annotations.AnnotationCollection annotations, Graphics graphics, PointF location, bool printing, bool evaluation)
        {
            foreach (Annotations.Annotation annotation in annotations)
            {
                // The annotation renderer is created lazily on first paint and stored on the
                // annotation for reuse.
                var renderer = (IGdiPainter)(annotation.Renderer ?? (annotation.Renderer = AnnotationRendererFactory.CreateRenderer(annotation)));
                renderer.Paint(graphics, location, printing, evaluation);
            }
        }

        /// <summary>
        /// Draws the specified page to the specified System.Drawing.Graphics, at the location
        /// and page scale determined by a System.Drawing.RectangleF structures.
        /// </summary>
        /// <param name="page">The page to draw.</param>
        /// <param name="graphics">The target System.Drawing.Graphics to draw the page to.</param>
        /// <param name="bounds">The rectangle that specifies the location and size of the page on the screen, in pixels.</param>
        public static void Draw(this Core.Document.Page page, Graphics graphics, RectangleF bounds)
        {
            // The scale is the ratio of the requested size to the page size; e.g. a 17-inch bounds
            // for an 8.5-inch page gives 2.
            var scaleX = bounds.Width / page.Width;
            var scaleY = bounds.Height / page.Height;
            page.Draw(graphics, bounds, scaleX, scaleY);
        }

        /// <summary>
        /// Draws the specified page to the specified System.Drawing.Graphics, at the location
        /// and page scale determined by a System.Drawing.RectangleF structure.
        /// </summary>
        /// <param name="page">The page to draw.</param>
        /// <param name="graphics">The target System.Drawing.Graphics to draw the page to.</param>
        /// <param name="bounds">The System.Drawing.RectangleF that specifies the location and page scale.</param>
        /// <param name="scaleFactorX">Determines the horizontal scaling of the page.  If not specified 1 is used.</param>
        /// <param name="scaleFactorY">Determines the vertical scaling of the page.  If not specified 1 is used.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Draw(this Core.Document.Page page, Graphics graphics, RectangleF bounds, float scaleFactorX, float scaleFactorY)
        {
            // Not for printing and draws everything with the system-default text hint.
            page.Draw(graphics, bounds, TextRenderingHint.SystemDefault, new SizeF(scaleFactorX, scaleFactorY), false, DrawOptions.DrawAll);
        }

        /// <summary>
        /// Draws the specified page to the specified System.Drawing.Graphics, at the location
        /// and page scale determined by a System.Drawing.RectangleF structure.
        /// </summary>
        /// <param name="page">The page to draw.</param>
        /// <param name="graphics">The target System.Drawing.Graphics to draw the page to.</param>
        /// <param name="bounds">The System.Drawing.RectangleF that specifies the location and page scale.</param>
        /// <param name="scaleFactorX">Determines the horizontal scaling of the page.  If not specified 1 is used.</param>
        /// <param name="scaleFactorY">Determines the vertical scaling of the page.  If not specified 1 is used.</param>
        /// <param name="printing">inducates whether the rendering is to be done for printing or not.</param>
        public static void Draw(this Core.Document.Page page, Graphics graphics, RectangleF bounds, float scaleFactorX, float scaleFactorY, bool printing)
        {
            page.Draw(graphics, bounds, TextRenderingHint.SystemDefault, new SizeF(scaleFactorX, scaleFactorY), printing, DrawOptions.DrawAll);
        }

        /// <summary>
        /// Draws the specified page to the specified System.Drawing.Graphics, at the location
        /// and page scale determined by a System.Drawing.RectangleF structure.
        /// </summary>
        /// <param name="page">The page to draw.</param>
        /// <param name="graphics">The target System.Drawing.Graphics to draw the page to.</param>
        /// <param name="bounds">The System.Drawing.RectangleF that specifies the location and page scale.</param>
        /// <param name="textRenderHint">Indicates the text rendering hint to use.</param>
        /// <param name="scaleFactorX">Determines the horizontal scaling of the page.  If not specified 1 is used.</param>
        /// <param name="scaleFactorY">Determines the vertical scaling of the page.  If not specified 1 is used.</param>
        /// <param name="options">The parameter provides more flexibility in page rendering: you can specify what exactly to draw.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Draw(this Core.Document.Page page, Graphics graphics, RectangleF bounds, TextRenderingHint textRenderHint, float scaleFactorX, float scaleFactorY, DrawOptions options)
        {
            page.Draw(graphics, bounds, textRenderHint, new SizeF(scaleFactorX, scaleFactorY), false, options);
        }
    }
}
