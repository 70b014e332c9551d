/*
 * Turns a view's rectangle into the four corner points where adorners are placed, and hands out
 * one shared instance of this builder. Callers get the instance from _getDefaultBuilderCallback
 * and pass a view to _buildAdornerLocations, which returns a new list on each call.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RectangleViewAdornerLocationListBuilderCallback : IRectangleViewAdornerLocationListBuilderCallback
    {
        private static IRectangleViewAdornerLocationListBuilderCallback _defaultBuilderCallback;

        /// <summary>
        /// Synchronized locks the method, so concurrent first calls create only one instance; every
        /// later call returns the stored one.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static IRectangleViewAdornerLocationListBuilderCallback _getDefaultBuilderCallback()
        {
            if (_defaultBuilderCallback == null)
            {
                _defaultBuilderCallback = new _RectangleViewAdornerLocationListBuilderCallback();
            }
            return _defaultBuilderCallback;
        }

        public List<IPoint> _buildAdornerLocations(IRectangleView view)
        {
            List<IPoint> locations = new List<IPoint>();
            IRectangle rect = view._getRectangle();
            // A null rectangle or the shared ReadOnlyRect yields an empty list rather than
            // corners.
            if (rect != null && rect != _Rectangle.ReadOnlyRect)
            {
                // Working on the clone keeps the size defaults below off the view's own rectangle.
                IRectangle rect_ = rect.clone();
                if (rect_.width <= 0)
                {
                    rect_.width = 16;
                }
                if (rect_.height <= 0)
                {
                    rect_.height = 16;
                }
                // Corners are added in the order top-left, top-right, bottom-right, bottom-left.
                locations.push(new _Point(rect_.left, rect_.top));
                locations.push(new _Point(rect_.right, rect_.top));
                locations.push(new _Point(rect_.right, rect_.bottom));
                locations.push(new _Point(rect_.left, rect_.bottom));
            }
            return locations;
        }
    }
}
