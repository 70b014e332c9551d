/*
 * Maps a data point's numeric aggregate to a lightness value by linear interpolation, and builds
 * the model that does it. The builder creates a model only for numeric encoding definitions,
 * taking the legend option chosen by the plot's option name and the Lightness type. The lightness
 * bounds come from the arguments option given to the builder, while the value range must be set
 * from outside through the public _minimum and _maximum setters before any lightness can be
 * computed.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    //LightnessLegendDataModel
    public class _LightnessLegendDataModel : _SingleLegendDataModel, ILinearLightnessLegendDataModel
    {
        //LightnessLegendDataModel::字段
        private double? maximumValue;
        /// <summary>
        /// The value range stays null until assigned, and while either end is null every lookup
        /// yields null.
        /// </summary>
        private double? minimumValue;
        private double minLightnessValue;
        private double maxLightnessValue;

        //LightnessLegendDataModel::属性
        public double? _maximum { get { return maximumValue; } set { maximumValue = value; } }
        public double? _minimum { get { return minimumValue; } set { minimumValue = value; } }
        public double _minLightness { get { return minLightnessValue; } private set { minLightnessValue = value; } }
        public double _maxLightness { get { return maxLightnessValue; } private set { maxLightnessValue = value; } }

        //LightnessLegendDataModel::构造函数
        public _LightnessLegendDataModel(_NumbericLegendEncodingDefinition encodingDefinition, ILegendOption legendOption, ILightnessLegendArgumentsOption lightnessLegendOption, ILegendAdopter adopter = null) : base(encodingDefinition, legendOption, adopter)
        {
            // The lightness bounds are fixed at construction and cannot be changed later.
            this._minLightness = lightnessLegendOption.minLightness;
            this._maxLightness = lightnessLegendOption.maxLightness;
        }

        //LightnessLegendDataModel::查询接口
        public double? _getLightnessByPoint(IPointView pointView)
        {
            if (this._definition is _NumbericLegendEncodingDefinition)
            {
                var numberEncodingDefinition = this._definition as _NumbericLegendEncodingDefinition;
                // The point's aggregate of the definition's data field, using the definition's
                // aggregate, is the value that gets mapped.
                var value = (double?)pointView._getAggregateValue(numberEncodingDefinition._fieldDefinition()._dataField, numberEncodingDefinition._aggregate());
                if (value != null)
                {
                    if (Functions.isNaN(value) == false)
                    {
                        if (this._minimum != null && this._maximum != null)
                        {
                            // Example: with a range of 0 to 100 and a value of 25 the ratio is
                            // 0.25, and with lightness bounds 0.2 and 0.8 the result is 0.25 * 0.6
                            // + 0.2 = 0.35; no clamping is done, so values outside the range give
                            // lightness outside the bounds.
                            var ratio = ((double)value - (double)this._minimum) / ((double)this._maximum - (double)this._minimum);
                            return (double)(ratio * (this._maxLightness - this._minLightness) + this._minLightness);
                        }
                    }
                }
            }
            // Null here covers a non-numeric definition, a missing or NaN value, and an unset
            // range.
            return null;
        }
    }

    //LightnessLegendDataModelBuilder
    public class _LightnessLegendDataModelBuilder : _LegendDataModelBuilder
    {
        //LightnessLegendDataModelBuilder::字段
        private readonly ILightnessLegendArgumentsOption _lightnessLegendOption;

        //LightnessLegendDataModelBuilder::构造函数
        public _LightnessLegendDataModelBuilder(ILegendAdopter adopter, ILightnessLegendArgumentsOption lightnessLegendOption)
         : base(adopter)
        {
            this._lightnessLegendOption = lightnessLegendOption;
        }

        //LightnessLegendDataModelBuilder::实现基类的方法
        public override ILegendDataModel _buildLegendDataModel(ILegendDefinition legendEncodingDefinition, ILegendOptionPickPolicy legendOptionPickPolicy)
        {
            if (legendEncodingDefinition != null)
            {
                if (legendEncodingDefinition is _NumbericLegendEncodingDefinition)
                {
                    // The option is looked up by the owning plot's option name together with the
                    // Lightness legend type.
                    var legendOption = legendOptionPickPolicy._getOption((legendEncodingDefinition as _NumbericLegendEncodingDefinition)._plotDefinition._plotOption.name, LegendType.Lightness);
                    return new _LightnessLegendDataModel(legendEncodingDefinition as _NumbericLegendEncodingDefinition, legendOption, this._lightnessLegendOption, this._adopter);
                }
            }

            // A null or non-numeric definition produces no model.
            return null;
        }
    }
}
