/*
 * Overlay view that places text annotations on the point views selected by the option's point
 * path. It keeps no list of its own. _getAnnotationOverlayItemViews parses the path again on every
 * call and, from each matching _TextCartesianPointView, collects the text item views whose owner
 * is this view. useData initializes those items and then runs their conditional format rules. The
 * bounding rectangle is the union of the visible items that report one.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TextPointAnnotationOverlayView : _BaseAnnotationOverlayView<IPlotView, IAnnotationOverlayDefinition, IAnnotationOverlayItemView>, IBoxBounded
    {
        public _TextPointAnnotationOverlayView(
            IPlotView plotView,
            IAnnotationOverlayDefinition definition
        ) : base(plotView, definition)
        {
        }

        private List<IPointView> _pointView()
        {
            // A null parse result becomes an empty list, so callers can loop without a null check.
            var pointView = AnnotationLib._parsePointPath(
                _ownerView,
                _definition._getAnnotationOverlayOption().pointPath
            );
            if (pointView == null) { return new List<IPointView>(); }
            return pointView;
        }

        protected _TextPointAnnotationOverlayItemView _createOverlayItemView(_TextCartesianPointView pointView)
        {
            // Only the "text" type produces an item view; any other type returns null.
            if (_type() == "text")
            {
                // The new item binds itself to the point view's attachment manager in its own
                // constructor.
                return new _TextPointTextAnnotationOverlayItemView(this, pointView);
            }

            return null;
        }

        public override void _buildOverlayItemViews()
        {
            foreach (var pointView in _pointView())
            {
                if (pointView is _TextCartesianPointView)
                {
                    if (pointView is _TextCartesianPointView)
                    {
                        _createOverlayItemView(pointView as _TextCartesianPointView);
                    }
                }
            }
        }

        public override void useData()
        {
            // Each call parses the point path again and rebuilds the item list.
            foreach (var overlayItemView in _getAnnotationOverlayItemViews())
            {
                // initialize resets the item's symbol from the option, and the rules that run next
                // may replace or clear it, so the order matters.
                overlayItemView.initialize();
                overlayItemView._runConditionalFormatRules();
            }
        }

        public override List<IAnnotationOverlayItemView> _getAnnotationOverlayItemViews()
        {
            var overlayItemViews = new List<IAnnotationOverlayItemView>();
            foreach (var pointView in _pointView())
            {
                if (pointView is _TextCartesianPointView)
                {
                    foreach (var overlayItemView in (pointView as _TextCartesianPointView)._overlayItemViews())
                    {
                        // Drops items that other overlays attached to the same point, and items of
                        // any other type.
                        var childElementView = _isChild(overlayItemView);
                        if (childElementView != null)
                        {
                            overlayItemViews.Add(childElementView);
                        }
                    }
                }
            }
            return overlayItemViews;
        }

        protected _TextPointTextAnnotationOverlayItemView _isChild(IOverlayItemView overlayItemView)
        {
            // Casting to object makes this a reference comparison, so no operator overload on the
            // interface type takes part.
            if ((object)overlayItemView._getOverlayView() == (object)this)
            {
                return overlayItemView as _TextPointTextAnnotationOverlayItemView;
            }
            return null;
        }

        public IRectangle _getBoundingRectangle()
        {
            var items = new List<IRectangle>();
            foreach (var annotationOverlayItemView in _getAnnotationOverlayItemViews())
            {
                // Hidden items are left out of the union.
                if (!annotationOverlayItemView._isVisible())
                {
                    continue;
                }
                // Items that return no IBoxBounded from queryInterface are skipped.
                var boundingElementView =
                    annotationOverlayItemView.queryInterface("IBoxBounded") as IBoxBounded;
                if (boundingElementView != null)
                {
                    items.Add(
                        boundingElementView._getBoundingRectangle()
                    );
                }
            }
            // Returns null, not an empty rectangle, when no visible item has bounds.
            if (items.Count > 0)
            {
                return _RectangleUtility._unionOfRectangles(items.ToArray());
            }
            return null;
        }

        public override IQueryInterface queryInterface(string name)
        {
            if (name == "IBoxBounded")
            {
                // Only "IBoxBounded" is answered here; every other name goes to the base.
                return BoxBounded._pack(this);
            }
            return base.queryInterface(name);
        }
    }
}
