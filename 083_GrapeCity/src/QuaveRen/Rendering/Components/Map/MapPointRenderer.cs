/*
 * Draws a map point element in layered passes. Render shifts the given transform by the element's
 * offset and then dispatches on the level: the element level draws a marker at every point of a
 * single or multi point shape, and the marker-and-label level draws one label. Other shape kinds
 * only trace a warning.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.Diagnostics;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal sealed class MapPointRenderer : IMapSpatialElementRenderer
	{
		private readonly IMapPointElement _element;

		public MapPointRenderer(IMapPointElement element)
		{
			if (element == null)
				throw new ArgumentNullException(nameof(element));
			_element = element;
		}

		public void Render(IMapRenderDevice device, IMapTransform transform, MapLayerLevel level)
		{
			// Reassigning the parameter means every branch below works with the offset-shifted
			// transform.
			transform = transform.PrependOffset(_element.OffsetX, _element.OffsetY);

			switch (level)
			{
				case MapLayerLevel.Element:
					RenderElement(device, transform);
					break;
				case MapLayerLevel.MarkerAndLabel:
					RenderLabel(device, transform);
					break;
				// Border level and any unlisted level draw nothing for a point element.
				case MapLayerLevel.Border:
				default:
					break;
			}
		}

		private void RenderElement(IMapRenderDevice device, IMapTransform transform)
		{
			var shape = _element.Shape;
			if (shape is GeoPoint point)
				RenderPoint(device, transform, point);
			else if (shape is GeoMultiPoint multipoint)
				RenderPoint(device, transform, multipoint);
			else
				DiagContext.Render.TraceWarning("Map point element is not recognized for the rendering.");
		}

		private void RenderPoint(IMapRenderDevice device, IMapTransform transform, GeoPoint point)
		{
			var location = transform.Transform(point.Center);
			MapMarkerRenderer.Render(_element.Marker, device, location, _element.Transparency, _element.ShadowIntensity);
		}

		private void RenderPoint(IMapRenderDevice device, IMapTransform transform, GeoMultiPoint multipoint)
		{
			// An empty multipoint draws nothing and traces no warning.
			foreach (var point in multipoint.Points)
				RenderPoint(device, transform, point);
		}

		private void RenderLabel(IMapRenderDevice device, IMapTransform transform)
		{
			// Without label text, the method returns early and no anchor is computed.
			if (string.IsNullOrEmpty(_element.Marker.Label))
				return;

			var shape = _element.Shape;
			// The anchor is the point's center or the first point of a multipoint. An empty
			// multipoint or any other shape yields NaN coordinates, which the check below catches.
			var point =
				shape is GeoPoint
					? (shape as GeoPoint).Center
					: shape is GeoMultiPoint && (shape as GeoMultiPoint).Points.Any()
						? (shape as GeoMultiPoint).Points.First().Center
						: new PointFEx(float.NaN, float.NaN);
			if (float.IsNaN(point.X) || float.IsNaN(point.Y))
			{
				DiagContext.Render.TraceWarning("Label anchor for map point cannot be calculated.");
				return;
			}

			// Only one label is drawn, even when a multipoint gets several markers.
			var location = transform.Transform(point);
			MapMarkerRenderer.DrawLabel(_element.Marker, device, location, _element.Transparency);
		}
	}
}
