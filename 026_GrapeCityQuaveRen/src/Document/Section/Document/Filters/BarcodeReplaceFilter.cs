/*
 * Turns the canvas items of one barcode control into a bitmap. FilterCanvasItems starts at the
 * enumerator's current item. If that item opens a barcode control, it gathers the items up to the
 * first ControlInfoEnd and hands them to CreateImage; otherwise it returns null straight away.
 * CreateImage sizes a bitmap from the control's bounds and replays the gathered items onto it,
 * tracking colors, font, alignment and angle through UpdateContext and the clip through
 * UpdateClip. It draws only fill rectangles, EnhMeta pictures and DrawText2 text, each shifted so
 * that the control's corner falls at the image origin.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace GrapeCity.QuaveRen.Document.Section.Document.Filters
{
    using Drawing = GrapeCity.QuaveRen.Drawing;

    /// <summary>
    ///   Converts barcodes to images for export to formats that do not support barcodes.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BarcodeReplaceFilter
    {
        /// <summary>
        /// The page whose font table SelectFont items index into.
        /// </summary>
        private readonly IFilteredPage _page;
        /// <summary>
        /// Holds the drawing state that UpdateContext builds up. It lives as long as the filter and
        /// is never reset, so state from one barcode carries over into the next.
        /// </summary>
        private readonly RenderContext _context = new RenderContext();

        /// <summary>
        ///   Creates a <see cref="BarcodeReplaceFilter"/> for the specified <paramref name="page"/>.
        /// </summary>
        /// <param name="page">Canvas item collection of this document page will be processed.</param>
        public BarcodeReplaceFilter(IFilteredPage page)
        {
            _page = page;
        }

        /// <summary>
        ///   Processes source canvas item list, converting encountered barcodes into images in the process.
        /// </summary>
        public Image FilterCanvasItems(IEnumerator<CanvasItem> initCanvasItems, Action<CanvasItem> action = null)
        {
            bool barcodeEncountered = false;
            IList<CanvasItem> barcodeItems = new List<CanvasItem>();
            // Current is read before the first MoveNext, so the caller must already have moved the
            // enumerator onto an item. When an image is returned, the enumerator is left on the
            // ControlInfoEnd item.
            do
            {
                CanvasItem current = initCanvasItems.Current;
                // Only a ControlInfo whose control type is Barcode starts collection. Once set,
                // the flag stays true for the rest of the walk.
                if (current.Type == CanvasType.ControlInfo &&
                    ((ControlInfo) current).ControlType == ControlType.Barcode)
                {
                        barcodeEncountered = true;
                }

                // Only the first item can fail this test. If that item does not open a barcode,
                // nothing is consumed and null is returned so the caller can handle the item
                // itself.
                if (barcodeEncountered == false)
                {
                    break;
                }

                barcodeItems.Add(current);
                if (barcodeEncountered && current.Type == CanvasType.ControlInfoEnd)
                {
                    barcodeItems.Add(current);
                    return CreateImage(barcodeItems);
                }
                
                // The optional callback receives every collected item that is not a ControlInfo,
                // which leaves out the opening item. The closing ControlInfoEnd is not passed
                // either, because the method has already returned by then.
                if (action != null && current.Type != CanvasType.ControlInfo)
                {
                    action(current);
                }
            } while (initCanvasItems.MoveNext());

            // Reached when the enumerator runs out before any ControlInfoEnd; the items gathered
            // so far are dropped.
            return null;
        }

        /// <summary>
        ///   Updates the rendering context based on the specified <paramref name="canvasItem"/> attributes.
        /// </summary>
        public void UpdateContext(CanvasItem canvasItem)
        {
            // Only colors, font, left/right/center alignment and text angle are tracked; every
            // other item type leaves the context unchanged.
            switch (canvasItem.Type)
            {
                case CanvasType.BackColor:
                    _context.BackColor = ((BackColor) canvasItem).Color;
                    break;
                case CanvasType.ForeColor:
                    _context.ForeColor = ((ForeColor) canvasItem).Color;
                    break;
                case CanvasType.SelectFont:
                    _context.SetFont(_page.Fonts[((SelectFont) canvasItem).FontIndex]);
                    break;
                case CanvasType.AlignLeft:
                    _context.TextAlignment = Drawing.TextAlignment.Left;
                    break;
                case CanvasType.AlignRight:
                    _context.TextAlignment = Drawing.TextAlignment.Right;
                    break;
                case CanvasType.AlignCenter:
                    _context.TextAlignment = Drawing.TextAlignment.Center;
                    break;
                case CanvasType.TextAngle:
                    _context.TextAngle = ((TextAngle) canvasItem).Angle;
                    break;
            }
        }

        private Image CreateImage(IEnumerable<CanvasItem> canvasItems)
        {
            // The first ControlInfo, which is the opening barcode item, defines the image. Its
            // bounds scaled by the global DPI give the bitmap size and the offset subtracted from
            // every drawn item. Sizes are truncated to whole pixels: a 1.5 by 0.5 bounds at 96 DPI
            // gives a 144 by 48 bitmap.
            RectangleF barcodeRect =
                ToDisplayBounds(canvasItems.OfType<ControlInfo>().First().Bounds);
            var image = new Bitmap((int) barcodeRect.Width, (int) barcodeRect.Height);
            using (Graphics g = Graphics.FromImage(image))
            {
                // Text is drawn with one bit per pixel and grid fitting, which means no
                // antialiasing.
                g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;

                // Clips saved by PushClipRect and restored by PopClipRect, local to this one
                // image.
                var clipStack = new Stack<Region>();
                foreach (CanvasItem canvasItem in canvasItems)
                {
                    // Context and clip are updated before the switch, so a state item takes effect
                    // for every item after it.
                    UpdateContext(canvasItem);
                    UpdateClip(canvasItem, g, clipStack, barcodeRect);

                    switch (canvasItem.Type)
                    {
                        case CanvasType.FillRect:
                            using (Brush brush = new SolidBrush(_context.BackColor))
                            {
                                var fillRect = (FillRect) canvasItem;
                                // Fill and picture bounds are scaled by the bitmap's own DPI,
                                // while text and clip bounds use the global DPI. All of them are
                                // then shifted by the barcode origin.
                                RectangleF fillRectBounds =
                                    ToDisplayBounds(fillRect.Bounds, g.DpiX, g.DpiY);
                                fillRectBounds.Offset(-barcodeRect.X, -barcodeRect.Y);
                                g.FillRectangle(brush, fillRectBounds);
                            }
                            break;
                        case CanvasType.EnhMeta:
                            var pictureItem = (ResourcedCanvasItem) canvasItem;
                            using (SyncImage pictureImage = pictureItem.GetImage())
                            using (var pictureImageStream = new System.IO.MemoryStream())
                            {
                                // The picture is encoded as PNG into memory, decoded again and
                                // stretched into the item's bounds.
                                pictureImage.Image.Save(pictureImageStream, System.Drawing.Imaging.ImageFormat.Png);
                                pictureImageStream.Position = 0;
                                RectangleF bounds =
                                    ToDisplayBounds(pictureItem.Bounds, g.DpiX, g.DpiY);
                                bounds.Offset(-barcodeRect.X, -barcodeRect.Y);
                                g.DrawImage(Image.FromStream(pictureImageStream), bounds);
                            }
                            break;
                        case CanvasType.DrawText2:
                            var drawText = (DrawText2) canvasItem;
                            RectangleF rect = ToDisplayBounds(drawText.Bounds);
                            rect.Offset(-barcodeRect.X, -barcodeRect.Y);

                            GraphicsState state = g.Save();
                            try
                            {
                                // With a non-zero angle the rotation transform handles placement.
                                // Otherwise center and right alignment move X by hand, never to
                                // the left of the item's left edge. For example, a 100-wide box
                                // holding 40-wide centered text starts at X + 30.
                                if (!ApplyRotationTransform(g, rect, _context.TextAngle, _context.TextAlignment))
                                {
                                    SizeF textSize = g.MeasureString(drawText.Text, _context.Font);
                                    switch (_context.TextAlignment)
                                    {
                                        case TextAlignment.Center:
                                            rect.X = Math.Max(rect.X, rect.Left + (rect.Width/2) - (textSize.Width/2));
                                            break;
                                        case TextAlignment.Right:
                                            rect.X = Math.Max(rect.X, rect.Right - textSize.Width);
                                            break;
                                    }
                                }

                                using (Brush brush = new SolidBrush(_context.ForeColor))
                                    g.DrawString(drawText.Text, _context.Font, brush, rect.X, rect.Y);
                            }
                            finally
                            {
                                // Restoring the saved state undoes any rotation, so the next item
                                // draws untransformed.
                                g.Restore(state);
                            }
                            break;
                    }
                }
            }
            return image;
        }

        private static RectangleF ToDisplayBounds(RectangleF bounds)
        {
            // Scales by the global DPI instead of by the Graphics object's DPI.
            return ToDisplayBounds(bounds, Globals.DotsPerInchX, Globals.DotsPerInchY);
        }

        private static RectangleF ToDisplayBounds(RectangleF bounds, float dpiX, float dpiY)
        {
            return new RectangleF(bounds.X*dpiX, bounds.Y*dpiY, bounds.Width*dpiX, bounds.Height*dpiY);
        }

        /// <summary>
        /// Returns false and leaves g untouched when the angle is zero. Otherwise it appends three
        /// steps to the world transform: move the text origin to zero, rotate by the negated angle,
        /// then move back to the origin less the offset from RText.CalcRectRotation, plus an
        /// alignment shift. At 90 and 270 degrees the box width and height are swapped before that
        /// call.
        /// </summary>
        private static bool ApplyRotationTransform(Graphics g, RectangleF bounds, int textAngle, TextAlignment alignment)
        {
            if (textAngle == 0)
            {
                return false;
            }

            bool isHorizontal = textAngle != 90 && textAngle != 270;
            float width = isHorizontal ? bounds.Width : bounds.Height;
            float height = isHorizontal ? bounds.Height : bounds.Width;

            float xOffset, yOffset, newWidth, newHeight;
            RText.CalcRectRotation(width, height, -textAngle, out xOffset, out yOffset, out newWidth, out newHeight);
            var drawingLocationOffset = new PointF(xOffset, yOffset);

            // Calculate transformation in advance because we must draw in original (unrotated) clipping region
            // in order not to miss parts of source image
            var points = new[] {bounds.Location, bounds.Location - new SizeF(drawingLocationOffset)};
            // Converting through the current transform gives page coordinates. The appended
            // translations act after the existing transform, so they need these page coordinates.
            g.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, points);
            PointF beginDrawingLocation = points[0];
            PointF endDrawingLocationOffset = beginDrawingLocation - new SizeF(points[1]);

            float alignmentOffsetX = 0.0f;
            switch (alignment)
            {
                case TextAlignment.Center:
                    // The alignment shift is the slack between the box width and the rotated
                    // width. For a 100-wide box and a rotated width of 60, center gives 20 and
                    // right gives 40.
                    alignmentOffsetX = (bounds.Width - newWidth)/2;
                    break;
                case TextAlignment.Right:
                    alignmentOffsetX = bounds.Width - newWidth;
                    break;
            }
            var alignmentOffsetPoints = new[]{new PointF(alignmentOffsetX, 0.0f), PointF.Empty};
            // Subtracting the transformed zero point removes the transform's translation, leaving
            // only its rotation and scale applied to the offset.
            g.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, alignmentOffsetPoints);
            alignmentOffsetPoints[0] -= new SizeF(alignmentOffsetPoints[1]);

            g.TranslateTransform(-beginDrawingLocation.X, -beginDrawingLocation.Y, MatrixOrder.Append);
            g.RotateTransform(-textAngle, MatrixOrder.Append);
            g.TranslateTransform(beginDrawingLocation.X - endDrawingLocationOffset.X + alignmentOffsetPoints[0].X,
                                 beginDrawingLocation.Y - endDrawingLocationOffset.Y,
                                 MatrixOrder.Append);

            return true;
        }

        /// <summary>
        /// Push saves the current clip and Pop restores the most recently saved one. IntersectClip
        /// narrows the clip to the item's rectangle, scaled by the global DPI and shifted by the
        /// barcode origin. A Pop with nothing pushed makes Stack.Pop throw
        /// InvalidOperationException.
        /// </summary>
        private static void UpdateClip(CanvasItem canvasItem, Graphics g, Stack<Region> clipStack, RectangleF barcodeRect)
        {
            switch (canvasItem.Type)
            {
                case CanvasType.PushClipRect:
                    var currentClip = g.Clip;
                    clipStack.Push(currentClip);
                    break;
                case CanvasType.PopClipRect:
                    var poppedClip = clipStack.Pop();
                    g.SetClip(poppedClip, CombineMode.Replace);
                    break;
                case CanvasType.IntersectClip:
                    RectangleF clipRect =
                        ToDisplayBounds(((IntersectClip) canvasItem).Rectangle);
                    clipRect.Offset(-barcodeRect.X, -barcodeRect.Y);
                    g.IntersectClip(clipRect);
                    break;
            }
        }
    }
}
