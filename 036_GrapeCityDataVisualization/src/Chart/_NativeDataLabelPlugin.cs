/*
 * Plugin that builds the native data-label definition. It accepts only series-scoped text options
 * and returns null for any other scope. It answers interface queries for IPlugin and
 * IDataLabelDefinitionBuilder with itself. One shared instance is exposed as _defaultPlugin; its
 * name and type are both "dataLabel", with priority 0.
 */
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 数据文字插件
    /// </summary>
    public class _NativeDataLabelPlugin : IDataLabelDefinitionBuilder
    {
        /// <summary>
        /// 构建数据标签定义
        /// </summary>
        /// <param name="plotDefinition">绘图定义</param>
        /// <param name="option">设置</param>
        /// <param name="pluginOption">插件设置</param>
        public IDataLabelDefinition _buildDataLabelDefinition(
            IPlotDefinition plotDefinition,
            IPlotConfigTextOption option,
            IConfigPluginOption pluginOption)
        {
            // For options of any other scope, the caller gets null rather than an exception.
            // pluginOption is not used.
            if (option.scope != _ChartScope.series)
            {
                return null;
            }
            return new _NativeDataLabelDefinition(plotDefinition, option);
        }

        /// <summary>
        /// 默认插件
        /// </summary>
        public static readonly _NativeDataLabelPlugin _defaultPlugin = new _NativeDataLabelPlugin();

        /// <summary>
        /// 插件名称
        /// </summary>
        public string name { get; private set; } = "dataLabel";

        /// <summary>
        /// 插件类型
        /// </summary>
        public string type { get; private set; } = "dataLabel";

        /// <summary>
        /// 优先级
        /// </summary>
        public double priority { get; private set; } = 0;

        /// <summary>
        /// 查询接口
        /// </summary>
        /// <param name="name">名称</param>
        public IQueryInterface queryInterface(string name)
        {
            // The match is exact and case-sensitive; any other name, including null, returns null.
            if (name == "IPlugin" || name == "IDataLabelDefinitionBuilder")
            {
                return this;
            }
            return null;
        }
    }
}
