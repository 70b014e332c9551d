/*
 * Builds the items of a merged value legend: one item per distinct aggregated value found across
 * the points of several plot definitions. _setUp gets point views through a plugin-chosen policy
 * and groups them in the legend's key map by aggregated field value, creating an item the first
 * time a key appears. _apply works on those items: it sorts them, colors them for SeriesIndex or
 * RangeIndex legends, assigns shapes for Index legends, then runs the adopter. The symbol iterator
 * is cached on the legend, so shapes advance from item to item, and it is reset after each pass.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart {
    public class _MergedValueLegendInitializer : _MergedItemizedLegendInitializer<_MergedValueLegendDataModel, _SingleDataFieldLegendEncodingDefinition, _ItemizedValuePointLegendItem> {
        public _MergedValueLegendInitializer(IPlotAreaView plotAreaView, _MergedValueLegendDataModel legend, System.Collections.Generic.List<_SingleDataFieldLegendEncodingDefinition> definition) : base(plotAreaView, legend, definition) {
        }

        /// <summary>
        /// The key is the point's aggregate of the definition's data field under that definition's
        /// aggregate, so points with the same value share one item.
        /// </summary>
        protected GrapeCity.DataVisualization.Options.DataValueType _buildLegendValue(IPointView pointView, _SingleDataFieldLegendEncodingDefinition definition) {
            return pointView._getAggregateValue(definition._fieldDefinition()._dataField, new System.Nullable<GrapeCity.DataVisualization.Options.Aggregate>(definition._aggregate()));
        }

        protected override void _setUp() {
            PluginCollection pluginCollection = this._plotAreaView._getDefinition()._pluginCollection;
            System.Collections.Generic.List<IPointView> pointViews =
                _BuildInLegendDataPointsPolicyBuilderCollection._defaultBuildInLegendDataPointsPolicyBuilders()._dataPointsPolicy(this._mergedLegend, this._plotAreaView._getDefinition()._plotAreaOption.plugins, pluginCollection)._getPointViews(this._plotAreaView, this._mergedLegend);
            IStringFormatting stringFormatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, this._plotAreaView._getDefinition()._pluginCollection);
            System.Collections.Generic.List<_ItemizedValuePointLegendItem> items = new System.Collections.Generic.List<_ItemizedValuePointLegendItem>();
            foreach (_SingleDataFieldLegendEncodingDefinition definition in this._definitions) {
                foreach (IPointView pointView in pointViews) {
                    // Empty points and points of other plots are skipped, so each definition only
                    // keys the points of its own plot.
                    if (!pointView._isEmptyModel() && pointView._getPlotView()._getDefinition() == definition._plotDefinition) {
                        GrapeCity.DataVisualization.Options.DataValueType key = this._buildLegendValue(pointView, definition);
                        System.Collections.Generic.List<IPointView> arr = this._mergedLegend._dataPointKeysMap._get(key);
                        // On the first point with a key, a list is registered and one item is
                        // created. For example, two points both aggregating to 5 give a single
                        // item whose list holds both.
                        if (arr == null) {
                            arr = new System.Collections.Generic.List<IPointView>();
                            this._mergedLegend._dataPointKeysMap._set(key, arr);
                            // The title is the key formatted with the field's format when a
                            // formatter exists, and its plain text otherwise.
                            string title = ((stringFormatting != null) ? stringFormatting.format(definition._fieldDefinition()._format, key, null) : key.toString());
                            _ItemizedValuePointLegendItem item = new _ItemizedValuePointLegendItem(this._mergedLegend, title, key, key, stringFormatting);
                            item._setSymbol(this._getLegendSymbol());
                            items.Add(item);
                        }
                        arr.Add(pointView);
                    }
                }
            }

            // Items are added in the order their keys were first seen; sorting happens later in
            // _apply.
            this._mergedLegend.__items.push(items.ToArray());
        }

        protected override void _apply() {
            this._sortItems();
            if (_LegendUtility._isType(this._mergedLegend, GrapeCity.DataVisualization.Options.LegendType.SeriesIndex)) {
                this._updateItemColor(this._plotAreaView);
            }
            if (_LegendUtility._isType(this._mergedLegend, GrapeCity.DataVisualization.Options.LegendType.RangeIndex)) {
                this._updateItemColor(this._plotAreaView);
            }
            if (_LegendUtility._isType(this._mergedLegend, GrapeCity.DataVisualization.Options.LegendType.Index)) {
                this._updateItemSymbol();
            }

            this._adopterApply(this._plotAreaView);
        }

        private void _updateItemColor(IPlotAreaView plotAreaView) {
            foreach (_ItemizedValuePointLegendItem item in this._mergedLegend.__items) {
                // A color the provider maps to the item's key wins. Otherwise the next color from
                // the iterator is taken, so unmapped items draw colors in item order.
                IColor color = this._getColorProvider()._colorWithValue(item.key);
                if (color != null) {
                    item._updateColor(color);
                }
                else {
                    item._updateColor(this._getAvailableItemColor(plotAreaView));
                }
            }
        }

        private IColor _getAvailableItemColor(IPlotAreaView plotAreaView) {
            return this._getColorIterator(plotAreaView)._next(true);
        }

        private void _updateItemSymbol() {
            foreach (_ItemizedValuePointLegendItem item in this._mergedLegend.__items) {
                GrapeCity.DataVisualization.Options.DataValueType key = item.key;
                // Symbol lookups use only the first definition's plot providers, so _definitions
                // must hold at least one entry here.
                ISymbolDefinition symbolDefinition =
                    SymbolDefinitionGetPolicy.defaultSymbolDefinitionGetPolicy().getSymbolDefinitionWithValue(this._definitions[0]._plotDefinition._getSymbolDefinitionProviderList(), key);
                if (symbolDefinition != null) {
                    item._shape = symbolDefinition.type;
                }
                else {
                    item._shape = this._getItemShape();
                }
            }

            // Resetting lets the next pass hand out shapes from the start again.
            this._resetSymbolFactory();
        }

        private string _getItemShape() {
            return this._getAvailableSymbolDefinition().next(true).type;
        }

        private void _resetSymbolFactory() {
            this._getAvailableSymbolDefinition().reset();
        }

        private ISymbolDefinitionIterator _getAvailableSymbolDefinition() {
            // Created once per legend from the first provider that has any symbol definitions; if
            // no provider has any, it stays null.
            if (this._mergedLegend.__symbolDefinitionIterator == null) {
                foreach(ISymbolDefinitionProvider provider in this._definitions[0]._plotDefinition._getSymbolDefinitionProviderList()) {
                    if (provider.symbolDefinitions.Count <= 0) {
                        continue;
                    }
                    this._mergedLegend.__symbolDefinitionIterator = new SymbolDefinitionIterator(provider);
                    break;
                }
            }
            return this._mergedLegend.__symbolDefinitionIterator;
        }
    }
}
