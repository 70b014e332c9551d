/*
 * Maps numeric data values linearly onto an output range and builds evenly spaced ticks at tidy
 * multiples of a unit. Callers supply domains (the data extent), ranges (the output extent) and,
 * optionally, min, max, unit or tickNumber. refresh combines these into actual bounds, a unit,
 * rounded nice bounds and the tick list, and value then maps through those results. range and the
 * tickNumber setter call refresh themselves, while the min and max setters only store values, so
 * the computed state is stale until a refresh runs. _OrdinalOldAxisScale derives from this class
 * and reuses its fields.
 */
using DataVisualization.core;
using System.Collections.Generic;

namespace DataVisualization.core
{
    class _LinearOldAxisScale : _OldAxisScale
    {
        /// <summary>
        /// These hold the values given to the min and max setters; NaN means not set.
        /// </summary>
        protected double maxValue = double.NaN;

        protected double minValue = double.NaN;

        /// <summary>
        /// These are the bounds actually in use after refresh, and they are what the min and max
        /// getters return.
        /// </summary>
        protected double _actual_max = double.NaN;

        protected double _actual_min = double.NaN;

        /// <summary>
        /// These are the actual bounds rounded outward to multiples of unit. value and _createTicks
        /// map against them.
        /// </summary>
        protected double niceMinValue = double.NaN;

        protected double niceMaxValue = double.NaN;

        protected List<object> _ticks;



        /// <summary>
        /// The getter returns the computed bound, not the value that was set. A new value takes
        /// effect only at the next refresh.
        /// </summary>
        public override double max
        {
            get
            {
                return _actual_max;
            }
            set
            {

                maxValue = value;
            }
        }

        public override double min
        {
            get
            {
                return _actual_min;
            }

            set
            {
                minValue = value;
            }
        }

        /// <summary>
        /// Falls back to 10 when the stored count is unset, NaN or not positive.
        /// </summary>
        public override double tickNumber
        {
            get
            {
                if (!double.IsNaN(_tickNumber) && _tickNumber > 0.0)
                {
                    return _tickNumber;
                }
                else
                    return 10;

            }
            // The count is stored only when no fixed unit is set, because with a unit refresh
            // derives the count itself. refresh runs either way.
            set
            {
                if (double.IsNaN(_unit)) 
                    _tickNumber = value;
                refresh();
            }
        }

        public override List<object> ticks
        {
            get
            {
                return _ticks;
            }
        }

        public override IAxisScale refresh()
        {

            // value maps from start toward end, so swapping them here is all it takes to flip a
            // reversed axis.
            if (reversed)
            {
                start = ranges[1];
                end = ranges[0];
            }
            else
            {
                start = ranges[0];
                end = ranges[1];
            }

            // The previous actual bounds widen the new domain, so without an explicit min or max
            // the range can grow across refreshes but never shrink. On the first refresh they are
            // NaN and every comparison fails.
            var tempMin = _actual_min;
            var tempMax = _actual_max;
            _actual_min = System.Convert.ToDouble(domains[0]);
            _actual_max = System.Convert.ToDouble(domains[1]);

            if (tempMin < _actual_min)
            {
                _actual_min = tempMin;
            }
            if(tempMax > _actual_max)
            {
                _actual_max = tempMax;
            }
            // An explicit min or max replaces the data bound outright, and this happens after the
            // widening.
            if (!double.IsNaN(maxValue))
            {
                _actual_max = maxValue;
            }
            if (!double.IsNaN(minValue))
            {
                _actual_min = minValue;
            }
            // A zero-width range is opened by 0.5 on each side, so 5 to 5 becomes 4.5 to 5.5 and
            // the later divisions have a non-zero delta.
            if (_actual_min == _actual_max)
            {
                _actual_min = _actual_min - 0.5;
                _actual_max = _actual_max + 0.5;
            }
            var delta = _actual_max - _actual_min;
            // Without a fixed unit, one is derived from the range. The fallback takes a tenth of
            // the nice step for delta / tickNumber.
            if (double.IsNaN(_unit))
            {
                _actual_unit = _calcMajorUnit();
                if (_actual_unit == 0 || double.IsNaN(_actual_unit))
                {
                    _actual_unit = (_niceTickNumber(delta / tickNumber)) * 0.1;

                }
            }
            else
            {
                // With a fixed unit, the tick count follows from it: delta 10 and unit 3 give
                // Round(3.83) + 1 = 5.
                _tickNumber = System.Math.Round(delta / _unit + 0.5) + 1;
                _actual_unit = _unit;
            }

            if (unit == 0)
                unit = double.NaN;

            // niceMaxValue is the next multiple of unit above the actual max, unless the max
            // already is one. Max 37 with unit 5 gives 40, and max 40 stays 40.
            niceMaxValue = (System.Math.Floor(_actual_max / (unit == 0 ? 1 : unit)) + 1) * unit;
            if(System.Math.Floor(_actual_max / (unit == 0 ? 1 : unit)) * unit ==_actual_max)
            {
                niceMaxValue = _actual_max;
            }
            // niceMinValue rounds down to a multiple of unit, and an actual min of 0 is kept as it
            // is. Min 13 with unit 5 gives 10.
            niceMinValue = _actual_min == 0 ? _actual_min : System.Math.Floor(_actual_min / (unit == 0 ? 1 : unit)) * unit;
            
            if (System.Math.Floor(_actual_min / (unit == 0 ? 1 : unit)) * unit == _actual_min)
            {
                niceMinValue = _actual_min;
            }
            _ticks = _createTicks();
            return this;
        }

