/*
 * Axis view for one dimension of a parallel plot, backed by a linear scale whose domain _initScale
 * derives from the dimension's values and the axis option's min and max. When the option has no
 * format, the format comes from the category field's definition. Drawing is grouped under the
 * "axis" style class. The dimension and category value passed to the constructor are kept and
 * returned unchanged.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ParallelAxisView : _AxisView, IParallelAxisView1
    {
        public IParallelCategoryValueModel _getCategoryValue()
        {
            return _categoryValue;
        }
        public IParallelPlotView _parallelPlotView()
        {
            return _ownerView as IParallelPlotView;
        }
        private readonly string _styleClass = "axis";
        public override string _format()
        {
            var formatstr = _option().format != null ? 
                _option().format.value : 
                null;
            // The option's format wins; otherwise the data field definition's format is used,
            // which needs a non-null category value.
            return formatstr != null ? formatstr : _categoryValue._getDataFieldDefinition()._format;
        }

        private IParallelCategoryValueModel _categoryValue;

        private IDimension _dimension;
        protected override string _styleClassName()
        {
            return _styleClass;
        }
        public _ParallelAxisView(IParallelPlotView plotView,
            GrapeCity.DataVisualization.Options.IAxisOption option, IParallelCategoryValueModel categoryValue,
            IDimension dimension)
            : base(plotView, option, new _LinearAxisScale(new _BaseLinearAxisScalePolicy(), null))
        {
            _dimension = dimension;
            _categoryValue = categoryValue;
        }

        public virtual IPoint _toLocation(DataValueType value)
        {
            // The base mapping returns no point for any value.
            return null;
        }

        public virtual void _initScale()
        {
            IDimension dimension = _dimension;
            IAxisScale scale = _scale();
            double? min = null;
            double? max = null;
            if (dimension!= null)
            {
                var values = new List<double>();
                foreach (var item in dimension._dimensionValues())
                {
                    // Null dimension values are skipped; when none remain, min and max stay null.
                    if (item._value() != null)
                    {
                        values.push((double)(item._value().Value));
                    }
                }
                if (values.Count > 0)
                {
                    min = _Utility._findMinValue(values);
                    max = _Utility._findMaxValue(values);
                }
            }

            {
                var optionalMin = _option().min;
                if (optionalMin != null)
                {
                    // Percentage-typed bounds are ignored; only absolute option values replace the
                    // range taken from the data.
                    if (optionalMin.type != global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage)
                    {
                        min = optionalMin.value;
                    }
                }

            }
            {
                var optionalMax = _option().max;
                if (optionalMax != null)
                {
                    if (optionalMax.type != global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage)
                    {
                        max = optionalMax.value;
                    }
                }
            }

            // A missing bound counts as 0 for the padding below, while the domain's upper entry
            // still uses max, which can remain null.
            var maxValue = max != null ? max.Value : 0;
            var _min = min != null ? min.Value : 0;
            // The lower bound moves by the range, max minus min, times _PercentageValue(2).value;
            // the upper bound is left unchanged.
            min = _min - (maxValue - _min) * new _PercentageValue(2).value;
            // The padded min is kept when it is positive or when the original min was negative.
            // Otherwise, with a non-negative min whose padding reaches zero or below, the domain
            // starts at 0.
            var _domain = min > 0 || _min < 0 ? new List<double?> { min, max } : new List<double?> { 0, max };
            scale._setDomain(_domain);
        }

      
        public IDimension _getDimension()
        {
            return _dimension;
        }

    }
}
