/*
 * Merges related chart legend models so that fewer, combined legends are shown. Subclasses supply
 * _buildLegendMergePolicy and _merge, and call the protected merge passes (colour with shape, same
 * type, linear, values name) in whatever order they choose. Each pass walks the list and folds
 * matching entries into a _Merged… model, removing the absorbed entry. Whether two legends match
 * is decided by a chain of plot checks: definition, data schema, plot type, legend symbol options,
 * colour iterator and value colour provider. _mergeColorShapeLegend and _mergeSameTypeLegend work
 * on a copy of the list, while _mergeLinearLegend and _mergeValuesNameLegend remove entries from
 * the list they are given.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseLegendMergePolicy : ILegendMergePolicyBuilder, IQueryInterface, ILegendMergePolicy
    {
        /// <summary>
        /// Builds the policy for a given set of legends; queryInterface exposes this name so
        /// callers can find the capability on this object.
        /// </summary>
        public abstract ILegendMergePolicy _buildLegendMergePolicy(List<ILegendDataModel> legends);

        /// <summary>
        /// Performs the merge; the option dispatcher decides which legend's options the merged
        /// result uses.
        /// </summary>
        public abstract List<ILegendDataModel> _merge(List<ILegendDataModel> legends, _LegendOptionPickPolicy optionDispatcher);

        /// <summary>
        /// Pairs a Color legend with a Shape legend over the same plot instance into one
        /// _MergedValueLegendDataModel, so a series coloured and shaped by the same field shows one
        /// legend.
        /// </summary>
        protected List<ILegendDataModel> _mergeColorShapeLegend(List<ILegendDataModel> legends)
        {
            var legendsCopy = legends.slice();

            for (var i = 0; i < legendsCopy.Count; i++)
            {
                var current = legendsCopy[i];

                // The Color/Shape pairing means an entry can never pair with itself here.
                // _findIndex scans the whole copy from the start, not only the entries after i.
                var index = legendsCopy._findIndex((a) => this._equalsWith(current, a)
                    && current is ISingleLegendDataModel && a is ISingleLegendDataModel
                    && current is IItemizedLegendDataModel && a is IItemizedLegendDataModel
                    && this._isPlotEquals(current._getDefinition()._plotDefinition, a._getDefinition()._plotDefinition)
                    && (_LegendUtility._isType(current, LegendType.Color) && _LegendUtility._isType(a, LegendType.Shape)
                        || _LegendUtility._isType(current, LegendType.Shape) && _LegendUtility._isType(a, LegendType.Color)));

                if (index == -1)
                {
                    continue;
                }

                // The merged model replaces the current slot and the partner is spliced out, so
                // the copy shrinks by one for each pair.
                legendsCopy[i] = new _MergedValueLegendDataModel(current, legendsCopy[index]);
                legendsCopy.splice(index, 1, new ILegendDataModel[] { });
            }

            return legendsCopy;
        }

        /// <summary>
        /// Repeatedly folds together legends that match under _equalsWith and have the same type
        /// bitmask from _getLegendFeature, picking the merged model class from the concrete type of
        /// the current entry.
        /// </summary>
        protected List<ILegendDataModel> _mergeSameTypeLegend(List<ILegendDataModel> legends)
        {
            var legendsCopy = legends.slice();

            for (var i = 0; i < legendsCopy.Count;)
            {
                var current = legendsCopy[i];

                // ReferenceEquals keeps an entry from matching itself, since _findIndex searches
                // the whole copy.
                var index = legendsCopy._findIndex((a) => !object.ReferenceEquals(current, a) && this._equalsWith(current, a) && this._getLegendFeature(current) == this._getLegendFeature(a));

                if (index == -1)
                {
                    // i advances only when no partner is left; after a merge the same slot is
                    // checked again with the merged model, so any number of matching legends
                    // collapse into one.
                    i++;
                    continue;
                }

                if (current is _CustomValueDataPointItemizedLegendDataModel || current is _MergedCustomLegendDataModel)
                {
                    legendsCopy[i] = new _MergedCustomLegendDataModel(current, legendsCopy[index]);
                }
                else if (current is _RangeDataPointItemizedLegendDataModel || current is _MergedRangeLegendDataModel)
                {
                    legendsCopy[i] = new _MergedRangeLegendDataModel(current, legendsCopy[index]);
                }
                else if (current is _ValueDataPointItemizedLegendDataModel || current is _MergedValueLegendDataModel)
                {
                    legendsCopy[i] = new _MergedValueLegendDataModel(current, legendsCopy[index]);
                }

                // The partner is removed even when current is none of the three handled types, in
                // which case its slot is left unchanged.
                legendsCopy.splice(index, 1, new ILegendDataModel[] { });
            }

            return legendsCopy;
        }

        /// <summary>
        /// Two legends are compatible only if every check passes in this order: legend definitions,
        /// plot data schemas, plot types, legend symbol options, colour iterators and colour
        /// providers. The first failure returns false.
        /// </summary>
        private bool _equalsWith(ILegendDataModel a, ILegendDataModel b)
        {
            var definitionA = a._getDefinition();
            var definitionB = b._getDefinition();

            if (definitionA.equalsWith(definitionB) && this._isDataSchemaEquals(definitionA._plotDefinition, definitionB._plotDefinition))
            {
                if (_isPlotTypeEquals(definitionA._plotDefinition, definitionB._plotDefinition))
                {
                    if (_isPlotLegendSymbolEquals(definitionA._plotDefinition, definitionB._plotDefinition))
                    {
                        if (_isPlotColorIteratorEquals(definitionA._plotDefinition, definitionB._plotDefinition))
                        {
                            if (_isPlotColorProviderEquals(definitionA._plotDefinition, definitionB._plotDefinition))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Merges each linear legend with later linear legends whose definitions, data schemas,
        /// colour iterators and colour providers match. Plot type and legend symbol are not
        /// compared here. Example: for [L1, L2, X, L3] where the L entries match, i = 0 absorbs L2
        /// and L3 and removes them from the input, leaving [L1, X], and the result is [merged, X].
        /// </summary>
        protected List<ILegendDataModel> _mergeLinearLegend(List<ILegendDataModel> legends)
        {
            var result = new List<ILegendDataModel>();

            for (var i = 0; i < legends.Count; i++)
            {
                var index = i + 1;
                _MergedLinearLegendDataModel mergedLegend = null;

                while (index < legends.Count)
                {
                    // Once a merge has happened, later candidates are compared against the
                    // accumulated merged model, not the original entry.
                    var a = mergedLegend != null ? mergedLegend : legends[i];
                    var b = legends[index];

                    if (a is ILinearLegendDataModel && b is ILinearLegendDataModel)
                    {
                        var _a = a._getDefinition();
                        var _b = b._getDefinition();
                        if (_a.equalsWith(_b))
                        {
                            if (this._isDataSchemaEquals(_a._plotDefinition, _b._plotDefinition))
                            {
                                if (_isPlotColorIteratorEquals(_a._plotDefinition, _b._plotDefinition))
                                {
                                    if (_isPlotColorProviderEquals(_a._plotDefinition, _b._plotDefinition))
                                    {
                                        mergedLegend = new _MergedLinearLegendDataModel(a, b);
                                        // The absorbed entry is removed from the caller's list;
                                        // index stays the same because the next entry shifts into
                                        // that position.
                                        legends.splice(index, 1, new ILegendDataModel[] { });
                                        continue;
                                    }
                                }
                            }
                        }
                    }

                    index++;
                }

                // One result entry per surviving position: the merged model if anything was
                // absorbed, else the original legend.
                result.push(new[] { mergedLegend != null ? mergedLegend : legends[i] });
            }

            return result;
        }

        /// <summary>
        /// Encodes the legend types of a single or merged legend as a bitmask by ORing per-type
        /// constants. The constants share bits, so different combinations can produce the same
        /// value: Color|Shape gives 0b11, the same as Shape alone. A model that is neither single
        /// nor merged, or has unlisted types, gives 0.
        /// </summary>
        private int _getLegendFeature(ILegendDataModel a)
        {
            var feature = 0;

            var types = new List<LegendType>();

            var single = a as ISingleLegendDataModel;
            if (single != null)
            {
                types.push(single._definition._legendType);
            }
            else
            {
                var merged = a as IMergedLegendDataModel;
                if (merged != null) types.push(merged._definitions.map(d => d._legendType).toArray());
            }

            foreach (var type in types)
            {
                switch (type)
                {
                    case LegendType.Color:
                        feature |= 0b00000001;
                        break;
                    case LegendType.Shape:
                        feature |= 0b00000011;
                        break;
                    case LegendType.Size:
                        feature |= 0b00010101;
                        break;
                    case LegendType.BackgroundColor:
                        feature |= 0b00011110;
                        break;
                    case LegendType.Overlay:
                        feature |= 0b00011111;
                        break;
                }
            }

            return feature;
        }

        /// <summary>
        /// Interfaces cannot overload ==, so this is reference identity: both legends must come
        /// from the very same plot definition object.
        /// </summary>
        protected bool _isPlotEquals(IPlotDefinition a, IPlotDefinition b)
        {
            return a == b;
        }

        bool _isDataSchemaEquals(IPlotDefinition a, IPlotDefinition b)
        {
            var dataSchemaA = a._dataSchema;
            var dataSchemaB = b._dataSchema;
            return dataSchemaA.equalsWith(dataSchemaB);
        }

        protected bool _isPlotTypeEquals(IPlotDefinition a, IPlotDefinition b)
        {
            return a._getType() == b._getType();
        }

        protected bool _isPlotLegendSymbolEquals(IPlotDefinition plotA, IPlotDefinition plotB)
        {
            // Only plotA's comparer is used, applied to the config options of both plots.
            return plotA._legendSymbolViewBuilder._plotConfigOptionUsageEqualityComparer._equalsWith(plotA._plotConfigOption, plotB._plotConfigOption);
        }

        protected bool _isPlotColorIteratorEquals(IPlotDefinition a, IPlotDefinition b)
        {
            var colorIteratorA = a.colorIterator();
            var colorIteratorB = b.colorIterator();

            // This covers both being the same instance and both being null.
            if (colorIteratorA == colorIteratorB)
            {
                return true;
            }

            // Exactly one null means they differ.
            if (colorIteratorA != null && colorIteratorB != null)
            {
                return colorIteratorA._equalsWith(colorIteratorB);
            }

            return false;
        }

        protected bool _isPlotColorProviderEquals(IPlotDefinition a, IPlotDefinition b)
        {
            var colorProviderA = a._valueColorProvider;
            var colorProviderB = b._valueColorProvider;

            // Same reference, including both null, short-circuits before the shared comparer is
            // called.
            if (colorProviderA == colorProviderB)
            {
                return true;
            }

            return _ValueColorProviderEqualityComparer._valueColorProviderEqualityComparer._equalsWith(colorProviderA, colorProviderB);
        }


        /// <summary>
        /// Same scan-and-absorb scheme as _mergeLinearLegend, also removing absorbed entries from
        /// the input list. Here the legends must match on plot type, data schema, colour iterator,
        /// colour provider and legend symbol, and share a values-name encoding. The legend
        /// definitions themselves are not compared.
        /// </summary>
        protected List<ILegendDataModel> _mergeValuesNameLegend(List<ILegendDataModel> legends)
        {
            var result = new List<ILegendDataModel>();

            for (var i = 0; i < legends.Count; i++)
            {
                var index = i + 1;
                _MergedValuesNameLegendDataModel mergedLegend = null;

                while (index < legends.Count)
                {
                    var a = mergedLegend != null ? mergedLegend : legends[i];
                    var b = legends[index];

                    var _a = a._getDefinition();
                    var _b = b._getDefinition();
                    var plotA = _a._plotDefinition;
                    var plotB = _b._plotDefinition;

                    if (_isPlotTypeEquals(plotA, plotB))
                    {
                        if (this._isDataSchemaEquals(plotA, plotB))
                        {
                            if (_isPlotColorIteratorEquals(plotA, plotB))
                            {
                                if (_isPlotColorProviderEquals(plotA, plotB))
                                {
                                    if (_isPlotLegendSymbolEquals(plotA, plotB))
                                    {
                                        if (this._isValuesNameLegendEncodingEquals(a, b))
                                        {
                                            mergedLegend = new _MergedValuesNameLegendDataModel(a, b);
                                            legends.splice(index, 1, new ILegendDataModel[] { });
                                            continue;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    index++;
                }

                result.push(new[] { mergedLegend != null ? mergedLegend : legends[i] });
            }

            return result;
        }

        /// <summary>
        /// Gathers the definitions behind each side, one for a single values-name legend or all of
        /// them for a merged one. The legends are treated as equal if any definition pair matches.
        /// A side of any other type contributes nothing, so the result is false.
        /// </summary>
        private bool _isValuesNameLegendEncodingEquals(ILegendDataModel a, ILegendDataModel b)
        {
            var definitions = new List<ILegendDefinition>();

            var a_definition = a as _ValuesNameDataPointItemizedLegendDataModel;
            if (a_definition != null)
            {
                definitions.push(a_definition._definition);
            }
            else
            {
                var mergedLegend = a as _MergedValuesNameLegendDataModel;
                if (mergedLegend != null)
                {
                    definitions.push(mergedLegend._definitions.toArray());
                }
            }

            var definitionsB = new List<ILegendDefinition>();

            var definitionB = b as _ValuesNameDataPointItemizedLegendDataModel;
            if (definitionB != null)
            {
                definitionsB.push(definitionB._definition);
            }
            else
            {
                var mergedLegend = b as _MergedValuesNameLegendDataModel;
                if (mergedLegend != null)
                {
                    definitionsB.push(mergedLegend._definitions.toArray());
                }
            }

            foreach (var a_ in definitions)
            {
                foreach (var b_ in definitionsB)
                {
                    if (this._isValuesNameLegendEncodingEquals(a_, b_))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Requires at least one value encoding identifier shared by both definitions. Then, if
        /// neither has data field definitions, they match. Otherwise some pair of data fields must
        /// be equal, so one side with fields and the other without gives false.
        /// </summary>
        private bool _isValuesNameLegendEncodingEquals(ILegendDefinition a, ILegendDefinition b)
        {
            if (!(a is IValuesNameLegendEncodingDefinition))
            {
                return false;
            }

            if (!(b is IValuesNameLegendEncodingDefinition))
            {
                return false;
            }

            var _a = a as _ValuesNameLegendEncodingDefinition;
            var _b = b as _ValuesNameLegendEncodingDefinition;

            var isEqual = false;
            // The inner break only leaves the inner loop; the isEqual check below also ends the
            // outer loop once a shared identifier is found.
            foreach (var definitionA in _a._valueEncodingDefinitions)
            {
                foreach (var definitionB in _b._valueEncodingDefinitions)
                {
                    if (definitionA._getIdentifier() == definitionB._getIdentifier())
                    {
                        isEqual = true;
                        break;
                    }
                }

                if (isEqual)
                {
                    break;
                }
            }

            if (!isEqual)
            {
                return false;
            }

            if (_a._dataFieldDefinitions.Count == 0 && _b._dataFieldDefinitions.Count == 0)
            {
                return true;
            }

            foreach (var dataFieldDefinitionA in _a._dataFieldDefinitions)
            {
                foreach (var dataFieldDefinitionB in _b._dataFieldDefinitions)
                {
                    if (dataFieldDefinitionA.equalsWith(dataFieldDefinitionB))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns this object for the two capability names it answers to and null for any other
        /// name, letting callers probe for the capability without a type cast.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if (name == "_buildLegendMergePolicy" || name == "_revertToLegendTypeMergePolicy")
            {
                return this;
            }

            return null;
        }
    }
}
