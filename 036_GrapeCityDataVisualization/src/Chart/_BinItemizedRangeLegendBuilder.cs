/*
 * Turns a legend encoding definition into a range itemized legend data model when it is a bin
 * itemized range definition, and returns null for anything else.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Text.Json;
namespace GrapeCity.DataVisualization.Chart
{
    ///<summary>
    ///Class _BinItemizedRangeLegendBuilder.
    ///<para>全名：GrapeCity.DataVisualization.Chart._BinItemizedRangeLegendBuilder。</para>
    ///</summary>
    public class _BinItemizedRangeLegendBuilder : _LegendDataModelBuilder
    {
        public _BinItemizedRangeLegendBuilder(ILegendAdopter adopter = null) : base(adopter)
        {
        }
        
        public override ILegendDataModel _buildLegendDataModel(ILegendDefinition legendEncodingDefinition, ILegendOptionPickPolicy legendOptionPickPolicy)
        {
            if (!(legendEncodingDefinition == null))
            {
                // The double negation is simply a type check, so only bin itemized range
                // definitions get past here.
                if (!(!(legendEncodingDefinition is _BinItemizedRangeLegendEncodingDefinition)))
                {
                    // The option is picked by the plot option's name and the definition's own
                    // legend type, not a fixed range type, and the builder's adopter is passed to
                    // the model.
                    return new _RangeDataPointItemizedLegendDataModel(legendEncodingDefinition as _BinItemizedRangeLegendEncodingDefinition, legendOptionPickPolicy._getOption((legendEncodingDefinition as _BinItemizedRangeLegendEncodingDefinition)._plotDefinition._plotOption.name, (legendEncodingDefinition as _BinItemizedRangeLegendEncodingDefinition)._legendType), _adopter);
                }
            }

            // Reached for null input or any other definition type.
            return null;
        }
    }
}
