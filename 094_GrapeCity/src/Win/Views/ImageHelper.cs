/*
 * Draws bitmaps into a rectangle of a GDI graphics wrapper, with optional stretching,
 * aspect-preserving scaling, alignment and a grey disabled look. The public Draw works out the
 * target size and position, narrows the clip to the rectangle and calls DrawAtPoint. DrawAtPoint
 * picks the first frame, may build a greyed copy through a cached colour matrix, and hands the
 * result to InnerDrawTransparent. That last step lays the image over the existing pixels with raw
 * GDI blits and a transparency mask.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Spread = GrapeCity.Win.Spread;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Win.Spread.InputMan.CellType;
using Graphics = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics;
using Region = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Region;
using Bitmap = System.Drawing.Bitmap;

namespace GrapeCity.Win.Views
{
    internal sealed class ImageHelper
    {
        /// <summary>
        /// Cached disabled-look attributes, shared by all calls. SetDisabledAttribute rebuilds them
        /// only when none exist or a different mask colour is requested.
        /// </summary>
        static ImageAttributes _disabledImageAttribute = null;
        static Color _maskColor = Color.Empty;

        #region Draw
        /// <summary>
        /// Overload for System.Drawing graphics that goes straight to ImageRender with a WinForms
        /// ImageLayout. It skips the mask, disabled and clipping logic below.
        /// </summary>
        internal static void Draw(System.Drawing.Graphics graphics, Bitmap image, Rectangle rectangle, ImageLayout layout)
        {
            ImageRender.Draw(graphics, image, rectangle, layout);
        }
       
        internal static void Draw(Graphics g32, Bitmap image, Rectangle rectangle, Color color, ImageSizeMode imageSizeMode, bool p, bool disabled)
        {
            Draw(g32, image, rectangle, AlignHorizontal.Center, AlignVertical.Middle, color, imageSizeMode, p, disabled);
        }
        public static void Draw(Graphics graphics, Bitmap image, Rectangle rectangle, AlignHorizontal alignHorizontal, AlignVertical alignVertical, Color maskColor, ImageSizeMode sizeMode, bool maintainScale, bool disabled)
        {
            if (image == null || rectangle.Size.IsEmpty || rectangle.Height <= 0 || rectangle.Width <= 0)
            {
                return;
            }
            // drawRect starts at the origin and its size comes from the size mode. Any mode other
            // than Normal or Stretch leaves the size empty.
            Rectangle drawRect = Rectangle.Empty;
            switch (sizeMode)
            {
                case ImageSizeMode.Normal:
                    drawRect.Size = image.Size;
                    break;
                case ImageSizeMode.Stretch:
                    {
                        if (maintainScale)
                        {
                            // Uses the tighter of the two ratios so that the whole image fits. A
                            // 100x50 image in a 40x40 rectangle gives min(0.4, 0.8) = 0.4, so it
                            // is drawn at 40x20; the int casts truncate any fractions.
                            float scale = Math.Min(
                                (float)rectangle.Width / (float)image.Width,
                                (float)rectangle.Height / (float)image.Height
                                );
                            drawRect.Size = new Size((int)(image.Width * scale), (int)(image.Height * scale));
                        }
                        else
                        {
                            drawRect.Size = rectangle.Size;
                        }
                        break;
                    }
                default:
                    break;
            }

            // Alignmentor gives the offset of the draw size inside the rectangle size, and adding
            // the rectangle's location makes that offset absolute. If Align returns (0,10) for a
            // centred 40x20 image in a 40x40 rectangle at (100,200), the image lands at (100,210).
            drawRect.Offset(Alignmentor.Align(rectangle.Size, drawRect.Size, GrapeCity.Win.Views.Drawing.TextRenderHelper.GetContentAlignment((GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment)alignHorizontal, (GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment)alignVertical)));
            drawRect.Offset(rectangle.Location);
            // The current clip is saved and intersected with the target rectangle while drawing.
            // The saved region is then restored and disposed.
            Region r32 = graphics.GetClip();
            graphics.SetClip(rectangle, CombineMode.Intersect);
            DrawAtPoint(graphics, image, new Rectangle(drawRect.Location, drawRect.Size), maskColor, disabled);
            graphics.SetClip(r32);
            r32.Dispose();
        }
        #endregion

        #region DrawAtPoint
        /// <summary>
        /// Always draws frame 0 of the first frame dimension, so multi-frame images show their
        /// first frame. Selecting that frame also changes the bitmap's active frame for anyone else
        /// using it.
        /// </summary>
        private static void DrawAtPoint(Graphics graphics, Bitmap image, Rectangle rectangle, Color maskColor, bool disabled)
        {
            var frameDimension = new FrameDimension(image.FrameDimensionsList[0]);
            image.SelectActiveFrame(frameDimension, 0);

            Bitmap f = null;
            // The greyed copy is a new bitmap owned by this method and disposed right after
            // drawing, so the caller's image is left unchanged.
            if (disabled)
            {
                SetDisabledAttribute(maskColor);
                f = FilterColor(image, _disabledImageAttribute);
            }
            InnerDrawTransparent(graphics, f ?? image, rectangle);
            if (f != null)
            {
                f.Dispose();
            }
        }

        /// <summary>
        /// GDI+ multiplies each pixel, as a row vector, by this 5x5 matrix. Rows 0-2 put the same
        /// weight in the red, green and blue columns, so all three outputs equal one weighted sum
        /// of the input channels, which gives grey. Row 3 keeps alpha unchanged, and row 4 adds a
        /// constant offset to each colour channel.
        /// </summary>
        static void SetDisabledAttribute(Color maskColor)
        {
            if (_disabledImageAttribute == null || _maskColor != maskColor)
            {
                _maskColor = maskColor;
                float[][] colorMatrixElements = new float[5][];
                ColorMatrix grayMatrix;
                if (maskColor == Color.Empty)
                {
                    colorMatrixElements[0] = new float[5] { 0.2125f, 0.2125f, 0.2125f, 0f, 0f };
                    colorMatrixElements[1] = new float[5] { 0.2577f, 0.2577f, 0.2577f, 0f, 0f };
                    colorMatrixElements[2] = new float[5] { 0.0361f, 0.0361f, 0.0361f, 0f, 0f };
                    colorMatrixElements[3] = new float[5] { 0.0f, 0.0f, 0.0f, 1f, 0f };
                    colorMatrixElements[4] = new float[5] { 0.38f, 0.38f, 0.38f, 0.0f, 1 };
                }
                else
                {
                    // With a mask colour, the offset for each channel is scaled by that channel of
                    // the mask colour, which tints the grey. A channel value of 0 adds no offset,
                    // so black gives the plain weighted grey.
                    float rf = maskColor.R / 225f;
                    float gf = maskColor.G / 225f;
                    float bf = maskColor.B / 225f;
                    colorMatrixElements[0] = new float[5] { 0.2125f, 0.2125f, 0.2125f, 0f, 0f };
                    colorMatrixElements[1] = new float[5] { 0.2577f, 0.2577f, 0.2577f, 0f, 0f };
                    colorMatrixElements[2] = new float[5] { 0.0361f, 0.0361f, 0.0361f, 0f, 0f };
                    colorMatrixElements[3] = new float[5] { 0.0f, 0.0f, 0.0f, 1f, 0f };
                    colorMatrixElements[4] = new float[5] { 0.4937f * rf, 0.4937f * gf, 0.4937f * bf, 0.0f, 1 };
                }
                grayMatrix = new ColorMatrix(colorMatrixElements);
                _disabledImageAttribute = new ImageAttributes();
                _disabledImageAttribute.ClearColorKey();
                _disabledImageAttribute.SetColorMatrix(grayMatrix);
            }
        }

        /// <summary>
        /// Renders the image through the attributes into a new 32-bit ARGB bitmap of the same pixel
        /// size. The bitmap starts fully transparent so that alpha is kept. The caller owns the
        /// result and must dispose it.
        /// </summary>
        static Bitmap FilterColor(Bitmap image, ImageAttributes imageAttributes)
        {
            var result = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            System.Drawing.Graphics resultGraphics = System.Drawing.Graphics.FromImage(result);
            var rect = new Rectangle(0, 0, image.Width, image.Height);
            resultGraphics.Clear(Color.Transparent);
            resultGraphics.DrawImage(image, rect, 0, 0, rect.Width, rect.Height, System.Drawing.GraphicsUnit.Pixel, imageAttributes);

            resultGraphics.Dispose();
            return result;
        }

        /// <summary>
        /// Composites the bitmap onto the destination device context through a buffer the size of
        /// the target rectangle. The destination pixels are copied into the buffer, the image is
        /// XORed in, the mask is ANDed in, the image is XORed again, and the buffer is copied back.
        /// Where the AND leaves a pixel unchanged, the two XORs cancel and the background shows.
        /// Where the AND clears it, the image pixel remains. The image and the mask are both
        /// stretched from full image size to the rectangle.
        /// </summary>
        static void InnerDrawTransparent(Graphics graphics, Bitmap image, Rectangle rectangle)
        {
            CompatibleDeviceContext imageContext = new CompatibleDeviceContext(graphics.DeviceContext);
            Graphics imageGraphics = new Graphics(imageContext);
            // GetHbitmap and CreateHBitmapTransparencyMask each create a new GDI bitmap, and both
            // are deleted at the end of this method.
            IntPtr imageBitmap = image.GetHbitmap();
            IntPtr oldImageObject = UnsafeNativeMethods.SelectObject(imageGraphics.DeviceContext.Handle, imageBitmap);

            CompatibleDeviceContext maskContext = new CompatibleDeviceContext(graphics.DeviceContext);
            Graphics maskGraphics = new Graphics(maskContext);
            IntPtr maskBitmap = ControlPaint.CreateHBitmapTransparencyMask(image);
            IntPtr oldMaskObject = UnsafeNativeMethods.SelectObject(maskGraphics.DeviceContext.Handle, maskBitmap);

            CompatibleDeviceContext bufferContext = new CompatibleDeviceContext(graphics.DeviceContext);
            Graphics bufferGraphics = new Graphics(bufferContext);
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Bitmap bufferBitmap = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Bitmap(graphics, rectangle.Width, rectangle.Height);
            IntPtr hBitmap = UnsafeNativeMethods.SelectObject(bufferGraphics.DeviceContext.Handle, bufferBitmap.Handle);

            UnsafeNativeMethods.SetBkColor(bufferGraphics.DeviceContext.Handle, 0xFFFFFF);
            // COLORONCOLOR
            int oldStretchMode = UnsafeNativeMethods.SetStretchBltMode(bufferGraphics.DeviceContext.Handle, 3);
            UnsafeNativeMethods.BitBlt(bufferGraphics.DeviceContext.Handle, 0, 0, rectangle.Width, rectangle.Height, graphics.DeviceContext.Handle, rectangle.X, rectangle.Y, NativeConst.SRCCOPY);
            UnsafeNativeMethods.StretchBlt(bufferGraphics.DeviceContext.Handle, 0, 0, rectangle.Width, rectangle.Height, imageGraphics.DeviceContext.Handle, 0, 0, image.Width, image.Height, (uint)TernaryRasterOperations.SRCINVERT);
            UnsafeNativeMethods.StretchBlt(bufferGraphics.DeviceContext.Handle, 0, 0, rectangle.Width, rectangle.Height, maskGraphics.DeviceContext.Handle, 0, 0, image.Width, image.Height, (uint)TernaryRasterOperations.SRCAND);
            UnsafeNativeMethods.StretchBlt(bufferGraphics.DeviceContext.Handle, 0, 0, rectangle.Width, rectangle.Height, imageGraphics.DeviceContext.Handle, 0, 0, image.Width, image.Height, (uint)TernaryRasterOperations.SRCINVERT);
            UnsafeNativeMethods.BitBlt(graphics.DeviceContext.Handle, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, bufferGraphics.DeviceContext.Handle, 0, 0, NativeConst.SRCCOPY);
            UnsafeNativeMethods.SetStretchBltMode(bufferGraphics.DeviceContext.Handle, oldStretchMode);

            // Each context gets its original object selected back before it is disposed. The two
            // HBITMAPs are deleted only after that, since GDI will not delete an object still
            // selected into a DC.
            UnsafeNativeMethods.SelectObject(bufferGraphics.DeviceContext.Handle, hBitmap);
            bufferGraphics.Dispose();
            bufferBitmap.Dispose();
            bufferContext.Dispose();

            UnsafeNativeMethods.SelectObject(imageGraphics.DeviceContext.Handle, oldImageObject);
            UnsafeNativeMethods.SelectObject(maskGraphics.DeviceContext.Handle, oldMaskObject);
            imageGraphics.Dispose();
            maskGraphics.Dispose();
            imageContext.Dispose();
            maskContext.Dispose();

            UnsafeNativeMethods.DeleteObject(imageBitmap);
            UnsafeNativeMethods.DeleteObject(maskBitmap);
        }
        #endregion
    }
}
