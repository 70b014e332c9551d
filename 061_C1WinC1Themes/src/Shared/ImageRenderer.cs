/*
 * Draws a background image into a rectangle according to a scaling mode and an alignment.
 * DrawImageScaled is the entry point: it skips, stretches, tiles or scales the image itself, sends
 * the three tile-stretch modes to DrawTileStretch, and sends Scale and Clip through
 * AlignImageBounds. AlignImageBounds places the image rectangle inside the target. When the placed
 * image does not fit inside the target, drawing is clipped to the target, and the previous clip
 * region is restored afterwards.
 */
namespace C1.Win.C1Themes.Shared
{
    using System;
    using System.Drawing;
    using C1.Framework;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using System.Diagnostics.Contracts;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Helper class performing background drawing
    /// </summary>
    internal static class ImageRenderer
    {
        /// <summary>
        /// Callers pass imgBounds already positioned at the top-left of clipBounds, so only an
        /// offset is added. dx and dy are the free space and turn negative when the image is
        /// larger, which pushes it left or up past the target. For example, a 100-wide target and a
        /// 40-wide image give dx = 60: CenterTop shifts the image by 30 and RightTop by 60.
        /// </summary>
        private static Rectangle AlignImageBounds(Rectangle clipBounds, Rectangle imgBounds, ImageAlignment alignment)
        {
            int dx = clipBounds.Width - imgBounds.Width;
            int dy = clipBounds.Height - imgBounds.Height;

            // LeftTop and any unlisted value keep the top-left position unchanged.
            switch (alignment)
            {
                case ImageAlignment.RightTop:
                    imgBounds.Offset(dx, 0);
                    break;
                case ImageAlignment.CenterTop:
                    imgBounds.Offset(dx / 2, 0);
                    break;
                case ImageAlignment.LeftCenter:
                    imgBounds.Offset(0, dy / 2);
                    break;
                case ImageAlignment.RightCenter:
                    imgBounds.Offset(dx, dy / 2);
                    break;
                case ImageAlignment.CenterCenter:
                    imgBounds.Offset(dx / 2, dy / 2);
                    break;
                case ImageAlignment.LeftBottom:
                    imgBounds.Offset(0, dy);
                    break;
                case ImageAlignment.RightBottom:
                    imgBounds.Offset(dx, dy);
                    break;
                case ImageAlignment.CenterBottom:
                    imgBounds.Offset(dx / 2, dy);
                    break;
                case ImageAlignment.LeftTop:
                default:
                    break;
            }

            return imgBounds;
        }

        /// <summary>
        /// Helper method performs C1 .Theme image background drawing
        /// </summary>
        /// <param name="g">drawing surface</param>
        /// <param name="clipBounds">the area to paint</param>
        /// <param name="img">the image to draw</param>
        private static void DrawTileStretch(Graphics g, Image img, Rectangle clipBounds, ImageScaling img_туле)
        {
            // Calculate the border size
            var imgBorders = new Size(
                Math.Max(1, Math.Min(img.Width / 3, clipBounds.Width / 3)),
                Math.Max(1, Math.Min(img.Height / 3, clipBounds.Height / 3))
            );

            // The borders start at a third of the smaller of image and target, at least 1 pixel.
            // For example, a 30x30 image in a 200x60 target gives 10x10 borders. The horizontal
            // mode zeroes the border height, so only left and right edge columns and the centre
            // are drawn. The vertical mode zeroes the border width, keeping only top and bottom
            // rows and the centre.
            switch (img_туле)
            {
                case ImageScaling.TileStretchHorizontal:
                    imgBorders.Height = 0;
                    break;
                case ImageScaling.TileStretchVertical:
                    imgBorders.Width = 0;
                    break;
            }

            Rectangle destRect, srcRect;

            // Corners exist only when both border sizes are non-zero. Each corner is copied pixel
            // for pixel from the matching corner of the image, so it is never scaled.
            if (imgBorders.Height > 0 && imgBorders.Width > 0)
            {
                // Top-Left
                destRect = new Rectangle(clipBounds.Location, imgBorders);
                srcRect = new Rectangle(Point.Empty, imgBorders);
                g.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);

                // Top-Right
                destRect.X = clipBounds.Right - imgBorders.Width;
                // The source moves to the image's right edge while the destination moves to the
                // target's right edge.
                srcRect.X = img.Width - imgBorders.Width;
                g.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);

                // Bottom-Left
                destRect = new Rectangle(
                    new Point(clipBounds.X, clipBounds.Bottom - imgBorders.Height),
                    imgBorders);
                // The bottom row of the source starts at the image height minus the border height.
                srcRect = new Rectangle(new Point(0, img.Height - imgBorders.Height), imgBorders);
                g.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);

