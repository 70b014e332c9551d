/*
 * Builds legend items for chart legends whose entries are driven by data values, then assigns each
 * item a color or symbol shape. A builder inspects the concrete merged legend model and creates
 * the matching initializer, whose _init runs _setUp to gather items and then _apply to style them.
 * The value initializer groups point views by their aggregated field value, so every distinct
 * value becomes one legend item. The merged base class reads the plot definition of the first
 * legend definition for symbols, colors and color iterators, and lets an optional adopter
 * post-process the legend.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ValueLegendInitializer : _ItemizedLegendInitializer<_ValueDataPointItemizedLegendDataModel, _SingleDataFieldLegendEncodingDefinition>
    {
        public _ValueLegendInitializer(IPlotAreaView plotAreaView, _ValueDataPointItemizedLegendDataModel legend, _SingleDataFieldLegendEncodingDefinition definition)
            : base(plotAreaView, legend, definition)
        {
        }

        /// <summary>
        /// Reduces a point view to the single value that decides its legend entry, by aggregating
        /// the definition's data field with the definition's aggregate.
        /// </summary>
        protected DataValueType _buildLegendValue(IPointView pointView, _SingleDataFieldLegendEncodingDefinition definition)
        {
            return pointView._getAggregateValue(definition._fieldDefinition()._dataField, definition._aggregate());
        }

        /// <summary>
        /// Collects the legend's point views through the default data-points policy and the
        /// configured plugins, then creates one legend item per distinct value in first-seen order.
        /// </summary>
        protected override void _setUp()
        {
            List<IConfigPluginOption> plugins = _plotAreaView._getDefinition()._plotAreaOption.plugins;
            PluginCollection pluginCollection = _plotAreaView._getDefinition()._pluginCollection;
            List<IPointView> pointViews = _BuildInLegendDataPointsPolicyBuilderCollection._defaultBuildInLegendDataPointsPolicyBuilders()
                ._dataPointsPolicy(_legend, plugins, pluginCollection)
                ._getPointViews(_plotAreaView, _legend);
            IStringFormatting stringFormatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()
                ._stringFormating(null, _plotAreaView._getDefinition()._pluginCollection);
            List<_ItemizedValuePointLegendItem> items = new List<_ItemizedValuePointLegendItem>();

            foreach (IPointView pointView in pointViews)
            {
                // Empty-model points get no legend entry and are left out of every value group.
                if (pointView._isEmptyModel())
                {
                    continue;
                }

                DataValueType value = _buildLegendValue(pointView, _definition);
                // The map doubles as the seen-values check: a null lookup means this value has no
                // item yet. For values A, B, A the loop makes two items, and A maps to the first
                // and third point views.
                List<IPointView> points = _legend._dataPointKeysMap._get(value);
                if (points == null)
                {
                    points = new List<IPointView>();
                    _legend._dataPointKeysMap._set(value, points);
                    // With no string formatter, the label falls back to the value's own toString,
                    // ignoring the field's format.
                    string label = stringFormatting != null
                        ? stringFormatting.format(_definition._fieldDefinition()._format, value, null)
                        : value.toString();
                    // The value is passed both as the item's key and as its second value argument;
                    // the key is what the color and shape lookups match on later.
                    _ItemizedValuePointLegendItem item = new _ItemizedValuePointLegendItem(_legend, label, value, value, stringFormatting);
                    item._setSymbol(_getLegendSymbol());
                    ArrayExtension.push(items, new _ItemizedValuePointLegendItem[] { item });
                }
                // Runs for every kept point, new value or not, so each group ends up holding all
                // points that share its value.
                ArrayExtension.push(points, new IPointView[] { pointView });
            }

            _ItemizedLegendItemDataModel[] legendItems = ArrayExtension.toArray(items);
            // Items are appended to the legend's existing list, not replacing it.
            ArrayExtension.push(_legend.__items, legendItems);
        }

        /// <summary>
        /// Styling runs in a fixed order: sorting first, then color or shape by legend type, then
        /// the adopter, which sees the finished items.
        /// </summary>
        protected override void _apply()
        {
            _sortItems();
            if (_LegendUtility._isType(_legend, LegendType.Color))
            {
                _applyValueColor(_plotAreaView);
            }
            // A stroke legend is colored by the same value-color path as a color legend.
            if (_LegendUtility._isType(_legend, LegendType.Stroke))
            {
                _applyValueColor(_plotAreaView);
            }
            if (_LegendUtility._isType(_legend, LegendType.Shape))
            {
                _applyValueLegendSymbolType();
            }
            _adopterApply(_plotAreaView);
        }

        /// <summary>
        /// Each item takes the provider's color for its key when one is defined; otherwise it takes
        /// the next color from the iterator, so unmatched values get colors in item order.
        /// </summary>
        private void _applyValueColor(IPlotAreaView plotAreaView)
        {
            foreach (_ItemizedLegendItemDataModel legendItem in _legend.__items)
            {
                _ItemizedValuePointLegendItem item = (_ItemizedValuePointLegendItem)legendItem;
                IColor color = _getColorProvider()._colorWithValue(item.key);
                if (color != null)
                {
                    item._updateColor(color);
                }
                else
                {
                    item._updateColor(_getNextLegendColor(plotAreaView));
                }
            }
        }

        private IColor _getNextLegendColor(IPlotAreaView plotAreaView)
        {
            return _getColorIterator(plotAreaView)._next(true);
        }

        /// <summary>
        /// Each item takes the shape of a symbol definition matched to its key, or else the next
        /// shape from the shared iterator. The iterator is reset afterwards so the next run hands
        /// out shapes from the start again.
        /// </summary>
        private void _applyValueLegendSymbolType()
        {
            foreach (_ItemizedLegendItemDataModel legendItem in _legend.__items)
            {
                _ItemizedValuePointLegendItem item = (_ItemizedValuePointLegendItem)legendItem;
                ISymbolDefinition symbolDefinition = SymbolDefinitionGetPolicy.defaultSymbolDefinitionGetPolicy()
                    .getSymbolDefinitionWithValue(_definition._plotDefinition._getSymbolDefinitionProviderList(), item.key);
                if (symbolDefinition != null)
                {
                    item._shape = symbolDefinition.type;
                }
                else
                {
                    item._shape = _getNextLegendSymbolType();
                }
            }
            _resetIterator();
        }

        private string _getNextLegendSymbolType()
        {
            return _symbolDefinitionIterator().next(true).type;
        }

        private void _resetIterator()
        {
            _symbolDefinitionIterator().reset();
        }

        /// <summary>
        /// Creates the iterator lazily from the first provider that has at least one symbol
        /// definition and caches it on the legend, so later calls reuse the same position. If no
        /// provider qualifies, it stays null.
        /// </summary>
        private ISymbolDefinitionIterator _symbolDefinitionIterator()
        {
            if (_legend.__symbolDefinitionIterator == null)
            {
                foreach (ISymbolDefinitionProvider provider in _definition._plotDefinition._getSymbolDefinitionProviderList())
                {
                    if (provider.symbolDefinitions.Count <= 0)
                    {
                        continue;
                    }
                    _legend.__symbolDefinitionIterator = new SymbolDefinitionIterator(provider);
                    break;
                }
            }
            return _legend.__symbolDefinitionIterator;
        }
    }

    public abstract class _MergedItemizedLegendInitializer<T, U, R> : _MergedLegendInitializer<T, U>
        where T : _MergedItemizedLegendDataModel<R>
        where U : ILegendDefinition
        where R : _ItemizedPointLegendItemDataModel
    {
        public _MergedItemizedLegendInitializer(IPlotAreaView plotAreaView, T mergedLegend, List<U> definitions)
            : base(plotAreaView, mergedLegend, definitions)
        {
        }

        /// <summary>
        /// Sorts merged items by their sort values using the first definition's sort definition.
        /// Nothing is sorted when that definition is absent, or when it sorts by field and no
        /// sort-value policy is found among the plugins.
        /// </summary>
        protected void _sortItems()
        {
            ISortDefinition sortDefinition = ArrayExtension.@get(_definitions, 0)._sortDefinition;
            if (sortDefinition == null)
            {
                return;
            }

            if (sortDefinition is IFieldSortDefinition)
            {
                List<IConfigPluginOption> plugins = _mergedLegend._getDefinition()._plotDefinition._plotAreaOption.plugins;
                PluginCollection pluginCollection = _mergedLegend._getDefinition()._plotDefinition._pluginCollection;
                if (_BuildInLegendItemSortValueBuilderCollection._default()._buildLegendItemSortValuePolicy(plugins, pluginCollection) == null)
                {
                    return;
                }
            }

            ArrayExtension.sort(_mergedLegend.__items, new Func<R, R, double>((a, b) =>
            {
                double result = _DataValueTypeComparer._defaultDataValueTypeComparer._compare(a._getSortValue(), b._getSortValue());
                // For descending order the comparer's sign is flipped to a unit step, so a result
                // of 3 becomes -1 and -2 becomes 1. Equal values stay at 0 in both directions.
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
            }));
        }
    }

    /// abstract class
    public abstract class _MergedLegendInitializer<T, U> : ILegendInitializer
        where T : IMergedLegendDataModel
        where U : ILegendDefinition
    {
        /// <summary>
        /// Fields are assigned once in the constructor; subclasses read them during _setUp and
        /// _apply.
        /// </summary>
        protected readonly IPlotAreaView _plotAreaView;
        protected readonly T _mergedLegend;
        protected readonly List<U> _definitions;

        protected abstract void _setUp();
        protected abstract void _apply();

        public _MergedLegendInitializer(IPlotAreaView plotAreaView, T mergedLegend, List<U> definitions)
        {
            _plotAreaView = plotAreaView;
            _mergedLegend = mergedLegend;
            _definitions = definitions;
        }

        /// <summary>
        /// _setUp must run before _apply, because _apply styles the items that _setUp created.
        /// </summary>
        public void _init()
        {
            _setUp();
            _apply();
        }

        /// <summary>
        /// Symbol, color iterator and color provider all come from the first definition's plot
        /// definition, so the merged legend takes its styling from that plot alone.
        /// </summary>
        protected ILegendSymbolView _getLegendSymbol()
        {
            return ArrayExtension.@get(_definitions, 0)._plotDefinition._legendSymbolViewBuilder
                ._buildLegendSymbolView(ArrayExtension.@get(_definitions, 0)._plotDefinition);
        }

        protected void _adopterApply(IPlotAreaView plotAreaView)
        {
            if (_mergedLegend._adopter != null)
            {
                // The adopter is optional; without one the legend keeps the styling set so far.
                _mergedLegend._adopter._apply(plotAreaView, (ILegendDataModel)_mergedLegend);
            }
        }

        protected IColorIterator _getColorIterator(IPlotAreaView plotAreaView)
        {
            // Falls back to the plot area view's shared iterator when the plot definition supplies
            // none.
            IColorIterator colorIterator = ArrayExtension.@get(_definitions, 0)._plotDefinition.colorIterator();
            if (colorIterator == null)
            {
                colorIterator = plotAreaView._colorIterator;
            }
            return colorIterator;
        }

        protected IValueColorProvider _getColorProvider()
        {
            return ArrayExtension.@get(_definitions, 0)._plotDefinition._valueColorProvider;
        }
    }

    public class _MergedLegendInitializerBuilder : ILegendInitializerBuilder, IQueryInterface
    {
        public _MergedLegendInitializerBuilder()
        {
        }

        /// <summary>
        /// Picks the initializer by the legend's concrete type, checking range, then value, then
        /// linear. The legend's definitions are converted to the list type that initializer
        /// expects. Null is returned for legends that are not merged or match none of these types.
        /// </summary>
        public ILegendInitializer _buildLegendInitializer(IPlotAreaView plotAreaView, ILegendDataModel legend)
        {
            if (legend is IMergedLegendDataModel)
            {
                if (legend is _MergedRangeLegendDataModel)
                {
                    _MergedRangeLegendDataModel rangeLegend = legend as _MergedRangeLegendDataModel;
                    List<_NumbericBaseLegendEncodingDefinition> definitions = ArrayExtension.asArray<_NumbericBaseLegendEncodingDefinition>(rangeLegend._definitions);
                    return new _MergedRangeLegendInitializer(plotAreaView, rangeLegend, definitions);
                }
                if (legend is _MergedValueLegendDataModel)
                {
                    _MergedValueLegendDataModel valueLegend = legend as _MergedValueLegendDataModel;
                    List<_SingleDataFieldLegendEncodingDefinition> definitions = ArrayExtension.asArray<_SingleDataFieldLegendEncodingDefinition>(valueLegend._definitions);
                    return new _MergedValueLegendInitializer(plotAreaView, valueLegend, definitions);
                }
                if (legend is _MergedLinearLegendDataModel)
                {
                    _MergedLinearLegendDataModel linearLegend = legend as _MergedLinearLegendDataModel;
                    List<_NumbericBaseLegendEncodingDefinition> definitions = ArrayExtension.asArray<_NumbericBaseLegendEncodingDefinition>(linearLegend._definitions);
                    return new _MergedLinearLegendInitializer(plotAreaView, linearLegend, definitions);
                }
            }
            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            if (name == "")
            {
                return this;
            }
            return null;
        }
    }
}
