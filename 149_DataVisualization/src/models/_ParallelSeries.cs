/*
 * One line of a parallel-coordinates plot: a set of items plus a value definition, from which one
 * point per plot dimension is created in the constructor. It exposes those points through the
 * model interfaces, folds selection across them, and reports whether any point has a value.
 * Subclasses choose the point type by overriding _createPoint.
 */
using System.Collections.Generic;
using System.Linq;
namespace DataVisualization.models
{
    internal class _ParallelSeries : _BaseData, IParallelSeriesModel
    {
        private IShape _shape;
        private _ParallelPlot __plot;
        private _ParallelValueDefinition __valueDefinition;
        private List<_ParallelPoint> __points;
        private string __color;
        private double __filtered;
        /// <summary>
        /// The plot and value definition are stored before _createPoints, which iterates the plot's
        /// dimensions and whose points may read the series. _createPoint is virtual and runs here,
        /// before any subclass constructor body.
        /// </summary>
        public _ParallelSeries(_ParallelPlot plot, List<object> items, _ParallelValueDefinition valueDefinition):
            base(items)
        {
            this.__plot = plot;
            this.__valueDefinition = valueDefinition;
            this.__points = this._createPoints(items);
        }

        public virtual IShape Shape
        {
            get
            {
                return this._shape;
            }
            internal set
            {
                this._shape = value;
            }

        }
        public string color
        {
            get
            {
                return this.__color;
            }
            set
            {
                if (this.__color != value)
                {
                    this.__color = value;
                }
            }
        }
        public IParallelPlotModel parent
        {
            get
            {
                return this._plot() as IParallelPlotModel;
            }
        }
        /// <summary>
        /// Each access builds a new list, so adding to it does not change the series.
        /// </summary>
        public List<IParallelPointModel> points
        {
            get
            {
                return this._points().Select(p => p as IParallelPointModel).ToList();
            }
        }
        List<IPointModel> ISeriesModel.points
        {
            get
            {
                return this._points().Select(p => p as IPointModel).ToList();
            }
        }
        public bool selected
        {
            get
            {
                return this._selected();
            }
            set
            {
                this._selected(value);
            }
        }
        public double filtered
        {
            get
            {
                return this.__filtered;
            }
            set
            {
                this.__filtered = value;
            }
        }
        public ElementType type
        {
            get
            {
                return ElementType.Series;
            }
        }

        IModel IModel.parent
        {
            get
            {
                return this._plot() as IModel;
            }
        }
       
        /// <summary>
        /// Without an argument, reports true only when every point is selected, which includes a
        /// series with no points. With an argument, sets each point to the first value and returns
        /// it.
        /// </summary>
        public bool _selected(params bool[] value)
        {
            if (value.Length == 0)
            {
                foreach (var item in this._points())
                {
                    if (!item._selected())
                    {
                        return false;
                    }
                }
                return true;
            }
            foreach (var item in this._points())
            {
                item._selected(value.FirstOrDefault());
            }
            return value.FirstOrDefault();
        }
       
        public _ParallelPlot _plot()
        {
            return this.__plot;
        }
        public List<_ParallelPoint> _points()
        {
            return this.__points;
        }

        /// <summary>
        /// True when every point's value is NaN, and also when there are no points. For example,
        /// values NaN and 2 give false.
        /// </summary>
        public bool  _isNulls()
        {
            var _points = this._points();
            foreach (var p in _points)
            {
                if (!double.IsNaN(p._value()))
                {
                    return false;
                }
            }
            return true;
        }

        public virtual _ParallelValueDefinition _valueDefinition()
        {
            return this.__valueDefinition;
        }

        /// <summary>
        /// Follows the order of _plot()._dimensions() and skips null results from _createPoint.
        /// </summary>
        protected List<_ParallelPoint> _createPoints(List<object> items)
        {
            List<_ParallelPoint> points = new List<_ParallelPoint>();
            foreach(var dimension in this._plot()._dimensions())
            {
                 var point = this._createPoint(items, dimension);
                 if (point != null) { points.Add(point); }
            }
            return points;
        }

        protected virtual _ParallelPoint _createPoint(List<object> items, _ParallelDimension dimension)
        {
            return new _ParallelPoint(this, items, dimension);
        }
    }
}
