/*
 * Base point of a parallel series, one per series and dimension. It holds the series' items,
 * resolves its item through the dimension's field, and caches a style from the plot's option.
 * Subclasses supply the numeric value.
 */
using DataVisualization.options;
namespace DataVisualization.models
{
    internal class _ParallelPoint : _PointData
    {
        private _ParallelSeries __series;
        private _ParallelDimension __dimension;
        private _DataPointStyleOption __style;
 
        public _ParallelPoint(_ParallelSeries series, System.Collections.Generic.List<object> items, _ParallelDimension dimension) : base(items)
        {
            this.__series = series;
            this.__dimension = dimension;
        }
        public override object item
        {
            get
            {
                return this._item();
            }
        }
        public override  IDataPointStyleOption style
        {
            get
            {
                return this._style();
            }
        }
        public virtual _ParallelSeries _series()
        {
            return this.__series;
        }
 
        /// <summary>
        /// Delegates to the dimension's field to pick the item out of this point's items.
        /// </summary>
        public virtual object _item()
        {
            return this.__dimension._fieldDefinition()._field()._toItem(this.items);
        }

        /// <summary>
        /// Base points have no value; subclasses override this.
        /// </summary>
        public virtual double  _value()
        {
            return double.NaN;
        } 
        public override IDataPointStyleOption _style() { return this.Style(); }
        /// <summary>
        /// Created on first call from the plot's configured style and reused afterwards.
        /// </summary>
        public  _DataPointStyleOption Style()
        {
            if (this.__style == null) {
                this.__style = new _DataPointStyleOption(this._series()._plot()._option().config.style);
            }
            return this.__style;
        }

        public _ParallelDimension _dimension()
        {
            return this.__dimension;
        }
    }
}
