/*
 * Orders the items of a discrete legend for charts laid out in the Excel manner. build accepts
 * only itemized discrete legend models and then hands back this same object as the policy. sort
 * first regroups the items whose plot must be flipped, reversing each plot's group at the spot of
 * its first member, and then applies the legend's sort order. Whether a plot flips depends on its
 * type, axis mode, swapAxes, the group of its first detail encoding and the legend position. That
 * position is taken from the legend option, then the plot area, then the chart config, and
 * defaults to Left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// _one object responding to the sort interface, handles the sorting behaviour of _legend items in excel charts
    /// </summary>
    public class _ExcelLegendItemSortingPolicyPlugin : ILegendItemSortingPolicy, IQueryInterface, ILegendItemSortingPolicyBuilder, IPlugin
    {
        /// <summary>
        /// _default _plugin of this type
        /// </summary>
        public static readonly _ExcelLegendItemSortingPolicyPlugin _defaultPlugin = new _ExcelLegendItemSortingPolicyPlugin();
        /// <summary>
        /// defines the behaviour of this object with its _priority
        /// </summary>
        public _ExcelLegendItemSortingPolicyPlugin()
        {
            name = "";
            type = "ExcelLegendItemSortingPolicy";
            priority = 4;
        }
        /// <summary>
        /// build method, common for all builders using the interface
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ILegendItemSortingPolicy build(ILegendDataModel model)
        {
            // Both checks must pass for this object to act as the policy; any other model gets
            // null, meaning this policy does not apply to it.
            if ((model is IItemizedLegendDataModel) && _LegendUtility._isType(model, LegendType.Discrete))
            {
                return this;
            }

            return null;
        }

        private List<ILegendItemView> ReverseFlippedItems(IPlotAreaView plotAreaView, List<ILegendItemView> itemViews, ILegendOption option)
        {
            // Holds one group per plot definition that has flipped items, with the index in
            // newItemViews where that group is to be inserted.
            List<_AxisGroupItem> axisGroupItems = new List<_AxisGroupItem>();
            List<ILegendItemView> newItemViews = new List<ILegendItemView>();

            for (int i = 0; i < itemViews.Count; i++)
            {
                var itemView = itemViews[i];

                // items that have to be flipped are collected per plot, starting at the position of the first one

                if (ShouldCarry(plotAreaView, itemView, option))
                {
                    bool added = false;
                    // Only the first related plot definition is used; ShouldCarry has already
                    // ensured the list is not empty.
                    var plotDefinition = itemView._data._relatedPlotDefinition(plotAreaView)[0];
                    foreach(var axisGroupItem in axisGroupItems)
                    {
                        if (axisGroupItem.plotDefinition == plotDefinition)
                        {
                            axisGroupItem.items.push(itemView);
                            added = true;
                            break;
                        }
                    }

                    if (added)
                    {
                        continue;
                    }

                    List<ILegendItemView> groupItems = new List<ILegendItemView>();
                    groupItems.push(itemView);
                    // The stored index is newItemViews.Count at the moment the plot's first
                    // flipped item is met, which is the number of unflipped items that came before
                    // it.
                    axisGroupItems.push(new _AxisGroupItem(plotDefinition, newItemViews.Count, groupItems));
                    continue;
                }

                // otherwise directly copy it to new _array
                newItemViews.push(itemView);
            }

            // Each insertion pushes later positions right by one, so _orderMod adds the count
            // already inserted. Example: [A, B1, C, B2] with B flipped gives newItemViews [A, C]
            // and a group at index 1. Reversed it is [B2, B1], inserted at 1 and then 2, giving
            // [A, B2, B1, C].
            var _orderMod = 0;
            foreach (var axisGroupItem in axisGroupItems)
            {
                // Reverses the group in place, so the stored list itself ends up in the flipped
                // order.
                axisGroupItem.items.reverse();
                foreach (var item in axisGroupItem.items)
                {
                    newItemViews.splice(axisGroupItem.index + _orderMod, 0, item);
                    _orderMod += 1;
                }
            }

            return newItemViews;
        }

        private bool ShouldCarry(IPlotAreaView plotAreaView, ILegendItemView itemView, ILegendOption option)
        {
            var plotDefinitions = itemView._data._relatedPlotDefinition(plotAreaView);

            // An item tied to no plot is never flipped and keeps its place.
            if (plotDefinitions.Count == 0)
            {
                return false;
            }

            var plotDefinition = plotDefinitions[0];

            if (plotDefinition != null)
            {
                var position = GetLegendPosition(plotAreaView, option);
                return this.ShouldCarryForPlot(plotDefinition, position);
            }

            return false;
        }

        private LegendPosition GetLegendPosition(IPlotAreaView plotAreaView, ILegendOption option)
        {
            // The position is resolved from the nearest level outward: the legend option passed
            // in, then the plot area's legend, then the chart config's legend.
            var _position = option.position;
            if (_position == null)
            {
                _position = plotAreaView._getDefinition()._plotAreaOption.legend.position;
            }

            if (_position == null)
            {
                _position = plotAreaView._getDefinition()._dvConfigOption.legend.position;
            }

            // If all three levels leave the position unset, Left is used.
            return _NativeExtension._toNonNullEnum(_position, LegendPosition.Left);
        }

        private bool ShouldCarryForPlot(IPlotDefinition definition, LegendPosition position)
        {
            var flip = false;

            var plotType = definition._getType();
            var _axisMode = definition._plotConfigOption.axisMode;
            var swapAxes = definition._plotConfigOption.swapAxes;

            var detailEncodings = definition._plotOption.encodings.details;
            // The group of the first detail encoding, or null when there is none. Null matches
            // none of the cases below, so such a plot is not flipped.
            var detailAggregate = detailEncodings.Count != 0 && (ArrayExtension.get(detailEncodings, 0) != null) ? ArrayExtension.get(detailEncodings, 0).group : default(Group?);
            var aggregate = detailAggregate;

            // Only the Default axis mode can flip; any other mode keeps flip false.
            if (_axisMode == AxisMode.Default)
            {
                if (plotType == PlotType.Bar)
                {
                    if (swapAxes)
                    {
                        // A bar plot with swapped axes flips only when stacked, whatever the
                        // legend position.
                        if (aggregate == Group.Stack)
                        {
                            flip = true;
                        }
                    }
                    else if (aggregate == Group.Simple)
                    {
                        // Flips when the legend is at the Top or the Left and not at any other
                        // position; the column and line branches use the same rule.
                        flip = position != LegendPosition.Top ? position == LegendPosition.Left : true;
                    }
                }
                else if (plotType == PlotType.Column)
                {
                    if (!swapAxes && aggregate == Group.Simple)
                    {
                        flip = position != LegendPosition.Top ? position == LegendPosition.Left : true;
                    }
                }
                else if (plotType == PlotType.Line)
                {
                    if (!swapAxes && aggregate == Group.Simple)
                    {
                        flip = position != LegendPosition.Top ? position == LegendPosition.Left : true;
                    }
                }
            }

            return flip;
        }

        /// <summary>
        /// the sorting _plugin logic is here, return patched order
        /// </summary>
        /// <param name="plotAreaView"></param>
        /// <param name="itemViews"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public List<ILegendItemView> sort(IPlotAreaView plotAreaView, List<ILegendItemView> itemViews, ILegendOption option)
        {
            // reverse the items that have to be flipped before applying the sort order
            itemViews = ReverseFlippedItems(plotAreaView, itemViews, option);

            // Custom keeps the order left by the flipping step. Natural reverses the whole list,
            // including the regrouped items. Ascending and Descending sort by title with
            // localeCompare, which replaces the flipped order entirely. Any other value leaves the
            // list unchanged.
            switch (option.sortOrder)
            {
                case SortOrder.Custom:
                    break;
                case SortOrder.Natural:
                    itemViews.reverse();
                    break;
                case SortOrder.Ascending:
                    itemViews.sort((left, right) => left.title.localeCompare(right.title));
                    break;
                case SortOrder.Descending:
                    itemViews.sort((left, right) => left.title.localeCompare(right.title) * (-1));
                    break;
            }

            return itemViews;
        }
        /// <summary>
        /// type of this _plugin
        /// </summary>
        public string type { get; private set; }
        /// <summary>
        /// name of this _plugin
        /// </summary>
        public string name { get; private set; }
        /// <summary>
        /// _priority of this _plugin for its type
        /// </summary>
        public double priority { get; private set; }

        /// <summary>
        /// get supported interface
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public IQueryInterface queryInterface(string name)
        {
            // Only these two names return this object; every other name, "IPlugin" included,
            // returns null.
            if (name == "ILegendItemSortingPolicy")
            {
                return this;
            }
            if (name == "ILegendItemSortingPolicyBuilder")
            {
                return this;
            }

            return null;
        }
    }
}
