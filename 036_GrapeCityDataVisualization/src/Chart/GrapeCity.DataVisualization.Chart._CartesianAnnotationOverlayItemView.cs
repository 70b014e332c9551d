/*
 * Base for annotation items drawn on a Cartesian chart. The constructor asks the subclass for an
 * annotation through _createAnnotation, stores it with _updateAnnotation, then applies the offset
 * parsed from the owner overlay's option. _xs and _ys return null unless a subclass overrides
 * them; _CartesianAnnotationOverlayRangePolicy skips items whose lists are null. The axis range
 * checks compare a value with the scale minimum and maximum of the x or y axis. They reach that
 * axis through the Cartesian group that the overlay group view supplies.
 */
namespace GrapeCity.DataVisualization.Chart {
    public abstract class _CartesianAnnotationOverlayItemView : _AnnotationOverlayItemView, ICartesianAnnotationOverlayItemView, IAnnotationOverlayItemView, IOverlayItemView, IView, IQueryInterface, IHoverView, IIdentityView, ISupportConditionalFormattingRuleView, IViewModel, IModel, ICartesianOverlayItemView {
        protected readonly ICartesianOverlayGroupView _overlayGroupView;
        protected abstract IAnnotation _createAnnotation();
        public _CartesianAnnotationOverlayItemView(ICartesianAnnotationOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView) : base(overlayView) {
            _overlayGroupView = overlayGroupView;
            // _createAnnotation is abstract and runs inside the base constructor, so an override
            // executes before the subclass constructor body and cannot rely on fields that body
            // assigns.
            _updateAnnotation(_createAnnotation());
            // The offset comes from the overlay definition's option. When parsing gives null, or
            // no annotation was created, xOffset and yOffset keep whatever the annotation already
            // had.
            ICoordinateValue offset = AnnotationLib._parseCoordinateValue(_ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption().offset);
            if (_annotation != null && offset != null) {
                _annotation.xOffset = offset.x;
                _annotation.yOffset = offset.y;
            }
        }
        public virtual ICartesianAnnotationOverlayView _cartesianAnnotationOverlayView() {
            return (object)_getAnnotationOverlayView() as ICartesianAnnotationOverlayView;
        }
        public virtual System.Collections.Generic.List<double> _xs() {
            return null;
        }
        public virtual System.Collections.Generic.List<double> _ys() {
            return null;
        }
        /// <summary>
        /// A null value returns before any axis lookup. A missing axis view or an unset bound skips
        /// that comparison, so only a value strictly above a known maximum or strictly below a
        /// known minimum takes the cy.a(1) return. For example, on an axis from 0 to 10, the value
        /// 10 passes both tests and reaches the final return.
        /// </summary>
        protected bool _isValueOutOfXAxisRange(System.Nullable<double> xValue) {
            if (!xValue.HasValue) {
                return cy.a(0) != 0;
            }
            IAxisView axisView = _getCartesianGroupView()._xAxisView();
            System.Nullable<double> maximum = axisView == null ? default(System.Nullable<double>) : axisView._scaleModel._maximum;
            System.Nullable<double> minimum = axisView == null ? default(System.Nullable<double>) : axisView._scaleModel._minimum;
            if (maximum.HasValue && xValue.Value > maximum.Value) {
                return cy.a(1) != 0;
            }
            if (minimum.HasValue && xValue.Value < minimum.Value) {
                return cy.a(1) != 0;
            }
            return cy.a(0) != 0;
        }
        /// <summary>
        /// Same rule as _isValueOutOfXAxisRange, checked against the y axis scale of the same
        /// Cartesian group.
        /// </summary>
        protected bool _isValueOutOfYAxisRange(System.Nullable<double> yValue) {
            if (!yValue.HasValue) {
                return cy.a(0) != 0;
            }
            IAxisView axisView = _getCartesianGroupView()._yAxisView();
            System.Nullable<double> maximum = axisView == null ? default(System.Nullable<double>) : axisView._scaleModel._maximum;
            System.Nullable<double> minimum = axisView == null ? default(System.Nullable<double>) : axisView._scaleModel._minimum;
            if (maximum.HasValue && yValue.Value > maximum.Value) {
                return cy.a(1) != 0;
            }
            if (minimum.HasValue && yValue.Value < minimum.Value) {
                return cy.a(1) != 0;
            }
            return cy.a(0) != 0;
        }
        /// <summary>
        /// Goes through the overlay group view passed to the constructor, which the axis range
        /// checks use to find their axes.
        /// </summary>
        public ICartesianGroupView _getCartesianGroupView() {
            return _overlayGroupView._getCartesianGroupView();
        }
    }
}
