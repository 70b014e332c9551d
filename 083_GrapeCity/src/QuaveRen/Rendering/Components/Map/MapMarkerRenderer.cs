/*
 * Draws one map marker on a device canvas, either a custom image or a filled and outlined
 * geometric shape, with an optional shadow behind it, and draws the marker's text label around it.
 * Render draws the shadow first at an offset position and then the marker, so the marker covers
 * its shadow. DrawMarker, DrawShadow and DrawLabel all check the style in the same order: custom
 * image, then None, then a shape path. DrawLabel rebuilds the marker's bounds in the same way
 * rather than reusing anything from Render, so it can be called on its own.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering.Text;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
  /// <summary>
  /// Provides map marker rendering.
  /// </summary>
  internal static class MapMarkerRenderer
  {
    /// <summary>
    /// Draws the map marker and tracks interactivity.
    /// </summary>
    /// <param name="marker"> Map marker.</param>
    /// <param name="device"> Map render device.</param>
    /// <param name="position"> The marker position.</param>
    /// <param name="transparency"> Transparency value.</param>
    /// <param name="shadowIntensity"> Shadow intensity value.</param>
    public static void Render(this IMapMarker marker, IMapRenderDevice device, PointFEx position, double transparency, double shadowIntensity)
    {
      if (marker == null)
        return;

      // The one offset is added to both X and Y, so the shadow moves diagonally; an offset of 20
      // twips at (100, 100) puts the shadow at (120, 120).
      var shadowOffset = marker.Style.ShadowOffset.ToTwips();
      // A zero offset skips the shadow, since it would sit fully hidden under the marker.
      if (System.Math.Abs(shadowOffset) > float.Epsilon)
        DrawShadow(device.Canvas, marker, new PointFEx(position.X + shadowOffset, position.Y + shadowOffset), transparency, shadowIntensity);

      // Only DrawMarker runs inside the tracking scope, so the shadow is never part of the tracked
      // area. The flag passed is whether the marker's resolved action is empty.
      using (device.TrackInteractiveArea(marker, Utils.IsActionEmpty(Map.ResolveElementAction(marker))))
      {
        DrawMarker(device.Canvas, marker, position, transparency);
      }
    }

    private static void DrawMarker(IDrawingCanvas canvas, IMapMarker marker, PointFEx position, double transparency)
    {
      var size = marker.Size.ToTwips();
      if (marker.MarkerStyle == MapMarkerStyle.CustomImage )
      {
        // A custom-image marker with no image draws nothing; it does not fall back to a shape.
        if (marker.MarkerImage == null)
          return;

        // This is null when the marker image has no source image, and then nothing is drawn.
        var img = marker.MarkerImage.CreateMarkerImage(size, transparency);
        if (img != null)
        {
          using (img)
          using (var image = canvas.CreateImage(img, out var imgSize))
          {
            // The image is centred on the position: a 200×100 image at (500, 500) is drawn from
            // (400, 450).
            var x = position.X - imgSize.Width / 2;
            var y = position.Y - imgSize.Height / 2;
            canvas.DrawImage(image, x, y, imgSize.Width, imgSize.Height);
          }
        }
        return;
      }

      if (marker.MarkerStyle == MapMarkerStyle.None)
        return;

      using (var markerPath = canvas.CreateMarker(marker.MarkerStyle, position, size))
      using (var borderPen = canvas.CreateBorderPen(marker.Style, transparency))
      using (var brush = canvas.CreateBrush(marker.Style, markerPath.GetBounds() , transparency))
      {
        canvas.DrawAndFillPath(borderPen, brush, markerPath);
      }
    }

    private static void DrawShadow(IDrawingCanvas canvas, IMapMarker marker, PointFEx position, double transparency, double shadowIntensity)
    {
      // shadowIntensity is read as a percentage that becomes the alpha of a black colour; 50 gives
      // 50*255/100 = 127.5, which the byte cast truncates to 127.
      var color = ColorEx.FromArgb((byte)((shadowIntensity * 255 / 100)), 0, 0, 0);
      var size = marker.Size.ToTwips();

      if (marker.MarkerStyle == MapMarkerStyle.CustomImage)
      {
        if (marker.MarkerImage == null)
          return;

        // The shadow image keeps the marker image's outline but is recoloured to the shadow
        // colour.
        var img = marker.MarkerImage.CreateMarkerImageShadow(size, transparency, color);
        if (img != null)
        {
          using (img)
          using (var image = canvas.CreateImage(img, out var imgSize))
          {
            var x = position.X - imgSize.Width / 2;
            var y = position.Y - imgSize.Height / 2;
            canvas.DrawImage(image, x, y, imgSize.Width, imgSize.Height);
          }
        }
        return;
      }

      if (marker.MarkerStyle == MapMarkerStyle.None)
        return;

      using (var markerPath = canvas.CreateMarker(marker.MarkerStyle, position, size))
      using (var brush = canvas.CreateBrush(color, transparency))
      {
        // A null pen gives a fill with no outline.
        canvas.DrawAndFillPath(null, brush, markerPath);
      }
    }

    /// <summary>
    /// Draws the marker label.
    /// </summary>
    /// <param name="marker"> Map marker.</param>
    /// <param name="device"> Map render device.</param>
    /// <param name="position"> The marker position.</param>
    /// <param name="transparency"> Transparency value.</param>
    public static void DrawLabel(this IMapMarker marker, IMapRenderDevice device, PointFEx position, double transparency)
    {
      if (marker == null)
        return;

      var label = marker.Label;
      if (string.IsNullOrEmpty(label))
        return;

      var canvas = device.Canvas;
      var meteric = device.TextMetricsProvider;
      var size = marker.Size.ToTwips();

      RectangleFEx area;
      // The label is placed against the marker's bounds, which are worked out here the same way
      // DrawMarker draws the marker.
      if (marker.MarkerStyle == MapMarkerStyle.CustomImage)
      {
        // The marker image is built again only to learn its drawn size, and it is disposed
        // straight away. A missing image leaves a zero-size area at the position.
        var img = marker.MarkerImage?.CreateMarkerImage(size, transparency);
        if (img == null)
          area = new RectangleFEx(position.X, position.Y, 0, 0);
        else
        {
          using (img)
          using (var image = canvas.CreateImage(img, out var imgSize))
          {
            var x = position.X - imgSize.Width / 2;
            var y = position.Y - imgSize.Height / 2;
            area = new RectangleFEx(x, y, imgSize.Width, imgSize.Height);
          }
        }
      }
      else if (marker.MarkerStyle == MapMarkerStyle.None)
        area = new RectangleFEx(position.X , position.Y, 0, 0);
      else
      {
        using (var markerPath = canvas.CreateMarker(marker.MarkerStyle, position, size))
        {
          area = markerPath.GetBounds();
        }
      }

      using (var fontInfo = marker.Style.CreateFontInfo())
      using (var font = canvas.CreateFont(fontInfo))
      using (var brush = canvas.CreateBrush(marker.Style.Color.ToColor(), transparency))
      using (var strFormatNat = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic)
      {
        Alignment = ConvertToHorizontalAlignment(marker.LabelPlacement),
        LineAlignment = ConvertToVerticalAlignment(marker.LabelPlacement),
      })
      using (var stringFormat = canvas.CreateStringFormat(strFormatNat))
      {
        var labelSize = marker.Style.MeasureString(meteric, label);
        // The marker box is enlarged by the label's measured size so the aligned text can sit
        // outside the marker's edge instead of on top of it. For example, with Left placement,
        // Near alignment puts the text at the area's left edge, and the inflation pushes that edge
        // to the left of the marker.
        area.Inflate(labelSize.Width, labelSize.Height);
        canvas.DrawString(label, font, brush, area, stringFormat);
      }
    }

    /// <summary>
    /// Left maps to Near and Right to Far. Top, Bottom, Center and any other placement centre the
    /// text horizontally over the marker.
    /// </summary>
    private static StringAlignment ConvertToHorizontalAlignment(MapMarkerLabelPlacement placement)
    {
      switch (placement)
      {
        case MapMarkerLabelPlacement.Left: return StringAlignment.Near;
        case MapMarkerLabelPlacement.Right: return StringAlignment.Far;
        default: return StringAlignment.Center;
      }
    }

    /// <summary>
    /// Top maps to Near and Bottom to Far, matching GDI+ layout: Near puts the text at the top edge
    /// of the inflated area, above the marker.
    /// </summary>
    private static StringAlignment ConvertToVerticalAlignment(MapMarkerLabelPlacement placement)
    {
      // Left and Right fall to the default, so those labels stay vertically centred beside the
      // marker.
      switch (placement)
      {
        case MapMarkerLabelPlacement.Top: return StringAlignment.Near;
        case MapMarkerLabelPlacement.Center: return StringAlignment.Center;
        case MapMarkerLabelPlacement.Bottom: return StringAlignment.Far;
        default: return StringAlignment.Center;
      }
    }

  }
}
