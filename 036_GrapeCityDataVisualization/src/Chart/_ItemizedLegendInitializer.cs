/*
 * Base for initializers of itemized legends, adding a sort of the legend's items that follows the
 * definition's sort settings.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 分类型图例初始化类的基类。
    /// </summary>
    /// <typeparam name="T">分类型图例数据类型</typeparam>
    /// <typeparam name="U">图例定义类型</typeparam>
    public abstract class _ItemizedLegendInitializer<T, U> : _LegendInitializer<T, U>
        where T : _ItemizedLegendDataModel
        where U : ILegendDefinition
    {
        public _ItemizedLegendInitializer(IPlotAreaView plotAreaView, T legend, U definition) : base(plotAreaView, legend, definition)
        {
        }

        /// <summary>
        /// 按图例项的排序值对图例项排序，非升序时反转比较结果。
        /// 字段排序定义在没有排序值策略时不排序。
        /// </summary>
        protected void _sortItems()
        {
            // A null sort definition leaves the items in their current order.
            ISortDefinition sortDefinition = _definition._sortDefinition;
            if (sortDefinition != null)
            {
                if (sortDefinition is IFieldSortDefinition)
                {
                    var plugins = _legend._getDefinition()._plotDefinition._plotAreaOption.plugins;
                    var pluginCollection = _legend._getDefinition()._plotDefinition._pluginCollection;
                    // For a field sort, sorting goes ahead only when the built-in or configured
                    // plugins yield a sort value policy; without one the items are not reordered.
                    if (_BuildInLegendItemSortValueBuilderCollection._default()._buildLegendItemSortValuePolicy(plugins, pluginCollection) == null)
                    {
                        return;
                    }
                }
                // Every item in __items must be an _ItemizedPointLegendItemDataModel, or the cast
                // throws. Items are compared by their sort values with the default data value
                // comparer.
                TypeScript.ArrayExtension.sort(_legend.__items, (a, b) =>
                {
                    double result = _DataValueTypeComparer._defaultDataValueTypeComparer._compare(((_ItemizedPointLegendItemDataModel)a)._getSortValue(), ((_ItemizedPointLegendItemDataModel)b)._getSortValue());
                    // For descending order the sign is flipped to a fixed step: a comparer result
                    // of 2.5 becomes -1 and -0.3 becomes 1, while 0 stays 0, so equal items still
                    // compare equal.
                    if (!sortDefinition._isAscending)
                    {
                        if (result > 0)
                        {
                            result = -1;
                        }
                        else if (result < 0)
                        {
                            result = 1;
                        }
                    }
                    return result;
                });
            }
        }
    }
}
