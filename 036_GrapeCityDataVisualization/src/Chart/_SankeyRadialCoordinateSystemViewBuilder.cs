/*
 * Creates radial Sankey coordinate system views through one shared builder instance, pairing the
 * layout view with the definition.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyRadialCoordinateSystemViewBuilder : ICoordinateSystemViewBuilder
    {
        public ICoordinateSystemView _buildCoordinateSystemView(ILayoutView layoutView, ICoordinateSystemDefinition definition)
        {
            // Because of the pattern match, any definition that does not implement
            // ISankeyRadialCoordinateSystemDefinition yields null instead of a view.
            if (definition is ISankeyRadialCoordinateSystemDefinition coordSysDefinition)
                return new _SankeyRadialCoordinateSystemView<ISankeyRadialCoordinateSystemDefinition>(layoutView, coordSysDefinition);
            return null;
        }

        public static readonly _SankeyRadialCoordinateSystemViewBuilder _defaultBuilder =
            new _SankeyRadialCoordinateSystemViewBuilder();
    }
}
