/*
 * Converts device-independent drawing objects (images, pens, linear, radial, image and hatch
 * brushes) into Direct2D resources tied to a given render target or factory. Each method fills a
 * native property struct from the source object and creates an intermediate resource (a bitmap or
 * a gradient stop collection). It then builds the final brush or stroke style from that resource
 * and disposes the intermediate, so the caller only has to dispose the returned object.
 * CreateBitmapBrush gets its pixels from CreateBitmapFromImage. The gradient methods place their
 * geometry inside the rectangle passed in, while CreateRadialGradientBrushWithStops takes its
 * geometry from the brush's focal parameters instead.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.DX;
using GrapeCity.Documents.DX.Direct2D;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using Bitmap = GrapeCity.Documents.DX.Direct2D.Bitmap;
using DashStyle = GrapeCity.Documents.DX.Direct2D.DashStyle;
using GradientStop = GrapeCity.Documents.DX.Direct2D.GradientStop;
using LinearGradientBrush = GrapeCity.Documents.DX.Direct2D.LinearGradientBrush;
using RadialGradientBrush = GrapeCity.Documents.DX.Direct2D.RadialGradientBrush;

namespace GrapeCity.Documents.Devices
{
  internal static class Direct2DConverter
  {
    /// <summary>
    /// Returns null when the image yields no GcBitmap. Otherwise the pixels are uploaded into a
    /// Direct2D bitmap, using an opaque pixel format for opaque images and a premultiplied one for
    /// all others.
    /// </summary>
    internal static Bitmap CreateBitmapFromImage(IImage a, RenderTarget b)
    {
      bool flag;
      // When flag is true, this method disposes gcBitmap at the end and may change it in place.
      // When it is false, gcBitmap is never disposed here and is cloned before any change.
      var gcBitmap = a.ToGcBitmap(out flag);
      if (gcBitmap == null)
        return null;
      BitmapProperties bitmapProperties;
      GcBitmap gcBitmap2 = null;
      if (gcBitmap.Opaque)
      {
        bitmapProperties = new BitmapProperties(GrapeCity.Documents.Imaging.Windows.GallaNixGraphics.OpaquePixelFormat, gcBitmap.DpiX, gcBitmap.DpiY);
      }
      else
      {
        // The premultiplied pixel format needs premultiplied samples, so straight-alpha pixels are
        // converted in place before upload.
        if (!gcBitmap.Premultiplied)
        {
          // The clone keeps the conversion from changing the bitmap that was handed back without
          // ownership. gcBitmap2 remembers the clone so it can be disposed after upload.
          if (!flag)
            gcBitmap = gcBitmap2 = gcBitmap.Clone(false, false);
          gcBitmap.ConvertToPremultipliedAlpha();
        }
        bitmapProperties = new BitmapProperties(GrapeCity.Documents.Imaging.Windows.GallaNixGraphics.PremultipliedPixelFormat, gcBitmap.DpiX, gcBitmap.DpiY);
      }
      // The row stride is four bytes per pixel with no padding, so a 100-pixel-wide bitmap gives
      // 400-byte rows.
      Bitmap bitmap = b.CreateBitmap(new Size2L(gcBitmap.PixelWidth, gcBitmap.PixelHeight), gcBitmap.RawData, gcBitmap.PixelWidth * 4, bitmapProperties);
      // Exactly one of two things is disposed here: the owned source bitmap, or the clone made for
      // conversion. A bitmap that is not owned and was not cloned is left alone.
      if (flag)
      {
        gcBitmap.Dispose();
        return bitmap;
      }
      if (gcBitmap2 != null)
        gcBitmap2.Dispose();
      return bitmap;
    }

        internal static StrokeStyle CreateStrokeStyle(Pen a, Factory1 b)
        {
            StrokeStyleProperties properties = new StrokeStyleProperties();
            // Only Round and Bevel are mapped. Any other join leaves the struct's default value in
            // place.
            switch (a.LineJoin)
            {
                case PenLineJoin.Round:
                    properties.LineJoin = LineJoin.Round;
                    break;
                case PenLineJoin.Bevel:
                    properties.LineJoin = LineJoin.Bevel;
                    break;
            }
            properties.MiterLimit = a.MiterLimit;
            // A single pen cap drives the start, end and dash caps together. Unmatched cap values
            // keep the struct defaults.
            switch (a.LineCap)
            {
                case PenLineCap.Flat:
                    properties.StartCap = CapStyle.Flat;
                    properties.EndCap = CapStyle.Flat;
                    properties.DashCap = CapStyle.Flat;
                    break;
                case PenLineCap.Square:
                    properties.StartCap = CapStyle.Square;
                    properties.EndCap = CapStyle.Square;
                    properties.DashCap = CapStyle.Square;
                    break;
                case PenLineCap.Round:
                    properties.StartCap = CapStyle.Round;
                    properties.EndCap = CapStyle.Round;
                    properties.DashCap = CapStyle.Round;
                    break;
            }
            properties.DashOffset = a.DashOffset;
            float[] dashPattern = a.DashPattern;
            // A non-empty explicit pattern takes priority over DashStyle. The method returns early
            // with a Custom style that carries the pattern, and a null or empty pattern falls
            // through to the predefined styles.
            if (dashPattern != null && dashPattern.Length != 0)
            {
                properties.DashStyle = DashStyle.Custom;
                return StrokeStyle.Create(b, ref properties, dashPattern);
            }
            switch (a.DashStyle)
            {
                case GrapeCity.Documents.Drawing.DashStyle.Dash:
                    properties.DashStyle = DashStyle.Dash;
                    break;
                case GrapeCity.Documents.Drawing.DashStyle.DashDot:
                    properties.DashStyle = DashStyle.DashDot;
                    break;
                case GrapeCity.Documents.Drawing.DashStyle.DashDotDot:
                    properties.DashStyle = DashStyle.DashDotDot;
                    break;
                case GrapeCity.Documents.Drawing.DashStyle.Dot:
                    properties.DashStyle = DashStyle.Dot;
                    break;
                // Solid and any unrecognised style both end up as a solid line.
                default:
                    properties.DashStyle = DashStyle.Solid;
                    break;
            }
            return StrokeStyle.Create(b, ref properties);
        }

        internal static LinearGradientBrush CreateLinearGradientBrush(GrapeCity.Documents.Drawing.LinearGradientBrush a, RectF b, RenderTarget c)
        {
            GradientStop[] stopArray = null;
            var gradientStops = a.GradientStops;
            // With no stop collection, the gradient runs from StartColor at 0 to EndColor at 1.
            if (gradientStops == null)
            {
                stopArray = new GradientStop[2];
                stopArray[0] = new GradientStop { Color = new ColorF(a.StartColor), Position = 0f };
                stopArray[1] = new GradientStop { Color = new ColorF(a.EndColor), Position = 1f };
            }
            else
            {
                var count = gradientStops.Count;
                stopArray = new GradientStop[count + 2];
                stopArray[0] = new GradientStop { Color = new ColorF(a.StartColor), Position = 0f };
                stopArray[count + 1] = new GradientStop { Color = new ColorF(a.EndColor), Position = 1f };
                for (var i = 0; i < count; i++)
                {
                    stopArray[i + 1] = new GradientStop { Color = new ColorF(gradientStops[i].Color), Position = gradientStops[i].Offset };
                }
            }
            // Clamp repeats the end colours beyond the 0..1 range.
            var stopCollection = c.CreateGradientStopCollection(stopArray, stopArray.Length, Gamma.Mixed, ExtendMode.Clamp);
            // The brush's start and end points are mapped into rectangle b with PointFromRect.
            var properties = new LinearGradientBrushProperties()
            {
                StartPoint = b.PointFromRect(new Point2F(a.StartPoint)),
                EndPoint = b.PointFromRect(new Point2F(a.EndPoint))
            };
            // The stop collection is disposed once the brush has been created from it. Only the
            // brush goes back to the caller.
            var brush = c.CreateLinearGradientBrush(properties, new BrushProperties?(), stopCollection);
            ((DisposeBase)stopCollection).Dispose();
            return brush;
        }

    /// <summary>
    /// Returns null when the image gives no bitmap. Otherwise the image is tiled in both directions
    /// with linear interpolation.
    /// </summary>
    internal static BitmapBrush CreateBitmapBrush(GrapeCity.Documents.Drawing.ImageBrush a, RenderTarget b)
    {
      var bitmap = GrapeCity.Documents.Devices.Direct2DConverter.CreateBitmapFromImage(a.Image, b);
      if (bitmap == null)
        return null;
      var bitmapProperties = new BitmapBrushProperties()
      {
        ExtendModeX = ExtendMode.Wrap,
        ExtendModeY = ExtendMode.Wrap,
        InterpolationMode = BitmapInterpolationMode.Linear
      };
      var bitmapBrushProperties = new BitmapBrushProperties?(bitmapProperties);
      var brushProperties = new BrushProperties?();
      // The intermediate bitmap is disposed after the brush is built from it.
      var bitmapBrush = b.CreateBitmapBrush(bitmap, bitmapBrushProperties, brushProperties);
      ((DisposeBase)bitmap).Dispose();
      return bitmapBrush;
    }
        internal static RadialGradientBrush CreateRadialGradientBrush(GrapeCity.Documents.Drawing.RadialGradientBrush a, RectF b, RenderTarget c)
        {
            // The stop array is built the same way as in CreateLinearGradientBrush: StartColor at
            // 0, any user stops, then EndColor at 1.
            GradientStop[] stopArray = null;
            var gradientStops = a.GradientStops;
            if (gradientStops == null)
            {
                stopArray = new GradientStop[2];
                stopArray[0] = new GradientStop { Color = new ColorF(a.StartColor), Position = 0f };
                stopArray[1] = new GradientStop { Color = new ColorF(a.EndColor), Position = 1f };
            }
            else
            {
                var count = gradientStops.Count;
                stopArray = new GradientStop[count + 2];
                stopArray[0] = new GradientStop { Color = new ColorF(a.StartColor), Position = 0f };
                stopArray[count + 1] = new GradientStop { Color = new ColorF(a.EndColor), Position = 1f };
                for (var i = 0; i < count; i++)
                {
                    stopArray[i + 1] = new GradientStop { Color = new ColorF(gradientStops[i].Color), Position = gradientStops[i].Offset };
                }
            }
            var stopCollection = c.CreateGradientStopCollection(stopArray, stopArray.Length, Gamma.Mixed, ExtendMode.Clamp);
            RadialGradientBrushProperties properties = new RadialGradientBrushProperties();
            float width = b.Width;
            float height = b.Height;
            // Elliptic mode scales each radius by its own side. For a 200x100 rectangle the factor
            // 0.5 gives radii 100 and 50, an ellipse inscribed in the rectangle. With
            // CoverRectangle the factor becomes 0.5·√2, giving about 141.4 and 70.7, an ellipse
            // that passes through the corners.
            if (a.AllowEllipticGradients)
            {
                float v = 0.5f;
                if (a.CoverRectangle)
                {
                    v *= (float)System.Math.Sqrt(2);
                }
                properties.RadiusX = width * v;
                properties.RadiusY = height * v;
            }
            else
            {
                // Circular mode uses one radius. For 200x100, CoverRectangle gives half the
                // diagonal, √50000/2 ≈ 111.8, which reaches the corners. Otherwise it gives half
                // the larger side, 100.
                if (a.CoverRectangle)
                {
                    properties.RadiusX = (float)(System.Math.Sqrt(width * width + height * height) / 2);
                }
                else
                {
                    properties.RadiusX = System.Math.Max(width, height) / 2f;
                }
                properties.RadiusY = properties.RadiusX;
            }
            properties.Center = b.Center;
            // The origin is stored as an offset from the center, so a GradientOrigin that maps
            // onto the center gives an offset of zero.
            properties.GradientOriginOffset = b.PointFromRect(new Point2F(a.GradientOrigin)) - properties.Center;
            var brush = c.CreateRadialGradientBrush(ref properties, null, stopCollection);
            ((DisposeBase)stopCollection).Dispose();
            return brush;
        }

        /// <summary>
        /// Geometry comes from GetFocalParameters rather than from rectangle b directly. pointF2
        /// becomes the center and pointF1 the gradient origin, and num1 is the stop position where
        /// the start colour begins. Positions below num1 are filled with the start colour or made
        /// transparent, depending on ExtendStartCircle.
        /// </summary>
        internal static RadialGradientBrush CreateRadialGradientBrushWithStops(GrapeCity.Documents.Drawing.RadialGradientBrush a, RectF b, RenderTarget c)
        {
            System.Drawing.PointF pointF1;
            System.Drawing.PointF pointF2;
            float radius;
            float num1;
            bool swap;
            bool repeat;
            a.GetFocalParameters(b.ToRectangleF(), out pointF1, out pointF2, out radius, out num1, out swap, out repeat);
            ColorF colorF1 = new ColorF(a.StartColor);
            ColorF colorF2 = new ColorF(a.EndColor);
            bool extendStartCircle = a.ExtendStartCircle;
            bool extendEndCircle = a.ExtendEndCircle;
            // When swap is set, the start and end roles are exchanged: colours and extend flags
            // trade places here, and the user stops are later read in reverse with mirrored
            // offsets.
            if (swap)
            {
                ColorF colorF3 = colorF1;
                colorF1 = colorF2;
                colorF2 = colorF3;
                bool flag = extendStartCircle;
                extendStartCircle = extendEndCircle;
                extendEndCircle = flag;
            }
            var gradientStops = a.GradientStops;
            int num2 = gradientStops == null ? 0 : gradientStops.Count;
            List<GradientStop> gradientStopList;
            // User stops are ignored when there are none or when repeat is set.
            if (num2 == 0 | repeat)
            {
                // Without a start offset the ramp is a plain two-stop one. If the end circle is
                // not extended, a transparent stop at 1 combined with Clamp makes everything
                // beyond the radius transparent.
                if ((double)num1 == 0.0)
                {
                    if (extendEndCircle)
                    {
                        gradientStopList = new List<GradientStop>()
            {
              new GradientStop() { Color = colorF1, Position = 0.0f },
              new GradientStop() { Color = colorF2, Position = 1f }
            };
                    }
                    else
                    {
                        gradientStopList = new List<GradientStop>()
            {
              new GradientStop() { Color = colorF1, Position = 0.0f },
              new GradientStop() { Color = colorF2, Position = 1f },
              new GradientStop() { Color = ColorF.Transparent, Position = 1f }
            };
                    }
                }
                else
                {
                    // Two stops at the same position form a hard edge. The band 0..num1 is either
                    // filled with the start colour or left transparent, and the colour ramp begins
                    // at num1.
                    gradientStopList = new List<GradientStop>(5);
                    if (extendStartCircle)
                    {
                        gradientStopList.Add(new GradientStop()
                        {
                            Color = colorF1,
                            Position = 0.0f
                        });
                    }
                    else
                    {
                        gradientStopList.Add(new GradientStop()
                        {
                            Color = ColorF.Transparent,
                            Position = 0.0f
                        });
                        gradientStopList.Add(new GradientStop()
                        {
                            Color = ColorF.Transparent,
                            Position = num1
                        });
                    }
                    gradientStopList.Add(new GradientStop() { Color = colorF1, Position = num1 });
                    gradientStopList.Add(new GradientStop() { Color = colorF2, Position = 1f });
                    if (!extendEndCircle)
                    {
                        gradientStopList.Add(new GradientStop()
                        {
                            Color = ColorF.Transparent,
                            Position = 1f
                        });
                    }
                }
            }
            else
            {
                // The capacity covers at most three leading stops, the user stops, and two
                // trailing stops.
                gradientStopList = new List<GradientStop>(num2 + 5);
                if ((double)num1 == 0.0)
                {
                    gradientStopList.Add(new GradientStop()
                    {
                        Color = colorF1,
                        Position = 0.0f
                    });
                }
                else if (extendStartCircle)
                {
                    gradientStopList.Add(new GradientStop()
                    {
                        Color = colorF1,
                        Position = 0.0f
                    });
                    gradientStopList.Add(new GradientStop()
                    {
                        Color = colorF1,
                        Position = num1
                    });
                }
                else
                {
                    gradientStopList.Add(new GradientStop()
                    {
                        Color = ColorF.Transparent,
                        Position = 0.0f
                    });
                    gradientStopList.Add(new GradientStop()
                    {
                        Color = ColorF.Transparent,
                        Position = num1
                    });
                    gradientStopList.Add(new GradientStop()
                    {
                        Color = colorF1,
                        Position = num1
                    });
                }
                // The user offsets are compressed into the span [num1, 1], which has width num3.
                float num3 = 1f - num1;
                if (!swap)
                {
                    // For example, with num1 = 0.2 an offset of 0.5 maps to 0.5·0.8 + 0.2 = 0.6.
                    for (int index = 0; index < num2; ++index)
                        gradientStopList.Add(new GradientStop()
                        {
                            Color = new ColorF(gradientStops[index].Color),
                            Position = (float)((double)gradientStops[index].Offset * (double)num3 + (double)num1)
                        });
                }
                else
                {
                    // Mirrored offsets are added in reverse order so the positions still rise.
                    // With num1 = 0.2, offset 0.25 maps to 0.75·0.8 + 0.2 = 0.8.
                    for (int index = num2 - 1; index >= 0; --index)
                        gradientStopList.Add(new GradientStop()
                        {
                            Color = new ColorF(gradientStops[index].Color),
                            Position = (float)((1.0 - (double)gradientStops[index].Offset) * (double)num3 + (double)num1)
                        });
                }
                gradientStopList.Add(new GradientStop() { Color = colorF2, Position = 1f });
                if (!extendEndCircle)
                {
                    gradientStopList.Add(new GradientStop()
                    {
                        Color = ColorF.Transparent,
                        Position = 1f
                    });
                }
            }
            // Clamp holds the final colour outside the ramp, so a transparent last stop makes the
            // area outside the radius transparent.
            var stopCollection = c.CreateGradientStopCollection(gradientStopList.ToArray(), gradientStopList.Count, Gamma.Mixed, ExtendMode.Clamp);
            // The origin offset is pointF1 minus the center pointF2, and both radii are equal, so
            // the shape is a circle.
            var properties = new RadialGradientBrushProperties()
            {
                Center = new Point2F(pointF2),
                GradientOriginOffset = new Point2F(pointF1.X - pointF2.X, pointF1.Y - pointF2.Y),
                RadiusX = radius,
                RadiusY = radius
            };
            var brush = c.CreateRadialGradientBrush(ref properties, new BrushProperties?(), stopCollection);
            ((DisposeBase)stopCollection).Dispose();
            return brush;
        }

        /// <summary>
        /// Builds an 8x8 tile from the hatch pattern's pixel colours in premultiplied format, with
        /// c and d as the bitmap DPI. The stride is 32 bytes, eight pixels of four bytes each.
        /// </summary>
        internal static unsafe BitmapBrush CreateHatchBrush(HatchBrush a, RenderTarget b, float c, float d)
    {
      Bitmap bitmap = null;
      var bitmapProperties = new BitmapProperties(GrapeCity.Documents.Imaging.Windows.GallaNixGraphics.PremultipliedPixelFormat, c, d);
      // fixed pins the managed pixel array while its address is passed to CreateBitmap.
      fixed (uint* pixels = GrapeCity.Documents.OpenType.HatchPattern.BuildPixelColors(a, true))
        bitmap = b.CreateBitmap(new Size2L(8, 8), new IntPtr((void*) pixels), 32, bitmapProperties);
      // Wrap repeats the 8x8 tile across the whole filled area.
      var bitmapProperties1 = new BitmapBrushProperties()
      {
        ExtendModeX = ExtendMode.Wrap,
        ExtendModeY = ExtendMode.Wrap,
        InterpolationMode = BitmapInterpolationMode.Linear
      };
      var bitmapBrushProperties = new BitmapBrushProperties?(bitmapProperties1);
      var brushProperties = new BrushProperties?();
      // The tile bitmap is disposed after the brush is created. The caller owns the returned
      // brush.
      var bitmapBrush = b.CreateBitmapBrush(bitmap, bitmapBrushProperties, brushProperties);
      ((DisposeBase)bitmap).Dispose();
      return bitmapBrush;
    }
    }
}
