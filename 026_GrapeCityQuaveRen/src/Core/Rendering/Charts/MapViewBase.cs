/*
 * Base for map views that centre on the spatial elements a subclass selects through
 * GetSpatialElements. The bounds and the centre are computed lazily, so neither the subclass nor
 * the map it queries is touched until CenterX or CenterY is first read. It also gives subclasses a
 * layer visibility test against the zoom inherited from MapZoomBase.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ExpressionService = GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService;
using MapElementView = GrapeCity.QuaveRen.PageReportModel.MapElementView;
using MapView = GrapeCity.QuaveRen.PageReportModel.MapView;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal abstract partial class MapViewBase<T0> : MapZoomBase, Extensibility.Rendering.Components.Map.IMapView where T0 : MapView
	{
		private readonly Lazy<double> _centerX;
		private readonly Lazy<double> _centerY;

		/// <inheritdoc />
		/// <summary>
		/// The view centres on the bounds of the spatial elements it shows (in coordinates, see CenterUnits); they are
		/// collected on the first read of a centre. With no elements the centre is 0, 0.
		/// </summary>
		protected MapViewBase(T0 definition, Extensibility.Rendering.Components.Map.IMap map, ExpressionService evaluator)
			: base(definition, evaluator)
		{
			// Both centres share one Lazy, so reading CenterX and CenterY collects and bounds the
			// elements once rather than twice.
			var bounds = new Lazy<RectangleF?>(() => CalculateBounds(GetSpatialElements(definition, map, evaluator)));
			// The centre is the midpoint of the bounds, so X 10 with Width 20 gives CenterX 20,
			// and null bounds give 0.
			_centerX = new Lazy<double>(() => bounds.Value.HasValue ? bounds.Value.Value.X + bounds.Value.Value.Width / 2.0 : 0.0);
			_centerY = new Lazy<double>(() => bounds.Value.HasValue ? bounds.Value.Value.Y + bounds.Value.Value.Height / 2.0 : 0.0);
		}

		protected abstract IEnumerable<Extensibility.Rendering.Components.Map.IMapSpatialElement> GetSpatialElements(T0 definition, Extensibility.Rendering.Components.Map.IMap map, ExpressionService evaluator);

		/// <inheritdoc />
		public double CenterX => _centerX.Value;

		/// <inheritdoc />
		public double CenterY => _centerY.Value;

		/// <inheritdoc />
		public Extensibility.Rendering.Components.Map.MapViewCenterUnits CenterUnits => Extensibility.Rendering.Components.Map.MapViewCenterUnits.Coordinates;

		private static RectangleF? CalculateBounds(IEnumerable<Extensibility.Rendering.Components.Map.IMapSpatialElement> elements)
		{
			// Each shape's bounds are shifted by the element's offset before being combined, so a
			// shape at X 5 with OffsetX 3 contributes a rectangle starting at X 8.
			return elements.Select(elem => new RectangleF(
				elem.Shape.Bounds.X + (float)elem.OffsetX,
				elem.Shape.Bounds.Y + (float)elem.OffsetY,
				elem.Shape.Bounds.Width,
				elem.Shape.Bounds.Height)).GetBounds();

		}

		/// <summary>
		/// Determines whether the specified layer should be visible.
		/// </summary>
		protected bool IsLayerVisible(Extensibility.Rendering.Components.Map.IMapLayer layer)
		{
			// Only Visible and ZoomBased can return true, and any other mode is treated as hidden.
			// ZoomBased checks an inclusive range, so with MinZoom 50, MaxZoom 200 and Zoom 200
			// the layer is visible.
			switch (layer.VisibilityMode)
			{
				case Extensibility.Rendering.Components.Map.MapVisibilityMode.Visible: return true;
				case Extensibility.Rendering.Components.Map.MapVisibilityMode.ZoomBased:
					if (layer.MinZoom <= Zoom && layer.MaxZoom >= Zoom)
					{
						return true;
					}
					return false;
			}
			return false;
		}
	}
}
