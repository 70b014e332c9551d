/*
 * Decides which tree map point views take part in layout and how much weight each one gets, and
 * offers itself as that policy for tree map plot views. _buildHierarchicalPointViewLayoutPolicy
 * returns this instance when the plot view is both hierarchical and a tree map. The layout then
 * calls _shouldFilter to drop points and _getLayoutVisualValue to weigh the points that remain.
 * Both methods read the point's data summary value through GetValue. queryInterface exposes the
 * instance under the layout policy, builder and plugin interface IDs.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Respond IHierarchicalPointViewLayoutPolicyBuilder interface.
    /// </summary>
    public class ExcelTreeMapPointViewLayoutPlugin :
        IHierarchicalPointViewLayoutPolicy,
        IHierarchicalPointViewLayoutPolicyBuilder
    {
        public ExcelTreeMapPointViewLayoutPlugin()
        {
            name = "ExcelTreeMapPointViewLayout Plugin";
            type = "ExcelTreeMapPointViewLayout";
            priority = 1;
        }

        /// <summary>
        /// Shared instance; its properties are set only by the constructor.
        /// </summary>
        public static readonly ExcelTreeMapPointViewLayoutPlugin defaultPlugin = new ExcelTreeMapPointViewLayoutPlugin();

        #region IPlugin Implementation
        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }
        #endregion

        #region 公共方法-IHierarchicalPointViewLayoutPolicy
        /// <summary>
        /// Returns true to drop a point in three cases: the view is not a tree map point, the point
        /// is deeper than level one with a null key, or its summary value is zero or negative. For
        /// example, a depth-2 node with a null key is dropped whatever its value, while a depth-1
        /// node with value 5 is kept.
        /// </summary>
        public bool _shouldFilter(IHierarchicalPointView pointView)
        {
            if (pointView is ITreeMapPointView tm)
            {
                if ((tm._key() == null) && (tm._depth() > 1))
                {
                    return true;
                }
                if (GetValue(tm) <= 0)
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Views that are not tree map points weigh 0.0; _shouldFilter drops these views anyway.
        /// </summary>
        public double _getLayoutVisualValue(IHierarchicalPointView pointView)
        {
            if (pointView is ITreeMapPointView tme)
            {
                return GetValue(tme);
            }
            return 0.0;
        }

        private double GetValue(ITreeMapPointView treeMapPointView)
        {
            return treeMapPointView._getDataSummaryValue();
        }

        #endregion

        #region 公共方法-IHierarchicalPointViewLayoutPolicyBuilder
        /// <summary>
        /// Returns this instance only for a plot view that is both hierarchical and a tree map, and
        /// null for any other plot view.
        /// </summary>
        public IHierarchicalPointViewLayoutPolicy _buildHierarchicalPointViewLayoutPolicy(IPlotView plotView)
        {
            if (plotView is IHierarchicalPlotView)
            {
                if (plotView is ITreeMapPlotView)
                {
                    return this;
                }
            }
            return null;
        }

        #endregion
        public IQueryInterface queryInterface(string name)
        {
            if (name == GcChartCore.IID_ICCHierarchicalPointViewLayoutPolicy
                || name == GcChartCore.IID_ICCHierarchicalPointViewLayoutPolicyBuilder
                || name == GcChartCore.IID_ICCPlugin)
            {
                return this;
            }
            return null;
        }
    }
}
