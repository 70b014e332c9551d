/*
 * Builds a range itemized legend data model for an itemized range encoding definition and returns
 * null for anything else.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Text.Json;
namespace GrapeCity.DataVisualization.Chart
{
    ///<summary>
    ///Class _ItemizedRangeLegendBuilder.
    ///<para>全名：GrapeCity.DataVisualization.Chart._ItemizedRangeLegendBuilder。</para>
    ///</summary>
    public class _ItemizedRangeLegendBuilder : _LegendDataModelBuilder
    {
        public _ItemizedRangeLegendBuilder(ILegendAdopter adopter = null) : base(adopter)
        {
        }
        
        public override ILegendDataModel _buildLegendDataModel(ILegendDefinition legendEncodingDefinition, ILegendOptionPickPolicy legendOptionPickPolicy)
        {
            // Null input skips the type check and falls through to null.
            if (!(legendEncodingDefinition == null))
            {
                if (!(!(legendEncodingDefinition is _ItemizedRangeLegendEncodingDefinition)))
                {
                    // The option is always picked with LegendType.range, together with the plot
                    // option's name, whatever legend type the definition carries.
                    return new _RangeDataPointItemizedLegendDataModel(legendEncodingDefinition as _ItemizedRangeLegendEncodingDefinition, legendOptionPickPolicy._getOption((legendEncodingDefinition as _ItemizedRangeLegendEncodingDefinition)._plotDefinition._plotOption.name, LegendType.range), _adopter);
                }
            }

            return null;
        }
    }
}
