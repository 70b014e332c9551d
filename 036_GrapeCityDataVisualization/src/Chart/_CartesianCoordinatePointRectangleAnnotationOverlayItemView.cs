/*
 * Makes a _PositionRectangleAnnotation for a rectangle overlay: _createAnnotation sets position
 * and placement from the overlay option, and _customizeAnnotation copies width, height and angle
 * onto it. Nothing is cached here; each property rereads the option.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _CartesianCoordinatePointRectangleAnnotationOverlayItemView :
        _XyCoordinateValueCartesianAnnotationOverlayItemView, IRectangleOverlayItemModel, IOverlayItemModel
    {
        public _CartesianCoordinatePointRectangleAnnotationOverlayItemView(

            ICartesianAnnotationOverlayView overlayView,

            ICartesianOverlayGroupView overlayGroupView) : base(overlayView, overlayGroupView)
        {
        }

        /// <summary>
        /// Read from the current option on every access, so a changed option shows up at the next
        /// customize call; the option must be an IRectangleOverlayOption or the access throws.
        /// </summary>
        public double height => ((_ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as IRectangleOverlayOption)).height;

        public double width => ((_ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as IRectangleOverlayOption)).width;

        public double? angle => ((_ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as IRectangleOverlayOption)).angle;

        protected override IAnnotation _createAnnotation()
        {
            var annotation = new _PositionRectangleAnnotation()
            {
                position = _ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption().position,
                placement = _ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption().placement,
            };
            return annotation;
        }

        /// <summary>
        /// Requires a _PositionRectangleAnnotation; a null angle becomes a null rotate.
        /// </summary>
        protected override void _customizeAnnotation(IAnnotation annotation)
        {
            (annotation as _PositionRectangleAnnotation).width = width;
            (annotation as _PositionRectangleAnnotation).height = height;
            (annotation as _PositionRectangleAnnotation).rotate = angle;
        }
    }
}
