/*
 * Hides sunburst points that sit below the top level and have no key, and offers itself as the
 * visibility policy for sunburst plot views. _buildPointVisibilityPolicy returns this instance
 * when the plot view is both hierarchical and a sunburst. After that, _shouldVisible is asked
 * about each point. queryInterface answers only for the visibility policy and builder interface
 * IDs.
 */
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Respond IPointVisibilityPolicyBuilder interface.
    /// </summary>
    public class _SunburstPointVisibilityPolicyPlugin :
        IPointVisibilityPolicy,
        IPointVisibilityPolicyBuilder, IPlugin
    { 
        public _SunburstPointVisibilityPolicyPlugin()
        {
            name = "_SunburstPointVisibilityPolicy";
            type = "_SunburstPointVisibilityPolicy";
            priority = 0;
        }

        public static readonly _SunburstPointVisibilityPolicyPlugin _defaultPlugin = new _SunburstPointVisibilityPolicyPlugin();

        #region 公共方法-IPointVisibilityPolicy
        /// <summary>
        /// Views that are not sunburst points, and depth-one points, stay visible whatever their
        /// key. A depth-2 point with a null key returns false, while a depth-1 point with a null
        /// key returns true.
        /// </summary>
        public bool _shouldVisible(IPointView pointView)
        {
            if (pointView is ISunburstPointView b)
            {
                if ((b._depth() > 1) && (b._key() == null))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region 公共方法-IPointVisibilityPolicyBuilder
        /// <summary>
        /// Returns null for any plot view that is not a hierarchical sunburst view.
        /// </summary>
        public IPointVisibilityPolicy _buildPointVisibilityPolicy(IPlotView plotView)
        {
            if (plotView is IHierarchicalPlotView)
            {
                if (plotView is ISunburstPlotView)
                {
                    return this;
                }
            }
            return null;
        }
        #endregion

        #region IPlugin
        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }
        #endregion

        #region IQueryInterface
        public IQueryInterface queryInterface(string name)
        {
            if (name == GcChartCore.IID_ICCPointVisibilityPolicy
                || name == GcChartCore.IID_ICCPointVisibilityPolicyBuilder)
            {
                return this;
            }
            return null;
        }
        #endregion
    }
}