        /// <summary>
        /// Steps up from niceMinValue by unit and keeps each tick that lies between a lower bound
        /// and niceMaxValue, stopping once a tick passes niceMaxValue. The lower bound is the
        /// actual min when it is zero or positive, so ticks below the data are dropped. When the
        /// min is negative, the lower bound is niceMinValue. With min 13, max 37 and unit 5 the
        /// ticks are 15, 20, 25, 30, 35, 40. A NaN nice min gives an empty list.
        /// </summary>
        private List<object> _createTicks()
        {
            List<object> lst = new List<object>();
            if (!double.IsNaN(niceMinValue))
            {
                double tmp = double.NaN;
                double tmp_c = _actual_min;
                if (_actual_min < 0)
                {
                    tmp_c = niceMinValue;
                }
                int i = 0;
                while (niceMaxValue != tmp_c && (double.IsNaN(tmp) || tmp <= niceMaxValue))
                {
                    tmp = i * unit + niceMinValue;
                    if (tmp <= niceMaxValue && tmp >= tmp_c)
                    {
                        lst.Add(tmp);
                    }
                    i++;
                }
            }
            return lst;
        }

        /// <summary>
        /// Null and NaN are returned unchanged. A DateTime is first replaced by its valueOf result,
        /// and any value that is still not a number gives null.
        /// </summary>
        public override object value(object v)
        {

            if (v == null || (v is double && double.IsNaN((double)v)))
            {
                return v;
            }
            object value = null;

            var tmpDateTimeV = v as DateTime;
            if (tmpDateTimeV != null)
            {
                v = tmpDateTimeV.valueOf();
            }

            if (Utils.isNumber(v))
            {
                var newv = System.Convert.ToDouble(v);
                var maxv = niceMaxValue;
                var minv = niceMinValue;
                // The lower end matches _createTicks: the actual min when it is non-negative,
                // otherwise the nice min.
                if (_actual_min >= 0)
                {
                    minv = _actual_min;
                }
                if (maxv == minv)
                {
                    // When both ends are equal, every value maps to the middle of the output
                    // range.
                    value = (end - start) / 2.0 + start;
                }
                else
                {
                    // For example, with lower end 0, niceMax 40, start 0 and end 400, the value 10
                    // maps to 100.
                    value = (end - start) / (maxv - minv) * (newv - minv) + start;
                }
            }

            return value;
        }

        public override IAxisScale range(List<double> ranges)
        {
            this.ranges = ranges;
            return refresh();
        }

