/*
 * Queues text draw calls with their canvas, transform, clip and styling so they can be drawn in a
 * later pass that has a bookmark service to resolve page numbers. RenderDelayedContent walks the
 * queue in order. For each entry it re-applies alignment and rotation for text boxes, fills in
 * table-of-contents page numbers and draws the text inside its own canvas state. It then disposes
 * the entry, and empties the queue at the end.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.QuaveRen.Rendering.Export
{
    internal sealed class DelayedContentRenderer
    {
        readonly IList<DelayedText> _delayedTexts = new List<DelayedText>();

        /// <summary>
        /// Holds one queued draw; the brush and format are cloned, so later changes by the caller
        /// don't reach the delayed draw.
        /// </summary>
        struct DelayedText : IDisposable
        {
            public readonly IDrawingCanvas Canvas;
            public readonly Matrix3x2 Transform;
            public readonly FontInfo Font;
            public readonly BrushEx Brush;
            public readonly RectangleF LayoutRectangle;
            public readonly StringFormatEx Format;
            public readonly ITextItem TextBox;
            public readonly RectangleF ClipBounds;

            public DelayedText(IDrawingCanvas canvas, Matrix3x2 transform, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox, RectangleF clipBounds)
            {
                Canvas = canvas;
                Transform = transform;
                Font = font;
                Brush = (BrushEx)brush.Clone();
                LayoutRectangle = layoutRectangle;
                Format = format.Clone();
                TextBox = textBox;
                ClipBounds = clipBounds;
            }

            /// <summary>
            /// Releases only the cloned brush; the other members belong to the caller.
            /// </summary>
            public void Dispose()
            {
                Brush.Dispose();
            }
        }

        public void AddDelayedContent(IDrawingCanvas canvas, Matrix3x2 transform, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox, RectangleF clipBounds)
        {
            _delayedTexts.Add(new DelayedText(canvas, transform, font, brush, layoutRectangle, format, textBox, clipBounds));
        }

        public void RenderDelayedContent(IBookmarkService bookmarkService, ITextMetricsProvider metrics)
        {
            for (int i = 0; i < _delayedTexts.Count; i++)
            {
                // e is a copy of the struct, but Format is a cloned reference object, so the
                // alignment set below changes the queued format itself.
                var e = _delayedTexts[i];

                var transform = e.Transform;
                var layoutRectangle = e.LayoutRectangle;

                if (e.TextBox is ITextBox box)
                {
                    if ((box.Characteristics | Characteristics.ResolveHorizontalAlignment | Characteristics.ResolveAngle) != 0)
                    {
                        // Horizontal alignment is recomputed from the box style and its value
                        // before drawing.
                        e.Format.Alignment = StyleExtensions.GetHorizontalAlignment(box.Style, e.TextBox.Value);
                        var alignment = e.Format.Alignment;
                        var lineAlignment = e.Format.LineAlignment;
                        // The style angle is negated before use.
                        var angledText = -box.Style.Angle;

                        if (angledText != 0)
                        {
                            // For vertical angles, width and height are swapped for measuring: a
                            // 100 by 20 rectangle is measured against 20 by 100.
                            var constraintSize = ReportItemExtensions.IsVerticalAngled(angledText) ?
                                new SizeF(e.LayoutRectangle.Height, e.LayoutRectangle.Width) :
                                new SizeF(e.LayoutRectangle.Width, e.LayoutRectangle.Height);
                            var textSize = GraphicalUtils.MeasureText(metrics, box, e.TextBox.ContentValue, constraintSize, false);

                            // The rotation transform is applied before the queued transform. The
                            // layout rectangle takes the measured text size.
                            transform = GraphicalUtils.GetTransformForAngledText(angledText, alignment, lineAlignment, e.LayoutRectangle, textSize, false) * e.Transform;
                            layoutRectangle.Width = textSize.Width;
                            layoutRectangle.Height = textSize.Height;
                        }
                    }
                }

                var str = e.TextBox.ContentValue;
                // Table-of-contents entries that show page numbers replace a trailing "???" with
                // the resolved page, so "Intro ???" with page 7 becomes "Intro 7". Without a page
                // or the placeholder, the text stays as it is.
                if (e.TextBox is ITocItem item && item.TocLevel.Style.DisplayPageNumber && bookmarkService != null)
                {
                    var pageNumber = bookmarkService.ResolvePageNumber(item.Action.BookmarkLink);
                    if (pageNumber != null && str.EndsWith("???"))
                    {
                        str = str.Substring(0, str.Length - 3) + pageNumber;
                    }
                }

                var canvas = e.Canvas;
                var reportCanvas = canvas as IReportDrawingCanvas;

                // The transform and clips apply only to this entry and are undone by PopState.
                canvas.PushState();
                canvas.Transform = transform;
                // Clips to the original layout rectangle, not the resized one.
                canvas.IntersectClip(e.LayoutRectangle);
                // The extra clip bounds apply only when they have a positive size.
                if (e.ClipBounds.Width > 0 && e.ClipBounds.Height > 0)
                {
                    canvas.IntersectClip(e.ClipBounds);
                }

                // Report canvases also receive the text item; other canvases get a plain
                // DrawString.
                if (reportCanvas != null)
                    reportCanvas.DrawDelayedString(str, e.Font, e.Brush, layoutRectangle, e.Format, e.TextBox);
                else
                    canvas.DrawString(str, e.Font, e.Brush, layoutRectangle, e.Format);
                canvas.PopState();
                e.Dispose();
            }
            // Entries are disposed as they are drawn and the queue is emptied, so a second call
            // draws nothing until new content is added.
            _delayedTexts.Clear();
        }
    }
}
