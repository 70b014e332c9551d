/*
 * Supplies the legend entries for hierarchical charts. The builder returns itself for the
 * hierarchical itemized legend data model and null for any other model, and the policy then
 * gathers the direct children of the root point view of each related hierarchical plot view. The
 * legend therefore lists the first level below each root, in plot-view order and then child order.
 * Deeper descendants and non-hierarchical plot views add nothing.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _HierarchicalLegendDataPointsPolicyPlugin : ILegendDataPointsPolicy , IQueryInterface, ILegendDataPointsPolicyBuilder, IPlugin{

        public _HierarchicalLegendDataPointsPolicyPlugin()
        {
            name = Plugins.HierarchicalLegendDataPointsPolicy;
            type = PluginTypes.LegendDataPointsPolicy;
            priority = 0;
        }

        public ILegendDataPointsPolicy _buildDataPointsPolicy(ILegendDataModel legendDataModel)
        {
            if (legendDataModel is _HierarchicalDataPointItemizedLegendDataModel)
            {
                return this;
            }

            return null;
        }

        public List<IPointView> _getPointViews(IPlotAreaView plotArea, ILegendDataModel legendDataModel)
        {
            var pointViews = new List<IPointView>();

            // Plot views that have no root point view are skipped; if none qualify, an empty list
            // is returned.
            foreach (var plotView in legendDataModel._findRelatedPlotViews(plotArea))
            {
                if (plotView is IHierarchicalPlotView)
                {
                    var rootPointView = ((plotView as IHierarchicalPlotView))._getRootPointView();
                    if (rootPointView != null)
                    {
                        foreach (var child in rootPointView._children)
                        {
                            pointViews.push(child);
                        }
                    }
                }
            }

            return pointViews;
        }

        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            // Answers for the builder and policy interface names and returns null for any other
            // name.
            if (name == Interface_.ILegendDataPointsPolicyBuilder)
            {
                return this;
            }
            if (name == Interface_.ILegendDataPointsPolicy)
            {
                return this;
            }

            return null;
        }

        public static readonly _HierarchicalLegendDataPointsPolicyPlugin _defaultPlugin=new _HierarchicalLegendDataPointsPolicyPlugin();
    }
}
