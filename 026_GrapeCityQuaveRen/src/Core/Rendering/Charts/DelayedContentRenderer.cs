/*
 * Queues text draws and replays them later in one pass. AddDelayedContent stores the canvas,
 * transform, font, brush, layout rectangle, format and the canvas's current clip bounds.
 * RenderDelayedContent then goes through the queue in insertion order and sets each item's
 * alignment. For table-of-contents items that display page numbers, it replaces a trailing "???"
 * with the page number the bookmark service resolves. It then draws the item and finally empties
 * the queue.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
using ITextBox = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ITextBox;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class DelayedContentRenderer
    {
        /// <summary>
        /// AddDelayedContent fills this list, and only the end of RenderDelayedContent empties it.
        /// </summary>
        private readonly IList<DelayedTextItem> delayedItems = new List<DelayedTextItem>();

        public void AddDelayedContent(IDrawingCanvas canvas, Matrix3x2 transform, FontInfo font, BrushEx brush, RectangleF layoutRectangle,
            StringFormatEx format, GrapeCity.QuaveRen.Extensibility.Rendering.Components.ITextItem textBox)
        {
            // The item takes clones of the brush and format and records the canvas's clip bounds
            // at the time of this call.
            delayedItems.Add(new DelayedTextItem(canvas, transform, font, brush, layoutRectangle, format, textBox));
        }

        public void RenderDelayedContent(IBookmarkService bookmarkService)
        {
            foreach (var delayedContent in delayedItems)
            {
                if (delayedContent.TextBox is ITextBox tb)
                {
                    // The alignment is written into the item's own cloned format and is computed
                    // from the text box style and its Value.
                    delayedContent.Format.Alignment = StyleExtensions.GetHorizontalAlignment(tb.Style, delayedContent.TextBox.Value);
                }

                string text = delayedContent.TextBox.ContentValue;

                if (delayedContent.TextBox is Extensibility.Rendering.Components.ITocItem tocItem)
                {
                    if (tocItem.TocLevel.Style.DisplayPageNumber && bookmarkService != null)
                    {
                        var pageNumber = bookmarkService.ResolvePageNumber(tocItem.Action.BookmarkLink);
                        // The three characters are replaced only when a page number resolves and
                        // the text ends with "???". For example, "Intro ???" with page 5 becomes
                        // "Intro 5"; in all other cases the text is kept as is.
                        if (pageNumber.HasValue && text.EndsWith("???"))
                            text = text.Substring(0, text.Length - 3) + pageNumber;
                    }
                }

                var canvas = delayedContent.Canvas;
                var ex = canvas as IDrawingCanvasEx;
                // PushState and PopState wrap the transform and clip change, so each item starts
                // from the canvas state it had before. The clip is intersected with the bounds
                // captured when the item was queued.
                canvas.PushState();
                canvas.Transform = delayedContent.Transform;
                canvas.IntersectClip(delayedContent.ClipBounds);

                // A canvas that implements IDrawingCanvasEx also receives the text item through
                // DrawDelayedString; any other canvas gets a plain DrawString.
                if (ex != null)
                {
                    ex.DrawDelayedString(text, delayedContent.Font, delayedContent.Brush,
                        delayedContent.LayoutRectangle, delayedContent.Format, delayedContent.TextBox);
                }
                else
                    canvas.DrawString(text, delayedContent.Font, delayedContent.Brush, delayedContent.LayoutRectangle, delayedContent.Format);
                canvas.PopState();

                // This releases the cloned brush the item owns, once the item has been drawn.
                delayedContent.Dispose();
            }

            // Clearing the list lets the same renderer collect and draw another batch.
            delayedItems.Clear();
        }

        /// <summary>
        /// Snapshot of one deferred text draw. It owns the cloned brush, which Dispose releases.
        /// </summary>
        private struct DelayedTextItem : System.IDisposable
        {
            public readonly IDrawingCanvas Canvas;
            public readonly Matrix3x2 Transform;
            public readonly FontInfo Font;
            public readonly BrushEx Brush;
            public readonly RectangleF LayoutRectangle;
            public readonly StringFormatEx Format;
            public readonly GrapeCity.QuaveRen.Extensibility.Rendering.Components.ITextItem TextBox;
            public readonly RectangleF ClipBounds;

            public DelayedTextItem(IDrawingCanvas canvas, Matrix3x2 transform, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, GrapeCity.QuaveRen.Extensibility.Rendering.Components.ITextItem textBox)
            {
                Canvas = canvas;
                Transform = transform;
                Font = font;
                Brush = (BrushEx)brush.Clone();
                LayoutRectangle = layoutRectangle;
                Format = format.Clone();
                TextBox = textBox;
                ClipBounds = Canvas.ClipBounds;
            }

            public void Dispose()
            {
                Brush.Dispose();
            }
        }
    }
}
