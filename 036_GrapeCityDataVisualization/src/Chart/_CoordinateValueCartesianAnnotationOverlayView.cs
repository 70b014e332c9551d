/*
 * Builds at most one annotation item view for a cartesian plot from the coordinate value in the
 * overlay option's pointPath. _buildOverlayItemViews runs the base build and parses that
 * coordinate for the first group view. If the parse fails, it stops without adding anything.
 * Otherwise it calls the virtual _createOverlayItemView and appends the result to the overlay's
 * item list. The default factory picks a rectangle, ellipse, image or path item view from the
 * overlay's type string, then binds the coordinate value to it.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _CoordinateValueCartesianAnnotationOverlayView : _CartesianAnnotationOverlayView<ICartesianPlotView>
    {
        public _CoordinateValueCartesianAnnotationOverlayView(ICartesianPlotView ownerView, IAnnotationOverlayDefinition definition) : base(ownerView, definition)
        {
        }

        /// <summary>
        /// Subclasses override this to change which item view is made. The coordinate value is
        /// bound only when the factory returns a view, so an unmatched type yields null with
        /// nothing bound.
        /// </summary>
        protected virtual IXyCoordinateValueCartesianAnnotationOverlayItemView _createOverlayItemView(ICoordinateValue coordinateValue, ICartesianOverlayGroupView overlayGroupView)
        {
            IXyCoordinateValueCartesianAnnotationOverlayItemView iXyCoordinateValueCartesianAnnotationOverlayItemView = this._createShapeItemView(this, overlayGroupView);
            if (iXyCoordinateValueCartesianAnnotationOverlayItemView != null)
            {
                iXyCoordinateValueCartesianAnnotationOverlayItemView._bindCoordinateValue(coordinateValue);
            }
            return iXyCoordinateValueCartesianAnnotationOverlayItemView;
        }
        /// <summary>
        /// Compares the overlay's _type() against four fixed keys in order, and the first match
        /// decides the item class. Any other type string returns null.
        /// </summary>
        private IXyCoordinateValueCartesianAnnotationOverlayItemView _createShapeItemView(_CoordinateValueCartesianAnnotationOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView)
        {
            string _type = overlayView._type();
            if (_type == cz.j("", 60758))
            {
                return new _CartesianCoordinateValueRectangleAnnotationOverlayItemView(overlayView, overlayGroupView);
            }
            if (_type == cz.j("", 59188))
            {
                return new _CartesianCoordinateValueEllipseAnnotationOverlayItemView(overlayView, overlayGroupView);
            }
            if (_type == cz.j("", 57688))
            {
                return new _CartesianCoordinateValueImageAnnotationOverlayItemView(overlayView, overlayGroupView);
            }
            if (_type == cz.j("", 62870))
            {
                return new _CartesianCoordinateValuePathAnnotationOverlayItemView(overlayView, overlayGroupView);
            }
            return null;
        }
        
        public override void _buildOverlayItemViews()
        {
            base._buildOverlayItemViews();
            // The loop body runs at most once, because it either breaks on a failed parse or
            // returns after the first push. With no group views, nothing is added at all.
            foreach (ICartesianOverlayGroupView iCartesianOverlayGroupView in this._getGroupViews())
            {
                // The same pointPath is parsed whatever the group is, so only the first group view
                // ever gets an item.
                ICoordinateValue iCoordinateValue = AnnotationLib._parseCoordinateValue(this._definition._getAnnotationOverlayOption().pointPath);
                if (iCoordinateValue == null)
                {
                    break;
                }
                IXyCoordinateValueCartesianAnnotationOverlayItemView iXyCoordinateValueCartesianAnnotationOverlayItemView = this._createOverlayItemView(iCoordinateValue, iCartesianOverlayGroupView);
                GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IAnnotationOverlayItemView>(this._getAnnotationOverlayItemViews(), new IAnnotationOverlayItemView[] { iXyCoordinateValueCartesianAnnotationOverlayItemView });
                return;
            }
        }
    }
}
