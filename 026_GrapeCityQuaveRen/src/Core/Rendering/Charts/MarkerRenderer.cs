/*
 * Draws map markers and their labels on a render device's canvas. Render first draws an optional
 * shadow, shifted diagonally by the style's shadow offset. It then draws the marker itself inside
 * an interactive-area scope, which is disposed once drawing ends. An Image style draws the marker
 * image centered on the position, None draws nothing, and every other style fills and outlines a
 * path built by MarkerShapes. DrawLabel measures the marker's bounds the same way without drawing,
 * and places the text against those bounds according to the label placement.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
using Map = GrapeCity.QuaveRen.Rendering.Components.Map.Map;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class MarkerRenderer
	{
		public static void Render(this IMapMarker marker, IMapRenderDevice device, PointF position, double transparency, double shadowIntensity)
		{
			if (marker == null)
			{
				return;
			}

			// The single shadow offset, converted to twips, is added to both X and Y; for example,
			// 20 twips moves the shadow of a marker at (100,100) to (120,120).
			Length shadowOffset = marker.Style.ShadowOffset;
			float offset = shadowOffset.ToTwips();

			// An offset within float.Epsilon of zero draws no shadow at all.
			if (Math.Abs(offset) > float.Epsilon)
			{
				DrawShadow(device.Canvas, marker, new PointF(position.X + offset, position.Y + offset),
				                                  transparency, shadowIntensity);
			}

			// Only the marker drawing, not the shadow, falls inside the tracked interactive area;
			// the flag passes whether the map resolves an empty action for this marker.
			IInteractiveScope scope = device.TrackInteractiveArea(
				marker, ReportItemExtensions.IsActionEmpty(Map.ResolveElementAction(marker)));

			try
			{
				DrawMarker(device.Canvas, marker, position, transparency);
			}
			finally
			{
				// The scope may be null, and disposing it in finally ends the tracking even if
				// drawing throws.
				if (scope != null)
				{
					((IDisposable) scope).Dispose();
				}
			}
		}

		/// <summary>
		/// Draws the marker body at the given position, which is the marker's center for every
		/// shape except the push pin, where it is the tip.
		/// </summary>
		private static void DrawMarker(IDrawingCanvas canvas, IMapMarker marker,
		                               PointF position, double transparency)
		{
			Length markerSize = marker.Size;
			float size = markerSize.ToTwips();

			MapMarkerStyle markerStyle = marker.MarkerStyle;
			const MapMarkerStyle imageStyle = MapMarkerStyle.Image;

			if (markerStyle == imageStyle)
			{
				// The Image style with no image set draws nothing, and it never falls back to a
				// shape.
				if (marker.MarkerImage == null)
				{
					return;
				}

				var imageInfo = MarkerShapes.CreateMarkerImage(marker.MarkerImage, canvas, size, transparency);

				if (imageInfo == null)
				{
					return;
				}

				using (ImageEx image = canvas.CreateImage(imageInfo))
				{
					SizeF imageSize = image.Size;
					// Centers the image on the position; for example, a 200x100 image at (500,500)
					// is drawn from (400,450).
					float x = position.X - imageSize.Width / 2;
					float y = position.Y - imageSize.Height / 2;

					canvas.DrawImage(image, x, y, imageSize.Width, imageSize.Height, 100);
				}

				return;
			}

			if (marker.MarkerStyle == MapMarkerStyle.None)
			{
				return;
			}

			PathEx path = MarkerShapes.CreateMarker(canvas, marker.MarkerStyle, position, size);

			// The pen is disposed in finally, and the brush is built for the path's own bounds, so
			// the fill matches the shape's extent.
			PenEx pen = canvas.CreateBorderPen(marker.Style, transparency);

			try
			{
				using (BrushEx brush = FrameRenderer.CreateBrush(canvas, marker.Style, path.GetBounds(), transparency))
				{
					canvas.DrawAndFillPath(pen, brush, path);
				}
			}
			finally
			{
				if (pen != null)
				{
					((IDisposable) pen).Dispose();
				}
			}
		}

		private static void DrawShadow(IDrawingCanvas canvas, IMapMarker marker,
		                               PointF position, double transparency, double shadowIntensity)
		{
			// The shadow is black, with alpha scaled from the intensity as a percentage; for
			// example, an intensity of 50 gives 50*255/100 = 127.5, which truncates to alpha 127.
			Color shadowColor = Color.FromArgb((int) (byte) (shadowIntensity * 255 / 100), 0, 0, 0);

			Length markerSize = marker.Size;
			float size = markerSize.ToTwips();

			if (marker.MarkerStyle == MapMarkerStyle.Image)
			{
				// An image marker's shadow is an image derived from the marker image, while a path
				// marker's shadow below is the same path filled with the shadow color.
				var imageInfo = marker.MarkerImage == null
					? null
					: MarkerShapes.CreateMarkerImageShadow(marker.MarkerImage, canvas, size, transparency, shadowColor);

				if (imageInfo == null)
				{
					return;
				}

				using (ImageEx image = canvas.CreateImage(imageInfo))
				{
					SizeF imageSize = image.Size;
					float x = position.X - imageSize.Width / 2;
					float y = position.Y - imageSize.Height / 2;

					canvas.DrawImage(image, x, y, imageSize.Width, imageSize.Height, 100);
				}

				return;
			}

			if (marker.MarkerStyle == MapMarkerStyle.None)
			{
				return;
			}

			PathEx path = MarkerShapes.CreateMarker(canvas, marker.MarkerStyle, position, size);
			BrushEx brush = canvas.CreateBrush(shadowColor, transparency);

			try
			{
				// Passing no pen fills the shadow without a border.
				canvas.DrawAndFillPath(null, brush, path);
			}
			finally
			{
				if (brush != null)
				{
					((IDisposable) brush).Dispose();
				}
			}
		}

		/// <summary>
		/// Draws the marker's label next to the marker's bounds. The bounds are recomputed here
		/// with the same size and centering rules as DrawMarker, but without drawing the marker.
		/// </summary>
		public static void DrawLabel(this IMapMarker marker, IMapRenderDevice device, PointF position, double transparency)
		{
			if (marker == null)
			{
				return;
			}

			string label = marker.Label;

			if (string.IsNullOrEmpty(label))
			{
				return;
			}

			IDrawingCanvas canvas = device.Canvas;
			ITextMetricsProvider metricsProvider = device.TextMetricsProvider;
			float size = marker.Size.ToTwips();

			RectangleF markerBounds;

			if (marker.MarkerStyle == MapMarkerStyle.Image)
			{
				var imageInfo = marker.MarkerImage == null
					? null
					: MarkerShapes.CreateMarkerImage(marker.MarkerImage, canvas, size, transparency);

				if (imageInfo == null)
				{
					// With no usable image, the bounds collapse to a zero-size rectangle at the
					// position, so the label is placed around the point itself.
					markerBounds = new RectangleF(position.X, position.Y, 0, 0);
				}
				else
				{
					using (ImageEx image = canvas.CreateImage(imageInfo))
					{
						SizeF imageSize = image.Size;
						float x = position.X - imageSize.Width / 2;
						float y = position.Y - imageSize.Height / 2;

						markerBounds = new RectangleF(x, y, imageSize.Width, imageSize.Height);
					}
				}
			}
			else
			{
				markerBounds = marker.MarkerStyle != MapMarkerStyle.None
					? MarkerShapes.CreateMarker(canvas, marker.MarkerStyle, position, size).GetBounds()
					: new RectangleF(position.X, position.Y, 0, 0);
			}

			FontInfo font = StyleMeasureExtensions.CreateFontInfo(marker.Style);

			using (BrushEx brush = canvas.CreateBrush(marker.Style.Color.ToColor(), transparency))
			{
				var stringRect = new RectangleF(markerBounds.X, markerBounds.Y, markerBounds.Width, markerBounds.Height);
				StringFormatEx format = new StringFormatEx {
					Alignment = GetHorizontalAlignment(marker.LabelPlacement),
					LineAlignment = (StringLineAlignmentEx)GetVerticalAlignment(marker.LabelPlacement)
				};

				SizeF textSize = StyleMeasureExtensions.MeasureString(marker.Style, metricsProvider, label);
				// Inflate grows every side by the full text size, which leaves room for the text
				// just outside the marker on any side. For example, marker bounds (0,0,200,200)
				// and text 300x100 give (-300,-100,800,400). Left then aligns near, so the text
				// spans x -300..0, and Right aligns far, so it spans 200..500.
				stringRect.Inflate(textSize.Width, textSize.Height);
				canvas.DrawString(label, font, brush, stringRect, format);
			}
		}

		/// <summary>
		/// Left maps to Near and Right maps to Far. Every other placement, including Top and
		/// Bottom, centers the text horizontally.
		/// </summary>
		private static StringAlignmentEx GetHorizontalAlignment(MapMarkerLabelPlacement placement)
		{
			switch (placement)
			{
			case MapMarkerLabelPlacement.Left:
				return StringAlignmentEx.Near;
			case MapMarkerLabelPlacement.Right:
				return StringAlignmentEx.Far;
			default:
				return StringAlignmentEx.Center;
			}
		}

		/// <summary>
		/// Bottom maps to Far and Top maps to Near, which puts the text below or above the marker.
		/// Left, Right and Center keep it vertically centered.
		/// </summary>
		private static StringAlignmentEx GetVerticalAlignment(MapMarkerLabelPlacement placement)
		{
			switch (placement)
			{
			case MapMarkerLabelPlacement.Bottom:
				return StringAlignmentEx.Far;
			case MapMarkerLabelPlacement.Center:
				return StringAlignmentEx.Center;
			case MapMarkerLabelPlacement.Top:
				return StringAlignmentEx.Near;
			default:
				return StringAlignmentEx.Center;
			}
		}
	}
}
