/*
 * Scales that map data values into a numeric output range, plus axis scales that list ticks.
 * _LinearScale and _DateScale widen their stored minimum and maximum on every _domain call and map
 * a value linearly between them into the range set by _range, flipping when _reversed is true.
 * Values of the wrong type, before any domain, or outside the bounds give NaN. _LinearAxisScale
 * builds ticks with _NumberTicksGenerator and _OrdinalAxisScale uses its domains as ticks; both
 * cache on the first _ticks call, so the domain must be set before that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataVisualization.core;
using DateTime = DataVisualization.core.DateTime;

namespace DataVisualization.models {
    /// <summary>
    /// Linear scale whose round flag and tick count are passed to the tick generator.
    /// </summary>
    class _LinearAxisScale: _LinearScale {
        private Boolean ___round;
        private double ___count;
        private double ___unit;
        private List<double> ___ticks;
        public _LinearAxisScale(Boolean round, double count) {
            ___count =  count;
            ___round = round;
        }

        /// <summary>
        /// Getter when called with no arguments; otherwise stores the first argument and returns
        /// it.
        /// </summary>
        public double _unit(params double[] value)
        {
            if (value.Length == 0)
            {
                return ___unit;
            }

            if (___unit != value.FirstOrDefault())
            {
                ___unit = value.FirstOrDefault();
            }

            return value.FirstOrDefault();
        }
        /// <summary>
        /// The cache is never cleared, so later _domain calls do not change the ticks.
        /// </summary>
        public List<double> _ticks() {
            if (___ticks == null) {
                // Without a domain the bounds are NaN, and an empty list is cached.
                if(double.IsNaN(_minimum()) == false && double.IsNaN(_maximum()) == false){
                    _NumberTicksGenerator generator =new _NumberTicksGenerator(_minimum(), _maximum(), _round(), _count());
                    ___ticks = generator._ticks();
                }else{
                    ___ticks = new List<double>();
                }
            }

            return ___ticks;
        }
        protected Boolean _round() {
            return ___round;
        }
        protected double _count() {
            return ___count;
        }
    }

    /// <summary>
    /// Ordinal scale whose ticks are its domains in order.
    /// </summary>
    class _OrdinalAxisScale : _OrdinalScale {
        private List<MultiType> ___ticks;
        public List<MultiType> _ticks() {
            if (___ticks == null) {
                List<MultiType> domains = _domains();
                if (domains != null && domains.Count > 0) {
                    // ToList copies the domain list, so the cached ticks do not follow later
                    // changes to that list.
                    ___ticks = domains.ToList();
                } else {
                    ___ticks = new List<MultiType>();
                }
            }

            return ___ticks;
        }

    }


    /// <summary>
    /// Maps core DateTime values by their millisecond valueOf between the earliest and latest dates
    /// seen.
    /// </summary>
    class _DateScale : _Scale {
        private NumberRange ___range = new NumberRange {
            lower = 0.0,
            upper = 0.0
        };

        private DateTime ___minimum;
        private DateTime ___maximum;
        private DateMode ___dateMode = DateMode.Day;

       
        /// <summary>
        /// Same get-or-set accessor pattern as _unit; the default mode is Day.
        /// </summary>
        public DateMode _dateMode(params DateMode[] value)
        {
            if (value.Length == 0)
            {
                return ___dateMode;
            }

            if (___dateMode != value.FirstOrDefault())
            {
                ___dateMode = value.FirstOrDefault();
            }

            return value.FirstOrDefault();
            
        }
        
        public DateTime _minimum() {
            return ___minimum;
        }

        public DateTime _maximum() {
            return ___maximum;
        }

        public override _Scale _domain(List<MultiType> domains) {

            // Entries that are not dates are skipped; if none remain, Min and Max throw on the
            // empty sequence.
            List<DateTime> dates = domains.Where(p=>p.IsType<DateTime>()).Select(p=>p.GetValue<DateTime>()).ToList();
            // The bounds start unset and are taken from the first dates; later calls include the
            // current bounds in the min and max, so the range only widens.
            this.___minimum = _minimum() == null ? new DateTime(dates.Min(p => p.valueOf())) : new DateTime(Math.Min(dates.Min(p => p.valueOf()), _minimum().valueOf()));
            this.___maximum = _maximum() == null ? new DateTime(dates.Max(p => p.valueOf())) : new DateTime(Math.Max(dates.Max(p => p.valueOf()), _maximum().valueOf()));
            return this;
        }
        /// <summary>
        /// start may be larger than end; the mapping follows whichever order is stored.
        /// </summary>
        public override _Scale _range(double start, double end) {
            ___range.lower = start;
            ___range.upper = end;
            return this;
        }

        public override double _value(object obj) {
            if ((obj is DateTime) == false)
            {
                return double.NaN;
            }
            DateTime domain = (DateTime)obj;
            // Bounds stay null until _domain has been called.
            if (_minimum() == null || _maximum() == null) {
                return double.NaN;
            }

            if (domain.valueOf() < _minimum().valueOf() || domain.valueOf() > _maximum().valueOf()) {
                return double.NaN;
            }

            // Every listed mode maps through _linearValue on milliseconds; only a mode not listed
            // gives NaN.
            DateMode dateMode = _dateMode();
            switch (dateMode) {
                case DateMode.Year:
                    int startYear = _minimum().getFullYear();
                    int endYear = _maximum().getFullYear();
                    return _linearValue(domain);
                case DateMode.Month:
                    int startYear2 = _minimum().getFullYear();
                    int endYear2 = _maximum().getFullYear();
                    int startMonth = _minimum().getMonth();
                    int endMonth = _maximum().getMonth();
                    if (startYear2 == endYear2) {
                        return _linearValue(domain);
                    }
                    return _linearValue(domain);
                case DateMode.MilliSecond:
                case DateMode.Second:
                case DateMode.Minute:
                case DateMode.Hour:
                case DateMode.Day:
                case DateMode.DayOfWeek:
                return _linearValue(domain);
                default:
                    return double.NaN;
            }
        }
        /// <summary>
        /// Example: bounds 0 and 1000 ms, date at 250, range 0 to 200 gives 0.25, so 50; reversed
        /// gives (0 - 200) * 0.25 + 200 = 150.
        /// </summary>
        private double _linearValue(DateTime domain) {
            double linearValue;
            // Equal bounds would divide by zero, so the single date maps to the middle of the
            // range.
            if (_minimum().valueOf() == _maximum().valueOf()) {
                linearValue = 0.5;
            } else {
                linearValue = (domain.valueOf() - _minimum().valueOf()) / (_maximum().valueOf() - _minimum().valueOf());
            }

            if (_reversed()) {
                return (___range.lower - ___range.upper) * linearValue + ___range.upper;
            } else {
                return (___range.upper - ___range.lower) * linearValue + ___range.lower;
            }
        }
    }

    class _LinearScale : _Scale {
        /// <summary>
        /// NaN marks a bound that no _domain call has set yet.
        /// </summary>
        private double ___minimum = double.NaN;
        private double ___maximum = double.NaN;
        private NumberRange ___range = new NumberRange {
            lower = 0.0,
            upper = 0.0
        };

        public double _minimum() {
            return ___minimum;
        }

        public double _maximum() {
            return ___maximum;
        }

        /// <summary>
        /// Each entry is read as a double; an empty list makes Min throw.
        /// </summary>
        public override _Scale _domain(List<MultiType> domains) {
            if (double.IsNaN(_minimum())) {
                ___minimum = domains.Select(i => i.GetValue<double>()).Min();
            } else {
                ___minimum = Math.Min(domains.Select(i => i.GetValue<double>()).Min(), _minimum());
            }

            if (double.IsNaN(_maximum())) {
                ___maximum = domains.Select(i => i.GetValue<double>()).Max();
            } else {
                ___maximum = Math.Max(domains.Select(i => i.GetValue<double>()).Max(), _maximum());
            }

            return this;
        }
        public  override _Scale _range(double start, double end) {
            ___range.lower = start;
            ___range.upper = end;
            return this;
        }
        public override double _value(object obj) {
            // Only double or float values are mapped; an int or a MultiType gives NaN.
            if ((obj is double) == false && (obj is float) == false ) {
                
                return double.NaN;
            }
            
            double domain = (double)Convert.ChangeType(obj, typeof(double));
            if (double.IsNaN(_minimum()) || double.IsNaN(_maximum())) {
                return double.NaN;
            }

            if (domain < _minimum() || domain > _maximum()) {
                return double.NaN;
            }

            double linearValue;
            // Equal bounds map to the middle of the range instead of dividing by zero.
            if (_minimum() == _maximum()) {
                linearValue = 0.5;
            } else {
                linearValue = (domain - _minimum()) / (_maximum() - _minimum());
            }


            // Example: bounds 10 and 20, value 12.5, range 100 to 300 gives 0.25, so 150; reversed
            // gives (100 - 300) * 0.25 + 300 = 250.
            if (_reversed()) {
                return (___range.lower - ___range.upper) * linearValue + ___range.upper;
            } else {
                return (___range.upper - ___range.lower) * linearValue + ___range.lower;
            }
        }
    }

}
