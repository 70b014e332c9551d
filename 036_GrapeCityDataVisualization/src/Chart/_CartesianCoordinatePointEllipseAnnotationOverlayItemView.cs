/*
 * Supplies the ellipse size and rotation for annotation overlay items. Each property reads the
 * owner's option as IEllipseOverlayOption and resolves it through _innerProperty.
 * _createAnnotation builds a _PositionEllipseAnnotation with the option's position and placement,
 * and _customizeAnnotation then copies width, height and angle onto it.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	//IEllipseOverlayItemModel
	abstract public class _CartesianCoordinatePointEllipseAnnotationOverlayItemView : _XyCoordinateValueCartesianAnnotationOverlayItemView, IEllipseOverlayItemModel
	{
		public _CartesianCoordinatePointEllipseAnnotationOverlayItemView(
			ICartesianAnnotationOverlayView overlayView,
			ICartesianOverlayGroupView overlayGroupView) : base(overlayView, overlayGroupView)
		{
		}
		public double height
		{
			get
			{
				// If the option is not an IEllipseOverlayOption, the as-cast yields null and
				// reading option.height throws a NullReferenceException; the same holds for width
				// and angle.
				var option = this._ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as IEllipseOverlayOption;
				return _AnyTypeExtension._toNumber(this._innerProperty("height", option.height, true));
			}
		}
		public double width
		{
			get
			{
				var option = this._ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as IEllipseOverlayOption;
				return _AnyTypeExtension._toNumber(this._innerProperty("width", option.width, true));
			}
		}
		public double? angle
		{
			get
			{
				var option = this._ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as IEllipseOverlayOption;
				// Unlike width and height, angle keeps null when unset, so rotate receives null
				// instead of a number.
				return _AnyTypeUtility._toNumberOrNull(this._innerProperty("angle", option.angle, true));
			}
		}
		//override
		protected override IAnnotation _createAnnotation()
		{
			return new _PositionEllipseAnnotation()
			{
				position = this._ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption().position,
				placement = this._ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption().placement
			};
		}
		//override
		protected override void _customizeAnnotation(IAnnotation annotation)
		{
			((_PositionEllipseAnnotation)(annotation)).width = this.width;
			((_PositionEllipseAnnotation)(annotation)).height = this.height;
			((_PositionEllipseAnnotation)(annotation)).rotate = this.angle;
		}
	}
}
