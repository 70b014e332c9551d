/*
 * Creates text-category coordinate system views from a layout view and a definition, through one
 * stateless static builder instance exposed as _viewBuilder.
 */
namespace GrapeCity.DataVisualization.Chart
{

    public class _TextCategoriesCoordinateSystemViewBuilder : ICoordinateSystemViewBuilder
    {
        public static readonly _TextCategoriesCoordinateSystemViewBuilder _viewBuilder=new _TextCategoriesCoordinateSystemViewBuilder();

        public ICoordinateSystemView _buildCoordinateSystemView(ILayoutView layoutView, ICoordinateSystemDefinition definition)
        {
            return new _TextCategoriesCoordinateSystemView(layoutView,definition);
        }
    }
}
