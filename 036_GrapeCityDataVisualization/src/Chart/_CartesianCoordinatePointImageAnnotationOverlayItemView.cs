/*
 * Turns an image overlay option into a positioned image annotation and sizes the image from the
 * point it is attached to. Option reads go through _innerProperty, and height, width and angle are
 * null when unset. _customizeAnnotation sets the rotation and resolves the image from the source
 * string. Before each layout the held inner size is handed to the annotation and reset to the
 * option's size. _PointViewImageOverlayLayouter then recomputes it from the parent point view's
 * geometry.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	//IImageOverlayItemModel
	abstract public class _CartesianCoordinatePointImageAnnotationOverlayItemView : _XyCoordinateValueCartesianAnnotationOverlayItemView, IImageOverlayItemModel
	{
		/// <summary>
		/// The inner sizes start as null and are written by the layouter; they reach the annotation
		/// only inside _beforeAnnotationLayout.
		/// </summary>
		private double? _innerHeight = null;
		public void _setInnerHeight(double? value)
		{
			this._innerHeight = value;
		}
		private double? _innerWidth = null;
		public void _setInnerWidth(double? value)
		{
			this._innerWidth = value;
		}
		public _CartesianCoordinatePointImageAnnotationOverlayItemView(
			ICartesianAnnotationOverlayView overlayView,
			ICartesianOverlayGroupView overlayGroupView) : base(overlayView, overlayGroupView)
		{
		}
		public string source
		{
			get
			{
				var option = this._ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as IImageOverlayOption;
				return _AnyTypeUtility._toStringOrNull(this._innerProperty("source", option.source, true));
			}
		}
		public double? height
		{
			get
			{
				var option = this._ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as IImageOverlayOption;
				return _AnyTypeUtility._toNumberOrNull(this._innerProperty("height", option.height, true));
			}
		}
		public double? width
		{
			get
			{
				var option = this._ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as IImageOverlayOption;
				return _AnyTypeUtility._toNumberOrNull(this._innerProperty("width", option.width, true));
			}
		}
		public double? angle
		{
			get
			{
				var option = this._ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as IImageOverlayOption;
				return _AnyTypeUtility._toNumberOrNull(this._innerProperty("angle", option.angle, true));
			}
		}
		public _PositionImageAnnotation _positionImageAnnotation()
		{
			// Returns null if _annotation is not a _PositionImageAnnotation.
			return this._annotation as _PositionImageAnnotation;
		}
		//override
		protected override IAnnotation _createAnnotation()
		{
			return new _PositionImageAnnotation()
			{
				position = this._ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption().position,
				placement = this._ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption().placement
			};
		}
		//override
		protected override void _customizeAnnotation(IAnnotation annotation)
		{
			((_PositionImageAnnotation)(annotation)).rotate = this.angle;
			// The source string, which is null when the option has none, is passed as is to the
			// definition's image provider.
			this._positionImageAnnotation().image = this._ownerView._getDefinition()._imageProvider.getImageInfo(this.source);
		}
		//override
		protected override void _beforeAnnotationLayout()
		{
			var option = this._ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as IImageOverlayOption;
			{
				// The annotation receives the inner sizes held before this call. The values reset
				// and recomputed below are the ones the next call hands over.
				var annotation = this._positionImageAnnotation();
				annotation.imageWidth = this._innerWidth;
				annotation.imageHeight = this._innerHeight;
			}
			// Resets to the option's own height and width, so a size the layouter derived earlier
			// does not persist unless it is derived again.
			this._innerHeight = option.height;
			this._innerWidth = option.width;
			_PointViewImageOverlayLayouter._layout(this);
		}
	}
	public class _PointViewImageOverlayLayouter
	{
		/// <summary>
		/// Fills in only the sizes the option leaves unset, along the axis the point extends on. An
		/// explicit width or height is not overwritten here, because width and height read the
		/// option through _innerProperty.
		/// </summary>
		public static void _layout(_CartesianCoordinatePointImageAnnotationOverlayItemView overlayItem)
		{
			AxisMode axisMode = default(AxisMode);
			var option = overlayItem._cartesianAnnotationOverlayView()._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as IImageOverlayOption;
			var pointView = overlayItem.parent;
			if (pointView is _BarXyCartesianPointView)
			{
				// For a bar 24 wide on unswapped axes with no width option, the inner width
				// becomes 24 and the height keeps the option value. A zero width is ignored.
				if (!overlayItem.width.HasValue)
				{
					if (!(pointView as _BarXyCartesianPointView)._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView()._isSwapedAxes())
					{
						var __temp_value15 = (pointView as _BarXyCartesianPointView)._getRectangle().width;
						if (__temp_value15 != 0)
						{
							overlayItem._setInnerWidth(__temp_value15);
						}
					}
				}
				if (!overlayItem.height.HasValue)
				{
					if ((pointView as _BarXyCartesianPointView)._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView()._isSwapedAxes())
					{
						var __temp_value16 = (pointView as _BarXyCartesianPointView)._getRectangle().height;
						if (__temp_value16 != 0)
						{
							overlayItem._setInnerHeight(__temp_value16);
						}
					}
				}
				return;
			}
			if (pointView is _FunnelCartesianPointView)
			{
				// For funnels, the polygon's top width sets the width, or the height when the axes
				// are swapped. Unlike bars, a zero value is still set.
				if (!overlayItem.width.HasValue)
				{
					if (!(pointView as _FunnelCartesianPointView)._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView()._isSwapedAxes())
					{
						overlayItem._setInnerWidth((pointView as _FunnelCartesianPointView)._getFunnelPolygon().topWidth());
					}
				}
				if (!overlayItem.height.HasValue)
				{
					if ((pointView as _FunnelCartesianPointView)._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView()._isSwapedAxes())
					{
						overlayItem._setInnerHeight((pointView as _FunnelCartesianPointView)._getFunnelPolygon().topWidth());
					}
				}
				return;
			}
			if (pointView is _BaseSymbolCartesianPointView)
			{
				// Symbols default to horizontal, and in radial and polygonal axis modes placement
				// is not consulted. Otherwise Auto on swapped axes, or Top or Bottom, switches to
				// vertical, so a Top placement sizes the height from the symbol rectangle.
				bool isHorizontalAlignment = true;
				axisMode = (pointView as _BaseSymbolCartesianPointView)._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView()._getCartesianPlotDefinition()._getAxisMode();
				if (axisMode != AxisMode.Radial && axisMode != AxisMode.Polygonal)
				{
					if (option.placement == global::GrapeCity.DataVisualization.Options.Placement.Auto)
					{
						if ((pointView as _BaseSymbolCartesianPointView)._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView()._isSwapedAxes())
						{
							isHorizontalAlignment = false;
						}
					}
					if (option.placement == global::GrapeCity.DataVisualization.Options.Placement.Top || option.placement == global::GrapeCity.DataVisualization.Options.Placement.Bottom)
					{
						isHorizontalAlignment = false;
					}
				}
				if (!overlayItem.width.HasValue)
				{
					if (isHorizontalAlignment)
					{
						var __temp_value17 = (pointView as _BaseSymbolCartesianPointView)._getRectangle().width;
						if (__temp_value17 != 0)
						{
							overlayItem._setInnerWidth(__temp_value17);
						}
					}
				}
				if (!overlayItem.height.HasValue)
				{
					if (!isHorizontalAlignment)
					{
						var __temp_value18 = (pointView as _BaseSymbolCartesianPointView)._getRectangle().height;
						if (__temp_value18 != 0)
						{
							overlayItem._setInnerHeight(__temp_value18);
						}
					}
				}
				return;
			}
			// Other point view types leave the inner sizes at the option values.
			return;
		}
	}
}
