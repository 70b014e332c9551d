/*
 * Provides the abstract base for hierarchical plots, plus a colour legend definition and the
 * plugin that builds it. The plot definition caches the first value encoding and the first detail
 * encoding, typed to their hierarchical interfaces, when _buildEncodings runs; until then both
 * accessors return null. The legend builder, exposed as a plugin, splits a slash-separated field
 * option into data field definitions and wraps them in a legend whose equality also compares those
 * fields.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _HierarchicalPlotDefinition<TLayoutDefinition> : _BasePlotDefinition<TLayoutDefinition, IHierarchicalEncodingsDefinition>, IHierarchicalPlotDefinition where TLayoutDefinition : ILayoutDefinition
    {
        /// <summary>
        /// A hierarchical plot: its data is built into a tree of points, its encodings by the
        /// hierarchical encodings builder, and its legend symbols by the hierarchical symbol builder.
        /// </summary>
        protected _HierarchicalPlotDefinition(TLayoutDefinition layoutDefinition, IDataSchema schema, GrapeCity.DataVisualization.Options.IPlotOption option, IPlotViewBuilder plotViewBuilder)
            : base(layoutDefinition, schema, option, plotViewBuilder, new _HierarchicalPlotDataBuilder(), new _HierarchicalEncodingsDefinitionBuilder(), new _HierarchicalLegendSymbolViewBuilder())
        {
        }

        /// <summary>
        /// Returns null until _buildEncodings has run, or when the first value encoding is not an
        /// aggregate one.
        /// </summary>
        public IAggregateValueEncodingDefinition _valueDefinition()
        {
            return _valueDefinition_;
        }

        /// <summary>
        /// Returns null until _buildEncodings has run, or when the first detail encoding is not a
        /// hierarchical one.
        /// </summary>
        public IHierarchicalDetailEncodingDefinition _detailDefinition()
        {
            return _detailDefinition_;
        }

        protected override IHierarchicalEncodingsDefinition _createEmptyEncodingsDefinition()
        {
            // Matches what an untouched context yields: empty lists, null for all five legend
            // channels, and empty text and tooltip lists.
            return new _HierarchicalEncodingsDefinition(new List<IDetailEncodingDefinition>(), new List<IValueEncodingDefinition>(),null,null,null,null,null,new List<IAggregateFieldEncodingDefinition>(),new List<IAggregateFieldEncodingDefinition>());
        }

        /// <summary>
        /// Reads _encodingsDefinition, so it must run after that is set. Only index 0 of each list
        /// is checked; if the first entry has the wrong interface, the cached field is left as it
        /// was and later entries are not searched.
        /// </summary>
        protected void _buildEncodings()
        {
            var e = _encodingsDefinition;
            if (e._valueEncodingDefinitions != null)
            {
                if (e._valueEncodingDefinitions.Count > 0)
                {
                    var encodingDefinition = e._valueEncodingDefinitions.@get(0);
                    if (encodingDefinition is IAggregateValueEncodingDefinition)
                    {
                        _valueDefinition_ = encodingDefinition as IAggregateValueEncodingDefinition;
                    }
                }
            }
            if (e._detailEncodingDefinitions != null)
            {
                if (e._detailEncodingDefinitions.Count > 0)
                {
                    var encodingDefinition = e._detailEncodingDefinitions.@get(0);
                    if (encodingDefinition is IHierarchicalDetailEncodingDefinition)
                    {
                        _detailDefinition_ = encodingDefinition as IHierarchicalDetailEncodingDefinition;
                    }
                }
            }
        }

        public override string _getDataModelType()
        {
            return "";
        }
        
        private IAggregateValueEncodingDefinition _valueDefinition_;

        private IHierarchicalDetailEncodingDefinition _detailDefinition_;
    }

    public class _HierarchicalLegendEncodingDefinition : _LegendEncodingDefinition, IHierarchicalLegendEncodingDefinition
    {
        /// <summary>
        /// The two string arguments are empty and two other base arguments are null, so instances
        /// differ only in plot, legend type, field list and legend data model builder.
        /// </summary>
        public _HierarchicalLegendEncodingDefinition(IPlotDefinition plotDefinition, LegendType type, List<IDataFieldDefinition> dataFieldDefinitions, ILegendDataModelBuilder legendDataModelBuilder):base(plotDefinition, type, "", "", null, legendDataModelBuilder, null)
        {
            _dataFieldDefinitions = dataFieldDefinitions;
        }

        /// <summary>
        /// May be null: the builder passes null when the option has no field or none of its fields
        /// resolve.
        /// </summary>
        public List<IDataFieldDefinition> _dataFieldDefinitions { get; private set; }

        /// <summary>
        /// Equal only when the base comparison agrees and the other legend is also hierarchical
        /// with an equal field list; a legend of another kind is never equal, even if the base
        /// comparison matches.
        /// </summary>
        public override bool equalsWith(ILegendDefinition definition)
        {
            if (!base.equalsWith(definition))
            {
                return false;
            }
            if (definition is IHierarchicalLegendEncodingDefinition)
            {
                var d = definition as IHierarchicalLegendEncodingDefinition;
                return _DataFieldDefinitionEqualityComparer._dataFieldDefinitionArrayEqualityComparer._equalsWith(_dataFieldDefinitions, d._dataFieldDefinitions);
            }
            return false;
        }
    }

    public class _HierarchicalLegendEncodingDefinitionBuilder : _LegendEncodingDefinitionBuilder, IPlugin
    {
        public string name
        {
            get
            {
                return _name;
            }
            private set
            {
                _name = value;
            }
        }

        public string type
        {
            get
            {
                return _type;
            }
            private set
            {
                _type = value;
            }
        }

        public double priority
        {
            get
            {
                return _priority;
            }
            private set
            {
                _priority = value;
            }
        }

        /// <summary>
        /// Answers only for the two names listed; any other name gets null.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == "ILegendEncodingDefinitionBuilder" || name == "IPlugin")
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// These three values are set only here, because the setters are private.
        /// </summary>
        public _HierarchicalLegendEncodingDefinitionBuilder()
        {
            name = "HierarchicalLegend";
            type = "color";
            priority = 1;
        }
        
        public override ILegendDefinition _buildLegendDefinition(IPlotDefinition plotDefinition, IEncodingOption option, ILegendAdopter adopter, IEncodingsDefinitionContext context, IConfigPluginOption pluginOption)
        {
            // Non-hierarchical plots, an undetermined legend type or a non-discrete type all yield
            // null.
            if (plotDefinition is IHierarchicalPlotDefinition)
            {
                var type = _legendType(option);
                if (!type.HasValue)
                {
                    return null;
                }
                var t = type.Value;
                if (t != LegendType.DISCRETE)
                {
                    return null;
                }
                if (option.field != null)
                {
                    // Fields are split on slash with escape handling, labels with a plain split,
                    // and the two are paired by index; for example, field a/b/c with label X/Y
                    // gives labels X, Y and null for c. Unresolved fields are dropped, but labels
                    // stay tied to the original index.
                    var fields = _EscapedCharacterStringUtility._split(option.field, "/");
                    var labels = option.label != null ? option.label.split("/") : new List<string>();
                    var dataFieldDefinitions = new List<IDataFieldDefinition>();
                    for (var i = 0; i < fields.Count; i++)
                    {
                        var dataFieldDefinition = _DataFieldDefinitionBuilder._dataFieldDefinitionBuilder._buildDataFieldDefinition(fields.@get(i), plotDefinition._dataSchema, i < labels.Count ? labels.@get(i) : null);
                        if (dataFieldDefinition != null)
                        {
                            dataFieldDefinitions.push(dataFieldDefinition);
                        }
                    }
                    if (dataFieldDefinitions.Count > 0)
                    {
                        return new _HierarchicalLegendEncodingDefinition(plotDefinition, t, dataFieldDefinitions, new _HierarchicalColorLegendBuilder());
                    }
                }
                // Reached when the field is null or none of its fields resolve; it still returns a
                // discrete legend, with a null field list.
                return new _HierarchicalLegendEncodingDefinition(plotDefinition, LegendType.DISCRETE, null, new _HierarchicalColorLegendBuilder());
            }
            return null;
        }

        /// <summary>
        /// Shared instance, so callers that use it reuse one builder.
        /// </summary>
        public static readonly _HierarchicalLegendEncodingDefinitionBuilder _defaultPlugin = new _HierarchicalLegendEncodingDefinitionBuilder();

        private string _name;

        private string _type;

        private double _priority;
    }
}
