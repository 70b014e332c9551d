using GrapeCity.DataVisualization.Options;

#if !__MOBILE__

#endif

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 对数趋势线插件。
    /// </summary>
    public class _LogarithmicTrendlineOverlayPlugin : IOverlayDefinitionBuilder, IQueryInterface, IPlugin
    {
        #region static

        /// <summary>
        /// 获取默认的对数趋势线插件全局唯一实例。
        /// </summary>
        public static readonly _LogarithmicTrendlineOverlayPlugin _defaultPlugin = new _LogarithmicTrendlineOverlayPlugin();

        #endregion

        #region ctor

        /// <summary>
        /// 初始化 <see cref="_LogarithmicTrendlineOverlayPlugin"/> 类的新实例。
        /// </summary>
        public _LogarithmicTrendlineOverlayPlugin()
        {
            this.name = TypeNames._LogarithmicTrendlineOverlayPlugin;
            this.type = OptionTypes._LogarithmicTrendlineOverlay;
            this.priority = double.MaxValue;
        }

        #endregion

        #region properties

        /// <summary>
        /// 获取插件的名称。
        /// </summary>
        public string name { get; private set; }

        /// <summary>
        /// 获取插件的类型。
        /// </summary>
        public string type { get; private set; }

        /// <summary>
        /// 获取插件的优先级。
        /// </summary>
        public double priority { get; private set; }

        #endregion

        #region override

        #region IOverlayDefinitionBuilder

        /// <summary>
        /// 基于指定绘图单元定义和叠加项选项创建变体项的定义对象。
        /// </summary>
        /// <param name="plotDefinition">当前绘图单元定义。</param>
        /// <param name="option">变体项的选项信息。</param>
        /// <param name="pluginOption">插件级选项信息。</param>
        /// <returns>返回变体项的定义对象 <see cref="IOverlayDefinition"/>。</returns>
        public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition, IOption option, IConfigPluginOption pluginOption)
        {
            if (!(plotDefinition is IBarCartesianPlotDefinition ||
                plotDefinition is ILineCartesianPlotDefinition ||
                plotDefinition is IScatterCartesianPlotDefinition ||
                plotDefinition is IAreaCartesianPlotDefinition))
            {
                return null;
            }

            if (option is ILogarithmicTrendlineOverlayOption)
            {
                ILogarithmicTrendlineOverlayOption overlayOption = (ILogarithmicTrendlineOverlayOption)option;
                return new _TrendlineDefinition(plotDefinition, overlayOption);
            }
            else if (option is IOverlayOption)
            {
                var overlayOption = option as IOverlayOption;

                if (overlayOption.type == OptionTypes._LogarithmicTrendlineOverlay)
                {
                    bool? strictMode = overlayOption is IOptionStrictMode ? (overlayOption as IOptionStrictMode)._strictMode : null;
                    return new _TrendlineDefinition(plotDefinition, new _LogarithmicTrendlineOverlayOption(option.option(), strictMode));
                }
            }

            return null;
        }

        #endregion

        #region IQueryInterface

        /// <summary>
        /// 查询指定名称的插件接口。
        /// </summary>
        /// <param name="name">插件接口的名称。</param>
        /// <returns>返回 <see cref="IQueryInterface"/> 类型的插件接口。</returns>
        public IQueryInterface queryInterface(string name)
        {
            if (name == TypeNames._OverlayDefinitionBuilderPlugin || name == TypeNames._LogarithmicTrendlineOverlayPlugin)
            {
                return this;
            }

            return null;
        }

        #endregion

        #endregion
    }
}
