/*
 * Helpers for painting a picture into a rectangle under several fit modes, and for deriving
 * altered copies of bitmaps. Two drawing overloads save the Graphics clip, intersect it with the
 * target rectangle, draw, and then restore it. Gray rendering builds a ColorMatrix, wraps it in
 * ImageAttributes and draws the source through it onto a new transparent ARGB bitmap. Insert and
 * Raised rewrite 32-bit pixels in place, using each pixel's difference from a diagonal neighbour.
 * NormalizeMultipleFrameImage selects the first frame of an animatable image.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ImageSizeMode = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ImageSizeMode;

internal static class ImageUtilities
{
    /// <summary>
    /// A null image draws nothing. Every layout except Tile computes one destination rectangle and
    /// draws the image into it.
    /// </summary>
    public static void Draw(Graphics graphics, Image image, Rectangle rectangle, ImageLayout layout)
    {
        if (image == null)
        {
            return;
        }
        Region clip = graphics.Clip;
        graphics.IntersectClip(rectangle);
        Size size = image.Size;
        if (layout != ImageLayout.Tile)
        {
            Rectangle empty = Rectangle.Empty;
            switch (layout)
            {
                // None keeps the natural size at the rectangle's top-left corner. Any overflow is
                // cut off by the clip.
                case ImageLayout.None:
                    empty = rectangle;
                    empty.Width = size.Width;
                    empty.Height = size.Height;
                    break;

                // Each axis is centred separately, and only when the image is smaller on that
                // axis. A larger axis stays at the rectangle's edge with its full size, then gets
                // clipped.
                case ImageLayout.Center:
                    empty = rectangle;
                    if (size.Width < empty.Width)
                    {
                        empty.X += (empty.Width - size.Width) / 2;
                        empty.Width = size.Width;
                    }
                    else
                    {
                        empty.Width = size.Width;
                    }
                    if (size.Height < empty.Height)
                    {
                        empty.Y += (empty.Height - size.Height) / 2;
                        empty.Height = size.Height;
                    }
                    else
                    {
                        empty.Height = size.Height;
                    }
                    break;

                case ImageLayout.Stretch:
                    empty = rectangle;
                    break;

                // Scales by the smaller of the two ratios so the whole image fits, centred on the
                // other axis. For example, a 200x100 rect and a 100x100 image give x=2 and y=1.
                // The else branch runs: width 100, height 100, X = Left + 50.
                case ImageLayout.Zoom:
                    double x = ((double)rectangle.Width) / ((double)size.Width);
                    double y = ((double)rectangle.Height) / ((double)size.Height);
                    if (x < y)
                    {
                        empty.Width = rectangle.Width;
                        empty.Height = (int)(x * size.Height);
                        empty.X = rectangle.Left;
                        empty.Y = rectangle.Top + (rectangle.Height - empty.Height) / 2;
                    }
                    else
                    {
                        empty.Width = (int)(y * size.Width);
                        empty.Height = rectangle.Height;
                        empty.X = rectangle.Left + (rectangle.Width - empty.Width) / 2;
                        empty.Y = rectangle.Top;
                    }
                    break;
            }
            graphics.DrawImage(image, empty);
        }
        else
        {
            // The brush is disposed when the fill ends. It repeats the image across the whole
            // rectangle.
            using (TextureBrush brush = new TextureBrush(image, WrapMode.Tile))
            {
                if (rectangle.Location != Point.Empty)
                {
                    // Moves the tile origin to the rectangle's corner, so tiling starts there and
                    // not at the surface origin.
                    brush.TranslateTransform((float)rectangle.Left, (float)rectangle.Top);
                }
                graphics.FillRectangle(brush, rectangle);
            }
        }
        graphics.Clip = clip;
    }

    /// <summary>
    /// The sizeMode flags decide whether the image is resized. When it keeps its natural size, it
    /// is placed in the rectangle by the alignment.
    /// </summary>
    public static void Draw(Graphics graphics, Image image, Rectangle rectangle, ContentAlignment align, ImageSizeMode sizeMode)
    {
        if (image == null)
        {
            return;
        }
        Rectangle rectangle2 = new Rectangle(rectangle.Location, image.Size);
        // Resize when Stretch is set and the rectangle is larger on either axis, or when Shrink is
        // set and it is smaller on either axis.
        if ((((sizeMode & ImageSizeMode.Stretch) != 0) && ((rectangle.Width > rectangle2.Width) || (rectangle.Height > rectangle2.Height))) || (((sizeMode & ImageSizeMode.Shrink) != 0) && ((rectangle.Width < rectangle2.Width) || (rectangle.Height < rectangle2.Height))))
        {
            // With Scale set, the new size comes from AlignmentHelper.ZoomTo and is then aligned.
            // Without Scale, the image fills the rectangle exactly.
            if ((sizeMode & ImageSizeMode.Scale) != 0)
            {
                rectangle2.Size = AlignmentHelper.ZoomTo(rectangle.Size, rectangle2.Size, false);
                rectangle2 = AlignmentHelper.Align(rectangle, rectangle2, align);
            }
            else
            {
                rectangle2.Size = rectangle.Size;
            }
        }
        else
        {
            rectangle2 = AlignmentHelper.Align(rectangle, rectangle2, align);
        }
        Region clip = graphics.Clip;
        graphics.IntersectClip(rectangle);
        // The source rectangle covers the whole image in pixels, so the full image is mapped onto
        // rectangle2.
        graphics.DrawImage(image, rectangle2, new Rectangle(Point.Empty, image.Size), GraphicsUnit.Pixel);
        graphics.Clip = clip;
    }

    /// <summary>
    /// The first three rows send the same weighted mix of R, G and B to every output channel, which
    /// gives equal channels. The fifth row, the ColorMatrix translation row, adds a fixed offset to
    /// each channel. Alpha passes through unchanged.
    /// </summary>
    public static ColorMatrix GetGrayColorMatrix()
    {
        float[][] newColorMatrix = new float[5][];
        newColorMatrix[0] = new float[] { 0.2125f, 0.2125f, 0.2125f, 0f, 0f };
        newColorMatrix[1] = new float[] { 0.2577f, 0.2577f, 0.2577f, 0f, 0f };
        newColorMatrix[2] = new float[] { 0.0361f, 0.0361f, 0.0361f, 0f, 0f };
        newColorMatrix[3] = new float[] { 0f, 0f, 0f, 1f, 0f };
        newColorMatrix[4] = new float[] { 0.38f, 0.38f, 0.38f, 0f, 1f };
        return new ColorMatrix(newColorMatrix);
    }

    /// <summary>
    /// The channel mix is the same as the parameterless overload. Here the translation offset is
    /// scaled per channel by the given color's components, so the result is tinted toward that
    /// color.
    /// </summary>
    public static ColorMatrix GetGrayColorMatrix(Color color)
    {
        float[][] newColorMatrix = new float[5][];
        float num = ((float)color.R) / 225f;
        float num2 = ((float)color.G) / 225f;
        float num3 = ((float)color.B) / 225f;
        newColorMatrix[0] = new float[] { 0.2125f, 0.2125f, 0.2125f, 0f, 0f };
        newColorMatrix[1] = new float[] { 0.2577f, 0.2577f, 0.2577f, 0f, 0f };
        newColorMatrix[2] = new float[] { 0.0361f, 0.0361f, 0.0361f, 0f, 0f };
        newColorMatrix[3] = new float[] { 0f, 0f, 0f, 1f, 0f };
        newColorMatrix[4] = new float[] { 0.4937f * num, 0.4937f * num2, 0.4937f * num3, 0f, 1f };
        return new ColorMatrix(newColorMatrix);
    }

    /// <summary>
    /// The caller owns the returned ImageAttributes and must dispose it.
    /// </summary>
    public static ImageAttributes GetGrayImageAttribute()
    {
        ImageAttributes imageAttr = new ImageAttributes();
        imageAttr.ClearColorKey();
        imageAttr.SetColorMatrix(GetGrayColorMatrix());
        return imageAttr;
    }

    public static ImageAttributes GetGrayImageAttribute(Color color)
    {
        ImageAttributes imageAttr = new ImageAttributes();
        imageAttr.ClearColorKey();
        imageAttr.SetColorMatrix(GetGrayColorMatrix(color));
        return imageAttr;
    }

    /// <summary>
    /// The copy has the same pixel size, starts fully transparent and is drawn through the gray
    /// attributes. The caller owns the returned bitmap. A null image throws at image.Width.
    /// </summary>
    public static Image GrayImage(Image image)
    {
        Bitmap image2 = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
        ImageAttributes imageAttr = GetGrayImageAttribute();
        Graphics graphics = Graphics.FromImage(image2);
        graphics.Clear(Color.Transparent);
        graphics.DrawImage(image, new Rectangle(Point.Empty, image.Size), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttr);
        graphics.Dispose();
        imageAttr.Dispose();
        return image2;
    }

    public static Image GrayImage(Image image, Color backgroundColor)
    {
        Bitmap image2 = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
        ImageAttributes imageAttr = GetGrayImageAttribute(backgroundColor);
        Graphics graphics = Graphics.FromImage(image2);
        graphics.Clear(Color.Transparent);
        graphics.DrawImage(image, new Rectangle(Point.Empty, image.Size), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttr);
        graphics.Dispose();
        imageAttr.Dispose();
        return image2;
    }

    /// <summary>
    /// Changes the bitmap in place. Each processed pixel's B, G and R become the pixel minus its
    /// lower-right neighbour plus the matching background channel, clamped to 0..255.
    /// </summary>
    public static void Insert(Bitmap bitmap, Color backgroundColor)
    {
        if (bitmap == null)
        {
            return;
        }
        int width = bitmap.Width;
        int height = bitmap.Height;
        // Format32bppArgb stores each pixel as the bytes B, G, R, A, so offset 0 matches
        // backgroundColor.B and offset 3, alpha, is never changed.
        BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        byte[] dst = new byte[(width * height) * 4];
        Marshal.Copy(bitmapData.Scan0, dst, 0, dst.Length);
        // The row length is assumed to be width*4, which for 32 bits per pixel is the packed row
        // size.
        int num3 = width * 4;
        int num4 = 0;
        // The last row and last column are skipped because they have no lower-right neighbour. For
        // example, width 3 and height 2 give num3=12. Row 0 processes offsets 0 and 4 against 16
        // and 20, then skips offset 8.
        for (int j = 0; j < (height - 1); j++)
        {
            for (int i = 0; i < (width - 1); i++)
            {
                // The neighbour sits one row down and one pixel right. Scanning forward means it
                // has not been rewritten yet, so every difference uses original values.
                int num5 = (num4 + num3) + 4;
                int color = dst[num4] - dst[num5];
                color += backgroundColor.B;
                if (color > 0xff)
                {
                    color = 0xff;
                }
                if (color < 0)
                {
                    color = 0;
                }
                dst[num4] = (byte)color;
                color = dst[num4 + 1] - dst[num5 + 1];
                color += backgroundColor.G;
                if (color > 0xff)
                {
                    color = 0xff;
                }
                if (color < 0)
                {
                    color = 0;
                }
                dst[num4 + 1] = (byte)color;
                color = dst[num4 + 2] - dst[num5 + 2];
                color += backgroundColor.R;
                if (color > 0xff)
                {
                    color = 0xff;
                }
                if (color < 0)
                {
                    color = 0;
                }
                dst[num4 + 2] = (byte)color;
                num4 += 4;
            }
            // Steps past the unprocessed last pixel of the row, to the start of the next row.
            num4 += 4;
        }
        Marshal.Copy(dst, 0, bitmapData.Scan0, dst.Length);
        bitmap.UnlockBits(bitmapData);
    }

    /// <summary>
    /// Mirrors Insert: each pixel is compared with its upper-left neighbour. The first row and
    /// first column are left unchanged.
    /// </summary>
    public static void Raised(Bitmap bitmap, Color backgroundColor)
    {
        if (bitmap == null)
        {
            return;
        }
        int width = bitmap.Width;
        int height = bitmap.Height;
        BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        byte[] dst = new byte[(width * height) * 4];
        Marshal.Copy(bitmapData.Scan0, dst, 0, dst.Length);
        int num3 = width * 4;
        // Starts at the byte offset of the bottom-right pixel.
        int num4 = (num3 * height) - 4;
        for (int j = height - 1; j > 0; j--)
        {
            for (int i = width - 1; i > 0; i--)
            {
                // Scanning backward reaches each pixel before its upper-left neighbour, so each
                // neighbour still holds its original value when it is read.
                int num5 = (num4 - num3) - 4;
                int color = dst[num4] - dst[num5];
                color += backgroundColor.B;
                if (color > 0xff)
                {
                    color = 0xff;
                }
                if (color < 0)
                {
                    color = 0;
                }
                dst[num4] = (byte)color;
                color = dst[num4 + 1] - dst[num5 + 1];
                color += backgroundColor.G;
                if (color > 0xff)
                {
                    color = 0xff;
                }
                if (color < 0)
                {
                    color = 0;
                }
                dst[num4 + 1] = (byte)color;
                color = dst[num4 + 2] - dst[num5 + 2];
                color += backgroundColor.R;
                if (color > 0xff)
                {
                    color = 0xff;
                }
                if (color < 0)
                {
                    color = 0;
                }
                dst[num4 + 2] = (byte)color;
                num4 -= 4;
            }
            // Skips column 0 of the current row, which the inner loop leaves untouched, and lands
            // on the last pixel of the row above.
            num4 -= 4;
        }
        Marshal.Copy(dst, 0, bitmapData.Scan0, dst.Length);
        bitmap.UnlockBits(bitmapData);
    }

    /// <summary>
    /// Changes and returns the same instance. For an animatable image it makes frame 0 of the first
    /// frame dimension active, and other images are returned as they are.
    /// </summary>
    public static Image NormalizeMultipleFrameImage(Image image)
    {
        if (image == null)
        {
            return image;
        }
        if (ImageAnimator.CanAnimate(image) && ((image.FrameDimensionsList != null) && (image.FrameDimensionsList.Length > 0)))
        {
            image.SelectActiveFrame(new FrameDimension(image.FrameDimensionsList[0]), 0);
        }
        return image;
    }
}
