/*
 * Builds a values-name itemized legend model when the definition is a values-name legend encoding
 * definition. Any other definition, or null, gives null.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ValuesNameLegendBuilder : _LegendDataModelBuilder
    {
        public _ValuesNameLegendBuilder(ILegendAdopter adopter = null) : base(adopter)
        {
        }
        public override ILegendDataModel _buildLegendDataModel(ILegendDefinition legendEncodingDefinition, ILegendOptionPickPolicy legendOptionPickPolicy)
        {
            if (legendEncodingDefinition != null && legendEncodingDefinition is IValuesNameLegendEncodingDefinition)
            {
                var valuesNameLegendDefinition = legendEncodingDefinition as IValuesNameLegendEncodingDefinition;
                // The legend option is chosen through the pick policy by the plot option's name
                // with `LegendType.legend`, and the adopter given at construction is passed on.
                return new _ValuesNameDataPointItemizedLegendDataModel(valuesNameLegendDefinition, legendOptionPickPolicy._getOption(
                    legendEncodingDefinition._plotDefinition._plotOption.name, LegendType.legend), _adopter);
            }
            return null;
        }
    }
}
