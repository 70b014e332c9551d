/*
 * Paints a Picture control onto a GDI+ Graphics in three steps: background fill, border, then the
 * image. DrawBorder returns the rectangle shrunk by the border's full thickness, and DrawImage
 * uses that smaller rectangle as both the image area and the clip region. SizeMode sets placement:
 * Normal draws the image at natural size, aligned by GetClipBounds. Zoom scales it, keeping the
 * aspect ratio, through GetZoomBounds. Any other mode stretches it over the whole area.
 */
using System;
using System.Drawing;
using System.IO;

namespace GrapeCity.QuaveRen.SectionReportModel.Design
{
  internal static class PictureDesignTimeRenderer
  {
    public static void DrawContent(Graphics graphics, RectangleF devRect, Picture picture)
    {
      // Empty and Transparent back colours skip the fill.
      if (picture.BackColor != Color.Empty && picture.BackColor != Color.Transparent)
      {
        using (SolidBrush fillBrush = new SolidBrush(picture.BackColor))
        {
          graphics.FillRectangle(fillBrush, devRect);
        }
      }
      devRect = DrawBorder(graphics, devRect, picture);
      DrawImage(graphics, devRect, picture);
    }

    private static RectangleF DrawBorder(Graphics graphics, RectangleF devRect, Picture picture)
    {
      // With no visible border the rectangle is returned unchanged and the image fills it.
      if (picture.LineStyle == LineStyle.None || picture.LineColor == Color.Transparent || picture.LineColor == Color.Empty
                || picture.LineWeight <= 0)
      {
        return devRect;
      }
      var scale = graphics.DpiY;
      // The weight is divided by 144 and scaled by the vertical DPI, for example weight 1 at 96
      // DPI gives about 0.67 px. Widths under one pixel are raised to 1 so thin borders stay
      // visible.
      var lineWidth = picture.LineWeight / 144 * scale;
      if (lineWidth < 1 && picture.LineWeight != 0)
      {
        lineWidth = 1;
      }
      using (Pen pen = new Pen(picture.LineColor, lineWidth))
      {
        // A double border uses a pen a third of the total width. The outer line is inset half a
        // pen and the inner line two pens further in, and the content starts half a pen beyond
        // that. With lineWidth 3 that gives lines at insets 0.5 and 2.5 and content at 3.
        if (picture.LineStyle == LineStyle.Double)
        {
          pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
          pen.Width = lineWidth / 3;
          devRect.Inflate(-pen.Width / 2, -pen.Width / 2);
          graphics.DrawRectangle(pen, devRect.X, devRect.Y, devRect.Width, devRect.Height);
          devRect.Inflate(-pen.Width * 2, -pen.Width * 2);
          graphics.DrawRectangle(pen, devRect.X, devRect.Y, devRect.Width, devRect.Height);
          devRect.Inflate(-pen.Width / 2, -pen.Width / 2);
        }
        else
        {
          // Insetting by half a pen keeps the centred stroke inside the rectangle; the second
          // half-pen inset after drawing moves the content past the stroke, for a total inset of
          // lineWidth.
          devRect.Inflate(-pen.Width / 2, -pen.Width / 2);
          // This cast holds only while each LineStyle value is exactly one more than its DashStyle
          // counterpart.
          pen.DashStyle = (System.Drawing.Drawing2D.DashStyle)((int)picture.LineStyle - 1); //rs to gdi+ mapping
          graphics.DrawRectangle(pen, devRect.X, devRect.Y, devRect.Width, devRect.Height);
          devRect.Inflate(-pen.Width / 2, -pen.Width / 2);
        }
        return devRect;
      }
    }

    private static void DrawImage(Graphics graphics, RectangleF devRect, Picture picture)
    {
      // Nothing is drawn without image data, or when the border has used up the whole area.
      if (picture.Image == null || devRect.Width <= 0 || devRect.Height <= 0)
        return;
      // The clip is saved and put back so the intersection does not affect later drawing on the
      // same Graphics.
      using (var oldClip = graphics.Clip.Clone())
      {
        graphics.IntersectClip(devRect);
        var bounds = devRect;
        // The image is decoded from its raw bytes on every call and disposed after drawing.
        var image = Image.FromStream(new MemoryStream(picture.Image.Data));
        var imageSize = GetImageSize(picture, image, graphics);
        switch (picture.SizeMode)
        {
          case SizeModes.Normal:
            bounds = GetClipBounds(devRect, imageSize, picture.PictureAlignment);
            // Normal mode cuts the position to whole pixels, truncating toward zero.
            bounds.X = (int)bounds.X;
            bounds.Y = (int)bounds.Y;
            break;
          case SizeModes.Zoom:
            bounds = GetZoomBounds(devRect, imageSize, picture.PictureAlignment);
            break;
          //default/fit: no calculation neccessary - stretch fills the whole area
        }
        graphics.DrawImage(image, bounds);
        image.Dispose();
        graphics.Clip = oldClip;
      }
    }

