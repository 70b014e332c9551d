/*
 * Maps positive values onto an output range on a logarithmic scale with a chosen base. refresh
 * snaps the domain, or an explicit min and max, outward to whole powers of the base and lists
 * those powers as ticks in ascending order. value places a number by the ratio of its logarithmic
 * distance from the min to the full logarithmic span. range stores the output extent and then
 * refreshes; the min and max getters return the snapped bounds, not the values that were set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.core
{
    class _LogOldAxisScale : _OldAxisScale
    {
        double maxValue = double.NaN;

        double minValue = double.NaN;

        double ___logBase;

        List<double> _vals;

        double niceTick;

        public _LogOldAxisScale(double logBase)
        {
            this.___logBase = logBase;
        }

        protected double _actual_max;

        protected double _actual_min;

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

        protected double _logBase()
        {
            return ___logBase;
        }
        private double niceMaxValue;
        public override IAxisScale refresh()
        {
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
            // The domain entries are unboxed straight to double, so they must hold boxed doubles;
            // any other numeric type fails the cast.
            _actual_min = (double)domains[0];
            _actual_max = (double)domains[1];

            if (!double.IsNaN(maxValue))
            {
                _actual_max = maxValue;
            }
            if (!double.IsNaN(minValue))
            {
                _actual_min = minValue;
            }
            // With base 10, the bounds 3 and 450 snap to 1 and 1000. A zero or negative min
            // becomes 0 or NaN here and is reset to 1. A max below the min is raised to min + 1.
            if (_logBase() > 0)
            {
                double logBase = _logBase();
                double logScaleBase = System.Math.Log(logBase);
                double eMax = System.Math.Ceiling(System.Math.Log(_actual_max) / logScaleBase);
                _actual_max = System.Math.Pow(logBase, eMax);
                double eMin = System.Math.Floor(System.Math.Log(_actual_min) / logScaleBase);
                _actual_min = System.Math.Pow(logBase, eMin);
                if (_actual_min <= 0 || double.IsNaN(_actual_min))
                {
                    _actual_min = 1;
                }
                if (_actual_max < _actual_min)
                {
                    _actual_max = _actual_min + 1;
                }
            }
            _vals = new List<double>();
            _createLogarithmicLabels(_actual_min, _actual_max, unit, _vals, false);
            // The list is sorted ascending because _createLogarithmicLabels puts some entries at
            // the front and appends others.
            _vals.Sort((double a, double b) =>
            {
                if (a > b)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            });

            return this;
        }
        public override List<object> ticks
        {
            get
            {
                // Each read builds a new list of boxed copies, so callers cannot change _vals
                // through it.
                return this._vals.Select((i) => (object)i).ToList();
            }
        }

        public override IAxisScale range(List<double> ranges)
        {
            this.ranges = ranges;
            return refresh();
        }

        /// <summary>
        /// Only doubles, plus a DateTime turned into its valueOf result, are mapped; anything else
        /// gives null. Values below the min are clamped to it, but values above the max are not
        /// clamped. With bounds 1 to 1000 and output 0 to 300, the value 10 maps to ln 10 / ln 1000
        /// × 300 = 100.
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
                if (d < _actual_min)
                {
                    d = _actual_min;
                }
                var d2 = System.Math.Log(_actual_max / _actual_min);
                value = System.Math.Log(d / _actual_min) / d2 * (end - start) + start;
            }

            return value;
        }

        /// <summary>
        /// For each exponent from eMin to eMax, it emits current × (1 + i × u) while i × u &lt;
        /// logBase − 1, keeping only labels within min and max. When isLabels is false, as in the
        /// call from refresh, u is at least logBase, so only i = 0 passes and each exponent adds
        /// just its power. Base 10 over 1 to 1000 gives 1, 10, 100, 1000.
        /// </summary>
        private void _createLogarithmicLabels(double min, double max, double unit, List<double> vals, bool isLabels)
        {
            var logBase = _logBase();
            var logScaleBase = System.Math.Log(logBase);

            var eMax = System.Math.Ceiling(System.Math.Log(max) / logScaleBase);
            var eMin = System.Math.Floor(System.Math.Log(min) / logScaleBase);
            var u = logBase;
            if (unit > 0)
                u = unit;
            if (u < logBase)
            {
                u = logBase;
            }
            var labelcount = (eMax - eMin + 1) * logBase / u;
            var step = 1.0;
            if (isLabels)
            {
                var needlabelCount = tickNumber;
                if (labelcount > needlabelCount)
                {
                    step = System.Math.Floor(labelcount / needlabelCount + 1);
                }
                else
                {
                    if (labelcount <= 0.2 * needlabelCount)
                    {
                        u = 0.2 * logBase; // smaller unit and more labels
                    }
                    else
                    {
                        if (labelcount <= 0.1 * needlabelCount)
                        {
                            u = 0.1 * logBase; // smaller unit and more labels
                        }
                    }
                }
            }
            for (var e = eMin; e <= eMax; e += step)
            {
                var current = System.Math.Pow(logBase, e);
                for (var i = 0; (i * u) < (logBase - 1.0); i++)
                {
                    var label = current * (1.0 + i * u);
                    if (label >= min && label <= max)
                    {
                        if (i == 0)
                        {
                            vals.Insert(0, label);
                        }
                        else
                        {
                            vals.Add(label);
                        }
                    }
                }
            }
        }



    }
}
