/*
 * An immutable node of a category grouping: a value, its items, child groups for nested levels,
 * and a numeric start and end range, all fixed at construction.
 */
using System.Collections.Generic;

namespace DataVisualization.models
{
    class _CategoriedDimensionGroup
    {
        public readonly MultiType _value;
        public readonly List<object> _items;
        public readonly List<_CategoriedDimensionGroup> _children;
        public readonly double _start;
        public readonly double _end;
        public _CategoriedDimensionGroup(MultiType value, List<object> items, List<_CategoriedDimensionGroup> children, double start, double end)
        {
            _value = value;
            _items = items;
            _children = children;
            _start = start;
            _end = end;
        }
    }
}
