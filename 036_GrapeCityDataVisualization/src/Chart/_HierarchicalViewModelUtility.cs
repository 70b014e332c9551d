/*
 * Converts a view model to a hierarchical point model when its queryInterface reports that
 * interface, and returns null otherwise.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _HierarchicalViewModelUtility
    {
        public static IHierarchicalPointModel _toHierarchicalPointModel(IViewModel model)
        {
            if (model.queryInterface(Interface_.IHierarchicalPointModel)==null)
            {
                return null;
            }
            return model as IHierarchicalPointModel;
        }
    }
}
