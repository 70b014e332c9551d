/*
 * Draws images into rectangles under Windows Forms layout modes or the framework's alignment and
 * size-mode flags, and produces recoloured copies of images. The drawing methods save the caller's
 * clip, narrow it to the target bounds and restore it afterwards, so nothing spills outside the
 * bounds. The colour-matrix builders feed the ImageAttributes factories, which in turn feed
 * ToGrayscale and ToTinted. Those two leave the source untouched and return a new 32bpp ARGB
 * bitmap that the caller owns. The emboss passes and SelectFirstFrame instead change the bitmap or
 * image they are given.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.Framework.Drawing;
using SizeMode = GrapeCity.Framework.Drawing.Renders.ImageSizeMode;
using System.Drawing.Drawing2D;

/// <summary>
/// 用于图片的绘制。
/// </summary>
internal static class ImageHelper
{
    /// <summary>
    /// A null image draws nothing and leaves the clip untouched.
    /// </summary>
    public static void DrawImageLayout(Graphics graphics, Image image, Rectangle bounds, System.Windows.Forms.ImageLayout layout)
    {
        if (image == null)
        {
            return;
        }
        // The clip is restored at the end, so any drawing outside the bounds here is cut off
        // rather than leaking to the caller.
        Region oldClip = graphics.Clip;
        graphics.IntersectClip(bounds);
        Size imageSize = image.Size;
        if (layout != System.Windows.Forms.ImageLayout.Tile)
        {
            Rectangle destRect = Rectangle.Empty;
            switch (layout)
            {
                case System.Windows.Forms.ImageLayout.None:
                    // None places the image at its natural size at the bounds' top-left corner,
                    // and the clip cuts off any overflow.
                    destRect = bounds;
                    destRect.Width = imageSize.Width;
                    destRect.Height = imageSize.Height;
                    break;
                case System.Windows.Forms.ImageLayout.Center:
                    destRect = bounds;
                    // Each axis is centred only when the image is smaller than the bounds. For
                    // example, bounds 100 wide and an image 40 wide give X += 30. A larger image
                    // keeps the bounds' origin and is clipped on the right or bottom.
                    if (imageSize.Width < destRect.Width)
                    {
                        destRect.X += (destRect.Width - imageSize.Width) / 2;
                        destRect.Width = imageSize.Width;
                    }
                    else
                    {
                        destRect.Width = imageSize.Width;
                    }
                    if (imageSize.Height < destRect.Height)
                    {
                        destRect.Y += (destRect.Height - imageSize.Height) / 2;
                        destRect.Height = imageSize.Height;
                    }
                    else
                    {
                        destRect.Height = imageSize.Height;
                    }
                    break;
                case System.Windows.Forms.ImageLayout.Stretch:
                    destRect = bounds;
                    break;
                case System.Windows.Forms.ImageLayout.Zoom:
                    double scaleX = (double)bounds.Width / (double)imageSize.Width;
                    double scaleY = (double)bounds.Height / (double)imageSize.Height;
                    // The smaller scale factor makes the image fit whole, and the other axis is
                    // centred. For example, bounds 200x100 and a 100x100 image give scaleX 2 and
                    // scaleY 1, so the image is drawn 100x100 at X = Left + 50.
                    if (scaleX < scaleY)
                    {
                        destRect.Width = bounds.Width;
                        destRect.Height = (int)(scaleX * imageSize.Height);
                        destRect.X = bounds.Left;
                        destRect.Y = bounds.Top + (bounds.Height - destRect.Height) / 2;
                    }
                    else
                    {
                        destRect.Width = (int)(scaleY * imageSize.Width);
                        destRect.Height = bounds.Height;
                        destRect.X = bounds.Left + (bounds.Width - destRect.Width) / 2;
                        destRect.Y = bounds.Top;
                    }
                    break;
            }
            graphics.DrawImage(image, destRect);
        }
        else
        {
            // A TextureBrush tiles from the graphics origin, so it is translated to start the
            // tiles at the bounds' top-left corner instead of at an arbitrary phase.
            using (TextureBrush brush = new TextureBrush(image, System.Drawing.Drawing2D.WrapMode.Tile))
            {
                if (bounds.Location != Point.Empty)
                {
                    brush.TranslateTransform(bounds.Left, bounds.Top);
                }
                graphics.FillRectangle(brush, bounds);
            }
        }
        graphics.Clip = oldClip;
    }

    public static void DrawImageAligned(Graphics graphics, Image image, Rectangle bounds, ContentAlignment alignment, GrapeCity.Framework.Drawing.Renders.ImageSizeMode sizeMode)
    {
        if (image == null)
        {
            return;
        }
        Rectangle imageRect = new Rectangle(bounds.Location, image.Size);
        // Resizing happens only when the Stretch flag is set and the bounds exceed the image on
        // either axis, or when the Shrink flag is set and the bounds are smaller on either axis.
        // Otherwise the image keeps its natural size.
        if (((sizeMode & SizeMode.Stretch) != (SizeMode)0 && (bounds.Width > imageRect.Width || bounds.Height > imageRect.Height)) || ((sizeMode & SizeMode.Shrink) != (SizeMode)0 && (bounds.Width < imageRect.Width || bounds.Height < imageRect.Height)))
        {
            // With Scale, the new size comes from RectangleHelper.e and is then positioned by
            // RectangleHelper.g using the alignment. Without it, the image fills the bounds
            // exactly and the alignment is ignored.
            if ((sizeMode & SizeMode.Scale) != (SizeMode)0)
            {
                imageRect.Size = RectangleHelper.e(bounds.Size, imageRect.Size, false);
                imageRect = RectangleHelper.g(bounds, imageRect, alignment);
            }
            else
            {
                imageRect.Size = bounds.Size;
            }
        }
        else
        {
            imageRect = RectangleHelper.g(bounds, imageRect, alignment);
        }
        Region oldClip = graphics.Clip;
        graphics.IntersectClip(bounds);
        // The whole image is given as the source rectangle in pixels, so it is scaled to exactly
        // imageRect.
        graphics.DrawImage(image, imageRect, new Rectangle(Point.Empty, image.Size), GraphicsUnit.Pixel);
        graphics.Clip = oldClip;
    }

    public static ColorMatrix CreateGrayscaleMatrix()
    {
        // Rows 0 to 2 give the same weights to all three output colour columns, so each output
        // pixel has equal red, green and blue, which is grey. Row 3 passes alpha through
        // unchanged, and row 4 adds a constant offset to each colour.
        float[][] matrix = new float[5][];
        matrix[0] = new float[] { 0.2125f, 0.2125f, 0.2125f, 0f, 0f };
        matrix[1] = new float[] { 0.2577f, 0.2577f, 0.2577f, 0f, 0f };
        matrix[2] = new float[] { 0.0361f, 0.0361f, 0.0361f, 0f, 0f };
        matrix[3] = new float[] { 0f, 0f, 0f, 1f, 0f };
        matrix[4] = new float[] { 0.38f, 0.38f, 0.38f, 0f, 1f };
        return new ColorMatrix(matrix);
    }

    public static ColorMatrix CreateTintMatrix(Color color)
    {
        float[][] matrix = new float[5][];
        // Each colour component is divided by 225 and used to scale the offset row. This shifts
        // the grey result toward the given colour, while rows 0 to 3 match the grayscale matrix.
        float red = (float)color.R / 225f;
        float green = (float)color.G / 225f;
        float blue = (float)color.B / 225f;
        matrix[0] = new float[] { 0.2125f, 0.2125f, 0.2125f, 0f, 0f };
        matrix[1] = new float[] { 0.2577f, 0.2577f, 0.2577f, 0f, 0f };
        matrix[2] = new float[] { 0.0361f, 0.0361f, 0.0361f, 0f, 0f };
        matrix[3] = new float[] { 0f, 0f, 0f, 1f, 0f };
        matrix[4] = new float[] { 0.4937F * red, 0.4937F * green, 0.4937F * blue, 0f, 1f };
        return new ColorMatrix(matrix);
    }

    /// <summary>
    /// Create an ImageAttributes object for draw or copy bitmap for change copy mode.
    /// </summary>
    /// <returns>ImageAttributes</returns>
    public static ImageAttributes CreateGrayscaleAttributes()
    {
        // ClearColorKey drops any transparent colour-key range, so only the colour matrix affects
        // the output. The caller must dispose the returned attributes.
        ImageAttributes attributes = new ImageAttributes();
        attributes.ClearColorKey();
        attributes.SetColorMatrix(CreateGrayscaleMatrix());
        return attributes;
    }

    /// <summary>
    /// Create an ImageAttributes object for draw or copy bitmap for change copy mode.
    /// </summary>
    /// <returns>ImageAttributes</returns>
    public static ImageAttributes CreateTintAttributes(Color color)
    {
        ImageAttributes attributes = new ImageAttributes();
        attributes.ClearColorKey();
        attributes.SetColorMatrix(CreateTintMatrix(color));
        return attributes;
    }

    /// <summary>
    /// 创建褪色图像。
    /// </summary>
    /// <param name="image">需创建副本的图像。</param>
    /// <returns>新颜色的图像。</returns>
    public static Image ToGrayscale(Image image)
    {
        // The copy is cleared to transparent first, so areas the source leaves transparent stay
        // transparent. Alpha comes through unchanged because of matrix row 3.
        Bitmap bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
        ImageAttributes attributes = CreateGrayscaleAttributes();
        Graphics graphics = Graphics.FromImage(bitmap);
        graphics.Clear(Color.Transparent);
        graphics.DrawImage(image, new Rectangle(Point.Empty, image.Size), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
        graphics.Dispose();
        attributes.Dispose();
        return bitmap;
    }

    /// <summary>
    /// 创建指定颜色替换后的图像副本。
    /// </summary>
    /// <param name="image">需创建副本的图像。</param>
    /// <param name="color">需替换的颜色。</param>
    /// <returns>新颜色的图像。</returns>
    public static Image ToTinted(Image image, Color color)
    {
        // Works the same as ToGrayscale, but uses the tint attributes built from the colour.
        Bitmap bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
        ImageAttributes attributes = CreateTintAttributes(color);
        Graphics graphics = Graphics.FromImage(bitmap);
        graphics.Clear(Color.Transparent);
        graphics.DrawImage(image, new Rectangle(Point.Empty, image.Size), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
        graphics.Dispose();
        attributes.Dispose();
        return bitmap;
    }

    /// <summary>
    /// 按指定颜色叠加位图点阵。
    /// </summary>
    /// <param name="bitmap">需叠加的位图。</param>
    /// <param name="color">叠加色。</param>
    public static void ApplyEmboss(Bitmap bitmap, Color color)
    {
        if (bitmap == null)
        {
            return;
        }
        int width = bitmap.Width;
        int height = bitmap.Height;
        // The pixels are copied into a managed array as width*4 bytes per row, and in memory each
        // pixel is stored as B, G, R, A.
        BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        byte[] pixels = new byte[width * height * 4];
        Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
        int stride = width * 4;
        int index = 0;
        int row = 0;
        // Both loops stop one short, so the last row and last column keep their values. The extra
        // index += 4 after each row skips that unprocessed last pixel to reach the next row's
        // start.
        while (row < height - 1)
        {
            int column = 0;
            while (column < width - 1)
            {
                // The neighbour is the pixel diagonally below and to the right. It lies later in
                // the array and has not been written yet, so every pixel is computed from original
                // values.
                int neighbor = index + stride + 4;
                // Each channel is own minus neighbour plus the colour's channel, clamped to
                // 0..255. For example, 100 - 30 + 40 gives 110, and 100 - 200 + 40 gives -60,
                // which is clamped to 0. The alpha byte at index + 3 is never changed.
                int value = pixels[index] - pixels[neighbor] + color.B;
                if (value > 255)
                {
                    value = 255;
                }
                if (value < 0)
                {
                    value = 0;
                }
                pixels[index] = (byte)value;
                value = pixels[index + 1] - pixels[neighbor + 1] + color.G;
                if (value > 255)
                {
                    value = 255;
                }
                if (value < 0)
                {
                    value = 0;
                }
                pixels[index + 1] = (byte)value;
                value = pixels[index + 2] - pixels[neighbor + 2] + color.R;
                if (value > 255)
                {
                    value = 255;
                }
                if (value < 0)
                {
                    value = 0;
                }
                pixels[index + 2] = (byte)value;
                column++;
                index = index + 4;
            }
            row++;
            index = index + 4;
        }
        // The modified bytes must be copied back before UnlockBits, or the bitmap keeps its old
        // pixels.
        Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
        bitmap.UnlockBits(data);
    }

    /// <summary>
    /// 按指定颜色叠加位图点阵。
    /// </summary>
    /// <param name="bitmap">需叠加的位图。</param>
    /// <param name="color">叠加色。</param>
    public static void ApplyEmbossReverse(Bitmap bitmap, Color color)
    {
        if (bitmap == null)
        {
            return;
        }
        int width = bitmap.Width;
        int height = bitmap.Height;
        BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        byte[] pixels = new byte[width * height * 4];
        Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
        int stride = width * 4;
        // The pass starts at the last pixel and walks backwards, so the first row and first column
        // keep their values.
        int index = stride * height - 4;
        int row = height - 1;
        while (row > 0)
        {
            int column = width - 1;
            while (column > 0)
            {
                // The neighbour is diagonally above and to the left. It is earlier in the array
                // and has not been written yet, so this pass also reads only original values.
                int neighbor = index - stride - 4;
                int value = pixels[index] - pixels[neighbor] + color.B;
                if (value > 255)
                {
                    value = 255;
                }
                if (value < 0)
                {
                    value = 0;
                }
                pixels[index] = (byte)value;
                value = pixels[index + 1] - pixels[neighbor + 1] + color.G;
                if (value > 255)
                {
                    value = 255;
                }
                if (value < 0)
                {
                    value = 0;
                }
                pixels[index + 1] = (byte)value;
                value = pixels[index + 2] - pixels[neighbor + 2] + color.R;
                if (value > 255)
                {
                    value = 255;
                }
                if (value < 0)
                {
                    value = 0;
                }
                pixels[index + 2] = (byte)value;
                column--;
                index = index - 4;
            }
            row--;
            // After width - 1 steps the index sits at column 0. This extra step moves it to the
            // last pixel of the row above.
            index = index - 4;
        }
        Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
        bitmap.UnlockBits(data);
    }

    /// <summary>
    /// 选择GIF动画的第一帧。
    /// </summary>
    /// <param name="image">图像。</param>
    /// <returns>图像。</returns>
    public static Image SelectFirstFrame(Image image)
    {
        if (image == null)
        {
            return image;
        }
        // Only animatable images with at least one frame dimension are changed. The frame is
        // selected on the passed instance, which is returned as is, and null passes straight
        // through.
        if (ImageAnimator.CanAnimate(image) && image.FrameDimensionsList != null && image.FrameDimensionsList.Length != 0)
        {
            image.SelectActiveFrame(new FrameDimension(image.FrameDimensionsList[0]), 0);
        }
        return image;
    }
}
