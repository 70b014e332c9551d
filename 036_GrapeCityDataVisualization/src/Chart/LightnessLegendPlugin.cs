/*
 * Builds the definition for a lightness legend. It does so only when the encoding option's legend
 * type resolves to LightnessLegend and its field resolves to a numeric data field, and it returns
 * null in every other case. The result bundles the field, the label, the aggregate (Mean as the
 * fallback) and a lightness data model builder. That builder gets the plugin's arguments in typed
 * form. queryInterface exposes the same instance under two plugin names.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class LightnessLegendPlugin : _LegendEncodingDefinitionBuilder, IPlugin, IQueryInterface
    {
        /// <summary>
        /// Shared instance with a null name and type and a priority of 0, as set by the
        /// constructor.
        /// </summary>
        public static readonly LightnessLegendPlugin defaultPlugin = new LightnessLegendPlugin();

        public LightnessLegendPlugin()
        {
            name = Interop._Null;
            type = Interop._Null;
            priority = 0;
        }

        public override ILegendDefinition _buildLegendDefinition(
            IPlotDefinition plotDefinition,
            IEncodingOption option,
            ILegendAdopter adopter,
            IEncodingsDefinitionContext context,
            IConfigPluginOption pluginOption)
        {
            var legendType = _legendType(option);
            // An option with no resolvable legend type yields no definition.
            if (!legendType.HasValue)
            {
                return null;
            }

            LegendType usedLegendType = legendType.Value;
            if (usedLegendType == LegendType.LightnessLegend)
            {
                if (option.field != null)
                {
                    ILightnessEncodingOption encodingOption = option as ILightnessEncodingOption;
                    // The number field builder resolves the field against the plot's data schema.
                    // A null result, or a definition that is not numeric, falls through to the
                    // final null return.
                    IDataFieldDefinition fieldDefinition = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(encodingOption.field, plotDefinition._dataSchema, encodingOption.label);
                    if (fieldDefinition != null)
                    {
                        if (fieldDefinition is INumberDataFieldDefinition)
                        {
                            IOption ol = pluginOption?.arguments;

                            // Strict mode is only read when the arguments carry it; otherwise it
                            // stays null. When pluginOption is null, ol is null as well.
                            bool? strictMode = ol is IOptionStrictMode ? ((IOptionStrictMode)ol)._strictMode : default(bool?);
                            // Arguments that are already typed are reused as they are. Anything
                            // else is rewrapped from its raw option() value together with the
                            // strict mode flag.
                            ILightnessLegendArgumentsOption optionify = ol is ILightnessLegendArgumentsOption ? (ILightnessLegendArgumentsOption)ol : new _LightnessLegendArgumentsOption(ol?.option(), strictMode);

                            return new _NumbericLegendEncodingDefinition(
                                plotDefinition,
                                usedLegendType,
                                encodingOption.label,
                                (INumberDataFieldDefinition)fieldDefinition,
                                encodingOption.aggregate._toNonNullEnum<Options.Aggregate>(Options.Aggregate.Mean),
                                null,
                                new _LightnessLegendDataModelBuilder(adopter, optionify));
                        }
                    }
                }
            }

            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public override IQueryInterface queryInterface(string name)
        {
            // Any name other than these two returns null.
            if (name != Interop._PlotAreaPlugin && name != Interop._LegendEncodingDefinitionBuilderPlugin)
            {
                return null;
            }
            return this;
        }
    }
}
