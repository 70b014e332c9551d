/*
 * Extension methods on GcGraphics for composing transforms and drawing images into rectangles.
 * Translate and Rotate layer a new transform on top of the current one and hand back the old
 * matrix, so callers can put it back after drawing. The stream and file overloads of DrawImage
 * only load an Image and pass it to the third overload. That overload turns the target, clip,
 * alignment and sizing mode into GDI+ rectangles and an ImageAlign, then makes one
 * GcGraphics.DrawImage call.
 */
using System.IO;
using System.Numerics;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.CalcEngine;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Text;
using PictureColorType = GrapeCity.Spreadsheet.Drawing.PictureColorType;
using Image = GrapeCity.Documents.Drawing.Image;
using Rectangle = GrapeCity.Drawing.Rectangle;

namespace GrapeCity.Spreadsheet.IO.Pdf
{
    static class PdfExtensions
    {
        /// <summary>
        /// Returns the transform in force before the call; assign it back to graphics.Transform to
        /// restore it. The identity check only skips a needless multiply: on an identity transform,
        /// Translate(10, 20) leaves a plain 10, 20 translation.
        /// </summary>
        public static Matrix3x2 Translate(this GcGraphics graphics, double x, double y)
        {
            Matrix3x2 prevMatrix = graphics.Transform;

            Matrix3x2 tMatrix = Matrix3x2.CreateTranslation((float)x, (float)y);

            if (!prevMatrix.IsIdentity)
            {
                // The product is previous × translation, so with System.Numerics row vectors a
                // point goes through the old transform first and is then shifted.
                tMatrix = Matrix3x2.Multiply(prevMatrix, tMatrix);
            }
            graphics.Transform = tMatrix;
            return prevMatrix;
        }
        /// <summary>
        /// Follows the same pattern as Translate; angel is in radians, as Matrix3x2.CreateRotation
        /// expects, and the turn is about the point (x, y).
        /// </summary>
        public static Matrix3x2 Rotate(this GcGraphics graphics, float angel, float x, float y)
        {
            Matrix3x2 prevMatrix = graphics.Transform;
            Matrix3x2 tMatrix = Matrix3x2.CreateRotation(angel, new Vector2(x, y));

            if (!prevMatrix.IsIdentity)
            {
                tMatrix = Matrix3x2.Multiply(prevMatrix, tMatrix);
            }
            graphics.Transform = tMatrix;
            return prevMatrix;
        }

        public static void DrawImage(this GcGraphics graphics, Stream imgStream,
            Rectangle bounds, SizingMode sizingMode,
            Rectangle? clipBounds = null, RectAlignment rectAlignment = RectAlignment.Unspecified)
        {
            Image img = Image.FromStream(imgStream);
            DrawImage(graphics, img, bounds, sizingMode, clipBounds, rectAlignment);
        }
        public static void DrawImage(this GcGraphics graphics, string filePath,
            Rectangle bounds, SizingMode sizingMode,
            Rectangle? clipBounds = null, RectAlignment rectAlignment = RectAlignment.Unspecified)
        {
            // When the file is absent, nothing is drawn and no error is raised.
            if (File.Exists(filePath))
            {
                Image img = Image.FromFile(filePath);
                DrawImage(graphics, img, bounds, sizingMode, clipBounds, rectAlignment);
            }
        }
        public static void DrawImage(this GcGraphics graphics, Image pdfImage,
            Rectangle bounds, SizingMode sizingMode,
            Rectangle? clipBounds = null, RectAlignment rectAlignment = RectAlignment.Unspecified)
        {
            System.Drawing.RectangleF rect;
            System.Drawing.RectangleF clipRect;
            // With a clip, the clip box is clipBounds itself and the image box is a rectangle of
            // the bounds' width and height, placed inside it by GetAlignRectangle; without one,
            // both boxes are bounds.
            if (clipBounds != null)
            {
                clipRect = PdfPrintingContext.ConvertToGdiPlus(clipBounds.Value);
                rect = PdfPrintingContext.ConvertToGdiPlus(
                    clipBounds.Value.GetAlignRectangle(bounds.Width, bounds.Height, rectAlignment));
            }
            else
            {
                rect = clipRect = PdfPrintingContext.ConvertToGdiPlus(bounds);
            }

            ImageAlignHorz imageAlignHorz = ImageAlignHorz.Center;
            ImageAlignVert imageAlignVert = ImageAlignVert.Center;
            bool isCustom = false;
            switch (rectAlignment)
            {
                case RectAlignment.Top:
                    imageAlignVert = ImageAlignVert.Top;
                    break;
                case RectAlignment.Bottom:
                    imageAlignVert = ImageAlignVert.Bottom;
                    break;
                case RectAlignment.Left:
                    imageAlignHorz = ImageAlignHorz.Left;
                    break;
                case RectAlignment.Right:
                    imageAlignHorz = ImageAlignHorz.Right;
                    break;
                case RectAlignment.BottomLeft:
                    imageAlignHorz = ImageAlignHorz.Left;
                    imageAlignVert = ImageAlignVert.Bottom;
                    break;
                case RectAlignment.BottomRight:
                    imageAlignHorz = ImageAlignHorz.Right;
                    imageAlignVert = ImageAlignVert.Bottom;
                    break;
                case RectAlignment.TopLeft:
                    imageAlignHorz = ImageAlignHorz.Left;
                    imageAlignVert = ImageAlignVert.Top;
                    break;
                case RectAlignment.TopRight:
                    imageAlignHorz = ImageAlignHorz.Right;
                    imageAlignVert = ImageAlignVert.Top;
                    break;
                case RectAlignment.Center:
                    break;
                // Unspecified, the parameter default, lands here too, so a call that passes no
                // alignment always ends with ImageAlign.StretchImage, whatever the sizing mode.
                default:
                    isCustom = true;
                    break;
            }

            bool stretchWidth;
            bool stretchHeight;
            // Custom and Fill force the stretch path whatever the alignment; Original keeps the
            // aligned image with both stretch flags false; any other mode keeps the alignment but
            // passes true for both stretch flags.
            switch (sizingMode)
            {
                case SizingMode.Custom:
                    isCustom = true;
                    stretchWidth = false;
                    stretchHeight = false;
                    break;
                case SizingMode.Original:
                    stretchWidth = false;
                    stretchHeight = false;
                    break;
                case SizingMode.Fill:
                    isCustom = true;
                    stretchWidth = true;
                    stretchHeight = true;
                    break;
                default:
                    stretchWidth = true;
                    stretchHeight = true;
                    break;
            }

            ImageAlign imageAlign = isCustom ? ImageAlign.StretchImage : new ImageAlign(
                          imageAlignHorz,
                          imageAlignVert,
                          stretchWidth,
                          stretchHeight,
                          true,
                          false,
                          false);

            graphics.DrawImage(pdfImage, rect, clipRect, imageAlign);
        }
    }
}
