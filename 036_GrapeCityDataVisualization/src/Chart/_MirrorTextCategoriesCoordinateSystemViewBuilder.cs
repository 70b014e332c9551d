/*
 * Creates a new mirror text-categories view for each layout view and definition it receives; the
 * definition uses the single shared _viewBuilder instance.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MirrorTextCategoriesCoordinateSystemViewBuilder : ICoordinateSystemViewBuilder
    {
        public ICoordinateSystemView _buildCoordinateSystemView(ILayoutView layoutView, ICoordinateSystemDefinition definition)
        {
            return new _MirrorTextCategoriesCoordinateSystemView(layoutView, definition);
        }

        public static readonly _MirrorTextCategoriesCoordinateSystemViewBuilder _viewBuilder = new _MirrorTextCategoriesCoordinateSystemViewBuilder();
    }
}
