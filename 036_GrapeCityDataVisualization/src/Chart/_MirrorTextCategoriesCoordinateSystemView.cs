/*
 * Mirror variant of the text-categories view that adds IMirrorTextCategoriesCoordinateSystemView
 * and otherwise only forwards its constructor arguments.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MirrorTextCategoriesCoordinateSystemView : _TextCategoriesCoordinateSystemView, IMirrorTextCategoriesCoordinateSystemView
    {
        public _MirrorTextCategoriesCoordinateSystemView(ILayoutView ownerView, ICoordinateSystemDefinition coordinateSystemDefinition) : base(ownerView, coordinateSystemDefinition)
        {
        }
    }
}
