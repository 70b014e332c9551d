/*
 * Recolors a bitmap into one tint color whose opacity follows how dark each source pixel is.
 * ApplyTint checks its inputs, brings the bitmap to 32bpp ARGB and passes it to TintFilter.
 * Process copies the pixels out, ColorKey computes each output pixel, and the result is copied
 * into a new premultiplied bitmap. Light pixels become transparent and dark ones keep their alpha.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal static class ImageExtensions
{
    internal class TintFilter
    {

        private float red;

        private float green;

        private float blue;

        private const float LowerThreshold = 0.05f;

        private const float UpperThreshold = 0.3f;

        internal TintFilter(Color color) : this(color.ToArgb())
        {
        }

        /// <summary>
        /// Keeps only the red, green and blue bytes, each scaled to 0..1; the tint's alpha byte is
        /// dropped.
        /// </summary>
        internal TintFilter(int argb)
        {
            this.red = (float)((argb >> 16) & 0xFF);
            this.green = (float)((argb >> 8) & 0xFF);
            this.blue = (float)(argb & 0xFF);
            this.red = red / 255.0f;
            this.green = green / 255.0f;
            this.blue = blue / 255.0f;
        }

        /// <summary>
        /// Width and height set the area locked in both bitmaps, starting at the top left. Pixels
        /// move as one block of width*height ints, which relies on rows of 32-bit pixels lying back
        /// to back.
        /// </summary>
        public void Process(Bitmap source, Bitmap target, int width, int height)
        {
            Rectangle area = new Rectangle(0, 0, width, height);
            int count = width * height;
            var sourceData = source.LockBits(area, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int[] sourcePixels = new int[count];
            Marshal.Copy(sourceData.Scan0, sourcePixels, 0, count);
            source.UnlockBits(sourceData);
            int[] targetPixels = new int[count];

            Gray(sourcePixels, targetPixels, count);

            var targetData = target.LockBits(area, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);
            Marshal.Copy(targetPixels, 0, targetData.Scan0, count);
            target.UnlockBits(targetData);
        }

        private unsafe void Gray(int[] source, int[] target, int count)
        {
            fixed (int* sourcePointer = &source[0], targetPointer = &target[0])
            {
                uint* sourcePixel = (uint*)sourcePointer;
                uint* targetPixel = (uint*)targetPointer;

                ColorKey(sourcePixel, targetPixel, count);
            }
        }

        /// <summary>
        /// Writes count pixels. The output color is always the tint, and only alpha comes from the
        /// source pixel.
        /// </summary>
        private unsafe void ColorKey(uint* source, uint* target, int count)
        {
            uint* end = target + count;
            while (target < end)
            {
                uint pixel = *source;
                float pixelBlue = (float)(pixel & 0xFF);
                float pixelGreen = (float)((pixel & 0xFF00) >> 8);
                float pixelRed = (float)((pixel & 0xFF0000) >> 16);
                float alpha = (float)((pixel & 0xFF000000) >> 24);
                pixelBlue = pixelBlue / 255.0f;
                pixelGreen = pixelGreen / 255.0f;
                pixelRed = pixelRed / 255.0f;
                alpha = alpha / 255.0f;
                // Darkness is one minus the weighted luminance. Below 0.05 the pixel becomes fully
                // transparent, from 0.3 up it keeps its alpha, and in between alpha ramps
                // linearly: darkness 0.175 gives (0.175-0.05)/0.25 = 0.5, halving it.
                float darkness = 1.0f - (pixelRed * 0.299f + pixelGreen * 0.587f + pixelBlue * 0.114f);
                if(darkness < LowerThreshold)
                {
                    alpha = 0.0f;
                }
                else if(darkness < UpperThreshold)
                {
                    alpha *= (darkness - LowerThreshold) / (UpperThreshold - LowerThreshold);
                }
                alpha = alpha * 255.0f;
                pixel = (uint)(alpha + 0.5f);
                // Each channel is the tint times the 0..255 alpha, as the premultiplied target
                // format expects. A tint red of 1.0 with alpha 127.5 stores alpha 128 and red 128
                // after rounding.
                pixel = (pixel << 8) + (uint)(red * alpha + 0.5f);
                pixel = (pixel << 8) + (uint)(green * alpha + 0.5f);
                pixel = (pixel << 8) + (uint)(blue * alpha + 0.5f);
                *target = pixel;
                source++;
                target++;
            }
        }
    }
    internal static Image ApplyTint(this Image image, Color color, int width = 0, int height = 0)
    {
        // A fully transparent tint returns the same image instance, not a copy.
        if (color.A == 0)
            return image;

        Bitmap bitmap = image as Bitmap;
        if (bitmap == null)
            return null;

        // If either size is not positive, both fall back to the bitmap's full size.
        if (width <= 0 || height <= 0)
        {
            height = bitmap.Height;
            width = bitmap.Width;
            if (width <= 0 || height <= 0)
                return null;
        }

        // Converted marks a private copy that this method must dispose. The caller's bitmap is
        // never disposed here.
        bool converted = false;
        if (bitmap.PixelFormat != PixelFormat.Format32bppArgb)
        {
            bitmap = DoPixelFormat32bppArgb(bitmap);
            if (bitmap.PixelFormat != PixelFormat.Format32bppArgb)
            {
                bitmap.Dispose();
                return null;
            }
            converted = true;
        }

        Bitmap result = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
        result.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);
        var filter = new TintFilter(color.ToArgb());
        try
        {
            filter.Process(bitmap, result, width, height);
        }
        catch (ExternalException)
        {
            Bitmap copy = DoPixelFormat32bppArgb(bitmap);
            filter.Process(copy, result, width, height);
            copy.Dispose();
        }

        if (converted)
            bitmap.Dispose();
        return result;
    }

    /// <summary>
    /// Redraws source into a new 32bpp ARGB bitmap of the same size and resolution. The caller owns
    /// the result and must dispose it.
    /// </summary>
    private static Bitmap DoPixelFormat32bppArgb(Bitmap source)
    {
        Bitmap result = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
        result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        using (Graphics gr = Graphics.FromImage(result))
        {
            gr.DrawImage(source, new Rectangle(0, 0, result.Width, result.Height));
        }
        return result;
    }
}
