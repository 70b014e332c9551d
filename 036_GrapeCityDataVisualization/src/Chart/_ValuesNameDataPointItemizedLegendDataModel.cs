/*
 * An itemized data point legend model for values-name legend definitions; it adds nothing and
 * passes the definition, legend option and optional adopter to the base class.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ValuesNameDataPointItemizedLegendDataModel : _DataPointItemizedLegendDataModel
    {
        public _ValuesNameDataPointItemizedLegendDataModel(IValuesNameLegendEncodingDefinition encodingDefinition, ILegendOption legendOption, ILegendAdopter adopter = null)
            : base(encodingDefinition, legendOption, adopter)
        {
        }
    }
}
