using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
#if Defs
    // 标记所有 LegendPoint 对应的 PointView
    public class CompatibleLegendDataPointsPolicyPlugin : ILegendDataPointsPolicy, IQueryInterface, ILegendDataPointsPolicyBuilder, IPlugin
    {
        //Compatible::字段
        private string _name;
        private string _type;
        private double _priority;

        //Compatible::属性
        public string name { get { return _name; } private set { _name = value; } }
        public string type { get { return _type; } private set { _type = value; } }
        public double priority { get { return _priority; } private set { _priority = value; } }

        //Compatible::构造函数
        public CompatibleLegendDataPointsPolicyPlugin()
        {
            this.name = "LegendDataPointsPolicyPlugin";
            this.type = LegendRenderPluginType.DataPointsPolicy;
            this.priority = 0;
        }

        //Compatible::兼容接口
        public ILegendDataPointsPolicy _buildDataPointsPolicy(ILegendDataModel legendDataModel)
        {
            if((legendDataModel is ISingleLegendDataModel) || (legendDataModel is IMergedLegendDataModel))
            {
                return this;
            }
            return null;
        }

        //Compatible::获取ILegendDataModel关联的IPlotAreaView的所有IPointView 
        public List<IPointView> _getPointViews(IPlotAreaView plotArea, ILegendDataModel legendDataModel)
        {
            var result = new List<IPointView>();
            foreach (var plotView in legendDataModel._findRelatedPlotViews(plotArea))
            {
                if (plotView is IHierarchicalPlotView == false)
                {
                    result.push(plotView._getPointViews().toArray());
                    continue;
                }

                var rootPointView = (plotView as IHierarchicalPlotView)._getRootPointView();
                if (rootPointView == null)
                    continue;

                foreach (var child in rootPointView._children)
                    result.push(child);
            }
            return result;
        }

        //Compatible::查询接口
        public IQueryInterface queryInterface(string name)
        {
            if((name == LegendRenderPluginType.Global) || (name == LegendRenderPluginType.DataPointsPolicy) || (name == "LegendDataPointsPolicyPluginBuilder"))
            {
                return this;
            }
            return null;
        }
    }
#endif
}
