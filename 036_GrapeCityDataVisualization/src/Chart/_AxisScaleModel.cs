/*
 * Wraps an axis scale and exposes its bounds, tick units, value mapping, range, padding, direction
 * and ticks through the axis scale model interface. The scale lives in a single field set through
 * _scale, and every member reads it at call time, so replacing the scale changes all later
 * results. Members that need a time scale or a padding-capable scale test its type first, and
 * return null or do nothing when it does not match.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _AxisScaleModel : IAxisScaleModel
    {
        private IAxisScale _axisScale;

        public IAxisScale _scale { get => _axisScale; set => _axisScale = value; }

        /// <summary>
        /// Reports the scale's niced lower bound rather than a raw minimum, and is null until a
        /// scale is set.
        /// </summary>
        public double? _minimum {
            get
            {
                var s = _scale;
                if (s != null)
                {
                    return s.niceMin();
                }
                return null;
            }
        }

        public double? _maximum
        {
            get
            {
                var s = _scale;
                if (s != null)
                {
                    return s.niceMax();
                }
                return null;
            }
        }

        /// <summary>
        /// Major and minor units come from the scale's actual units, and both are null without a
        /// scale.
        /// </summary>
        public double? _majorUnit
        {
            get
            {
                var s = _scale;
                if (s != null)
                {
                    return s._getActualMajorUnit();
                }
                return null;
            }
        }

        public double? _minorUnit
        {
            get
            {
                var s = _scale;
                if (s != null)
                {
                    return s._getActualMinorUnit();
                }
                return null;
            }
        }

        /// <summary>
        /// Maps a value through the scale; with no scale the result is null whatever the input.
        /// </summary>
        public double? _value(double? value)
        {
            var s = _scale;
            if (s != null)
            {
                return s.value(value);
            }
            return null;
        }

        public double? _getActualValue(double value)
        {
            var s = _scale;
            if (s != null)
            {
                return s._getActualValue(value);
            }
            return null;
        }

        /// <summary>
        /// Only a time axis scale has a base value, so any other scale, or none, yields null.
        /// </summary>
        public double? _getBaseValue()
        {
            var s = _scale;
            if (s is ITimeAxisScale)
            {
                return ((ITimeAxisScale)s)._getBaseValue();
            }
            return null;
        }

        /// <summary>
        /// This member and the range, reverse, tick-number, tick and tick-model members below call
        /// the scale directly, so a scale must be set; callers can test _hasScale first.
        /// </summary>
        public List<double> _getRange()
        {
            return _scale._getRange();
        }

        public void _setRange(List<double> value)
        {
            _scale._setRange(value);
        }

        public void _internalSetRange(List<double> value)
        {
            _scale._internalSetRange(value);
        }

        public List<double> _getRangePadding()
        {
            var s = _scale;
            if (s is IPaddingAxisScale)
            {
                return ((IPaddingAxisScale)s)._getRangePadding();
            }
            return null;
        }

        /// <summary>
        /// A scale without padding support ignores the value, so a later _getRangePadding returns
        /// null rather than what was set.
        /// </summary>
        public void _setRangePadding(List<double> value)
        {
            var s = _scale;
            if (s is IPaddingAxisScale)
            {
                ((IPaddingAxisScale)s)._setRangePadding(value);
            }
        }

        public List<double> _getDomainPadding()
        {
            var s = _scale;
            if (s is IPaddingAxisScale)
            {
                return ((IPaddingAxisScale)s)._getDomainPadding();
            }
            return null;
        }

        /// <summary>
        /// Domain padding follows the same rule as range padding: it is stored only on a
        /// padding-capable scale.
        /// </summary>
        public void _setDomainPadding(List<double> value)
        {
            var s = _scale;
            if (s is IPaddingAxisScale)
            {
                ((IPaddingAxisScale)s)._setDomainPadding(value);
            }
        }

        public bool _getReversed()
        {
            return _scale._getReversed();
        }

        public void _setReversed(bool value)
        {
            _scale._setReversed(value);
        }

        public double? _getTickNumber()
        {
            return _scale._getTickNumber();
        }

        public void _setTickNumber(double? value)
        {
            _scale._setTickNumber(value);
        }

        public List<double> _ticks()
        {
            return _scale._getMajorTicks();
        }

        public bool _hasScale()
        {
            return _scale != null;
        }

        public List<ITickValueModel> _majorTickValueModels()
        {
            return _scale._majorTickValueModels();
        }
    }
}
