/*
 * Draws a point-type map element in two passes chosen by layer level: the element pass draws a
 * marker at every point, and the marker-and-label pass draws one label. Both passes first shift
 * the transform by the element's own offset. Geometry other than a single point or a multipoint is
 * skipped in both passes.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using System;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal sealed class MapPointRenderer : IMapSpatialElementRenderer
	{
		private readonly IMapPointElement _element;

		public MapPointRenderer(IMapPointElement element)
		{
			// Rejects null at construction, so later methods can read _element without checks.
			if (element == null)
			{
				throw new ArgumentNullException(nameof(element));
			}
			_element = element;
		}

		public void Render(IMapRenderDevice device, IMapTransform transform, MapLayerLevel level)
		{
			// The offset is prepended so it applies before the map transform, in the element's
			// source coordinates. Levels other than the two handled do nothing.
			transform = transform.PrependOffset(_element.OffsetX, _element.OffsetY);
			switch (level)
			{
				case MapLayerLevel.Element:
					RenderElement(device, transform);
					break;
				case MapLayerLevel.MarkerAndLabel:
					RenderLabel(device, transform);
					break;
			}
		}

		private void RenderElement(IMapRenderDevice device, IMapTransform transform)
		{
			switch (_element.Shape)
			{
				case GeoPoint point:
					RenderPoint(device, transform, point);
					break;
				case GeoMultiPoint multipoint:
					RenderPoint(device, transform, multipoint);
					break;
			}
		}

		private void RenderPoint(IMapRenderDevice device, IMapTransform transform, GeoPoint point)
		{
			var loc = transform.Transform(point.Center);
			MapMarkerRenderer.Render(_element.Marker, device, loc, _element.Transparency, _element.ShadowIntensity);
		}

		/// <summary>
		/// Each point of a multipoint gets its own marker, all sharing one style, transparency and
		/// shadow.
		/// </summary>
		private void RenderPoint(IMapRenderDevice device, IMapTransform transform, GeoMultiPoint multipoint)
		{
			foreach (var point in multipoint.Points)
			{
				RenderPoint(device, transform, point);
			}
		}

		private void RenderLabel(IMapRenderDevice device, IMapTransform transform)
		{
			if (string.IsNullOrEmpty(_element.Marker.Label))
			{
				return;
			}

			PointF fPoint;
			switch (_element.Shape)
			{
				case GeoPoint point:
					fPoint = point.Center;
					break;
				case GeoMultiPoint multipoint:
					// A multipoint is labeled once, at its first point; an empty one gets the NaN
					// sentinel so no label is drawn.
					fPoint = (multipoint.Points.Any()) ? multipoint.Points.First().Center : new PointF(float.NaN, float.NaN);
					break;
				default:
					fPoint = new PointF(float.NaN, float.NaN);
					break;
			}

			// NaN marks a shape with no usable anchor, so the label is skipped before any
			// transform is applied.
			if (float.IsNaN(fPoint.X) || float.IsNaN(fPoint.Y))
			{
				return;
			}

			var loc = transform.Transform(fPoint);
			MapMarkerRenderer.DrawLabel(_element.Marker, device, loc, _element.Transparency);
		}
	}
}
