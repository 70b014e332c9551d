/*
 * Creates the tree map plot view from a layout row, a plot definition and a data model.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// TreeMap plot view builder class
    /// </summary>
    internal class _TreeMapPlotViewBuilder : IPlotViewBuilder
    {
        #region IPlotViewBuilder


        /// <summary>
        /// Both checks must pass: a tree map definition paired with a hierarchical data model. Any
        /// other combination returns null.
        /// </summary>
        public IPlotView _buildPlotView(IPlotListLayoutView row, IPlotDefinition definition, IPlotDataModel model)
        {
            if ((definition is ITreeMapPlotDefinition) && (model is IHierarchicalPlotDataModel))
            {
                return new _TreeMapPlotView<IPlotListLayoutView>(row, definition as ITreeMapPlotDefinition, model as IHierarchicalPlotDataModel);
            }
            return null;
        }

        #endregion
    }

}
