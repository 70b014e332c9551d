/*
 * Chooses how itemized legend entries are ordered. A lazily created shared collection holds two
 * built-in builders, the range policy and then the default policy. itemizedLegendSorter asks each
 * candidate from _objects to build a policy for the legend data model. It takes the first non-null
 * policy and otherwise falls back to the default policy. Each policy class is also its own builder
 * with one shared instance, and it reorders the item list in place according to the legend
 * option's sortOrder.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInLegendItemSortingPolicyBuilderCollection : _BuildInObjectCollection<ILegendItemSortingPolicyBuilder>
    {
        private static _BuildInLegendItemSortingPolicyBuilderCollection _singleton;

        public const string _pluginType = "LegendItemSortingPolicy";

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInLegendItemSortingPolicyBuilderCollection _defaultBuildInLegendItemSortingPolicyBuilders()
        {
            if (_BuildInLegendItemSortingPolicyBuilderCollection._singleton == null)
            {
                // The range policy is listed ahead of the default one, which accepts any itemized
                // model.
                _BuildInLegendItemSortingPolicyBuilderCollection._singleton = new _BuildInLegendItemSortingPolicyBuilderCollection(
                    new List<ILegendItemSortingPolicyBuilder>
                    {
                        _RangeLegendItemSortingPolicy._defaultLegendItemSortingPolicy,
                        _DefaultLegendItemSortingPolicy._defaultLegendItemSortingPolicy
                    },
                    "LegendItemSortingPolicy"
                );
            }
            return _BuildInLegendItemSortingPolicyBuilderCollection._singleton;
        }

        public _BuildInLegendItemSortingPolicyBuilderCollection(List<ILegendItemSortingPolicyBuilder> objects, string type)
            : base(objects, type)
        {
        }

        protected override ILegendItemSortingPolicyBuilder _convert(IPlugin plugin)
        {
            if (plugin is ILegendItemSortingPolicyBuilder)
            {
                return (ILegendItemSortingPolicyBuilder)plugin;
            }
            return null;
        }

        /// <summary>
        /// Returns the first non-null policy built for legendData; when none matches or there are
        /// no candidates, the static default policy is returned, so the result is never null.
        /// </summary>
        public ILegendItemSortingPolicy itemizedLegendSorter(
            ILegendDataModel legendData,
            List<IConfigPluginOption> pluginOptions,
            PluginCollection pluginCollection = null)
        {
            foreach (_BuildInObjectInfo<ILegendItemSortingPolicyBuilder> builder in _objects(pluginOptions, pluginCollection))
            {
                ILegendItemSortingPolicy result = builder.item.build(legendData);
                if (result != null)
                {
                    return result;
                }
            }
            return _DefaultLegendItemSortingPolicy._defaultLegendItemSortingPolicy;
        }
    }

    #region _DefaultLegendItemSortingPolicy

    /// <summary>
    /// A stateless sorter shared through its static instance; the protected constructor keeps
    /// outside callers on that instance.
    /// </summary>
    public class _DefaultLegendItemSortingPolicy : ILegendItemSortingPolicy, IQueryInterface, ILegendItemSortingPolicyBuilder
    {
        public static readonly _DefaultLegendItemSortingPolicy _defaultLegendItemSortingPolicy = new _DefaultLegendItemSortingPolicy();

        protected _DefaultLegendItemSortingPolicy()
        {
        }

        /// <summary>
        /// Accepts only itemized legend data models; any other model returns null, so the caller
        /// moves on to the next builder.
        /// </summary>
        public ILegendItemSortingPolicy build(ILegendDataModel model)
        {
            if (model is IItemizedLegendDataModel)
            {
                return this;
            }
            return null;
        }

        public List<ILegendItemView> sort(IPlotAreaView plotAreaView, List<ILegendItemView> itemViews, ILegendOption option)
        {
            // Sorts in place and returns the same list. Asc reverses the incoming order without
            // comparing titles. Desc sorts titles ascending by locale comparison, and
            // DescCartesianCoordinateSystem sorts them descending. Any other order leaves the list
            // unchanged. Null titles compare as empty strings, so Desc turns "b", null, "a" into
            // null, "a", "b".
            switch (option.sortOrder)
            {
                case SortOrder.Asc:
                    itemViews.reverse();
                    break;
                case SortOrder.Desc:
                    itemViews.sort((a, b) => (a.title ?? "").localeCompare(b.title ?? ""));
                    break;
                case SortOrder.DescCartesianCoordinateSystem:
                    itemViews.sort((a, b) => (b.title ?? "").localeCompare(a.title ?? ""));
                    break;
            }

            return itemViews;
        }

        public IQueryInterface queryInterface(string name)
        {
            // Returns itself only for the exact name _defaultLegendItemSortingPolicy; every other
            // name yields null.
            if (name == "_defaultLegendItemSortingPolicy")
                return this;
            else
                return null;
        }
    }

    #endregion

    #region _RangeLegendItemSortingPolicy

    /// <summary>
    /// A stateless sorter for range legends, shared through its static instance.
    /// </summary>
    public class _RangeLegendItemSortingPolicy : ILegendItemSortingPolicy, IQueryInterface, ILegendItemSortingPolicyBuilder
    {
        public static readonly _RangeLegendItemSortingPolicy _defaultLegendItemSortingPolicy = new _RangeLegendItemSortingPolicy();

        protected _RangeLegendItemSortingPolicy()
        {
        }

        /// <summary>
        /// Matches only range data-point itemized models and merged range models; any other model
        /// returns null.
        /// </summary>
        public ILegendItemSortingPolicy build(ILegendDataModel model)
        {
            if (model is _RangeDataPointItemizedLegendDataModel ||
                model is _MergedRangeLegendDataModel)
            {
                return this;
            }

            return null;
        }

        public List<ILegendItemView> sort(IPlotAreaView plotAreaView, List<ILegendItemView> itemViews, ILegendOption option)
        {
            // Asc and DescCartesianCoordinateSystem both reverse the incoming order, and titles
            // are never compared; every other order, Desc included, keeps the list as given.
            switch (option.sortOrder)
            {
                case SortOrder.Asc:
                case SortOrder.DescCartesianCoordinateSystem:
                    itemViews.reverse();
                    break;
            }

            return itemViews;
        }

        public IQueryInterface queryInterface(string name)
        {
            // Answers to the same name as the default policy.
            if (name == "_defaultLegendItemSortingPolicy")
                return this;
            else
                return null;
        }
    }

    #endregion
}
