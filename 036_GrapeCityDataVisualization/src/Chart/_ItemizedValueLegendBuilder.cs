/*
 * Builds value-point itemized legend data models for single data field itemized definitions whose
 * legend type is value, text or url. The option is picked by the plot option's name and that same
 * legend type.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Text.Json;
namespace GrapeCity.DataVisualization.Chart
{
    ///<summary>
    ///Class _ItemizedValueLegendBuilder.
    ///<para>全名：GrapeCity.DataVisualization.Chart._ItemizedValueLegendBuilder。</para>
    ///</summary>
    public class _ItemizedValueLegendBuilder : _LegendDataModelBuilder
    {
        public _ItemizedValueLegendBuilder(ILegendAdopter adopter = null) : base(adopter)
        {
        }
        
        public override ILegendDataModel _buildLegendDataModel(ILegendDefinition legendEncodingDefinition, ILegendOptionPickPolicy legendOptionPickPolicy)
        {
            if (!(legendEncodingDefinition == null))
            {
                // The other itemized definition types, such as range definitions, fail this check
                // and get null.
                if (!(!(legendEncodingDefinition is _ItemizedSingleDataFieldLegendEncodingDefinition)))
                {
                    // The three branches build the same model type and differ only in the legend
                    // type passed to the option lookup, which always equals the definition's own
                    // type.
                    if ((legendEncodingDefinition as _ItemizedSingleDataFieldLegendEncodingDefinition)._legendType == LegendType.value)
                    {
                        return new _ValueDataPointItemizedLegendDataModel(legendEncodingDefinition as _ItemizedSingleDataFieldLegendEncodingDefinition, legendOptionPickPolicy._getOption((legendEncodingDefinition as _ItemizedSingleDataFieldLegendEncodingDefinition)._plotDefinition._plotOption.name, LegendType.value), _adopter);
                    }
                    else if ((legendEncodingDefinition as _ItemizedSingleDataFieldLegendEncodingDefinition)._legendType == LegendType.text)
                    {
                        return new _ValueDataPointItemizedLegendDataModel(legendEncodingDefinition as _ItemizedSingleDataFieldLegendEncodingDefinition, legendOptionPickPolicy._getOption((legendEncodingDefinition as _ItemizedSingleDataFieldLegendEncodingDefinition)._plotDefinition._plotOption.name, LegendType.text), _adopter);
                    }
                    else if ((legendEncodingDefinition as _ItemizedSingleDataFieldLegendEncodingDefinition)._legendType == LegendType.url)
                    {
                        // Url legends reuse the value model; only the option lookup key differs.
                        return new _ValueDataPointItemizedLegendDataModel(legendEncodingDefinition as _ItemizedSingleDataFieldLegendEncodingDefinition, legendOptionPickPolicy._getOption((legendEncodingDefinition as _ItemizedSingleDataFieldLegendEncodingDefinition)._plotDefinition._plotOption.name, LegendType.url), _adopter);
                    }
                }
            }

            // Reached for null input, other definition types, or a legend type other than value,
            // text or url, for example range.
            return null;
        }
    }
}