        /// <summary>
        /// Picks a major unit that is not smaller than range / tickNumber, so there are roughly
        /// tickNumber steps or fewer. With range 100 and tickNumber 10: the precision is -1 and
        /// minStep is 10. The first candidate rounds 20 at exponent 1 to 20, which is not below
        /// minStep, so 20 is returned. A candidate that is too small falls back to a rounded-up
        /// nice number, and then to _niceTickNumber.
        /// </summary>
        protected double _calcMajorUnit()
        {
            double newMajorUnit = double.NaN;

            var range = _actual_max - _actual_min;

            // Calculate precision
            double pre = _nicePrecision(range);

            // Calculate min step
            double minStep = range / tickNumber;

            // Find d (1, 2, 4 or 5) which generate big step
            newMajorUnit = _niceNumber(2 * minStep, -pre, true);

            // Use d to generate a unit
            if (newMajorUnit < minStep)
            {
                newMajorUnit = _niceNumber(minStep, -pre + 1, false);
            }

            if (newMajorUnit < minStep)
            {
                newMajorUnit = _niceTickNumber(minStep);
            }

            return newMajorUnit;
        }

        /// <summary>
        /// Returns 0 for a range that is non-positive or NaN. Otherwise n starts as log10(range)
        /// truncated toward zero. If range / 10^n is below 3, n becomes -n + 1, and one more is
        /// added if the ratio is still below 3. A range of 500 gives 2, and a range of 100 gives
        /// -1.
        /// </summary>
        protected double _nicePrecision(double range)
        {
            if (range <= 0 || double.IsNaN(range))
            {
                return 0;
            }

            double log = System.Math.Log(range) / DataVisualization.Utils.LN10;
            double n;

            if (log >= 0)
            {
                n = System.Math.Floor(log);
            }
            else
            {
                n = System.Math.Ceiling(log);
            }

            if ((range / System.Math.Pow(10, n)) < 3)
            {
                n = -n + 1;
                if ((range / System.Math.Pow(10, n)) < 3)
                {
                    n++;
                }
            }

            return n;
        }

        /// <summary>
        /// Scales |x| by 10^-exp and snaps the result. With round set, it rounds to 1, 2, 4, 5 or
        /// 10 using the cut points 1.5, 3, 4.5 and 7. Otherwise it takes the smallest of 1, 2, 5 or
        /// 10 that is not below the value. The snapped value is multiplied back by 10^exp. Zero
        /// returns 0, and the sign is dropped.
        /// </summary>
        private double _niceNumber(double x, double exp, bool round)
        {

            if (x == 0) return x;

            if (x < 0)
            {
                x = -x;
            }

            var f = x / System.Math.Pow(10, exp);
            var nf = 10;

            if (round)
            {
                if (f < 1.5) nf = 1;
                else if (f < 3) nf = 2;
                else if (f < 4.5) nf = 4;
                else if (f < 7) nf = 5;
            }
            else
            {
                if (f <= 1) nf = 1;
                else if (f <= 2) nf = 2;
                else if (f <= 5) nf = 5;
            }

            return nf * System.Math.Pow(10, exp);
        }

        /// <summary>
        /// Snaps |value| up to 1, 2, 5 or 10 times its power of ten: 0.37 becomes 0.5 and 120
        /// becomes 200. Zero returns 0.
        /// </summary>
        protected double _niceTickNumber(double value)
        {
            if (value == 0)
            {
                return value;
            }
            if (value < 0)
            {
                value = -value;
            }

            var exponent = System.Math.Floor(System.Math.Log(value) / DataVisualization.Utils.LN10);
            var name = value / System.Math.Pow(10, exponent);
            // improved for ticks interval, set integer to be nicer
            var na = 10;
            if (name <= 1)
            {
                na = 1;
            }
            else if (name <= 2)
            {
                na = 2;
            }
            else if (name <= 5)
            {
                na = 5;
            }
            return na * System.Math.Pow(10, exponent);
        }
    }
}
