using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
#if Defs
    //LightnessLegendViewPlugin
    public class LightnessLegendViewPlugin : ILegendViewBuilder, IQueryInterface, IPlugin
    {
        //LightnessLegendViewPlugin::默认创建函数
        public static readonly LightnessLegendViewPlugin defaultPlugin = new LightnessLegendViewPlugin();

        //LightnessLegendViewPlugin::字段
        private string _name;
        private string _type;
        private double _priority;

        //LightnessLegendViewPlugin::属性
        public string name { get { return _name; } private set { _name = value; } }
        public string type { get { return _type; } private set { _type = value; } }
        public double priority { get { return _priority; } private set { _priority = value; } }

        //LightnessLegendViewPlugin::构造函数
        public LightnessLegendViewPlugin()
        {
            this.name = "LightnessLegendViewPlugin";
            this.type = LegendRenderPluginType.LayoutBuilder;
            priority = 1;
        }

        //LightnessLegendViewPlugin::实现ILegendViewBuilder接口的方法
        public ILegendView _buildLegendView(IPlotAreaView plotAreaView, ILegendDataModel legend)
        {
            if (legend._getAvailable() && _LegendUtility._isType(legend, LegendType.Lightness))
            {
                if (legend._visualType() == PlotItemVisualType.Number)
                {
                    if (legend is _LightnessLegendDataModel)
                    {
                        return new _LightnessLegendView(plotAreaView, legend as _LightnessLegendDataModel);
                    }
                }
            }

            return null;
        }

        //LightnessLegendViewPlugin::查询接口
        public IQueryInterface queryInterface(string name)
        {
            if (name == LegendRenderPluginType.Global || name== LegendRenderPluginType.LayoutBuilder)
            {
                return this;
            }

            return null;
        }
    }
#endif
}
