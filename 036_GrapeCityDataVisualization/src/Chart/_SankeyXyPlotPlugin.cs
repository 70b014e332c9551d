/*
 * Acts as a plugin that builds a cartesian Sankey plot definition. It handles an option only when
 * the type is "sankey" and the axis mode is Cartesian. It returns null in every other case. It is
 * reachable through the two interfaces it reports in `queryInterface`.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart {
    public class _SankeyXyPlotPlugin : IPlotDefinitionBuilder, IPlugin {
        public static readonly _SankeyXyPlotPlugin _defaultPlugin = new _SankeyXyPlotPlugin();

        public _SankeyXyPlotPlugin() {
            name = "__sankeyXyPlot";
            type = "sankey";
            priority = 0;
        }

        public IPlotDefinition _buildPlotDefinition(IPlotListLayoutDefinition layoutDefinition, IPlotOption option,
            IPlotDefinitionBuildContext context) {
            // Both checks must hold. A sankey option with any other axis mode is left for another
            // builder, since this one returns null.
            if (option.type == "sankey") {
                if (option.config.axisMode == global::GrapeCity.DataVisualization.Options.AxisMode.Cartesian) {
                    // The data schema is looked up on the layout definition by the option's data
                    // value before the definition is built.
                    return new _SankeyXyPlotDefinition<IPlotListLayoutDefinition>(layoutDefinition, layoutDefinition._findDataSchema(option.data), option);
                }
            }

            return null;
        }

        /// <summary>
        /// 插件名称
        /// </summary>
        public string name { get; private set; }

        /// <summary>
        /// 插件类型（图类型）。如"line"，"bar"：
        /// * 当类型值不为空时，验证是定义加载时先以类型匹配方式获得初始的定义对象，然后再类型插件的优先级1属性降序调用`_buildPlotDefinition`方法，直到其中某一个返回真值（`true`， `1`， 任何非空对象等），并表示该插件已经解析了该定义对象。
        /// * 当类型值为空时，验证器每个插件的`_buildPlotDefinition`方法（无优先级降序）直到其中某一个返回真值（`true`， `1`， 任何非空对象等），并表示该插件已经解析了该定义对象。
        /// </summary>
        public string type { get; private set; }

        /// <summary>
        /// 插件的优先级。插件优先级的数字越高，表示越优先执行，越低，表示越后执行。优先级默认为0。
        /// </summary>
        public double priority { get; private set; }

        /// <summary>
        /// Only the interface names "IPlotDefinitionBuilder" and "IPlugin" return this object; any
        /// other name returns null.
        /// </summary>
        public IQueryInterface queryInterface(string name) {
            if (name == "IPlotDefinitionBuilder" || name == "IPlugin") return this;
            return null;
        }
    }
}
