/*
 * Series for aggregated parallel values. It narrows the value definition to the aggregate type,
 * keeps a detail dimension, and makes the base point factory produce aggregate points.
 */
using System.Collections.Generic;

namespace DataVisualization.models
{
    internal class _AggregateValueParallelSeries : _ParallelSeries
    {
        /// <summary>
        /// Assigned after the base constructor has already built the points, so point creation
        /// cannot read it.
        /// </summary>
        private _DetailDimension __detailDimension;
        public _AggregateValueParallelSeries(_ParallelPlot plot, List<object> items, _AggregateParallelValueDefinition valueDefinition, _DetailDimension detailDimension) : base(plot, items, valueDefinition)
        {
            this.__detailDimension = detailDimension;
        }
        public override _ParallelValueDefinition _valueDefinition()
        {
            return this.ValueDefinition();
        }
        public _AggregateParallelValueDefinition ValueDefinition()
        {
            return base._valueDefinition() as _AggregateParallelValueDefinition;
        }
        /// <summary>
        /// Called from the base constructor once for each plot dimension.
        /// </summary>
        protected override _ParallelPoint _createPoint(List<object> items, _ParallelDimension dimension)
        {
            return this.CreatePoint(items, dimension);
        }
        protected _AggregateValueParallelPoint CreatePoint(List<object> items, _ParallelDimension dimension)
        {
            return  new _AggregateValueParallelPoint(this, items, dimension);
        }
    }
}
