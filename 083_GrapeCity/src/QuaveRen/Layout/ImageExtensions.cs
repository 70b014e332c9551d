/*
 * Measures an image's size in twips. Images implementing IImageInternal report BitmapSize
 * directly. Other images are measured from a drawable copy, whose bounds are converted from points
 * or pixels.
 */
using System;
using System.Drawing;
using System.Windows;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Caching;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Cache;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Images;

namespace GrapeCity.QuaveRen.Layout
{
    internal static class ImageExtensions
    {
        public static Size<int> Measure(this IImage image)
        {
            // Images implementing IImageInternal supply their size without making a bitmap copy.
            var imageInternal = image as IImageInternal;
            if (imageInternal == null)
                return image.MeasureBitmap();
            return imageInternal.BitmapSize;
        }

        public static Size<int> MeasureBitmap(this IImage image)
        {
            var bmp = image.GetDrawImageCopy();
            // With no drawable copy, a 20 by 20 placeholder size is returned.
            if (bmp == null)
                return new Size<int>(20, 20);
            float w, h;
            GraphicsUnit g;
            RectangleF rect;
            using (bmp)
            {
                g = GraphicsUnit.Point;
                //width and height represented in points resolution
                rect = bmp.GetBounds(ref g);
                if (g == GraphicsUnit.Point)
                {
                    // One point is 20 twips, so a 10-point width becomes 200.
                    w = rect.Width * 20;
                    h = rect.Height * 20;
                }
                else if (g == GraphicsUnit.Pixel)
                {
                    // There are 1440 twips per inch, divided here by pixels per inch: 96 pixels at
                    // 96 dpi give 1440.
                    w = rect.Width * 1440 / Utils.DefaultDpi.HorizontalResolution;
                    h = rect.Height * 1440 / Utils.DefaultDpi.VerticalResolution;
                }
                else
                {
                    // Any other unit is unexpected, and the bitmap's pixel size is used in its
                    // place.
                    DiagContext.Layout.Assert(false);
                    w = bmp.Width * 1440 / Utils.DefaultDpi.HorizontalResolution;
                    h = bmp.Height * 1440 / Utils.DefaultDpi.VerticalResolution;
                }
            }
            // Rounded to the nearest whole twip.
            return new Size<int>((int) Math.Round(w), (int) Math.Round(h));
        }
    }
}
