/*
 * Builds marker outlines as canvas paths and prepares custom marker bitmaps for the map renderer.
 * CreateMarker picks a private builder by style, and each builder adds the figures for that shape
 * to a fresh path. Most shapes are centred on the given point, but the pushpin puts its tip there.
 * CreateMarkerImage resizes, copies and applies transparency to the marker's source image.
 * CreateMarkerImageShadow turns that result into a solid-colour silhouette. Sizes arrive in twips
 * and are converted to pixels using the image's own resolution.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Rendering.Text;
using Image = System.Drawing.Image;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
  /// <summary>
  /// Provides map marker helper methods for map rendering.
  /// </summary>
  internal static class MapMarkerUtility
  {
    /// <summary>
    /// These are 36° and 72° in radians (π/5 and 2π/5), the angles between the points of a
    /// five-pointed figure.
    /// </summary>
    private const double Ang36 = 0.6283185307179586;
    private const double Ang72 = 1.2566370614359172;
    /// <summary>
    /// There are 1440 twips in an inch.
    /// </summary>
    private const float TwipsPerInch = 1440.0f;

    /// <summary>
    /// Creates a marker shape.
    /// </summary>
    /// <param name="canvas"> Canvas.</param>
    /// <param name="markerStyle"> The marker style.</param>
    /// <param name="point"> The marker position.</param>
    /// <param name="size"> The marker size.</param>
    /// <returns>The marker path.</returns>
    public static IPathEx CreateMarker(this IDrawingCanvas canvas, MapMarkerStyle markerStyle, PointFEx point, float size)
    {
      // The local function makes each case create its path only after its style matches, so None
      // allocates nothing.
      IPathEx CreatePath() => canvas.CreatePath();
      switch (markerStyle)
      {
        case MapMarkerStyle.Square:
          return CreateRectangle(CreatePath(), point, size);
        case MapMarkerStyle.Circle:
          return CreateCircle(CreatePath(), point, size);
        case MapMarkerStyle.Triangle:
          return CreateTriangle(CreatePath(), point, size);
        case MapMarkerStyle.Diamond:
          return CreateDiamond(CreatePath(), point, size);
        case MapMarkerStyle.Trapezoid:
          return CreateTrapezoid(CreatePath(), point, size);
        case MapMarkerStyle.Star:
          return CreateStarShape(CreatePath(), point, size);
        case MapMarkerStyle.Wedge:
          return CreateWedge(CreatePath(), point, size);
        case MapMarkerStyle.Pentagon:
          return CreatePentagon(CreatePath(), point, size);
        case MapMarkerStyle.Pushpin:
          return CreatePushPin(CreatePath(), point, size);
        case MapMarkerStyle.None:
          // DrawMarker and DrawLabel test for None before calling here, so they never receive this
          // null.
          return null;
      }
      // Any style not listed above throws instead of returning an empty path.
      throw new System.NotSupportedException("markerStyle");
    }

    /// <summary>
    /// Creates rectangle path.
    /// </summary>
    private static IPathEx CreateRectangle(IPathEx path, PointFEx point, float size)
    {
      // Point (100, 100) with size 40 gives the square (80, 80, 40, 40).
      var rect = new RectangleFEx( point.X - size / 2,  point.Y - size / 2,  size, size);
      path.AddRectangle(rect);
      return path;
    }

    /// <summary>
    /// Creates circle path.
    /// </summary>
    private static IPathEx CreateCircle(IPathEx path, PointFEx point, float size)
    {
      var lt = new PointFEx( point.X - size / 2, point.Y - size / 2);
      path.AddEllipse(lt.X, lt.Y, size, size);
      return path;
    }

    /// <summary>
    /// Creates triangle path.
    /// </summary>
    private static IPathEx CreateTriangle(IPathEx path, PointFEx point, float size)
    {
      // The apex is at the top centre and the base runs along the bottom edge of the size×size
      // box.
      path.AddLines(new[]
      {
        new PointFEx(point.X - size / 2, point.Y + size / 2),
        new PointFEx(point.X, point.Y - size / 2),
        new PointFEx(point.X + size / 2, point.Y + size / 2)
      });
      path.CloseAllFigures();
      return path;
    }

    /// <summary>
    /// Creates diamond path.
    /// </summary>
    private static IPathEx CreateDiamond(IPathEx path, PointFEx point, float size)
    {
      // The points are left, top, right and bottom midpoints, so the diamond's diagonals span the
      // full size.
      path.AddLines(new[]
      {
        new PointFEx(point.X - size / 2, point.Y),
        new PointFEx(point.X, point.Y - size / 2),
        new PointFEx(point.X + size / 2, point.Y),
        new PointFEx(point.X, point.Y + size / 2)
      });
      path.CloseAllFigures();
      return path;
    }

    /// <summary>
    /// Creates trapezoid path.
    /// </summary>
    private static IPathEx CreateTrapezoid(IPathEx path, PointFEx point, float size)
    {
      // The base spans the full width at the bottom, and the top edge is half as wide.
      path.AddLines(new[]
      {
        new PointFEx(point.X - size / 2, point.Y + size / 2),
        new PointFEx(point.X - size / 4, point.Y - size / 2),
        new PointFEx(point.X + size / 4, point.Y - size / 2),
        new PointFEx(point.X + size / 2, point.Y + size / 2)
      });
      path.CloseAllFigures();
      return path;
    }

    /// <summary>
    /// Creates star path.
    /// </summary>
    private static IPathEx CreateStarShape(IPathEx path, PointFEx point, float size)
    {
      var outerRadius = size / 2;
      // The outer points reach half the size from the centre, and the inner notches reach half as
      // far again.
      var innerRadius = size / 4;
      var center = new PointFEx(point.X, point.Y);

      var sin0 = (float)System.Math.Sin(Ang36);
      var sin1 = (float)System.Math.Sin(Ang72);
      var cos0 = (float)System.Math.Cos(Ang36);
      var cos1 = (float)System.Math.Cos(Ang72);
      // All ten points start at the centre. Even indices become outer tips and odd indices inner
      // notches, going clockwise from the top.
      var result = new[]
      {
        center,
        center,
        center,
        center,
        center,
        center,
        center,
        center,
        center,
        center
      };
      // Points 0–5 form the right half at 0°, 36°, 72°, 108°, 144° and 180° from straight up. Y
      // grows downward, and sin/cos of 72° stand in for 108° with the Y sign flipped.
      result[0].Y -= outerRadius;
      result[1].X += innerRadius * sin0;
      result[1].Y -= innerRadius * cos0;
      result[2].X += outerRadius * sin1;
      result[2].Y -= outerRadius * cos1;
      result[3].X += innerRadius * sin1;
      result[3].Y += innerRadius * cos1;
      result[4].X += outerRadius * sin0;
      result[4].Y += outerRadius * cos0;
      result[5].Y += innerRadius;
      // result[6] still equals the centre here, so X += X − other.X mirrors point 4 across the
      // vertical axis. Points 7–9 mirror 3, 2 and 1 the same way, which is why those points must
      // not be changed before this step.
      result[6].X += result[6].X - result[4].X;
      result[6].Y = result[4].Y;
      result[7].X += result[7].X - result[3].X;
      result[7].Y = result[3].Y;
      result[8].X += result[8].X - result[2].X;
      result[8].Y = result[2].Y;
      result[9].X += result[9].X - result[1].X;
      result[9].Y = result[1].Y;
      path.AddLines(result);
      path.CloseAllFigures();
      return path;
    }

    /// <summary>
    /// Creates wedge path.
    /// </summary>
    private static IPathEx CreateWedge(IPathEx path, PointFEx point, float size)
    {
      return CreateTriangle(path, point, size);
    }

    /// <summary>
    /// Creates pentagon path.
    /// </summary>
    private static IPathEx CreatePentagon(IPathEx path, PointFEx point, float size)
    {
      // The pentagon's corners sit at 0°, 72° and 144° from straight up, and the last two mirror
      // those across the vertical axis as in the star.
      var outerRadius = size / 2;
      var center = new PointFEx(point.X, point.Y);

      var sin0 = (float)System.Math.Sin(Ang36);
      var sin1 = (float)System.Math.Sin(Ang72);
      var cos0 = (float)System.Math.Cos(Ang36);
      var cos1 = (float)System.Math.Cos(Ang72);
      var result = new[]
      {
        center,
        center,
        center,
        center,
        center
      };
      result[0].Y -= outerRadius;
      result[1].X += outerRadius * sin1;
      result[1].Y -= outerRadius * cos1;
      result[2].X += outerRadius * sin0;
      result[2].Y += outerRadius * cos0;
      result[3].X += result[3].X - result[2].X;
      result[3].Y = result[2].Y;
      result[4].X += result[4].X - result[1].X;
      result[4].Y = result[1].Y;
      path.AddLines(result);
      path.CloseAllFigures();
      return path;
    }

    /// <summary>
    /// Creates PushPin path.
    /// </summary>
    private static IPathEx CreatePushPin(IPathEx path, PointFEx point, float size)
    {
      // Unlike the other shapes, the pushpin's tip is result[0] at the marker point, and the body
      // rises a full size above it.
      var width = size;
      var height = size;

      var result = new[]
      {
        new PointFEx(point.X, point.Y),
        new PointFEx(point.X-width/16, point.Y-height/2),
        new PointFEx(point.X-width/4, point.Y-height/2),
        new PointFEx(point.X-width/8, point.Y-height/8*5),
        new PointFEx(point.X-width/16, point.Y-height/8*7),
        new PointFEx(point.X-width/8, point.Y-height),
        new PointFEx(point.X+width/8, point.Y-height),
        new PointFEx(point.X+width/16, point.Y-height/8*7),
        new PointFEx(point.X+width/8, point.Y-height/8*5),
        new PointFEx(point.X+width/4, point.Y-height/2),
        new PointFEx(point.X+width/16, point.Y-height/2)
      };
      using (var matrix = new MatrixEx())
      {
        // Rotating about the tip tilts the whole pin by 30 degrees while the tip stays on the
        // marker point.
        matrix.RotateAt(-30, result[0]);
        matrix.TransformPoints(result);
      }

      // Winding fill makes the overlapping sub-figures fill as one solid shape; alternate filling
      // would leave holes where they share edges.
      path.FillMode = FillModeEx.Winding;
      // These four closed figures are the needle triangle (1, 10, 0) and three stacked quads that
      // form the head. Each one repeats its first point to close.
      path.AddLines(new[] { result[1], result[10], result[0], result[1] });
      path.AddLines(new[] { result[2], result[3], result[8], result[9], result[2] });
      path.AddLines(new[] { result[3], result[4], result[7], result[8], result[3] });
      path.AddLines(new[] { result[4], result[5], result[6], result[7], result[4] });
      return path;
    }

    public static Image CreateMarkerImage(this IMapMarkerImage markerImage, float size, double transparency)
    {
      if (markerImage == null)
        throw new System.ArgumentNullException(nameof(markerImage));

      var image = markerImage.Image;
      // When true, image is still the marker's own source image, so it must be copied before
      // anything is returned or changed. When false, image is a thumbnail this method owns.
      var imgCreate = true;
      if (image == null)
        return null;

      if (markerImage.ResizeMode == MapImageResizeMode.Resize)
      {
        // Pixel size follows the image's resolution: 1440 twips at 96 dpi gives 96 px. Both sides
        // use the same twips value, so the result is square.
        var width = TwipsToPixels( size, image.HorizontalResolution);
        var heigth = TwipsToPixels( size, image.VerticalResolution);
        var img = image.GetThumbnailImage(width, heigth, null, System.IntPtr.Zero);
        image = img;
        imgCreate = false;
      }

      // Zero, negative or NaN transparency skips pixel work. A source image is still copied so the
      // caller can dispose the result without disposing the marker's image.
      if (!(transparency > 0))
      {
        return imgCreate 
          ? new Bitmap(image) 
          : image;
      }

      // Per-pixel edits need a Bitmap this method owns. A source image is always copied, and an
      // owned thumbnail that is not a Bitmap is converted and then disposed.
      if (!(image is Bitmap) || imgCreate)
      {
        var bitmap = new Bitmap(image);
        if (!imgCreate)
          image.Dispose();
        image = bitmap;
      }
      ApplyTransparency((Bitmap)image, transparency);
      return image;
    }

    public static Image CreateMarkerImageShadow(this IMapMarkerImage markerImage, float size, double transparency, ColorEx shadowColor)
    {
      // The returned image is already resized and transparent and belongs to this method, so it
      // may be changed in place.
      var image = markerImage.CreateMarkerImage(size, transparency);
      if (image == null)
        return null;

      if (!(image is Bitmap))
      {
        var bitmap = new Bitmap(image);
        image.Dispose();
        image = bitmap;
      }
      // The shadow colour gets the same transparency. ShadowImage then replaces the pixel colours,
      // so only the image's opacity pattern carries over.
      ShadowImage((Bitmap)image, ColorEx.ApplyTransparency(shadowColor, transparency));
      return image;
    }


    /// <summary>
    /// Each pixel is read and written with GetPixel/SetPixel, so the cost grows with width ×
    /// height. Pixels equal to Color.Transparent are written back unchanged.
    /// </summary>
    private static void ApplyTransparency(Bitmap image, double transparency)
    {
      for (var x = 0; x < image.Width; x++)
      {
        for (var y = 0; y < image.Height; y++)
        {
          var pixelColor = image.GetPixel(x, y);
          image.SetPixel(x, y, 
            pixelColor == System.Drawing.Color.Transparent 
            ? System.Drawing.Color.Transparent 
            : ColorEx.ApplyTransparency(pixelColor.ToColorEx(), transparency).ToColor());
        }
      }
    }

    private static void ShadowImage(Bitmap image, ColorEx shadowColor)
    {
      var color = shadowColor.ToColor();
      for (var x = 0; x < image.Width; x++)
      {
        for (var y = 0; y < image.Height; y++)
        {
          // Any pixel with non-zero alpha becomes the solid shadow colour, including
          // half-transparent edge pixels. Fully transparent pixels stay clear, which gives a
          // silhouette.
          if (image.GetPixel(x, y).A != 0)
            image.SetPixel(x, y, color);
        }
      }
    }

    private static int TwipsToPixels(float twips, float dpi)
    {
      // Convert.ToInt32 rounds to the nearest integer, and exact halves round to even: 1000 twips
      // at 96 dpi is 66.67, which becomes 67 px.
      return System.Convert.ToInt32(twips * dpi / TwipsPerInch);
    }
  }
}
