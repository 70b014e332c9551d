/*
 * Represents a segment between a previous and a next point view, both fixed at construction.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ShapeSegment : IShapeSegment, IEquatable<IShapeSegment>
    {
        private ICartesianPointView _prevPrivate = default;
        public ICartesianPointView _prev
        {
            get => _prevPrivate;
            private set => _prevPrivate = value;
        }


        private ICartesianPointView _nextPrivate = default;
        public ICartesianPointView _next
        {
            get => _nextPrivate;
            private set => _nextPrivate = value;
        }

        public _ShapeSegment(ICartesianPointView prev, ICartesianPointView next)
        {
            _prev = prev;
            _next = next;
        }

        /// <summary>
        /// Two segments are equal only when they hold the very same previous and next point
        /// objects, compared by reference and not by point values; a null other is never equal.
        /// </summary>
        public bool equalsWith(IShapeSegment other)
        {
            if (other == null) return false;
            if (_prev != other._prev) return false;
            if (_next != other._next) return false;
            return true;
        }
    }
}
