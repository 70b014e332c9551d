/*
 * Pairs an appearance value with the input values it applies to: either one exact value or a
 * numeric interval whose ends are each inclusive or exclusive. Instances are created through the
 * Create overloads, callers test an input with IsInRange and then read Value, and Start, Middle
 * and End describe the range as boxed objects.
 */
using System;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal abstract class MapValueRange<TValue>
    {
        public abstract TValue Value { get; }

        public abstract bool IsScalar { get; }

        public abstract object Start { get; }

        public abstract object Middle { get; }

        public abstract object End { get; }

        public abstract bool IsInRange(object value);

        /// <summary>
        /// Matches one exact value by Equals, so type matters: a boundary of boxed int 1 does not
        /// match a double 1.0, and a null boundary matches nothing. Start, Middle and End all
        /// report the boundary.
        /// </summary>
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

            public override bool IsInRange(object value)
            {
                return _boundary != null && _boundary.Equals(value);
            }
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

            public override object Middle => (_start + _end) / 2;

            public override object End => _end;

            public override TValue Value => _value;

            /// <summary>
            /// Any IConvertible input, numeric strings included, is converted to double before
            /// comparing; a string that does not parse, or a type with no conversion to double,
            /// falls outside the range instead of throwing.
            /// </summary>
            public override bool IsInRange(object value)
            {
                if (!(value is IConvertible))
                {
                    return false;
                }

                double val;
                try
                {
                    val = System.Convert.ToDouble(value);
                }
                catch (Exception e) when (e is FormatException || e is InvalidCastException)
                {
                    return false;
                }

                // Each end applies its own inclusion flag: with start 10 and end 20, start
                // included and end excluded, 10 is in range and 20 is not.
                return (_startIncluded ? _start.CompareTo(val) <= 0 : _start.CompareTo(val) < 0)
                       && (_endIncluded ? val.CompareTo(_end) <= 0 : val.CompareTo(_end) < 0);
            }
        }

        public static MapValueRange<TValue> Create(object boundary, TValue value)
        {
            return new DiscreteRange(boundary, value);
        }

        public static MapValueRange<TValue> Create(double start, double end, bool startIncluded, bool endIncluded, TValue value)
        {
            return new ScalarRange(start, end, startIncluded, endIncluded, value);
        }
    }
}
