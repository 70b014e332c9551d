/*
 * Base for builders that turn one encoding option into a legend definition. Subclasses implement
 * _buildLegendDefinition and use _legendType to tell which legend kind an option asks for.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _LegendEncodingDefinitionBuilder : ILegendDefinitionBuilder
    {
        public abstract ILegendDefinition _buildLegendDefinition(IPlotDefinition plotDefinition, IEncodingOption option, ILegendAdopter adopter, IEncodingsDefinitionContext context, IConfigPluginOption pluginOption);

        /// <summary>
        /// Tests the interfaces in a fixed order and returns the first match, so an option
        /// implementing several interfaces gets the earliest kind. Null means the option matches
        /// none of them.
        /// </summary>
        protected LegendType? _legendType(IEncodingOption option)
        {
            if(option is IColorEncodingOption)
            {
                return LegendType.Color;
            }
            if (option is IShapeEncodingOption)
            {
                return LegendType.Shape;
            }
            if (option is ISizeEncodingOption)
            {
                return LegendType.Size;
            }
            if (option is IBackgroundColorEncodingOption)
            {
                return LegendType.BackgroundColor;
            }
            if (option is ILightnessEncodingOption)
            {
                return LegendType.Lightness;
            }
            return null;
        }

        /// <summary>
        /// Returns this builder for one fixed name only, and null for any other.
        /// </summary>
        public virtual IQueryInterface queryInterface(string name)
        {
            if(name == _ViewUtility.a(5927))
            {
                return this;
            }
            return null;
        }
    }
}
