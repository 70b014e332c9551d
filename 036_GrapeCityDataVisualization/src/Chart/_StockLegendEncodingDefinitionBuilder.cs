/*
 * Builds the color legend for candlestick and HLOC stock plots, and exposes a static default
 * instance as a plugin. _buildLegendDefinition checks the plot kind, the legend type and the
 * Cartesian context, then splits the color option's field string into trimmed, normalized names.
 * When the first name matches the values token, it is removed and the rest go to
 * _getLegendDataFields, which picks matching fields from the detail, category and x-value
 * encodings. That result, with a sort built from the color option, feeds a values-name legend.
 * Other Cartesian color cases get an empty color legend, and everything else returns null.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _StockLegendEncodingDefinitionBuilder : _LegendEncodingDefinitionBuilder, IPlugin, IQueryInterface
    {
        /// <summary>
        /// Compared with the first split field name to decide whether the color field asks for a
        /// values-name legend.
        /// </summary>
        private readonly string _valuesToken;
        public _StockLegendEncodingDefinitionBuilder() {
            _valuesToken = "";
            name = "";
            type = "";
            // Plugin metadata is set only here because the setters are private; the priority is
            // fixed at 2.
            priority = 2;
        }
        /// <summary>
        /// Splits the raw field option with the escape-aware utility, then trims and normalizes
        /// each piece in place, so later comparisons see cleaned names in their input order.
        /// </summary>
        private System.Collections.Generic.List<string> _splitFields(string field) {
            System.Collections.Generic.List<string> fields = _EscapedCharacterStringUtility._split(field, "");
            for (int index = 0; index < fields.Count; index += 1) {
                string trimmed = _EscapedCharacterStringUtility._trim(fields[index]);
                fields[index] = _EscapedCharacterStringUtility._normalize(trimmed);
            }
            return fields;
        }
        /// <summary>
        /// Returns null for a null or empty name list, and otherwise a list that may be empty.
        /// Matching single-field detail fields come first, in detail order. A hierarchical category
        /// then adds its matching fields and ends the search, so the value encodings are skipped.
        /// </summary>
        private System.Collections.Generic.List<IDataFieldDefinition> _getLegendDataFields(System.Collections.Generic.List<string> names, System.Collections.Generic.List<IDetailEncodingDefinition> details, ICategoryEncodingDefinition category, System.Collections.Generic.List<IValueEncodingDefinition> values) {
            if(names != null && names.Count > 0) {
                System.Collections.Generic.List<IDataFieldDefinition> result = GrapeCity.DataVisualization.TypeScript.ArrayExtension.map<IDataFieldDefinition, IDetailEncodingDefinition>(GrapeCity.DataVisualization.TypeScript.ArrayExtension.filter<IDetailEncodingDefinition>(details, (IDetailEncodingDefinition detail) => detail is ISingleDataFieldDetailEncodingDefinition && names.IndexOf((detail as ISingleDataFieldDetailEncodingDefinition)._dataFieldDefinition._dataField._name) != -1), (IDetailEncodingDefinition detail) => (detail as ISingleDataFieldDetailEncodingDefinition)._dataFieldDefinition);
                if(category != null) {
                    if(category is IHierarchicalCategoryEncodingDefinition) {
                        foreach(IDataFieldDefinition dataField in (category as IHierarchicalCategoryEncodingDefinition)._dataFieldDefinitions) {
                            if(names.IndexOf(dataField._dataField._name) != -1) {
                                GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IDataFieldDefinition>(result, new IDataFieldDefinition[] { dataField });
                            }
                        }
                        return result;
                    }
                }
                // Reached when the category is null or not hierarchical; only the first XY value
                // whose x field name is listed gets added, and then the method returns.
                foreach(IValueEncodingDefinition value in values) {
                    if(value is IXyValueEncodingDefinition) {
                        IXFieldEncodingDefinition xField = (value as IXyValueEncodingDefinition)._getXFieldEncodingDefinition();
                        if(xField != null) {
                            if(xField._getXDataFieldDefinition() != null) {
                                if(names.IndexOf(xField._getXDataFieldDefinition()._dataField._name) == -1) {
                                    continue;
                                }
                                GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IDataFieldDefinition>(result, new IDataFieldDefinition[] { xField._getXDataFieldDefinition() });
                                return result;
                            }
                        }
                    }
                }
                return result;
            }
            return null;
        }
        public override ILegendDefinition _buildLegendDefinition(IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IEncodingOption option, ILegendAdopter adopter, IEncodingsDefinitionContext context, GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption) {
            // Any plot that is neither candlestick nor HLOC gets no legend from this builder.
            if(!(plotDefinition is ICandlestickPlotDefinition) && !(plotDefinition is IHlocPlotDefinition)) {
                return null;
            }
            System.Nullable<GrapeCity.DataVisualization.Options.LegendType> lt = _legendType(option);
            if(!lt.HasValue) {
                return null;
            }
            GrapeCity.DataVisualization.Options.LegendType legendType = lt.Value;
            if(legendType == GrapeCity.DataVisualization.Options.LegendType.Color) {
                if(context is ICartesianEncodingsDefinitionContext) {
                    if(option.@field != null) {
                        GrapeCity.DataVisualization.Options.IColorEncodingOption colorOption = option as GrapeCity.DataVisualization.Options.IColorEncodingOption;
                        ICartesianEncodingsDefinitionContext cartesianContext = context as ICartesianEncodingsDefinitionContext;
                        System.Collections.Generic.List<string> fields = this._splitFields(option.@field);
                        if(fields.Count > 0 && fields[0] == this._valuesToken) {
                            // Drops the leading token so that only real field names are matched
                            // against the encodings.
                            GrapeCity.DataVisualization.TypeScript.ArrayExtension.shift<string>(fields);
                            System.Collections.Generic.List<IDataFieldDefinition> dataFields = this._getLegendDataFields(fields, cartesianContext._detailEncodingDefinitions, cartesianContext._categoryEncodingDefinition, cartesianContext._valueEncodingDefinitions);
                            ISortDefinition sort = _SortDefinitionBuilder._sortDefinitionBuilder._buildSortDefinition(colorOption.sort, plotDefinition._dataSchema, null, default(System.Nullable<GrapeCity.DataVisualization.Options.Aggregate>));
                            if(dataFields != null && dataFields.Count > 0) {
                                return new _ValuesNameLegendEncodingDefinition(plotDefinition, cartesianContext._valueEncodingDefinitions, dataFields, sort, new _ValuesNameLegendBuilder(adopter));
                            }
                            // Even when no named field matched, or the lookup gave null, a
                            // values-name legend is still built, with an empty field list.
                            return new _ValuesNameLegendEncodingDefinition(plotDefinition, cartesianContext._valueEncodingDefinitions, new System.Collections.Generic.List<IDataFieldDefinition>(), sort, new _ValuesNameLegendBuilder(adopter));
                        }
                    }
                    // Reached when the field is null or does not start with the values token.
                    return new _EmptyLegendDefinition(plotDefinition, legendType, new _CartesianEmptyColorLegendBuilder(adopter));
                }
            }
            return null;
        }
        public string name {
            get;
            private set;
        }
        public string type {
            get;
            private set;
        }
        public double priority {
            get;
            private set;
        }
        /// <summary>
        /// Shared instance built with the default constructor.
        /// </summary>
        public static readonly _StockLegendEncodingDefinitionBuilder _defaultPlugin = new _StockLegendEncodingDefinitionBuilder();
        public override IQueryInterface queryInterface(string name) {
            if(name == "" || name == "") {
                return this;
            } else {
                return null;
            }
        }
    }
}
