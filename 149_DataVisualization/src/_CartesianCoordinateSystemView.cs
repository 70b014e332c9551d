/*
 * Builds the axis list of a Cartesian coordinate system and answers axis lookups and hit tests for
 * it. The constructor creates one axis view per configured axis option through the overridable
 * _createAxisView, adds a default X or Y axis when none was configured, and sorts the list with
 * _BaseAxisView.Comparer. _axisX and _axisY cache the first axis of each type, and _swapAxis
 * replaces an axis in place while clearing any cached reference to it. Hit testing tries the axes
 * first and falls back to the base view when no axis claims the event.
 */
using System.Collections.Generic;
using DataVisualization.options;
using System.Linq;
using DataVisualization.core;
using System;

namespace DataVisualization
{
    internal class _CartesianCoordinateSystemView : _CoordinateSystemView
    {
        /// <summary>
        /// Static, so one default option instance is shared by every coordinate system that lacks a
        /// configured X axis; changes to it would affect all of them.
        /// </summary>
        private static _AxisOption Default_Axis_X_Option = new _AxisOption() { type = AxisType.X };
        private static _AxisOption Default_Axis_Y_Option = new _AxisOption() { type = AxisType.Y };

        private _BaseAxisView ___axisX;
        private _BaseAxisView ___axisY;
        private List<_BaseAxisView> ___axes = new List<_BaseAxisView>();

        public _CartesianCoordinateSystemView(_LayoutView ownerView) : base(ownerView)
        {
            // _createAxisView is virtual and runs here, inside the base constructor, so a subclass
            // override executes before the subclass's own constructor body.
            foreach (_AxisOption item in ownerView._plotAreaView()._option().axes)
            {
                ___axes.Add(_createAxisView(item.type, item));
            }
            // Guarantees at least one X and one Y axis exist, so _axisX and _axisY can find an
            // axis whenever axes were created.
            if (DataVisualization.core.Utils.find<_BaseAxisView>(_axes(), value => value._type() == AxisType.X) == null)
                ___axes.Add(_createAxisView(AxisType.X, Default_Axis_X_Option));
            if (DataVisualization.core.Utils.find<_BaseAxisView>(_axes(), value => value._type() == AxisType.Y) == null)
                ___axes.Add(_createAxisView(AxisType.Y, Default_Axis_Y_Option));
            // Sorting happens only here; axes added later by _swapAxis are appended at the end of
            // the list in arrival order.
            ___axes.Sort(_BaseAxisView.Comparer);
        }

        public override string type
        {
            get
            {
                return "Cartesian";
            }

        }



        /// <summary>
        /// Cached on first lookup. _swapAxis clears the cache when it replaces the cached axis.
        /// </summary>
        public virtual _BaseAxisView _axisX()
        {
            if (___axisX == null)
            {
                ___axisX = DataVisualization.core.Utils.find<_BaseAxisView>(_axes(), value => value._type() == AxisType.X);
            }

            return ___axisX;
        }

        public virtual _BaseAxisView _axisY()
        {
            if (___axisY == null)
            {
                ___axisY = DataVisualization.core.Utils.find<_BaseAxisView>(_axes(), value => value._type() == AxisType.Y);
            }

            return ___axisY;
        }

        public virtual List<_BaseAxisView> _axes()
        {
            return ___axes;
        }

        public override List<_PlotView> _plotViews()
        {
            return base._plotViews();
        }

        public List<_CartesianPlotView> PlotViews()
        {
            // Uses as, so any plot view that is not a _CartesianPlotView appears as a null entry
            // rather than being dropped.
            return _plotViews().Select(i => i as _CartesianPlotView).ToList();
        }

        protected void _applyBackgroundStyle(IRender engine)
        {
            Utils._applyStyle(engine, new _DataPointStyleOption()
            {
                fill = _plotAreaView()._option().style.fill.ToString()
            });
        }

        protected virtual _BaseAxisView _createAxisView(AxisType type, _AxisOption option)
        {
            return null;
        }

        internal _BaseAxisView _swapAxis(AxisType type, _AxisOption axisOption, _BaseAxisView oldAxis)
        {
            _BaseAxisView newAxis = null;
            // The replacement axis matches the coordinate system kind: radial systems get a
            // _RadialAxis, all others a _LineAxis.
            if (this is _RadialCartesianCoordinateSystemView)
            {
                newAxis = new _RadialAxis(this, type, axisOption);
            }
            else
            {
                newAxis = new _LineAxis(this, type, axisOption);
            }
            // The new axis is added even when oldAxis is not in the list, so passing an unknown or
            // null axis grows the list instead of replacing anything.
            if (___axes.Contains(oldAxis))
            {
                ___axes.Remove(oldAxis);
                if (___axisX == oldAxis) ___axisX = null;
                if (___axisY == oldAxis) ___axisY = null;
            }
            _axes().Add(newAxis);
            return newAxis;
        }

        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            HitTestEventArgs result = null;
            // A reversed copy is tested, so the axis that sorts last gets the first chance to
            // claim the event, and the first non-null result wins.
            var axesT = _axes()?.ToList();
            axesT?.Reverse();
            if (axesT != null && axesT.Any())
            {
                foreach (_BaseAxisView item in axesT)
                {
                    result = item.onHitted(mEvent);
                    if (result != null)
                    {
                        break;
                    }
                }
            }
            if (result == null)
                result = base.onHitted(mEvent);
            return result;
        }

    }
}
