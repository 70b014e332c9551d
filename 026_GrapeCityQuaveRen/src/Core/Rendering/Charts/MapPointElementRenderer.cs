/*
 * Renders one map point element in two passes, chosen by the layer level. The element pass draws a
 * marker at each point of the element's shape, and the marker-and-label pass draws the element's
 * label once. Both passes first fold the element's own offset into the incoming coordinate
 * transform. They then project geographic coordinates to the drawing surface with
 * ProjectionExtensions.Transform and hand the drawing to MarkerRenderer. Shapes other than a
 * single point or a multipoint draw nothing and only emit a trace warning.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class MapPointElementRenderer : MapElementBase
	{
		/// <summary>
		/// Set once in the constructor and read on every Render call, so one renderer always draws
		/// the same element.
		/// </summary>
		private readonly IMapPointElement _element;

		public MapPointElementRenderer(IMapPointElement element)
		{
			if (element == null)
			{
				throw new ArgumentNullException(@"element");
			}

			_element = element;
		}

		public void Render(IMapRenderDevice device, CoordinateTransform transform, MapLayerLevel level)
		{
			// The shifted transform is used by both passes, so a marker and its label move by the
			// same element offset.
			transform = ProjectionExtensions.PrependOffset(transform, _element.OffsetX, _element.OffsetY);

			// Render is called once per layer level, and levels other than these two draw nothing
			// for a point element.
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

		private void RenderElement(IMapRenderDevice device, CoordinateTransform transform)
		{
			switch (_element.Shape)
			{
			case GeoPoint geopoint:
				RenderPoint(device, transform, geopoint);
				break;

			case GeoMultiPoint geomultipoint:
				RenderMultiPoint(device, transform, geomultipoint);
				break;

			default:
				Trace.TraceWarning(@"Map point element is not recognized for the rendering.");
				break;
			}
		}

		private void RenderPoint(IMapRenderDevice device, CoordinateTransform transform, GeoPoint point)
		{
			// The point's center is projected from map coordinates to surface coordinates before
			// the marker is placed there.
			var pointOnSurface = ProjectionExtensions.Transform(transform, point.Center);

			MarkerRenderer.Render(_element.Marker, device, pointOnSurface,
			           _element.Transparency, _element.ShadowIntensity);
		}

		private void RenderMultiPoint(IMapRenderDevice device, CoordinateTransform transform, GeoMultiPoint multipoint)
		{
			// Each point gets its own marker through the same path as a single point, and an empty
			// multipoint draws nothing.
			foreach (GeoPoint point in multipoint.Points)
			{
				RenderPoint(device, transform, point);
			}
		}

		private void RenderLabel(IMapRenderDevice device, CoordinateTransform transform)
		{
			// A missing label ends the pass before any shape matching or projection is done.
			if (string.IsNullOrEmpty(_element.Marker.Label))
			{
				return;
			}

			switch (_element.Shape)
			{
			case GeoPoint point:
				DrawLabelAt(point.Center);

				break;

			// A multipoint gets one label, anchored at its first point, not one label per point.
			case GeoMultiPoint multipoint:
				if (multipoint.Points.Any())
				{
					DrawLabelAt(multipoint.Points.First().Center);
				}
				else
				{
					// The NaN anchor sends an empty multipoint through the warning branch of
					// DrawLabelAt instead of drawing at a made-up position.
					DrawLabelAt(new PointF(float.NaN, float.NaN));
				}

				break;

			default:
				DrawLabelAt(new PointF(float.NaN, float.NaN));

				break;
			}

			// Uses the shifted transform and the device from the enclosing method, and treats a
			// NaN coordinate as "no anchor".
			void DrawLabelAt(PointF centroid)
			{
				if (float.IsNaN(centroid.X)
					|| float.IsNaN(centroid.Y))
				{
					Trace.TraceWarning(@"Label anchor for map point cannot be calculated.");
					return;
				}

				var point = ProjectionExtensions.Transform(transform, centroid);

				MarkerRenderer.DrawLabel(_element.Marker, device, point, _element.Transparency);
			}
		}
	}
}
