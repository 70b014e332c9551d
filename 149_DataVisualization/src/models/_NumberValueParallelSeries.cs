/*
 * Series for non-aggregated parallel values. It narrows the value definition to the number type
 * and makes the base point factory produce number points, one per plot dimension.
 */
using System.Collections.Generic;

namespace DataVisualization.models
{
    internal class _NumberValueParallelSeries : _ParallelSeries
    {
        public _NumberValueParallelSeries(_ParallelPlot plot, List<object> items, _NumberParallelValueDefinition valueDefinition) : base(plot, items, valueDefinition)
        {
        }

        public override _ParallelValueDefinition _valueDefinition()
        {
            return this.ValueDefinition();
        }
        public _NumberParallelValueDefinition ValueDefinition()
        {
            return  base._valueDefinition() as _NumberParallelValueDefinition;
        }
        /// <summary>
        /// Runs from the base constructor, before any constructor body of this class.
        /// </summary>
        protected override _ParallelPoint _createPoint(List<object> items, _ParallelDimension dimension)
        {
            return this.CreatePoint(items, dimension);
        }
        protected _NumberValueParallelPoint CreatePoint(List<object> items, _ParallelDimension dimension)
        {
            return new _NumberValueParallelPoint(this, items, dimension);
        }
    }
}
