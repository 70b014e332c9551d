using System.Collections.Generic;
using DataVisualization.options;

namespace DataVisualization.models
{
    using DataVisualization.core;
    /// <summary>
    /// Builds Cartesian value and legend definitions; the category dimension is kept so the value
    /// definitions parsed later can use it.
    /// </summary>
    internal class _CartesianEncodingsAnalyser : _EncodingsAnalyser
    {
        private _CategoriedDimensionDefinition ___categoriedDimensionDefinition;
        public _CartesianEncodingsAnalyser(Dictionary<string, _FieldInfo> fields) : base(fields)
        {
        }

        protected _CategoriedDimensionDefinition _categoriedDimensionDefinition()
        {
            return ___categoriedDimensionDefinition;
        }

        /// <summary>
        /// The definition is cached here; value parsing depends on it, so categories must be
        /// created before values.
        /// </summary>
        protected override _CategoriedDimensionDefinition _createCategoriedDimensionDefinition(ICategoryEncodingOption option)
        {
            ___categoriedDimensionDefinition = base._createCategoriedDimensionDefinition(option);
            return ___categoriedDimensionDefinition;
        }

        protected override IValueDefinition _createValueDefinition(IValueAggregateEncodingOption option)
        {
            var definition = CreateValueDefinition(option);
            if (definition is _CartesianValueDefinition cartesianDefinition)
            {
                cartesianDefinition._excludeNulls = option.excludeNulls;
            }
            return definition;
        }

        protected IValueDefinition CreateValueDefinition(IValueAggregateEncodingOption option)
        {
            // With categories, aggregate definitions are tried from most to least specific;
            // without them, only a single-field definition applies.
            _CategoriedDimensionDefinition categoriedDimensionDefinition = _categoriedDimensionDefinition();
            if (categoriedDimensionDefinition != null)
            {
                // Number ranges are tried first, then date ranges, then a plain aggregate; the
                // first one that parses is used.
                _AggregateNumberRangeCartesianValueDefinition definition = _AggregateNumberRangeCartesianValueDefinition._parse(option, _fields(), categoriedDimensionDefinition);
                if (definition != null)
                    return definition;

                _AggregateDateRangeCartesianValueDefinition definition2 = _AggregateDateRangeCartesianValueDefinition._parse(option, _fields(), categoriedDimensionDefinition);
                if (definition2 != null)
                    return definition2;

                _AggregateCartesianValueDefinition definition3 =
                    _AggregateCartesianValueDefinition._parse(option, _fields(), categoriedDimensionDefinition);
                if (definition3 != null)
                    return definition3;
            }
            else
            {
                _SingleCartesianValueDefinition singleValueDefinition = _SingleCartesianValueDefinition._parse(option, _fields());
                if (singleValueDefinition != null)
                    return singleValueDefinition;
            }
            return null;
        }

        protected override _LegendDefinition _createColorDefinition(IColorEncodingOption option, ILegendOption legendOption)
        {
            return CreateColorDefinition(option);
        }

        protected _LegendDefinition CreateColorDefinition(IColorEncodingOption option)
        {
            if (option == null)
            {
                return null;
            }

            // A values-name legend is tried before the itemized legend; color and shape use the
            // same order.
            _ValuesNameLegendDefinition valuesNameDefinition = _ValuesNameLegendDefinition._parse(new MultiType(option), _fields());
            if (valuesNameDefinition != null)
            {
                return valuesNameDefinition;
            }

            return _ItemizedValueLegendDefinition._parse(new MultiType(option), _fields());
        }

        protected override _LegendDefinition _createShapeDefinition(IShapeEncodingOption option)
        {
            if (option == null)
            {
                return null;
            }

            _ValuesNameLegendDefinition valuesNameDefinition = _ValuesNameLegendDefinition._parse(new MultiType(option), _fields());
            if (valuesNameDefinition != null)
            {
                return valuesNameDefinition;

            }

            return _ItemizedValueLegendDefinition._parse(new MultiType(option), _fields());
        }

        protected override _LegendDefinition _createSizeDefinition(ISizeEncodingOption option)
        {
            // Size always uses a range legend and is passed on even when the option is null.
            return _ItemizedRangeLegendDefinition._parse(new MultiType(option), _fields());
        }
    }
}
