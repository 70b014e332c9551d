/*
 * Keeps the dimensions and overlay domains applied to one axis, and turns them into a merged
 * dimension list, a numeric domain, a scale type, and lookups from a tick value back to raw
 * values, token values, label keys and label formats. Dimensions added through _applyDimension are
 * merged by a merge policy only when _getDimensions is first called, and the result is cached. The
 * domain built from those merged dimensions is cached too, and both caches are cleared by the next
 * _applyDimension or _reset. Overlay domains are combined separately under their own cache. The
 * tick lookups walk the merged dimensions from last to first, so a later dimension's match wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using DataValueType = GrapeCity.DataVisualization.Options.DataValueType;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AxisDataModel : IAxisDataModel
    {
        /// <summary>
        /// Dimensions in the order they were applied, with no repeats; the merged view of these is
        /// what _getDimensions returns.
        /// </summary>
        private List<IDimension> _dimensions;
        private List<IDataDomain> _overlayDomains;
        private readonly List<IAggregateFieldEncodingDefinition> _contentEncodingDefinitions;
        /// <summary>
        /// Scale type fixed at construction; when it has a value it replaces the computed one in
        /// _getValueScaleType.
        /// </summary>
        private readonly ValueScaleType? _valueScaleType;
        private readonly List<IConfigPluginOption> _pluginOptions;
        private readonly PluginCollection _pluginCollection;
        /// <summary>
        /// Cached domain of the merged dimensions; null means _getDomain must recompute it.
        /// </summary>
        private IDataDomain _overrideDomain;
        /// <summary>
        /// Cached combination of _overlayDomains; null means _getOverlayDomain must recompute it.
        /// </summary>
        private IDataDomain _overlayDomain;

        public _AxisDataModel(List<IAggregateFieldEncodingDefinition> contentEncodingDefinitions, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection, ValueScaleType? valueScaleType = null)
        {
            _dimensions = new List<IDimension>();
            _overlayDomains = new List<IDataDomain>();

            this._contentEncodingDefinitions = contentEncodingDefinitions;
            this._valueScaleType = valueScaleType;
            this._overrideDomain = null;
            this._overlayDomain = null;
            this._pluginOptions = pluginOptions;
            this._pluginCollection = pluginCollection;
            // Starting with no cached merge makes the first _getDimensions call run the merge
            // policy.
            _overriddenDimensions = null;
        }

        /// <summary>
        /// Picks one scale type by priority Ordinal, then Percentage, then DateTime, then Number,
        /// skipping dimensions whose definition has no encoding definition. For example, one Number
        /// and one DateTime dimension give DateTime, and adding any Ordinal dimension gives
        /// Ordinal. An empty list, or one where every dimension is skipped, also gives Ordinal.
        /// </summary>
        protected ValueScaleType _calculateDimensionsValueScaleType(List<IDimension> dimensions)
        {
            var hasDateTime = false;
            var hasNumber = false;
            var hasOrdinal = false;
            var hasPercentage = false;
            foreach (var dimension in dimensions)
            {
                if(dimension._getDefinition()._getEncodingDefinition() == null)
                    continue;

                switch (dimension._getDefinition()._getDefaultScaleType())
                {
                    case ValueScaleType.Number:
                        hasNumber = true;
                        break;
                    case ValueScaleType.Percentage:
                        hasPercentage = true;
                        break;
                    case ValueScaleType.DateTime:
                        hasDateTime = true;
                        break;
                    case ValueScaleType.Ordinal:
                        hasOrdinal = true;
                        break;
                }   
            }

            if (hasOrdinal)
            {
                return ValueScaleType.Ordinal;
            }

            if (hasPercentage)
            {
                return ValueScaleType.Percentage;
            }

            if (hasDateTime)
            {
                return ValueScaleType.DateTime;
            }

            if (hasNumber)
            {
                return ValueScaleType.Number;
            }

            return ValueScaleType.Ordinal;
        }


        /// <summary>
        /// Takes the smallest min and the largest max over each dimension's own domain, and a null
        /// bound is ignored. For example, [0, 10] and [5, 20] give [0, 20]. If every bound is null,
        /// or there are no dimensions, both ends of the result stay null.
        /// </summary>
        private IDataDomain _calculateDimensionsDomain(IDimension[] dimensions)
        {
            double? min = null, max = null;
            foreach (var dimensionDomain in dimensions.Select(dimension => _CalculateDimensionDomain._calculateDomain(dimension)))
            {
                if (dimensionDomain._min != null && (min == null || min > dimensionDomain._min))
                    min = dimensionDomain._min;
                if (dimensionDomain._max != null && (max == null || max < dimensionDomain._max))
                    max = dimensionDomain._max;
            }

            return new _DataDomain(min, max);
        }

        /// <summary>
        /// Combines overlay domains the same way: lowest min and highest max, where a null bound
        /// never replaces a known one. For example, [null, 8] and [2, 5] give [2, 8].
        /// </summary>
        private IDataDomain _calculateOverlayDomains(List<IDataDomain> domains)
        {
            double? min = null, max = null;
            foreach (var domain in domains)
            {
                var resultMax = domain._max;
                var resultMin = domain._min;
                if (min == null || resultMin < min)
                {
                    if (resultMin != null)
                        min = resultMin;
                }

                if (max == null || resultMax > max)
                    max = resultMax;
            }

            return new _DataDomain(min, max);
        }

        /// <summary>
        /// Maps a numeric axis value back to a data value. A DateTime axis always turns it into a
        /// date, and a Number axis returns the raw value of the last dimension value with exactly
        /// that numeric value, or null. Any other axis starts from the number itself and may turn
        /// it into a date.
        /// </summary>
        public DataValueType _getDimensionValue(double value)
        {
            var scaleType = _getValueScaleType();
            var dimensions = _getDimensions();
            switch (scaleType)
            {
                case ValueScaleType.DateTime:
                    return (DataValueType)new TypeScript.Date(value, null);
                case ValueScaleType.Number:
                    // Dimensions are searched from last to first, and a match with a null raw
                    // value does not end the search.
                    foreach (var dimension in dimensions.slice().reverse())
                    {
                        foreach (var dimensionValue in dimension._dimensionValues())
                        {
                            if (dimensionValue._value() == value)
                            {
                                var v = dimensionValue.rawValue;
                                if (v != null)
                                {
                                    return v;
                                }
                            }
                        }
                    }
                    return null;
                default:
                    var result = (DataValueType)value;
                    foreach (var dimension in dimensions.slice().reverse())
                    {
                        // Dimensions whose default scale type is Number are left as numbers.
                        if(dimension._getDefinition()._getDefaultScaleType() == ValueScaleType.Number) continue;
                        var tickDefinition = dimension._getDefinition();

                        if (tickDefinition != null)
                        {
                            foreach (var dataFieldDefinition in tickDefinition._getDataFieldDefinitions())
                            {
                                // A Number field becomes a date when its encoding is an aggregate
                                // value with no aggregate or the Timestamp aggregate, or when it
                                // is neither an aggregate value nor an X field encoding.
                                if (dataFieldDefinition != null && dataFieldDefinition._dataField._type() == global::GrapeCity.DataVisualization.Options.DataType.Number)
                                {
                                    var encodingDefinition = tickDefinition._getEncodingDefinition();
                                    if (encodingDefinition is IAggregateValueEncodingDefinition)
                                    {
                                        var aggregateEncodingDefinition = encodingDefinition as IAggregateValueEncodingDefinition;
                                        if (!aggregateEncodingDefinition._getAggregate().HasValue
                                            || aggregateEncodingDefinition._getAggregate().Value == Aggregate.Timestamp)
                                        {
                                            result = (DataValueType)new TypeScript.Date(value, null);
                                        }
                                    }
                                    else if (!(encodingDefinition is IXFieldEncodingDefinition))
                                    {
                                        result = (DataValueType)new TypeScript.Date(value, null);
                                    }
                                }
                                // The walk ends at the first field and dimension after which
                                // result is non-null.
                                if(result != null)
                                {
                                    break;
                                }
                            }
                            if(result != null)
                            {
                                break;
                            }
                        }
                    }
                    return result;
            }
        }

        /// <summary>
        /// Clears the applied dimensions, overlay domains and every cache. The encoding
        /// definitions, plugin options and fixed scale type from the constructor are kept.
        /// </summary>
        public void _reset()
        {
            this._dimensions = new List<IDimension>();
            this._overlayDomains = new List<IDataDomain>();
            this._overrideDomain = null;
            this._overlayDomain = null;
            _overriddenDimensions = null;
        }


        public ValueScaleType _getValueScaleType()
        {
            if (this._valueScaleType != null)
                return this._valueScaleType.Value;

            // Computed from the dimensions as applied, not from the merged ones.
            return _calculateDimensionsValueScaleType(this._dimensions);
        }

        /// <summary>
        /// Cache of the merged dimensions, filled by _getDimensions and cleared by _applyDimension
        /// and _reset.
        /// </summary>
        private List<IDimension> _overriddenDimensions;
        public IDimension[] _getDimensions()
        {
            if (this._overriddenDimensions == null)
            {
                List<IDimension> result = null;
                IDimensionMergePolicy dimensionMergePolicy = null;
                var dimensions = _dimensions.slice();
                // The built-in policy builders choose a merge policy from the dimensions, plugin
                // options and plugin collection. When they return none, the default policy is
                // used.
                dimensionMergePolicy = _BuildInDimensionMergePolicyBuilderCollection
                    ._defaultBuildInDimensionMergePolicyBuilders()
                    ._dimensionMergePolicy(dimensions, _pluginOptions, _pluginCollection);
                dimensionMergePolicy = dimensionMergePolicy ?? _DefaultDimensionMergePolicy._defaultDimensionMergePolicy;

                result = dimensionMergePolicy._merge(dimensions);
                // A null merge result is stored as an empty list, so the cache counts as filled
                // and the merge is not run again.
                this._overriddenDimensions = result != null ? result : new List<IDimension>();
            }
            return this._overriddenDimensions.toArray();
        }

        /// <summary>
        /// Adds a dimension only if it is not already in the list. Either way, it drops the cached
        /// domain and merged dimensions so the next read rebuilds them. The overlay cache is not
        /// touched.
        /// </summary>
        public void _applyDimension(IDimension dimension)
        {
            if (_dimensions.indexOf(dimension) < 0)
            {
                this._dimensions.push(dimension);
            }
            this._overrideDomain = null;
            _overriddenDimensions = null;
        }

        /// <summary>
        /// Built lazily from the merged dimensions and kept until _applyDimension or _reset clears
        /// it.
        /// </summary>
        public IDataDomain _getDomain()
        {
            if (this._overrideDomain == null)
                this._overrideDomain = this._calculateDimensionsDomain(_getDimensions());

            return this._overrideDomain;
        }


        /// <summary>
        /// Adds an overlay domain only if it is not already listed, and drops only the overlay
        /// cache.
        /// </summary>
        public void _applyOverlayDomain(IDataDomain overlayDomain)
        {
            if (_overlayDomains.indexOf(overlayDomain) < 0)
            {
                this._overlayDomains.push(overlayDomain);
            }

            this._overlayDomain = null;
        }

        public IDataDomain _getOverlayDomain()
        {
            if (this._overlayDomain == null)
                this._overlayDomain = this._calculateOverlayDomains(this._overlayDomains);

            return this._overlayDomain;
        }

        /// <summary>
        /// Finds the first content encoding definition whose field name equals the token, and
        /// returns null if there is none. It then searches the merged dimensions from last to first
        /// for values exactly equal to the tick. Each match is asked for the token using that
        /// definition's aggregate, and the first non-null answer wins.
        /// </summary>
        public DataValueType _getTokenValue(string token, double tick)
        {
            var tokenValue = _contentEncodingDefinitions.FirstOrDefault(_ => _._dataFieldDefinition._dataField._name == token);
            if (tokenValue == null)
                return null;

            var dimensions = _getDimensions();
            var reversedDimensions = dimensions.slice().reverse();
            foreach (var dimension in reversedDimensions)
            {
                foreach(var dimensionValue in dimension._dimensionValues())
                {
                    if (dimensionValue._value() == tick)
                    {
                        var valueOrNull = dimensionValue._getTokenValue(token, tokenValue._aggregate);
                        if (valueOrNull != null)
                            return valueOrNull;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the keys of the last dimension's first value that equals the tick, or an empty
        /// list if none does. Unlike the other tick lookups, this one compares with
        /// _NumberEqualityComparer instead of ==.
        /// </summary>
        public List<DataValueType> _getLabelKeys(double tick)
        {
            var dimensions = _getDimensions();
            foreach (var dimension in dimensions.slice().reverse())
            {
                foreach (var dimensionValue in dimension._dimensionValues())
                {
                    if (_NumberEqualityComparer._numberEqualityComparer._equalsWith(tick, dimensionValue._value()))
                        return dimensionValue._keys;
                }
            }

            return new List<DataValueType>();
        }

        /// <summary>
        /// With no keys, returns the format of the first data field of the last dimension that has
        /// a definition and at least one field. With keys, it looks only at category-encoded
        /// dimensions, from last to first.
        /// </summary>
        public string _getLabelFormat(List<DataValueType> keys)
        {
            if (keys.Count == 0)
            {
                var reversedDimensions = this._getDimensions().slice().reverse();

                foreach (var dimension in reversedDimensions)
                {
                    var dimensionDefinition = dimension._getDefinition();
                    if (dimensionDefinition != null)
                    {
                        foreach (var encodingFieldDefinition in dimensionDefinition._getDataFieldDefinitions())
                        {
                            return encodingFieldDefinition._format;
                        }
                    }
                }
            }
            else
            {
                // The key count minus one indexes the dimension's fields in reverse order. For
                // example, two keys and fields [a, b, c] give index 1 in [c, b, a], which is b.
                var reversedKeysLength = keys.Count - 1;
                var reversedDimensions = this._getDimensions().slice().reverse();
                foreach (var dimension in reversedDimensions)
                {
                    var dimensionDefinition = dimension._getDefinition();
                    if (dimensionDefinition != null)
                    {
                        if (dimensionDefinition._getEncodingDefinition() is ICategoryEncodingDefinition)
                        {
                            var dimensionFieldDefinitions = dimensionDefinition._getDataFieldDefinitions().slice().reverse();
                            foreach (var encodingFieldDefinition in dimensionFieldDefinitions)
                            {
                                // A dimension with too few fields is passed over and the next one
                                // is tried. If no dimension matches, the result is null.
                                if (reversedKeysLength < dimensionFieldDefinitions.Count)
                                {
                                    return dimensionFieldDefinitions.get(reversedKeysLength)._format;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }
    }
}
