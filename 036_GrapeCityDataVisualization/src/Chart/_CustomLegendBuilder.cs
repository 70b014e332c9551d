/*
 * Builds a custom-valued itemized legend model when the definition is a custom legend encoding
 * definition. Any other definition, or null, gives null.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CustomLegendBuilder : _LegendDataModelBuilder
    {
        public _CustomLegendBuilder(ILegendAdopter adopter = null) : base(adopter)
        {
        }

        public override ILegendDataModel _buildLegendDataModel(ILegendDefinition legendEncodingDefinition, ILegendOptionPickPolicy legendOptionPickPolicy)
        {
            if (legendEncodingDefinition != null && legendEncodingDefinition is ICustomLegendEncodingDefinition)
            {
                var customLegendDefinition = legendEncodingDefinition as ICustomLegendEncodingDefinition;
                // The legend option is chosen through the pick policy by the plot option's name
                // with `LegendType.legend`.
                return new _CustomValueDataPointItemizedLegendDataModel(customLegendDefinition, legendOptionPickPolicy._getOption(
                    legendEncodingDefinition._plotDefinition._plotOption.name, LegendType.legend), _adopter);
            }

            return null;
        }
    }
}
