/*
 * Ordinal version of the linear scale that places category indices at whole-number positions.
 * refresh reuses the linear handling of domain, min and max, defaults the unit to 1, and lists
 * ticks from the rounded min up to the floored max. value clamps its input into the actual bounds
 * before mapping it linearly. domain only stores its list, so a new domain takes effect at the
 * next refresh, for example through range.
 */
using DataVisualization.core;
using System;
using System.Collections.Generic;

namespace DataVisualization.core
{
    class _OrdinalOldAxisScale : _LinearOldAxisScale
    {
        bool isRanges ;
        double _ticksize;
        public _OrdinalOldAxisScale(double ticksize)
        {
            _ticksize = ticksize;
        }

        public override double tickNumber
        {
            // The count is the floor of the actual max plus one, whatever the min: a max of 4.7
            // gives 5.
            get
            {
                return Math.Floor(_actual_max) + 1;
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

            var tempMin = _actual_min;
            var tempMax = _actual_max;
            _actual_min = (double)domains[0];
            _actual_max = (double)domains[1];
            if (tempMin < _actual_min)
            {
                _actual_min = tempMin;
            }
            if (tempMax > _actual_max)
            {
                _actual_max = tempMax;
            }
            if (!double.IsNaN(maxValue))
            {
                _actual_max = maxValue;
            }
            if (!double.IsNaN(minValue))
            {
                _actual_min = minValue;
            }
            if (_actual_min == (double)maxValue)
            {
                _actual_min = _actual_min - 0.5;
                _actual_max = _actual_max + 0.5;
            }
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

            // Once set to the default, _unit stays 1 on later refreshes.
            if (double.IsNaN(_unit))
            {
                _unit = 1;
            }
            _ticks = new List<object>();
            // Ticks run from the rounded min, in steps of unit, up to the floored max. Each tick
            // is formatted with toFixed using (int)(1 / unit) and parsed back. Min -0.3 and max
            // 4.7 with unit 1 give 0, 1, 2, 3, 4.
            var current = Math.Round(_actual_min);
            while (current <= Math.Floor(_actual_max))
            {
                this._ticks.Add(Convert.ToDouble(current.toFixed((int)(1 / this._unit))));
                current = current + this._unit;
            }

            return this;
        }

        /// <summary>
        /// Clears bound before refreshing, so the new output range is applied at once.
        /// </summary>
        public override IAxisScale range(List<double> ranges)
        {
            this.ranges = ranges;
            this.bound = false;
            return refresh();
        }

        public override IAxisScale domain(List<object> domains)
        {
            this.domains = domains;
            return this;
        }

        /// <summary>
        /// Doubles are clamped into the actual bounds and then mapped linearly. With bounds 0 to 4
        /// and output 0 to 400, the value 2 maps to 200 and 7 clamps to 400. Equal bounds map every
        /// value to the midpoint, and values that are not doubles give null.
        /// </summary>
        public override object value(object v)
        {
            object value = null;
            var tmpDateTimeV = v as DateTime;
            if (tmpDateTimeV != null)
            {
                v = tmpDateTimeV.valueOf();
            }
            if (v is double)
            {
                var d = (double)v;
                if (_actual_max == _actual_min)
                {
                    value = (end - start) / 2.0 + start;
                }
                else
                {
                    if (d < _actual_min)
                    {
                        d = _actual_min;
                    }
                    if (d > _actual_max)
                    {
                        d = _actual_max;
                    }
                    value = (end - start) / (_actual_max - _actual_min) * (d - _actual_min) + start;
                }
            }
            return value;
        }
    }
}
