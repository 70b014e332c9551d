/*
 * Pairs a TValue with the data values it applies to. A range is either a single discrete boundary
 * matched by equality, or a numeric interval whose ends are each open or closed. The two Create
 * overloads choose between these forms. Callers test data with IsInRange and read Start, Middle
 * and End; for a discrete range, all three return the same boundary.
 */
using System;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal abstract class MapValueRange<TValue>
    {
        /// <summary>
        /// A discrete range matches only values equal to its boundary object.
        /// </summary>
        public static MapValueRange<TValue> Create(object boundary, TValue value) => new DiscreteRange(boundary, value);

        public static MapValueRange<TValue> Create(double start, double end, bool startIncluded, bool endIncluded, TValue value) => new ScalarRange(start, end, startIncluded, endIncluded, value);

        public abstract TValue Value { get; }

        public abstract bool IsScalar { get; }

        public abstract object Start { get; }

        public abstract object Middle { get; }

        public abstract object End { get; }

        public abstract bool IsInRange(object value);

        private class DiscreteRange : MapValueRange<TValue>
        {
            private readonly object _boundary;
            private readonly TValue _value;

            public DiscreteRange(object boundary, TValue value)
            {
                _boundary = boundary;
                _value = value;
            }

            public override bool IsScalar => false;

            public override object Start => _boundary;

            public override object Middle => _boundary;

            public override object End => _boundary;

            public override TValue Value => _value;

            /// <summary>
            /// Matching uses the boundary's own Equals, so a null boundary matches nothing, not
            /// even null. The runtime type also matters: a boxed int 1 does not equal a boxed
            /// double 1.0.
            /// </summary>
            public override bool IsInRange(object value) => _boundary?.Equals(value) == true;
        }

        private class ScalarRange : MapValueRange<TValue>
        {
            private readonly double _start;
            private readonly double _end;
            private readonly bool _startIncluded;
            private readonly bool _endIncluded;
            private readonly TValue _value;

            public ScalarRange(double start, double end, bool startIncluded, bool endIncluded, TValue value)
            {
                _start = start;
                _end = end;
                _startIncluded = startIncluded;
                _endIncluded = endIncluded;
                _value = value;
            }

            public override bool IsScalar => true;

            public override object Start => _start;

            /// <summary>
            /// The midpoint is the arithmetic mean, boxed as a double, e.g. 10 to 20 gives 15.0.
            /// </summary>
            public override object Middle => (_start + _end) / 2;

            public override object End => _end;

            public override TValue Value => _value;

            public override bool IsInRange(object value)
            {
                // Null and any value that is not IConvertible are rejected before conversion is
                // attempted.
                if (!(value is IConvertible))
                {
                    return false;
                }

                double d;
                try
                {
                    // Strings are parsed with the current culture; text that cannot be parsed is
                    // reported as out of range rather than throwing.
                    d = Convert.ToDouble(value);
                }
                catch (Exception e) when (e is FormatException || e is InvalidCastException)
                {
                    return false;
                }
                // Each end is checked on its own. For example, with start 0 excluded and end 10
                // included, 0 is out of range and both 5 and 10 are in range.
                var startInclusive = _startIncluded ? _start.CompareTo(d) <= 0 : _start.CompareTo(d) < 0;
                var endInclusive = _endIncluded ? d.CompareTo(_end) <= 0 : d.CompareTo(_end) < 0;

                return startInclusive && endInclusive;
            }
        }
    }
}
