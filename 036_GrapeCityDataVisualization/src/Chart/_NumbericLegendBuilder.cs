/*
 * Chooses one of three legend models for a numeric legend encoding definition. It uses the option
 * picked for the plot option's name with the value legend type. Ranges on the option give a range
 * itemized model, a disabled gradient gives a value itemized model, and any other case gives a
 * linear color model.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Text.Json;
namespace GrapeCity.DataVisualization.Chart
{
    ///<summary>
    ///Class _NumbericLegendBuilder.
    ///<para>全名：GrapeCity.DataVisualization.Chart._NumbericLegendBuilder。</para>
    ///</summary>
    public class _NumbericLegendBuilder : _LegendDataModelBuilder
    {
        public _NumbericLegendBuilder(ILegendAdopter adopter = null) : base(adopter)
        {
        }
        
        public override ILegendDataModel _buildLegendDataModel(ILegendDefinition legendEncodingDefinition, ILegendOptionPickPolicy legendOptionPickPolicy)
        {
            if (!(legendEncodingDefinition == null))
            {
                if (!(!(legendEncodingDefinition is _NumbericLegendEncodingDefinition)))
                {
                    var option = legendOptionPickPolicy._getOption((legendEncodingDefinition as _NumbericLegendEncodingDefinition)._plotDefinition._plotOption.name, LegendType.value);

                    if (!(option == null))
                    {
                        // Ranges take priority: when they are set, the gradient setting is never
                        // consulted.
                        if (!(option.ranges == null))
                        {
                            return new _RangeDataPointItemizedLegendDataModel(legendEncodingDefinition as _NumbericLegendEncodingDefinition, option, _adopter);
                        }
                    }

                    if (!(option == null))
                    {
                        // Checked only when the option exists and has no ranges.
                        if (!option.gradient.enabled)
                        {
                            return new _ValueDataPointItemizedLegendDataModel(legendEncodingDefinition as _NumbericLegendEncodingDefinition, option, _adopter);
                        }
                    }

                    // Reached when the gradient is enabled or when no option was found; in the
                    // latter case the null option is passed on to the color model.
                    return new _ColorLinearPointLegendDataModel(legendEncodingDefinition as _NumbericLegendEncodingDefinition, option, _adopter);
                }
            }

            // Null input or a non-numeric definition gives null.
            return null;
        }
    }
}
