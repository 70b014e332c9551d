/*
 * Maps date values, held as numbers, onto a pixel range for a chart axis, and builds tick
 * positions on calendar or time-span boundaries. The caller stores domains and then calls range,
 * which runs refresh. refresh fixes the pixel start and end, widens the inherited min and max to
 * cover the domain, and fills the tick list through _createTimeLabels. value then turns a number
 * or a date object into a position using that min, max, start and end, so it reflects only the
 * most recent refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataVisualization.core;

namespace DataVisualization
{
    class _DateOldAxisScale : _LinearOldAxisScale
    {
#region properties
        public override double max { get {
            return maxValue;
        } set {
            maxValue = value;
        } }
        public override double min { get {
            return minValue;
        } set {
            minValue = value;
        } }
        /// <summary>
        /// An unset tick count (NaN) reads as 10. Setting it reruns refresh, so domains and ranges
        /// must already be in place.
        /// </summary>
        public override double tickNumber { get {
            if (!double.IsNaN(_tickNumber))
                return _tickNumber;
			else
				return 10d;
        } set {
            _tickNumber = value;
            refresh();
        } }
        public override List<Object> ticks { get {
            return _ticks;
        } }
#endregion

        public override IAxisScale refresh()
        {
			// When reversed, the first range entry becomes the end position, so larger values map
			// toward the first entry.
			if (reversed)
			{
				this.start = this.ranges[1];
				this.end = this.ranges[0];
			}
			else
			{
				this.start = this.ranges[0];
				this.end = this.ranges[1];
			}
            // The new bounds are merged with the previous ones, so repeated refreshes can widen
            // the span but never narrow it.
            var oldMin = minValue;
            var oldMax = maxValue;
            // Both domain entries must be boxed doubles, since they are unboxed directly; a NaN
            // bound counts as 0.
            minValue = double.IsNaN((double)domains[0]) ? 0 : (double)domains[0];
            maxValue = double.IsNaN((double)domains[1]) ? 0 : (double)domains[1];
            if (oldMin < minValue)
                minValue = oldMin;
            if (oldMax > maxValue)
                maxValue = oldMax;

            // A single value, say 5, is widened to 4.5..5.5 so the span has a positive length.
            if (minValue == maxValue)
            {
                minValue -= 0.5f;
                maxValue += 0.5f;
            }
			var length = maxValue - minValue;

            // Nice bounds snap to multiples of _unit. With max 95 and unit 10, niceMax is (9+1)*10
            // = 100. A min of exactly 0 stays 0; otherwise it drops one unit below its floor, so
            // 23 gives 10.
            niceMaxValue = (Math.Floor(maxValue / _unit) + 1) * _unit;
                niceMinValue = minValue == 0 ? minValue : (Math.Floor(minValue / _unit) - 1) * _unit;
            
            var maxTickLength = Math.Min(_BaseAxisView.MAX_MAJOR, Math.Floor(length / _unit) + 1);
            var start = Math.Floor(minValue / _unit) * _unit;
            if (start < minValue) start += _unit;
            // Tick values are stored boxed as objects for the ticks property.
            _ticks = _createTimeLabels(start, maxTickLength).Select(p => (object)p).ToList();
			return this;
		}

		/// <summary>
		/// Date objects are first reduced to their numeric value, and any other non-double input
		/// returns null. Example: start 0, end 200, min 100, max 300 and input 200 give
		/// 200/200*100+0 = 100.
		/// </summary>
		public override object value(Object v)
		{
			object result = null;
            var dateValue = v as DataVisualization.core.DateTime;
            if (dateValue != null) v = dateValue.valueOf();
            double a;
            if (v is double)
			{
                a = (double)v;
				if (this.maxValue == this.minValue)
				{
					result = (this.end - this.start) / 2f + this.start;
				}
				else
				{
					result = (this.end - this.start) / (this.maxValue - this.minValue) * (a - this.minValue) + this.start;
				}
			}
			return result;
		}

		/// <summary>
		/// Stores the pixel range and recomputes immediately, so domain must already have been set.
		/// </summary>
		public override IAxisScale range(List<double> ranges)
		{
			this.ranges = ranges;
			return this.refresh();
		}
        public List<double> _createTimeLabels(double start, double len)
        {
            var labels = new List<double>();
            var min = minValue;
            var max = maxValue;
            var minDate = new DataVisualization.core.DateTime(minValue);
            var maxDate = new DataVisualization.core.DateTime(maxValue);
            var unit = this.format;
            // The tick count is capped at 12 here, whatever tickNumber reports.
            var tickCount = tickNumber;
            if (tickCount > 12d)
                tickCount = 12d;
            // The raw span per tick divides the value span by 1000 and by the tick count, then
            // scales it by TicksPerSecond, treating values as milliseconds. For example, 600000
            // over 10 ticks gives 60 seconds of ticks.
            var rawSpan = new _timeSpan((maxValue - minValue) / 1000 / tickCount * _timeSpan.TicksPerSecond);
            // With no explicit unit, the helper picks a nice step for the raw span and format; an
            // explicit unit is read as a number of days.
            var timeSpan = double.IsNaN(_unit) ? _timeHelper.NiceTimeSpan(rawSpan, unit) : _timeSpan.fromDays(_unit);

            double ticksSpan = timeSpan.Ticks;
            // Both bounds go through RoundTime with the step's whole-day count, the max call
            // flagged true. A NaN result keeps the original bound.
            var roundMinTicks = _timeHelper.RoundTime(min, (int)timeSpan.TotalDays);
            if (!double.IsNaN(roundMinTicks))
                min = roundMinTicks;
            var roundMaxTicks = _timeHelper.RoundTime(max, (int)timeSpan.TotalDays, true);
            if (!double.IsNaN(roundMaxTicks))
                max = roundMaxTicks;
            
            var date = new DataVisualization.core.DateTime(min);
            var endDate = new DataVisualization.core.DateTime(max);
            // Steps of a year or more, used only when no explicit unit is set, start at 1 January
            // of the min's year. The start moves one year later if that date falls before the min,
            // and ticks advance by whole years, so a 730-day step gives 2-year ticks.
            if (timeSpan.TotalDays >= 365 && double.IsNaN(_unit))
            {
                date = new DataVisualization.core.DateTime(minDate.getFullYear(), 1, 1);
                if (date < minDate)
                    date.setFullYear(date.getFullYear() + 1);
                var spanUnit = (int)(timeSpan.TotalDays / 365);
                spanUnit -= spanUnit % 1;
                // newTime is the same object as date and is changed in place. labels keeps numeric
                // copies via valueOf, so the list is not affected.
                var newTime = date;
                while (newTime <= maxDate)
                {
                    var v = newTime.valueOf();
                    labels.Add(v);
                    newTime.setFullYear(newTime.getFullYear() + spanUnit);
                }
            }
            else if (timeSpan.TotalDays >= 30 && double.IsNaN(_unit))
            {
                // Month steps work the same way from the 1st of the min's month. A step of 30 to
                // 59 days gives one-month ticks, and 60 to 89 days gives two-month ticks.
                date = new DataVisualization.core.DateTime(minDate.getFullYear(), minDate.getMonth(), 1);
                if (date < minDate)
                    date.setMonth(date.getMonth() + 1);
                var spanUnit = (int)(timeSpan.TotalDays / 30);
                spanUnit -= spanUnit % 1;
                var newTime = date;
                while (newTime <= maxDate)
                {
                    var v = newTime.valueOf();
                    labels.Add(v);
                    newTime.setMonth(newTime.getMonth() + spanUnit);
                }
            }
            else
            {
                // Shorter steps walk in milliseconds from the rounded min. If the min lies more
                // than one step past the start, the walk jumps ahead by whole steps. Example: a
                // rounded start of 0, a min of 25 and a step of 10 jump to 20, skip 20 as below
                // the min, and emit 30 first.
                var span = 1000 * ticksSpan / _timeSpan.TicksPerSecond;
                var newTime = date;
                var nct = minDate.getTime() - newTime.getTime();
                if (nct > span)
                    newTime = new DataVisualization.core.DateTime(newTime.getTime() + Math.Floor(nct / span) * span);
                while (newTime <= maxDate)
                {
                    if (newTime >= minDate)
                    {
                        var v = newTime.valueOf();
                        labels.Add(v);
                    }
                    newTime = new DataVisualization.core.DateTime(newTime.getTime() + span);
                }
            }

            return labels;
        }
    }
}
