/*
 * Produces _XyCoordinateSystemDefinition objects for the "Xy" type, with priority 0.
 * _buildCoordinateSystemDefinition returns null for any other type string, including null, so a
 * caller can offer the type to several builders. The layout definition and alignments are passed
 * through unchanged.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _XyCoordinateSystemPlugin : ICoordinateSystemDefinitionBuilder
    {
        public _XyCoordinateSystemPlugin()
        {
            name = "Xy";
            priority = 0;
            type = "Xy";
        }

        /// <summary>
        /// Shared instance; its name, type and priority are fixed at construction.
        /// </summary>
        public static readonly _XyCoordinateSystemPlugin _defaultPlugin = new _XyCoordinateSystemPlugin();

        public ICoordinateSystemDefinition _buildCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, string type, HAlign? hAlign, VAlign? vAlign)
        {
            if (type == "Xy")
            {
                return new _XyCoordinateSystemDefinition(layoutDefinition, hAlign, vAlign);
            }

            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            if (name == "" || name == "")
                return this;

            return null;
        }
    }
}
