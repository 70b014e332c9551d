/*
 * Static GDI+ helpers for images. They place an image into a rectangle under a layout or size
 * mode, clipped to that rectangle, and they build gray-scale color matrices and draw gray copies
 * with them. They also emboss a 32-bit bitmap in place by subtracting a diagonal neighbour, and
 * pin an animated image to its first frame. The draw methods save the Graphics clip, intersect it
 * with the target rectangle and restore it afterwards, so callers keep their own clip.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders
{
    internal static class ImageRender
    {
        public static void Draw(Graphics graphics,
            Image image, Rectangle rectangle, ImageLayout layout)
        {
            if (image == null) return;
            Region region = graphics.Clip;
            graphics.IntersectClip(rectangle);
            Size size = image.Size;
            // Tile fills the whole rectangle with a repeating brush. Translating the brush to the
            // rectangle's corner makes the first tile start there instead of at the device origin.
            if (layout == ImageLayout.Tile) {
                using (TextureBrush brush = new TextureBrush(image,
                    WrapMode.Tile)) {
                    if (rectangle.Location != Point.Empty)
                        brush.TranslateTransform(
                            rectangle.Left, rectangle.Top);
                    graphics.FillRectangle(brush, rectangle);
                }
            } else {
                Rectangle destRect = Rectangle.Empty;
                switch (layout) {
                    // None keeps the image's own size at the rectangle's top-left corner; anything
                    // beyond the rectangle is cut off by the clip.
                    case ImageLayout.None:
                        destRect = rectangle;
                        destRect.Width = size.Width;
                        destRect.Height = size.Height;
                        break;
                    case ImageLayout.Center:
                        destRect = rectangle;
                        // An image narrower than the area is centered, e.g. area width 100 and
                        // image width 40 give X += 30. A wider image keeps its width from the left
                        // edge and is clipped. Height works the same way.
                        if (size.Width < destRect.Width) {
                            destRect.X += (destRect.Width - size.Width) / 2;
                            destRect.Width = size.Width;
                        } else {
                            destRect.Width = size.Width;
                        }
                        if (size.Height < destRect.Height) {
                            destRect.Y += (destRect.Height - size.Height) / 2;
                            destRect.Height = size.Height;
                        } else {
                            destRect.Height = size.Height;
                        }
                        break;
                    case ImageLayout.Stretch:
                        destRect = rectangle;
                        break;
                    case ImageLayout.Zoom:
                        // Zoom fits the whole image while keeping its aspect ratio: the smaller
                        // scale factor wins and the other axis is centered. E.g. area 100 x 50 and
                        // image 200 x 200 give w = 0.5 and h = 0.25, so the image becomes 50 x 50
                        // at X = Left + 25.
                        double w = (double)rectangle.Width / size.Width;
                        double h = (double)rectangle.Height / size.Height;
                        if (w < h) {
                            destRect.Width = rectangle.Width;
                            destRect.Height = (int)(w * size.Height);
                            destRect.X = rectangle.Left;
                            destRect.Y = rectangle.Top + (rectangle.Height - destRect.Height) / 2;
                        } else {
                            destRect.Width = (int)(h * size.Width);
                            destRect.Height = rectangle.Height;
                            destRect.X = rectangle.Left + (rectangle.Width - destRect.Width) / 2;
                            destRect.Y = rectangle.Top;
                        }
                        break;
                }
                graphics.DrawImage(image, destRect);
            }
            graphics.Clip = region;
        }

        public static void Draw(Graphics graphics, 
            Image image, Rectangle rectangle, ContentAlignment alignment, ImageSizeMode sizeMode)
        {
            if (image == null)
                return;
            Rectangle imageRect = new Rectangle(rectangle.Location, image.Size);
            // The image is resized only if Stretch is set and the area is larger in either
            // dimension, or if Shrink is set and the area is smaller in either dimension.
            // Otherwise it keeps its own size and is only aligned.
            if ((sizeMode & ImageSizeMode.Stretch) != 0 &&
                    (rectangle.Width > imageRect.Width || rectangle.Height > imageRect.Height) ||
                (sizeMode & ImageSizeMode.Shrink) != 0 &&
                    (rectangle.Width < imageRect.Width || rectangle.Height < imageRect.Height)) {
                // Scale sizes the image through Alignmentor.ZoomTo and then aligns it. Without
                // Scale the image takes exactly the area's size at the area's location, and
                // alignment plays no part.
                if ((sizeMode & ImageSizeMode.Scale) != 0) {
                    imageRect.Size = Alignmentor.ZoomTo(rectangle.Size, imageRect.Size, false);
                    imageRect = Alignmentor.Align(rectangle, imageRect, alignment);
                } else {
                    imageRect.Size = rectangle.Size;
                }
            } else {
                imageRect = Alignmentor.Align(rectangle, imageRect, alignment);
            }
            Region region = graphics.Clip;
            graphics.IntersectClip(rectangle);
            // The source rectangle is the whole image in pixels, so only imageRect decides any
            // scaling.
            graphics.DrawImage(image, imageRect, new Rectangle(Point.Empty, image.Size), GraphicsUnit.Pixel);
            graphics.Clip = region;
        }

        public static ColorMatrix GetGrayColorMatrix()
        {
            // The rows feed R, G, B, A and a constant into the output. The first three rows give
            // all three output colors the same weight, so every pixel comes out with equal R, G
            // and B. Alpha passes through unchanged, and the last row adds a fixed brightness
            // offset.
            float[][] matrixItems ={ 
                new float[] {0.2125f, 0.2125f, 0.2125f, 0, 0}, 
                new float[] {0.2577f, 0.2577f, 0.2577f, 0, 0}, 
                new float[] {0.0361f, 0.0361f, 0.0361f, 0, 0}, 
               new float[] {0, 0, 0, 1, 0}, 
               new float[] {0.38f, 0.38f, 0.38f, 0, 1}}; 
            return new ColorMatrix(matrixItems);
        }

        public static ColorMatrix GetGrayColorMatrix(Color grayColor)
        {
            float[][] matrixItems ={ new float[] {0.2125f, 0.2125f, 0.2125f, 0, 0}, 
               new float[] {0.2577f, 0.2577f, 0.2577f, 0, 0}, 
               new float[] {0.0361f, 0.0361f, 0.0361f, 0, 0}, 
               new float[] {0, 0, 0, 1, 0}, 
               new float[] {0.49370f * (grayColor.R / (float)225), 
                   0.49370f * (grayColor.G / (float)225), 
                   0.49370f * (grayColor.B / (float)225), 0, 1}}; 
            return new ColorMatrix(matrixItems);
        }

        public static ImageAttributes GetGrayImageAttribute()
        {
            ImageAttributes attributes = new ImageAttributes();
            attributes.ClearColorKey();
            attributes.SetColorMatrix(GetGrayColorMatrix());
            return attributes;
        }

        public static ImageAttributes GetGrayImageAttribute(Color grayColor)
        {
            ImageAttributes attributes = new ImageAttributes();
            attributes.ClearColorKey();
            attributes.SetColorMatrix(GetGrayColorMatrix(grayColor));
            return attributes;
        }

        public static Image GrayImage(Image image)
        {
            // The copy is a new 32-bit ARGB bitmap of the same size, cleared to transparent before
            // drawing so that transparent source pixels stay transparent. The caller owns the
            // returned image and must dispose it; the source image is left unchanged.
            Image grayImage = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            ImageAttributes attribute = GetGrayImageAttribute();
            Graphics graphics = Graphics.FromImage(grayImage);
            graphics.Clear(Color.Transparent);
            graphics.DrawImage(image,
              new Rectangle(Point.Empty, image.Size),
              0, 0, image.Width, image.Height,
              GraphicsUnit.Pixel, attribute);
            graphics.Dispose();
            attribute.Dispose();
            return grayImage;
        }

        public static Image GrayImage(Image image, Color grayColor)
        {
            // Works like GrayImage(Image) but uses the tinted matrix from
            // GetGrayColorMatrix(grayColor).
            Image grayImage = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            ImageAttributes attribute = GetGrayImageAttribute(grayColor);
            Graphics graphics = Graphics.FromImage(grayImage);
            graphics.Clear(Color.Transparent);
            graphics.DrawImage(image,
              new Rectangle(Point.Empty, image.Size),
              0, 0, image.Width, image.Height,
              GraphicsUnit.Pixel, attribute);
            graphics.Dispose();
            attribute.Dispose();
            return grayImage;
        }

        /// <summary>
        /// Locks the bitmap as 32bpp ARGB and edits a byte copy of it. In memory each pixel is
        /// stored B, G, R, A, so offsets 0, 1 and 2 are blue, green and red, and alpha is never
        /// touched.
        /// </summary>
        public static void Insert(Bitmap bitmap, Color color)
        {
            if (bitmap == null)
                return;
            int w = bitmap.Width;
            int h = bitmap.Height;
            BitmapData backImageData = bitmap.LockBits(
                new Rectangle(0, 0, w, h),
                ImageLockMode.ReadWrite,
                PixelFormat.Format32bppArgb);
            byte[] sourceByteArray = new byte[w * h * 4];
            Marshal.Copy(backImageData.Scan0, sourceByteArray, 0, sourceByteArray.Length);
            int stride = w * 4;
            int s = 0;
            // The last row and last column are skipped because they have no lower-right neighbour.
            // Walking forward, the neighbour at t = s + stride + 4 has not been rewritten yet, so
            // every pixel is computed from original values.
            for (int y = 0; y < h - 1; y++) {
                for (int x = 0; x < w - 1; x++) {
                    int t = s + stride + 4;
                    // Each channel becomes its own value minus the diagonal neighbour's value plus
                    // the matching channel of color, clamped to 0..255. E.g. 100 - 150 + 30 = -20
                    // gives 0.
                    int a = sourceByteArray[s] - sourceByteArray[t] + color.B;
                    if (a > 255) a = 255;
                    if (a < 0) a = 0;
                    sourceByteArray[s] = (byte)a;

                    a = sourceByteArray[s + 1] - sourceByteArray[t + 1] + color.G;
                    if (a > 255) a = 255;
                    if (a < 0) a = 0;
                    sourceByteArray[s + 1] = (byte)a;

                    a = sourceByteArray[s + 2] - sourceByteArray[t + 2] + color.R;
                    if (a > 255) a = 255;
                    if (a < 0) a = 0;
                    sourceByteArray[s + 2] = (byte)a;
                    
                    s += 4;
                }
                // Skips the row's last pixel so that s starts the next row at column 0.
                s += 4;
            }

            Marshal.Copy(sourceByteArray, 0, backImageData.Scan0, sourceByteArray.Length);
            bitmap.UnlockBits(backImageData);
        }

        public static void Raised(Bitmap bitmap, Color color)
        {
            if (bitmap == null)
                return;
            int w = bitmap.Width;
            int h = bitmap.Height;
            BitmapData backImageData = bitmap.LockBits(
                new Rectangle(0, 0, w, h),
                ImageLockMode.ReadWrite,
                PixelFormat.Format32bppArgb);
            byte[] sourceByteArray = new byte[w * h * 4];
            Marshal.Copy(backImageData.Scan0, sourceByteArray, 0, sourceByteArray.Length);
            int stride = w * 4;
            // Mirror of Insert. Starting at the last pixel and walking backward, each pixel takes
            // the difference from its upper-left neighbour at t = s - stride - 4. That neighbour
            // is visited later, so it still holds its original value. The first row and first
            // column are skipped.
            int s = (stride * h) - 4;
            for (int y = h - 1; y > 0; y--) {
                for (int x = w - 1; x > 0; x--) {
                    int t = s - stride - 4;
                    int a = sourceByteArray[s] - sourceByteArray[t] + color.B;
                    if (a > 255) a = 255;
                    if (a < 0) a = 0;
                    sourceByteArray[s] = (byte)a;

                    a = sourceByteArray[s + 1] - sourceByteArray[t + 1] + color.G;
                    if (a > 255) a = 255;
                    if (a < 0) a = 0;
                    sourceByteArray[s + 1] = (byte)a;

                    a = sourceByteArray[s + 2] - sourceByteArray[t + 2] + color.R;
                    if (a > 255) a = 255;
                    if (a < 0) a = 0;
                    sourceByteArray[s + 2] = (byte)a;
                    s -= 4;
                }
                // Skips column 0 so that s lands on the last pixel of the row above.
                s -= 4;
            }

            Marshal.Copy(sourceByteArray, 0, backImageData.Scan0, sourceByteArray.Length);
            bitmap.UnlockBits(backImageData);
        }
        
        /// <summary>
        /// Animated images are switched to frame 0 of their first frame dimension, so later draws
        /// show that frame. The same instance is returned, changed in place, and null passes
        /// through.
        /// </summary>
        public static Image NormalizeMultipleFrameImage(Image image)
        {
            if (image == null) return image;
            if (ImageAnimator.CanAnimate(image))
                if (image.FrameDimensionsList != null)
                    if (image.FrameDimensionsList.Length != 0)
                        image.SelectActiveFrame(
                            new FrameDimension(image.FrameDimensionsList[0]), 0);
            return image;
        }
    }
}
