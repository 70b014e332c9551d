/*
 * Represents one point of a parallel series: where the series crosses one category axis, with the
 * dimension value it has there. The constructor stores the series, category and value, then writes
 * the value into the base item. The item's contents are therefore ready as soon as the point
 * exists.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ParallelPointDataModel : _PointDataModel, IParallelPointDataModel
    {
        private readonly IParallelSeriesDataModel _series;
        private readonly IParallelCategoryValueModel _categoryValue;
        private readonly IDimensionValue _yValue;

        public _ParallelPointDataModel(IParallelSeriesDataModel series, IDataSlices dataSlices, IParallelCategoryValueModel categoryValue, IDimensionValue yValue, _Map<string, DataValueType> aggregateValues):
            base(dataSlices, aggregateValues)
        {
            this._series = series;
            this._categoryValue = categoryValue;
            this._yValue = yValue;
            _generateItem();
        }

        /// <summary>
        /// Keys the item by the category value's string form, so a category whose value is Price
        /// maps Price to the raw y value. Nothing is written when either the category value or the
        /// y value is null.
        /// </summary>
        protected void _generateItem()
        {
            IParallelCategoryValueModel categoryValue = this._categoryValue;
            IDimensionValue yValue = this._yValue;
            if (categoryValue._getValue() != null && yValue != null)
            {
                _item().set(categoryValue._getValue().toString(), yValue.rawValue);
            }
        }

        public IParallelSeriesDataModel _getSeries()
        {
            return _series;
        }

        public IParallelCategoryValueModel _getCategoryValue()
        {
            return _categoryValue;
        }

        public IDimensionValue _getValue()
        {
            return _yValue;
        }
    }
}
