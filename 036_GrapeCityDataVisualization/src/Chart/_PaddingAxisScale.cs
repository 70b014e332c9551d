/*
 * Maps domain values onto a pixel range for a chart axis, allowing padding at both ends in domain
 * units and in range units. _calculate first reads the range (swapping it when the axis is
 * reversed), then the domain into ___min and ___max, then runs the subclass's origin-based domain
 * step. _start and _end turn the padding into the inner start and end points, and value
 * interpolates linearly between them over ___valueRange. Changing either padding calls _dirty, and
 * value and _valueRange call _refresh before reading.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _PaddingAxisScale : _AxisScale, IPaddingAxisScale
    {
        /// <summary>
        /// Domain-unit padding: index 0 is subtracted from the minimum and index 1 is added to the
        /// maximum.
        /// </summary>
        private List<double> _domainPadding = new List<double>(new double[] { 0.0f, 0.0f });
        private List<double> _rangePadding;
        private double _rangeStart;
        private double _rangeEnd;
        protected double ___min;
        protected double ___max;
        protected IDataDomain ___valueRange;
        protected abstract void _calculateDomainByOrigin();

        public _PaddingAxisScale(ITickValueModelBuilder majorTickValueModelBuilder) : base(majorTickValueModelBuilder)
        {
            // Every bound stays NaN until _calculate runs, so nothing here has a usable value yet.
            ___valueRange = new _DataDomain(new double?(double.NaN), new double?(double.NaN));
            _rangeEnd = double.NaN;
            _rangeStart = double.NaN;
            ___max = double.NaN;
            ___min = double.NaN;
            _rangePadding = new List<double>(new double[] { 0.0f, 0.0f });
        }

        public List<double> _getDomainPadding()
        {
            return _domainPadding.slice<double>();
        }

        /// <summary>
        /// The list must have exactly two entries, or an AssertError is thrown. The list is stored
        /// as given.
        /// </summary>
        public void _setDomainPadding(List<double> value)
        {
            if (value.Count == 2)
            {
                _domainPadding = value;
                _onDomainPaddingChanged();
                return;
            }
            throw new AssertError(ErrorCode.InvalidArgument, new object[] { value });
        }

        public List<double> _getRangePadding()
        {
            return _rangePadding.slice<double>();
        }

        public void _setRangePadding(List<double> value)
        {
            if (value.Count == 2)
            {
                _rangePadding = value;
                _onRangePaddingChanged();
                return;
            }
            throw new AssertError(ErrorCode.InvalidArgument, new object[] { value });
        }

        protected void _onDomainPaddingChanged()
        {
            _dirty();
        }

        protected void _onRangePaddingChanged()
        {
            _dirty();
        }

        protected override double _min()
        {
            return ___min;
        }

        protected override double _max()
        {
            return ___max;
        }

        /// <summary>
        /// For example, min 0, max 50 and domain padding [5, 5] give nice bounds of -5 and 55.
        /// </summary>
        protected override double _niceMin()
        {
            return (___min - _domainPadding.get<double>(0));
        }

        protected override double _niceMax()
        {
            return (___max + _domainPadding.get<double>(1));
        }

        public override void _internalSetRange(List<double> value)
        {
            // Recomputes the range bounds straight away, so _start and _end see the new range
            // before the next _refresh.
            base._internalSetRange(value);
            _calculateRange();
        }

        protected override double _start()
        {
            // direction is -1 when the range runs backward, which lets the padding move inward
            // from either end.
            double direction = (_rangeStart > _rangeEnd) ? -1 : 1;
            double rangeLength = Math.abs(_rangeStart - _rangeEnd);
            double startPadding = _rangePadding.get<double>(0);
            double endPadding = _rangePadding.get<double>(1);
            double domainPadding = _domainPadding.get<double>(0);
            double totalPadding = startPadding + endPadding;
            // When the range padding is larger than the whole range, start and end share one
            // point, split in proportion to the padding. With range 0..100 and padding [80, 40],
            // ratio is 80/120 and start is about 66.7. _end gives 100 - (40/120)*100, the same
            // point.
            if ((totalPadding > 0.0f) && (totalPadding > rangeLength))
            {
                double ratio = startPadding / totalPadding;
                return (_rangeStart + ((direction * ratio) * rangeLength));
            }
            if (domainPadding != 0.0f)
            {
                double domainLength = ___max - ___min;
                // Space that the domain padding already uses is taken off the pixel padding. With
                // range 0..100, range padding [10, 10], domain padding 5, min 0 and max 50,
                // padding = 10 - (80*5)/50 = 2, so start is 2. A result of zero or less leaves
                // start at the range edge.
                double padding = startPadding - (((rangeLength - totalPadding) * domainPadding) / domainLength);
                if (padding > 0.0f)
                {
                    return (_rangeStart + (direction * padding));
                }
                return _rangeStart;
            }
            return (_rangeStart + (direction * startPadding));
        }

        protected override double _end()
        {
            // This mirrors _start. The sign is reversed here because padding moves the end back
            // toward the start.
            double direction = (_rangeStart > _rangeEnd) ? 1 : -1;
            double rangeLength = Math.abs(_rangeStart - _rangeEnd);
            double startPadding = _rangePadding.get<double>(0);
            double endPadding = _rangePadding.get<double>(1);
            double domainPadding = _domainPadding.get<double>(1);
            double totalPadding = startPadding + endPadding;
            if ((totalPadding > 0.0f) && (totalPadding > rangeLength))
            {
                double ratio = endPadding / totalPadding;
                return (_rangeEnd + ((direction * ratio) * rangeLength));
            }
            if (domainPadding != 0.0f)
            {
                double domainLength = ___max - ___min;
                double padding = endPadding - (((rangeLength - totalPadding) * domainPadding) / domainLength);
                if (padding > 0.0f)
                {
                    return (_rangeEnd + (direction * padding));
                }
                return _rangeEnd;
            }
            return (_rangeEnd + (direction * endPadding));
        }

        public override IDataDomain _valueRange()
        {
            _refresh();
            return ___valueRange;
        }

        public override double? value(double? domainValue)
        {
            // A null or NaN input maps to null, before any refresh is done.
            if ((!domainValue.HasValue) || double.IsNaN(domainValue.Value))
            {
                return null;
            }
            _refresh();
            IDataDomain valueRange = ___valueRange;
            double domainMax = valueRange._max.Value;
            double domainMin = valueRange._min.Value;
            double domain = domainValue.Value;
            double start = _start();
            double end = _end();
            // When the value range has zero width, every value goes to the midpoint between start
            // and end.
            if (domainMax != domainMin)
            {
                return new double?((((end - start) / (domainMax - domainMin)) * (domain - domainMin)) + start);
            }
            return new double?(((end - start) / 2) + start);
        }

        protected override void _calculate()
        {
            // The order matters: the origin step reads ___min and ___max, which _calculateDomain
            // sets.
            _calculateRange();
            _calculateDomain();
            _calculateDomainByOrigin();
        }

        protected void _calculateRange()
        {
            List<double> list = _getRange();
            // If the range does not have exactly two entries, the earlier bounds are kept. Before
            // any range is set, these are NaN.
            if (list.Count == 2)
            {
                if (_getReversed())
                {
                    _rangeStart = list.get<double>(1);
                    _rangeEnd = list.get<double>(0);
                }
                else
                {
                    _rangeStart = list.get<double>(0);
                    _rangeEnd = list.get<double>(1);
                }
            }
        }

        protected virtual void _calculateDomain()
        {
            List<double?> list = _getDomain();
            double? nullable = list.get<double?>(0);
            double? nullable2 = list.get<double?>(1);
            // When both bounds are null, or both are NaN, the domain falls back to 0..0. When only
            // one bound is null, it copies the other. A single NaN beside a number is kept as it
            // is.
            if (!nullable.HasValue && !nullable2.HasValue)
            {
                nullable2 = 0.0f;
                nullable = nullable2;
            }
            else if (Functions.isNaN(nullable) && Functions.isNaN(nullable2))
            {
                nullable2 = 0.0f;
                nullable = nullable2;
            }
            else if (!nullable.HasValue)
            {
                nullable = nullable2;
            }
            else if (!nullable2.HasValue)
            {
                nullable2 = nullable;
            }
            ___min = nullable.Value;
            ___max = nullable2.Value;
        }
    }
}