    /// <summary>
    /// WMF uses the decoded pixel size as is. EMF scales the decoded size from the image's
    /// resolution to the Graphics DPI. Other formats use the stored image's own size and
    /// resolution: 300 px at 300 DPI on a 96 DPI surface gives 96 px.
    /// </summary>
    private static SizeF GetImageSize(Picture picture, Image image, Graphics graphics)
    {
      if (picture.Image.RawFormat == GrapeCity.QuaveRen.Document.Drawing.Imaging.ImageFormat.Wmf)
      {
        return new SizeF(image.Width, image.Height);
      }
      if (picture.Image.RawFormat == GrapeCity.QuaveRen.Document.Drawing.Imaging.ImageFormat.Emf)
      {
        return new SizeF(((float)image.Width / image.HorizontalResolution * (float)graphics.DpiX), ((float)image.Height / image.VerticalResolution * (float)graphics.DpiY));
      }
      return new SizeF(((float)picture.Image.Width / picture.Image.HorizontalResolution * graphics.DpiX), ((float)picture.Image.Height / picture.Image.VerticalResolution * graphics.DpiY));
    }

    /// <summary>
    /// The image keeps its natural size and may extend past the bounds; the caller's clip cuts off
    /// the overflow. With bounds 100 wide and an image 60 wide, Center puts it 20 in from the left.
    /// Any alignment not listed falls through to top-left.
    /// </summary>
    public static RectangleF GetClipBounds(RectangleF bounds, SizeF imageSize,
      PictureAlignment pictAlign)
    {
      switch (pictAlign)
      {
        case PictureAlignment.TopRight:
          return new RectangleF(bounds.Right - imageSize.Width, bounds.Top,
            imageSize.Width, imageSize.Height);
        case PictureAlignment.Center:
          return new RectangleF(bounds.Left + (bounds.Width - imageSize.Width) / 2,
            bounds.Top + (bounds.Height - imageSize.Height) / 2,
            imageSize.Width, imageSize.Height);
        case PictureAlignment.BottomLeft:
          return new RectangleF(bounds.Left, bounds.Bottom - imageSize.Height,
            imageSize.Width, imageSize.Height);
        case PictureAlignment.BottomRight:
          return new RectangleF(bounds.Right - imageSize.Width, bounds.Bottom - imageSize.Height,
            imageSize.Width, imageSize.Height);
        default: //TopLeft
          return new RectangleF(bounds.Left, bounds.Top,
            imageSize.Width, imageSize.Height);
      }
    }

    /// <summary>
    /// The axis with the smaller scale ratio sets the size, and the image is aligned only along the
    /// other axis. With bounds 200x100 and a 100x100 image, the width ratio 2 beats the height
    /// ratio 1. The width becomes 100, and Center shifts X by 50.
    /// </summary>
    public static RectangleF GetZoomBounds(RectangleF bounds, SizeF imageSize,
      PictureAlignment pictAlign)
    {
      var imgRect = bounds;
      if ((bounds.Width / imageSize.Width) > (bounds.Height / imageSize.Height))
      {
        float newSizeX = bounds.Height / imageSize.Height * imageSize.Width;
        imgRect.Width = newSizeX;
        if (pictAlign == PictureAlignment.Center)
          imgRect.X += (bounds.Width - newSizeX) / 2;
        else if (pictAlign == PictureAlignment.TopRight || pictAlign == PictureAlignment.BottomRight)
          imgRect.X += bounds.Width - newSizeX;
      }
      else
      {
        float newSizeY = bounds.Width / imageSize.Width * imageSize.Height;
        imgRect.Height = newSizeY;
        if (pictAlign == PictureAlignment.Center)
          imgRect.Y += (bounds.Height - newSizeY) / 2;
        else if (pictAlign == PictureAlignment.BottomLeft || pictAlign == PictureAlignment.BottomRight)
          imgRect.Y += bounds.Height - newSizeY;
      }
      return imgRect;
    }
  }
}
