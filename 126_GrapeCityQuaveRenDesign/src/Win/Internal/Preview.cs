/*
 * Renders a picture control onto a GDI+ surface by filling its background, drawing an optional
 * border, then drawing the image inside whatever area the border leaves. DrawContent runs these
 * steps in order, and DrawBorder hands the shrunken rectangle on to DrawImage. DrawImage decodes
 * the image, rasterizing SVG to PNG, and chooses the target rectangle from the size mode using
 * GetClipBounds or GetZoomBounds. The graphics clip is saved before the image is drawn and
 * restored afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Document.Drawing.Imaging;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal static class Preview
    {
        public static void DrawContent(Graphics graphics, RectangleF devRect, SectionReportModel.Picture picture)
        {
            // Empty and Transparent both skip the fill; any other color paints the whole rectangle
            // before the border and image go on top.
            if (picture.BackColor != Color.Empty)
            {
                if (picture.BackColor != Color.Transparent)
                {
                    using (var fillBrush = new SolidBrush(picture.BackColor))
                    {
                        graphics.FillRectangle(fillBrush, devRect);
                    }
                }
            }
            // The image gets the rectangle inside the border, so the two never overlap.
            devRect = DrawBorder(graphics, devRect, picture);

            DrawImage(graphics, devRect, picture);
        }

        private static RectangleF DrawBorder(Graphics graphics, RectangleF devRect, SectionReportModel.Picture picture)
        {
            // When there is no visible border, the rectangle comes back unchanged and the image
            // uses the full area.
            if (picture.LineStyle == SectionReportModel.LineStyle.None || picture.LineColor == Color.Transparent ||
                picture.LineColor == Color.Empty || picture.LineWeight <= 0) return devRect;

            // Converts the stored weight to device pixels using the vertical DPI, e.g. weight 3 at
            // 96 DPI gives 3/144*96 = 2 pixels.
            var scaledLineWeight = picture.LineWeight/144.0f * graphics.DpiY;
            // Keeps thin borders at least one pixel wide so they never vanish on low-DPI surfaces.
            if (scaledLineWeight < 1 && picture.LineWeight != 0) scaledLineWeight = 1;

            using (var pen = new Pen(picture.LineColor, scaledLineWeight))
            {
                // Double draws two solid strokes, each a third of the width, with a one-stroke gap
                // between them. For a width of 6 the strokes are 2 wide, and the insets of 1, 4
                // and 1 total 6, ending at the inner edge.
                if (picture.LineStyle == SectionReportModel.LineStyle.Double)
                {
                    pen.DashStyle = DashStyle.Solid;
                    pen.Width = scaledLineWeight/3;
                    devRect.Inflate(-pen.Width/2, -pen.Width/2);
                    graphics.DrawRectangle(pen, devRect.X, devRect.Y, devRect.Width, devRect.Height);
                    devRect.Inflate(-pen.Width*2, -pen.Width*2);
                    graphics.DrawRectangle(pen, devRect.X, devRect.Y, devRect.Width, devRect.Height);
                    devRect.Inflate(-pen.Width/2, -pen.Width/2);
                }
                else
                {
                    // GDI+ centres the stroke on the rectangle edge, so the code insets by half
                    // the pen width before drawing and again afterwards. The total inset equals
                    // the pen width.
                    devRect.Inflate(-pen.Width/2, -pen.Width/2);
                    // Assumes the LineStyle values after None line up one-for-one with DashStyle
                    // values.
                    pen.DashStyle = (DashStyle) ((int) picture.LineStyle - 1);
                    graphics.DrawRectangle(pen, devRect.X, devRect.Y, devRect.Width, devRect.Height);
                    devRect.Inflate(-pen.Width/2, -pen.Width/2);
                }

                return devRect;
            }
        }

        private static Image GetImage(SectionReportModel.Picture picture, RectangleF devRect)
        {
            // SVG is rasterized to a bitmap here; every other format is decoded straight from the
            // stored bytes. The caller owns and disposes the returned Image.
            switch (picture.Image.RawFormat.Guid)
            {
                case var guid when guid.Equals(ImageFormat.Svg.Guid):
                    MemoryStream imageStream = null;
                    var fitToRect = RectangleF.Empty;
                    // For Clip and Stretch, sizing and alignment are written into the SVG for
                    // devRect and the result is rendered at devRect's size. Other modes, or a null
                    // result from the helper, fall through to rendering at the image's natural
                    // size.
                    if (picture.SizeMode == SectionReportModel.SizeModes.Clip || picture.SizeMode == SectionReportModel.SizeModes.Stretch)
                    {
                        imageStream = SvgHelper.ApplyImageSizingToSvg(new MemoryStream(picture.Image.Data), devRect, picture.PictureAlignment,
                            picture.SizeMode == SectionReportModel.SizeModes.Clip, picture.SizeMode == SectionReportModel.SizeModes.Stretch, Win.ScalingFactor);
                        fitToRect = devRect;
                    }

                    if(imageStream == null)
                    {
                        imageStream = new MemoryStream(picture.Image.Data);
                        fitToRect = new RectangleF(PointF.Empty, picture.Image.Size);
                    }

                    return Image.FromStream(SvgHelper.ConvertToPng(imageStream, fitToRect));

                default:
                    return Image.FromStream(new MemoryStream(picture.Image.Data));
            }
        }

        private static void DrawImage(Graphics graphics, RectangleF devRect, SectionReportModel.Picture picture)
        {
            // Nothing is drawn when there is no image or when the border has used up the whole
            // rectangle.
            if (picture.Image == null || devRect.Width <= 0 || devRect.Height <= 0) return;

            // The clip is cloned so it can be restored at the end; intersecting it keeps Clip
            // images larger than the area from painting outside it.
            var clip = (Region) graphics.Clip.Clone();
            graphics.IntersectClip(devRect);

            var drawRect = devRect;
            var image = GetImage(picture, devRect);
            var imageSize = GetImageSize(picture, image, graphics);

            // Stretch and any unmatched mode leave drawRect equal to devRect, so the image is
            // scaled to fill it.
            switch (picture.SizeMode)
            {
                case SectionReportModel.SizeModes.Clip:
                    // An SVG in Clip mode was already rasterized to devRect's size in GetImage, so
                    // it is drawn across devRect unchanged.
                    if (!picture.Image.RawFormat.Guid.Equals(ImageFormat.Svg.Guid))
                    {
                        drawRect = GetClipBounds(devRect, imageSize, picture.PictureAlignment);
                        // Truncates the position to whole pixels; the casts round toward zero.
                        drawRect.X = (int) drawRect.X;
                        drawRect.Y = (int) drawRect.Y;
                    }
                    break;
                case SectionReportModel.SizeModes.Zoom:
                    drawRect = GetZoomBounds(devRect, imageSize, picture.PictureAlignment);
                    break;
            }
            graphics.DrawImage(image, drawRect);
            image.Dispose();

            graphics.Clip = clip;
            clip.Dispose();
        }

        /// <summary>
        /// Returns the image size in device pixels for the current surface. WMF and SVG use the
        /// decoded pixel size as it stands. EMF rescales the decoded image by its own resolution,
        /// and other formats use the model's stored size and resolution, e.g. 300 px at 150 DPI on
        /// a 96 DPI surface gives 192.
        /// </summary>
        private static SizeF GetImageSize(SectionReportModel.Picture picture, Image image, Graphics graphics)
        {

            var format = picture.Image.RawFormat;
            var checkFormat = Document.Drawing.Imaging.ImageFormat.Wmf;

            switch (format)
            {
                case var x when x == checkFormat:
                case var y when y == Document.Drawing.Imaging.ImageFormat.Svg:
                    return new SizeF(image.Width, image.Height);
                case var z when z == Document.Drawing.Imaging.ImageFormat.Emf:
                    return new SizeF(
                        image.Width/image.HorizontalResolution * graphics.DpiX,
                        image.Height/image.VerticalResolution * graphics.DpiY);
                default:
                    return new SizeF(
                        picture.Image.Width/picture.Image.HorizontalResolution * graphics.DpiX,
                        picture.Image.Height/picture.Image.VerticalResolution * graphics.DpiY);
            }
        }

        /// <summary>
        /// Places the image at its natural size, anchored to a corner or centred; TopLeft and any
        /// unlisted alignment fall to the default. The result may extend past bounds, and the
        /// caller's clip trims it. For example, Center with a width of 100 and an image width of 60
        /// starts 20 in from the left.
        /// </summary>
        public static RectangleF GetClipBounds(RectangleF bounds, SizeF imageSize, SectionReportModel.PictureAlignment pictAlign)
        {
            switch (pictAlign)
            {
                case SectionReportModel.PictureAlignment.TopRight:
                    return new RectangleF(bounds.Right - imageSize.Width, bounds.Top, imageSize.Width, imageSize.Height);
                case SectionReportModel.PictureAlignment.Center:
                    return new RectangleF(bounds.Left + (bounds.Width - imageSize.Width) / 2f,
                        bounds.Top + (bounds.Height - imageSize.Height) / 2f, imageSize.Width, imageSize.Height);
                case SectionReportModel.PictureAlignment.BottomLeft:
                    return new RectangleF(bounds.Left, bounds.Bottom - imageSize.Height, imageSize.Width, imageSize.Height);
                case SectionReportModel.PictureAlignment.BottomRight:
                    return new RectangleF(bounds.Right - imageSize.Width, bounds.Bottom - imageSize.Height, imageSize.Width, imageSize.Height);
                default:
                    return new RectangleF(bounds.Left, bounds.Top, imageSize.Width, imageSize.Height);
            }
        }

        /// <summary>
        /// Scales the image to fit inside bounds while keeping its aspect ratio, then aligns it on
        /// the free axis. For bounds of 200x100 and a 50x50 image, xRatio is 4 and yRatio is 2, so
        /// height limits the fit. Width becomes 100, and Center shifts X by 50.
        /// </summary>
        public static RectangleF GetZoomBounds(RectangleF bounds, SizeF imageSize, SectionReportModel.PictureAlignment pictAlign)
        {
            var r = bounds;
            var xRatio = bounds.Width / imageSize.Width;
            var yRatio = bounds.Height / imageSize.Height;

            if (xRatio > yRatio)
            {
                float Width = bounds.Height / imageSize.Height * imageSize.Width;
                r.Width = Width;

                if (pictAlign == SectionReportModel.PictureAlignment.Center)
                {
                    r.X += (bounds.Width - Width) / 2F;
                }
                else if (pictAlign == SectionReportModel.PictureAlignment.TopRight ||
                         pictAlign == SectionReportModel.PictureAlignment.BottomRight)
                {
                    r.X += (bounds.Width - Width);
                }
            }
            else
            {
                float height = bounds.Width / imageSize.Width * imageSize.Height;
                r.Height = height;

                if (pictAlign == SectionReportModel.PictureAlignment.Center)
                {
                    r.Y += (bounds.Height - height) / 2F;
                }
                else if (pictAlign == SectionReportModel.PictureAlignment.BottomLeft ||
                         pictAlign == SectionReportModel.PictureAlignment.BottomRight)
                {
                    r.Y += (bounds.Height - height);
                }
            }
            return r;
        }

    }
}
