/*
 * Base for axis scales that holds domain, range, origin, reversal, units and tick lists, and
 * recomputes derived values lazily. Every setter for an input marks the scale dirty, and each
 * public query such as max, min, start, end or ticks calls _refresh first, which runs the
 * subclass's _calculate once per batch of changes. Subclasses supply the min, max, nice, start and
 * end values and the value mapping. The setters for actual units and for major and minor ticks do
 * not mark the scale dirty. Major tick value models are built on demand from the ticks and cached
 * until the major ticks are replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _AxisScale : IAxisScale
    {
        /// <summary>
        /// Optional builder; when it is null, _majorTickValueModels returns the cached list without
        /// building anything.
        /// </summary>
        private readonly ITickValueModelBuilder _majorTickValueModelBuilder;
        /// <summary>
        /// Entries are nullable; _setDomain fills a missing end from the other end.
        /// </summary>
        private List<double?> _domain;
        private List<double> _range;
        private double _origin;
        private bool _reversed;
        private double _majorUnit;
        private double _minorUnit;
        /// <summary>
        /// Starts true so the first query triggers a calculation.
        /// </summary>
        private bool _isDirty;
        private List<double> _majorTicks;
        private List<double> _minorTicks;
        private double _actualMajorUnit;
        private double _actualMinorUnit;
        /// <summary>
        /// Cache of tick value models, emptied whenever _setMajorTicks is called.
        /// </summary>
        protected List<ITickValueModel> ___majorTickValueModels;

        public abstract ValueScaleType type { get; }

        public _AxisScale(ITickValueModelBuilder majorTickValueModelBuilder)
        {
            this._domain = new List<double?>();
            this._range = new List<double>();
            // NaN marks the origin and units as not set.
            this._origin = double.NaN;
            this._reversed = false;
            this._isDirty = true;
            this._majorUnit = double.NaN;
            this._minorUnit = double.NaN;
            this._majorTicks = new List<double>();
            this._minorTicks = new List<double>();
            this._actualMajorUnit = double.NaN;
            this._actualMinorUnit = double.NaN;
            this.___majorTickValueModels = new List<ITickValueModel>();
            this._majorTickValueModelBuilder = majorTickValueModelBuilder;
        }

        /* for subclasses */
        protected abstract double _max();
        protected abstract double _min();
        protected abstract double _niceMax();
        protected abstract double _niceMin();
        protected abstract double _start();
        protected abstract double _end();

        /* for implementations */
        public virtual List<double> ticks()
        {
            _refresh();
            return this._getMajorTicks();
        }
        public double max()
        {
            _refresh();
            return _max();
        }
        public double min()
        {
            _refresh();
            return _min();
        }

        public double niceMax()
        {
            _refresh();
            return _niceMax();
        }
        public double niceMin()
        {
            _refresh();
            return _niceMin();
        }

        public double start()
        {
            _refresh();
            return _start();
        }

        public double end()
        {
            _refresh();
            return _end();
        }
        public List<double?> _getDomain()
        {
            return this._domain;
        }
        /// <summary>
        /// Normalizes the input: one value v becomes [v, v]; with two or more, a null first entry
        /// gives [second, second], a null second entry gives [first, first], and otherwise the
        /// whole list is kept. Example: [null, 5] becomes [5, 5]. An empty list changes nothing and
        /// does not mark the scale dirty.
        /// </summary>
        public void _setDomain(List<double?> value)
        {
            if (value.Count == 1)
            {
                var v = value[0];
                this._domain = new List<double?>() { v, v };
                _onDomainChanged();
                return;
            }
            if (value.Count > 1)
            {
                var v0 = value[0];
                if (!v0.HasValue)
                {
                    this._domain = new List<double?>() { value[1], value[1] };
                }
                else
                {
                    var v1 = value[1];
                    if (!v1.HasValue)
                    {
                        this._domain = new List<double?>() { value[0], value[0] };
                    }
                    else
                    {
                        this._domain = value.slice();
                    }
                }
                _onDomainChanged();
            }
        }
        public List<double> _getRange()
        {
            return this._range.slice();
        }
        public void _setRange(List<double> value)
        {
            this._range = value.slice();
            _onRangeChanged();
        }
        /// <summary>
        /// Stores the list without calling _onRangeChanged, so no recalculation is scheduled.
        /// </summary>
        public virtual void _internalSetRange(List<double> value)
        {
            this._range = value;
        }
        public double _getOrigin()
        {
            return this._origin;
        }
        public void _setOrigin(double value)
        {
            this._origin = value;
            _onOriginChanged();
        }
        public bool _getReversed()
        {
            return this._reversed;
        }
        public void _setReversed(bool value)
        {
            this._reversed = value;
            _onReversedChanged();
        }
        public double _getMajorUnit()
        {
            return this._majorUnit;
        }
        /// <summary>
        /// A null argument resets the unit to NaN and marks the scale dirty. A value equal to the
        /// current unit is ignored. Otherwise a number that is not NaN must be greater than zero: 0
        /// or -2 throws AssertError with Format_positiveNumber, while 2.5 is stored and marks the
        /// scale dirty.
        /// </summary>
        public void _setMajorUnit(double? value)
        {
            if (this._majorUnit != value.GetValueOrDefault() || !value.HasValue)
            {
                if (!value.HasValue)
                {
                    this._majorUnit = double.NaN;
                    _onMajorUnitChanged();
                    return;
                }
                if (Functions.TypeOf(value) == "number")
                {
                    if (!Functions.isNaN(value))
                    {
                        double? nullable1 = value;
                        double num = 0.0;
                        if (!(nullable1.GetValueOrDefault() > num)
                            || !nullable1.HasValue)
                        {
                            throw new AssertError(ErrorCode.Format_positiveNumber, value);
                        }
                    }
                    this._majorUnit = (double)value.Value;
                    _onMajorUnitChanged();
                }
            }
        }
        public double _getMinorUnit()
        {
            return this._minorUnit;
        }
        /// <summary>
        /// Only a changed value marks the scale dirty; assigning the same unit again leaves cached
        /// results in place.
        /// </summary>
        public void _setMinorUnit(double value)
        {
            if (this._minorUnit != value)
            {
                this._minorUnit = value;
                _onMinorUnitChanged();
            }
        }
        protected void _onDomainChanged()
        {
            _dirty();
        }
        protected void _onRangeChanged()
        {
            _dirty();
        }
        protected void _onOriginChanged()
        {
            _dirty();
        }
        protected void _onReversedChanged()
        {
            _dirty();
        }
        protected void _onMajorUnitChanged()
        {
            _dirty();
        }
        protected void _onMinorUnitChanged()
        {
            _dirty();
        }
        public double _getActualMajorUnit()
        {
            return this._actualMajorUnit;
        }
        /// <summary>
        /// Actual units are outputs, so setting them does not mark the scale dirty.
        /// </summary>
        public void _setActualMajorUnit(double value)
        {
            this._actualMajorUnit = value;
        }
        public double _getActualMinorUnit()
        {
            return this._actualMinorUnit;
        }
        public void _setActualMinorUnit(double value)
        {
            this._actualMinorUnit = value;
        }
        public abstract double? value(double? value);

        /// <summary>
        /// Returns the cached models when any exist. Otherwise it calls ticks(), which refreshes
        /// the scale, then builds one model per tick, skips ticks for which the builder returns
        /// null, and calls applyConditionalFormat only if at least one model was built. When no
        /// model is built, the next call tries again.
        /// </summary>
        public List<ITickValueModel> _majorTickValueModels()
        {
            if (this._majorTickValueModelBuilder != null)
            {
                if (_majorTicks.Count < 0)
                {
                    return this.___majorTickValueModels;
                }
                if (___majorTickValueModels.Count > 0)
                {
                    return this.___majorTickValueModels;
                }
                foreach (var tick in this.ticks())
                {
                    var majorTickValue = this._majorTickValueModelBuilder._buildTickValue(tick);
                    if (majorTickValue != null)
                    {
                        this.___majorTickValueModels.push(majorTickValue);
                    }
                }
                if (this.___majorTickValueModels.Count > 0)
                {
                    this._majorTickValueModelBuilder.applyConditionalFormat();
                }
            }
            return this.___majorTickValueModels;
        }

        /// <summary>
        /// Identity by default; subclasses may override it to transform a value.
        /// </summary>
        public virtual double _getActualValue(double value)
        {
            return value;
        }

        public abstract IDataDomain _valueRange();
        public List<double> _getMajorTicks()
        {
            return this._majorTicks;
        }
        /// <summary>
        /// Replacing the major ticks empties the model cache, so _majorTickValueModels rebuilds
        /// from the new ticks.
        /// </summary>
        public void _setMajorTicks(List<double> value)
        {
            this._majorTicks = value;
            this.___majorTickValueModels = new List<ITickValueModel>();
        }
        public List<double> _getMinorTicks()
        {
            return this._minorTicks;
        }
        public void _setMinorTicks(List<double> value)
        {
            this._minorTicks = value;
        }
        protected void _dirty()
        {
            this._isDirty = true;
        }
        /// <summary>
        /// The flag is cleared before _calculate runs, so a public query called from within
        /// _calculate does not start another calculation. It also means a failing _calculate is not
        /// retried until a setter marks the scale dirty again.
        /// </summary>
        public void _refresh()
        {
            if (this._isDirty)
            {
                this._isDirty = false;
                _calculate();
            }
        }
        protected abstract void _calculate();
        public abstract double? _getTickNumber();
        public abstract void _setTickNumber(double? value);
    }
}