                // Bottom-Right
                destRect.X = clipBounds.Right - imgBorders.Width;
                srcRect.X = img.Width - imgBorders.Width;
                g.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);
            }

            // The top and bottom edge strips are stretched only horizontally, across the width
            // left between the two corners.
            if (imgBorders.Height > 0)
            {
                // Top-Center
                destRect = new Rectangle(
                    clipBounds.X + imgBorders.Width,
                    clipBounds.Y,
                    clipBounds.Width - 2 * imgBorders.Width,
                    imgBorders.Height);
                // The source strip is the image width without both corners, so the corner pixels
                // are never stretched into the edges.
                srcRect = new Rectangle(imgBorders.Width, 0, img.Width - 2 * imgBorders.Width, imgBorders.Height);
                g.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);

                // Bottom-Center
                destRect.Y = clipBounds.Bottom - imgBorders.Height;
                srcRect.Y = img.Height - imgBorders.Height;
                g.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);
            }

            // The left and right strips are stretched only vertically. With a zero border height,
            // as in the horizontal mode, they span the full target height.
            if (imgBorders.Width > 0)
            {
                // Bnd-Left
                destRect = new Rectangle(
                    clipBounds.X,
                    clipBounds.Y + imgBorders.Height,
                    imgBorders.Width,
                    clipBounds.Height - 2 * imgBorders.Height);
                srcRect = new Rectangle(0, imgBorders.Height, imgBorders.Width, img.Height - 2 * imgBorders.Height);
                g.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);

                // Bnd-Right
                destRect.X = clipBounds.Right - imgBorders.Width;
                srcRect.X = img.Width - imgBorders.Width;
                g.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);
            }

            // Center
            destRect = new Rectangle(clipBounds.X + imgBorders.Width, clipBounds.Y + imgBorders.Height,
                clipBounds.Width - 2 * imgBorders.Width, clipBounds.Height - 2 * imgBorders.Height);
            // The centre of the image is stretched in both directions to fill whatever the borders
            // leave free.
            srcRect = new Rectangle(imgBorders.Width, imgBorders.Height, img.Width - 2 * imgBorders.Width,
                img.Height - 2 * imgBorders.Height);
            g.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// The image is painted into bounds; the alignment is only used by the Scale and Clip
        /// modes.
        /// </summary>
        internal static void DrawImageScaled(Graphics g, Image img, Rectangle bounds,
            ImageScaling backImageScaling, ImageAlignment backImageAlignment)
        {
            // Scale factors of 1 mean natural size for Clip; Scale overwrites them before jumping
            // to the Clip code.
            float x = 1.0f;
            float y = 1.0f;

            switch (backImageScaling)
            {
                case ImageScaling.Hide:
                    // Skip image drawing.
                    break;

                case ImageScaling.Stretch:
                    g.DrawImage(img, bounds);
                    break;

                // All three tile-stretch variants share one routine, which reads the mode to
                // decide which borders to keep.
                case ImageScaling.TileStretch:
                case ImageScaling.TileStretchHorizontal:
                case ImageScaling.TileStretchVertical:
                    DrawTileStretch(g, img, bounds, backImageScaling);
                    break;
                case ImageScaling.Tile:
                    using (TextureBrush brush = new TextureBrush(img, WrapMode.Tile))
                    {
                        // Moving the texture origin to the corner of bounds makes the tiles start
                        // at the rectangle's top-left instead of the surface origin.
                        brush.TranslateTransform(bounds.X, bounds.Y);
                        g.FillRectangle(brush, bounds);
                    }

                    break;
                // A single factor, the smaller of the width and height ratios, keeps the aspect
                // ratio. For example, 200x100 bounds and a 50x50 image give ratios 4 and 2, so the
                // image is drawn at 100x100. An image with a zero dimension keeps factor 1.
                case ImageScaling.Scale:
                {
                    var size = img.Size;
                    if (size.Width > 0 && size.Height > 0)
                    {
                        x = y = Math.Min((float)bounds.Width / size.Width, (float)bounds.Height / size.Height);
                    }

                    goto case ImageScaling.Clip;
                }
                case ImageScaling.Clip:
                {
                    Rectangle imgBounds = bounds;
                    // Adding 0.5 before truncating rounds the scaled size to the nearest pixel.
                    imgBounds.Width = (int)((img.Width * x) + 0.5f);
                    imgBounds.Height = (int)((img.Height * y) + 0.5f);
                    imgBounds = AlignImageBounds(bounds, imgBounds, backImageAlignment);
                    // An image that fits entirely inside bounds is drawn directly, without
                    // changing the clip.
                    if (bounds.Contains(imgBounds))
                    {
                        g.DrawImage(img, imgBounds);
                    }
                    else
                    {
                        // perform explicit clipping
                        Bitmap copy = null;
                        // A metafile is drawn from a temporary bitmap copy, and that copy is
                        // disposed after drawing.
                        if (img is Metafile) // workaround for http://support.microsoft.com/kb/831419/en-us
                        {
                            img = copy = new Bitmap(img);
                        }

                        // The current clip is saved, narrowed to bounds for this one draw, then
                        // put back so later painting on the same Graphics is not clipped.
                        using (var oldClip = g.Clip)
                        {
                            g.IntersectClip(bounds);
                            g.DrawImage(img, imgBounds);
                            g.Clip = oldClip;
                        }

                        if (copy != null)
                        {
                            copy.Dispose();
                        }
                    }

                    break;
                }
            }
        }
    }
}
