/*
 * Common base for legend initializers. It holds the plot area view, the legend data model and its
 * definition, and _init runs the subclass's _setUp before its _apply. Helpers give subclasses the
 * legend symbol, the colour source and the adopter hook.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 图例初始化器的基类。
    /// </summary>
    /// <typeparam name="T">图例数据类型</typeparam>
    /// <typeparam name="U">图例定义类型</typeparam>
    public abstract class _LegendInitializer<T, U>: ILegendInitializer
        where T : ISingleLegendDataModel
        where U : ILegendDefinition
    {
        protected readonly IPlotAreaView _plotAreaView;
        protected readonly T _legend;
        protected readonly U _definition;

        public _LegendInitializer(IPlotAreaView plotAreaView, T legend, U definition)
        {
            _plotAreaView = plotAreaView;
            _legend = legend;
            _definition = definition;
        }

        /// <summary>
        /// 目标图例数据模型初始化设置。
        /// </summary>
        protected abstract void _setUp();

        protected abstract void _apply();

        /// <summary>
        /// 图例初始化方法。
        /// </summary>
        public void _init()
        {
            // _setUp runs first so that values it gathers on the legend are in place before _apply
            // uses them.
            _setUp();
            _apply();
        }

        protected ILegendSymbolView _getLegendSymbol()
        {
            // The symbol view is built by the plot definition's own symbol builder, from that same
            // plot definition.
            return _definition._plotDefinition._legendSymbolViewBuilder._buildLegendSymbolView(_definition._plotDefinition);
        }

        protected void _adopterApply(IPlotAreaView plotAreaView)
        {
            // Legends without an adopter skip this step.
            if (_legend._adopter != null)
            {
                _legend._adopter._apply(plotAreaView, _legend);
            }
        }

        /// <summary>
        /// 获取该图例的colorIterator。如果该图例没有颜色的定义，则获取plotArea根部的颜色配色器
        /// </summary>
        protected IColorIterator _getColorIterator(IPlotAreaView plotAreaView)
        {
            // The plot definition's own iterator takes priority, and the plot area view's iterator
            // is the fallback, so the result is null only when both are null.
            IColorIterator colorIterator = _definition._plotDefinition.colorIterator();
            if (colorIterator == null)
            {
                colorIterator = plotAreaView._colorIterator;
            }

            return colorIterator;
        }

        /// <summary>
        /// 获取该图形的valueColorProvider
        /// </summary>
        protected IValueColorProvider _getColorProvider()
        {
            return _definition._plotDefinition._valueColorProvider;
        }
    }
}
