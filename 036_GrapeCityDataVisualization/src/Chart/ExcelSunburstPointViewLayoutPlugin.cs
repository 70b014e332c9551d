/*
 * Supplies the sunburst layout policy, which decides which hierarchical point views are left out
 * of layout and how much numeric weight each remaining one carries. As a builder it returns itself
 * for sunburst plot views and null for any other plot view, so one instance serves as both the
 * builder and the policy it builds. The same data summary value is used for filtering and for
 * sizing, so a point's weight and whether it is kept always agree.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class ExcelSunburstPointViewLayoutPlugin : IHierarchicalPointViewLayoutPolicy, IHierarchicalPointViewLayoutPolicyBuilder, IQueryInterface, IPlugin
    {
        public ExcelSunburstPointViewLayoutPlugin()
        {
            name = Plugins.ExcelSunburstPointViewLayout;
            type = Settings._type;
            priority = 1;
        }

        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }

        /// <summary>
        /// A point view is filtered out if it is not a sunburst point view, sits at depth one or
        /// less, has a null key, or has a summary value of zero or below. For example, a depth-2
        /// node with value -3 is dropped, while a depth-2 node with a key and value 5 is kept.
        /// </summary>
        public bool _shouldFilter(IHierarchicalPointView pointView)
        {
            var sunburstPointView = pointView as ISunburstPointView;
            if (sunburstPointView!=null)
            {
                // no excess layer.
                if (sunburstPointView._depth() <= 1)
                {
                    return true;
                }

                if (sunburstPointView._key()==null)
                {
                    return true;
                }

                // if value/size is zero, ignore the point.
                if (_getPointViewValue(sunburstPointView) <= 0)
                {
                    return true;
                }


                return false;
            }

            //Not ISunburstPointView, filter it out
            return true;
        }

        /// <summary>
        /// Point views that are not sunburst point views weigh 0, matching their removal in
        /// _shouldFilter.
        /// </summary>
        public double _getLayoutVisualValue(IHierarchicalPointView pointView)
        {
            var sunburstPointView = pointView as ISunburstPointView;
            if (sunburstPointView != null)
            {
                return _getPointViewValue(sunburstPointView);
            }

            return 0;
        }

        //get value which participate in layout calculation.
        private double _getPointViewValue(ISunburstPointView pointView)
        {
            return pointView._getDataSummaryValue();
        }

        public IHierarchicalPointViewLayoutPolicy _buildHierarchicalPointViewLayoutPolicy(IPlotView plotView)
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

        public IQueryInterface queryInterface(string name)
        {
            // Answers for the builder, policy and plugin interface names and returns null for any
            // other name.
            if (name == Interface_.IHierarchicalPointViewLayoutPolicyBuilder || name==Interface_.IHierarchicalPointViewLayoutPolicy || name==Interface_.IPlugin)
            {
                return this;
            }

            return null;
        }

        /// <summary>
        /// The constructor sets fixed name, type and priority values, so this shared instance is
        /// interchangeable with any new one.
        /// </summary>
        public static readonly ExcelSunburstPointViewLayoutPlugin defaultPlugin=new ExcelSunburstPointViewLayoutPlugin();
    }
}
