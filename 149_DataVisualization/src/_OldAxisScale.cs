/*
 * Base axis scale that stores domain values and a pixel range and exposes neutral defaults: min,
 * max and value return 0, and ticks returns a fresh empty list. Subclasses override refresh and
 * the value mapping. range and the tickNumber setter both call refresh, so domain should be set
 * first.
 */
using System.Collections.Generic;
using System;

namespace DataVisualization
{
    class _OldAxisScale : IAxisScale
    {
        protected double start;
        protected double end;
        protected double _tickNumber = Double.NaN;
        protected double _unit = Double.NaN;
        protected double _actual_unit = Double.NaN;
        protected bool _reversed;
        protected string ___format;
        protected bool bound;
        #region properties
        public string format { get {
            return ___format;
        } set {
            ___format = value;
        } }
        public bool reversed { get {
            return _reversed;
        } set {
            _reversed = value;
        } }
        public virtual double tickNumber { get {
            return _tickNumber;
        } set {
            _tickNumber = value;
            refresh();
        } }
        /// <summary>
        /// Reads back _actual_unit, not the _unit that the setter writes, and setting it triggers
        /// no refresh.
        /// </summary>
        public double  unit { get {
            return _actual_unit;
        } set {
            _unit = value;
        } }
        public virtual double max { get {
            return 0;
        } set {
        } }
        public virtual double min { get {
            return 0;
        } set {
        } }
        public virtual List<object> ticks { get {
            return new List<object>();
        } }
        public double startPosition { get {
            return start;
        } }
        public double endPosition { get {
            return end;
        } }
        #endregion
        protected List<Object> domains;
        protected List<double> ranges;
        /// <summary>
        /// Only stores the list; nothing is recomputed until range or refresh runs.
        /// </summary>
        public virtual IAxisScale domain(List<Object> domains)
        {
            this.domains = domains;
            return this;
        }
        public virtual IAxisScale range(List<double> ranges)
        {

            this.ranges = ranges;
            return refresh();
        }
        /// <summary>
        /// Ignores its argument and returns this unchanged.
        /// </summary>
        public IAxisScale rangeBounds(List<object> ranges)
        {
            return this;
        }
        public virtual IAxisScale refresh()
        {
            // Once a tick count is set (not NaN), it is replaced by the number of domain entries.
            // This reads domains, which is null until domain is called.
            if (!double.IsNaN(_tickNumber))
                this._tickNumber = domains.Count;
            return this;
        }
        public virtual Object value(Object value)
        {
            return 0;
        }
    }
}
