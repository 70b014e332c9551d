/*
 * Extension methods that draw a map marker, its optional shadow, and its label at a given
 * position. The shape depends on the marker style: an image, no drawing at all, or a filled and
 * outlined path. Render draws the shadow first, offset diagonally, then the marker inside an
 * interactive-area tracking scope. DrawLabel is separate. It rebuilds the marker's bounds the same
 * way the marker is drawn, then places the text outside those bounds on the side given by the
 * label placement.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal static class MapMarkerRenderer
	{
		public static void Render(this IMapMarker marker, IMapRenderDevice device, PointF position, double transparency, double shadowIntensity)
		{
			if(marker == null)
				return;

			var shadowOffset = marker.Style.ShadowOffset.ToTwips();
			// Unlike the line renderer, a negative offset also draws a shadow, shifted up and
			// left.
			if(Math.Abs(shadowOffset) > Single.Epsilon)
				DrawShadow(device, marker, new PointF(position.X + shadowOffset, position.Y + shadowOffset), transparency, shadowIntensity);

			using(device.TrackInteractiveArea(marker, marker.ResolveElementAction().IsActionEmpty()))
				DrawMarker(device, marker, position, transparency);

		}

		private static void DrawMarker(IMapRenderDevice device, IMapMarker marker, PointF position, double transparency)
		{
			var size = marker.Size.ToTwips();
			// Image markers return early, so the path and brush code below is used only for shape
			// styles other than None.
			if(marker.MarkerStyle == MapMarkerStyle.Image)
			{
				var image = MapMarkerUtility.CreateMarkerImage(marker.MarkerImage, device.Canvas, size, transparency);
				DrawMarkerImage(device, image, position, size);
				return;
			}
			if(marker.MarkerStyle == MapMarkerStyle.None)
				return;

			var path = MapMarkerUtility.CreateMarker(device.Canvas, marker.MarkerStyle, position, size);
			using(var backgroundPen = device.Canvas.CreateBorderPen(marker.Style, transparency))
			using(var fillBrush = GraphicalUtils.CreateBrush(device.Canvas, marker.Style, path.GetBounds(), transparency))
				device.Canvas.DrawAndFillPath(backgroundPen, fillBrush, path);
		}

		private static void DrawShadow(IMapRenderDevice device, IMapMarker marker, PointF position, double transparency, double shadowIntensity)
		{
			var shadowColor = Color.FromArgb((byte)(shadowIntensity * 255 / 100), 0, 0, 0);

			var size = marker.Size.ToTwips();
			if(marker.MarkerStyle == MapMarkerStyle.Image)
			{
				var image = MapMarkerUtility.CreateMarkerImageShadow(marker.MarkerImage, device.Canvas, size, transparency, shadowColor);
				DrawMarkerImage(device, image, position, size);
				return;
			}
			if(marker.MarkerStyle == MapMarkerStyle.None)
				return;

			var path = MapMarkerUtility.CreateMarker(device.Canvas, marker.MarkerStyle, position, size);
			// The shadow path is filled only, with a null pen, so it has no outline.
			using(var fillBrush = device.Canvas.CreateBrush(shadowColor, transparency))
				device.Canvas.DrawAndFillPath(null, fillBrush, path);
		}

		/// <summary>
		/// Centres on the position using the created image's actual size rather than the requested
		/// size, for example a 200×100 image at (1000, 1000) is drawn from (900, 950).
		/// </summary>
		private static void DrawMarkerImage(IMapRenderDevice device, ImageInfo image, PointF position, float size)
		{
			if(image == null)
				return;
			using(var img = device.Canvas.CreateImage(image))
			{
				var imageSize = img.Size;
				var dx = position.X - imageSize.Width/2;
				var dy = position.Y - imageSize.Height/2;
				device.Canvas.DrawImage(img, dx, dy, imageSize.Width, imageSize.Height, 100);
			}
		}

		public static void DrawLabel(this IMapMarker marker, IMapRenderDevice device, PointF position, double transparency)
		{
			if(marker == null)
				return;

			var label = marker.Label;
			if(string.IsNullOrEmpty(label))
				return;

			var canvas = device.Canvas;
			var textMetricsProvider = device.TextMetricsProvider;

			var size = marker.Size.ToTwips();
			RectangleF bounds;
			if(marker.MarkerStyle == MapMarkerStyle.Image)
			{
				var image = MapMarkerUtility.CreateMarkerImage(marker.MarkerImage, canvas, size, transparency);
				if(image == null)
					bounds = new RectangleF(position.X, position.Y, 0, 0);
				else
				{
					using(var img = canvas.CreateImage(image))
					{
						var imageSize = img.Size;
						var dx = position.X - imageSize.Width/2;
						var dy = position.Y - imageSize.Height/2;
						bounds = new RectangleF(dx, dy, imageSize.Width, imageSize.Height);
					}
				}
			}
			else if(marker.MarkerStyle == MapMarkerStyle.None)
				bounds = new RectangleF(position.X, position.Y, 0, 0);
			else
			{
				var path = MapMarkerUtility.CreateMarker(canvas, marker.MarkerStyle, position, size);
				bounds = path.GetBounds();
			}

			var font = marker.Style.CreateFontInfo();
			using(var brush = canvas.CreateBrush(marker.Style.Color.ToColor(), transparency))
			{
				var format = new StringFormatEx
				{
					Alignment = ConvertToHorizontalAlignment(marker.LabelPlacement),
					LineAlignment = ConvertToVerticalAlignment(marker.LabelPlacement)
				};

				var labelSize = marker.Style.MeasureString(textMetricsProvider, label);
				// Inflate grows each side by the label size, for example bounds (0,0,100,100) with
				// a 40×20 label become (-40,-20,180,140). With Near, Far or Center alignment the
				// text then sits just outside the marker on the chosen side.
				bounds.Inflate(labelSize.Width, labelSize.Height);

				canvas.DrawString(label, font, brush, bounds, format);
			}
		}

		/// <summary>
		/// Combined with the vertical conversion, Left and Right place the label beside the marker,
		/// centred vertically. Top and Bottom centre it horizontally above or below the marker, and
		/// any other placement centres it on the marker.
		/// </summary>
		private static StringAlignmentEx ConvertToHorizontalAlignment(MapMarkerLabelPlacement placement)
		{
			switch(placement)
			{
				case MapMarkerLabelPlacement.Left:
					return StringAlignmentEx.Near;
				case MapMarkerLabelPlacement.Right:
					return StringAlignmentEx.Far;
				default:
					return StringAlignmentEx.Center;
			}
		}

		private static StringLineAlignmentEx ConvertToVerticalAlignment(MapMarkerLabelPlacement placement)
		{
			switch(placement)
			{
				case MapMarkerLabelPlacement.Bottom:
					return StringLineAlignmentEx.Far;
				case MapMarkerLabelPlacement.Top:
					return StringLineAlignmentEx.Near;
				default:
					return StringLineAlignmentEx.Center;
			}
		}
	}
}
