/*
 * Turns a plot's encoding options into the definitions a plot works with: category, values,
 * details, color, shape, size, text and tooltip. _analyse calls one factory per encoding against
 * the field dictionary given at construction and packs the results into one result object. Each
 * factory is protected and virtual, so a subclass can change how a single encoding is parsed and
 * keep the rest. Only the color factory also reads the plot area's legend options, and they decide
 * whether ranged color is tried first.
 */
using DataVisualization.options;
using System.Collections.Generic;
using DataVisualization.plugins;

namespace DataVisualization.models
{
    internal class _EncodingsAnalyser
    {
        /// <summary>
        /// Field descriptions keyed by name; every parse call receives this same dictionary, and
        /// the analyser itself only passes it on.
        /// </summary>
        private Dictionary<string, _FieldInfo> ___fields;

        public _EncodingsAnalyser(Dictionary<string, _FieldInfo> fields)
        {
            this.___fields = fields;
        }

        protected Dictionary<string, _FieldInfo> _fields()
        {
            return this.___fields;
        }

        /// <summary>
        /// Builds every definition in turn. The detail and value option lists must be non-null
        /// because their factories loop over them directly, while a null text or tooltip list just
        /// gives an empty list. Only the Color legend option is looked up and passed on.
        /// </summary>
        public tEncodingsAnalysisResult _analyse(DataVisualization.options.IPlotEncodingsOption option,List<_LegendOption> legendOptions)
        {
            var detailDefinitions = this._createDetailDefinitions(option.details);
            var categoryDefinition = this._createCategoriedDimensionDefinition(option.category);
            var valueDefinitions = this._createValueDefinitions(option.values);
            var colorDefinition = this._createColorDefinition(option.color, this._legendOption(legendOptions, LegendType.Color));
            var shapeDefinition = this._createShapeDefinition(option.shape);
            var sizeDefinition = this._createSizeDefinition(option.size);
            var textDefinitions = this._createTextDefinitions(option.text);
            var tooltipDefinitions = this._createTooltipDefinitions(option.tooltip);

            return new tEncodingsAnalysisResult()
            {
                categoryDefinition = categoryDefinition,
                valueDefinitions = valueDefinitions,
                detailDefinitions = detailDefinitions,
                colorDefinition = colorDefinition,
                shapeDefinition = shapeDefinition,
                sizeDefinition = sizeDefinition,
                textDefinitions = textDefinitions,
                tooltipDefinitions = tooltipDefinitions
            };
        }

        protected virtual _CategoriedDimensionDefinition _createCategoriedDimensionDefinition(ICategoryEncodingOption option)
        {
            return _CategoriedDimensionDefinition._parse(option, this._fields());
        }

        /// <summary>
        /// Options that parse to null are skipped, so the result can be shorter than the input, and
        /// it is empty for empty input.
        /// </summary>
        protected virtual List<IValueDefinition> _createValueDefinitions(List<_ValueAggregateEncodingOption> options)
        {
            List<IValueDefinition> definitions = new List<IValueDefinition>();
            foreach (var option in options)
            {
                var definition = _createValueDefinition(option);
                if (definition != null)
                {
                    definitions.Add(definition);
                }
            }
            return definitions;
        }

        protected virtual IValueDefinition _createValueDefinition(IValueAggregateEncodingOption option)
        {
            return _AggregateValueDefinition._parse(option, this._fields());
        }

        /// <summary>
        /// Uses the same skipping rule as the value list: options that parse to null are left out.
        /// </summary>
        protected virtual List<_DetailDefinition> _createDetailDefinitions(List<_DetailEncodingOption> options)
        {
            List<_DetailDefinition> definitions = new List<_DetailDefinition>();
            foreach (var option in options)
            {
                var definition = this._createDetailDefinition(option);
                if (definition != null)
                {
                    definitions.Add(definition);
                }
            }
            return definitions;
        }

        protected virtual _DetailDefinition _createDetailDefinition(IDetailEncodingOption option)
        {
            return _FieldDetailDefinition._parse(option, this._fields());
        }

        /// <summary>
        /// Returns the first kind that parses, in this order: itemized range, but only when the
        /// Color legend option has at least one range; then bin itemized range; then itemized
        /// value. For example, a Color legend option with an empty ranges list skips the first
        /// attempt entirely. Returns null when none of them parse.
        /// </summary>
        protected virtual _LegendDefinition _createColorDefinition(IColorEncodingOption option, ILegendOption legendOption)
        {
            if (legendOption!=null && legendOption.ranges!=null && legendOption.ranges.Count > 0)
            {
                // Wraps the option in MultiType because the range parser takes that form, while
                // the bin parser below takes the option directly.
                var resultDefinition = _ItemizedRangeLegendDefinition._parse(new MultiType(option), this._fields());
                if (resultDefinition != null)
                {
                    return resultDefinition;
                }
            }

            var definition = _BinItemizedRangeLegendDefinition._parse(option, this._fields());
            if (definition != null)
            {
                return definition;
            }

            var valueDefinition = _ItemizedValueLegendDefinition._parse(new MultiType(option), this._fields());
            if (valueDefinition != null)
            {
                return valueDefinition;
            }

            return null;
        }

        /// <summary>
        /// Shape and size each try one kind only, itemized value for shape and itemized range for
        /// size, and neither checks a legend option.
        /// </summary>
        protected virtual _LegendDefinition _createShapeDefinition(IShapeEncodingOption option)
        {
            return _ItemizedValueLegendDefinition._parse(new MultiType(option), this._fields());
        }

        protected virtual _LegendDefinition _createSizeDefinition(ISizeEncodingOption option)
        {
            return _ItemizedRangeLegendDefinition._parse(new MultiType(option), this._fields());
        }

        protected virtual List<_ContentDefinition> _createTextDefinitions(List<_AggregateEncodingOption> options)
        {
            List<_ContentDefinition> definitions = new List<_ContentDefinition>();
            if (options != null)
            {
                foreach (var option in options)
                {
                    var definition = this._createTextDefinition(option);
                    if (definition != null)
                    {
                        definitions.Add(definition);
                    }
                }
            }
            return definitions;
        }

        protected virtual _ContentDefinition _createTextDefinition(IAggregateEncodingOption option)
        {
            return _ContentDefinition._parse(option, this._fields());
        }

        /// <summary>
        /// Parses the same way as text, through _ContentDefinition, so text and tooltip differ only
        /// in which option list they read; a subclass can override either one.
        /// </summary>
        protected virtual List<_ContentDefinition> _createTooltipDefinitions(List<_AggregateEncodingOption> options)
        {
            List<_ContentDefinition> definitions = new List<_ContentDefinition>();
            if (options != null)
            {
                foreach (var option in options)
                {
                    var definition = this._createTooltipDefinition(option);
                    if (definition != null)
                    {
                        definitions.Add(definition);
                    }
                }
            }
            return definitions;
        }

        protected virtual _ContentDefinition _createTooltipDefinition(IAggregateEncodingOption option)
        {
            return _ContentDefinition._parse(option, this._fields());
        }

        /// <summary>
        /// Returns the first legend option whose type matches, so with two Color entries only the
        /// earlier one counts; a null or empty list, or no match, gives null.
        /// </summary>
        private ILegendOption _legendOption(List<_LegendOption> legendOptions,LegendType type)
        {
            if (legendOptions != null)
            {
                if (legendOptions.Count > 0)
                {
                    foreach (var option in legendOptions)
                    {
                        if (option.type == type)
                        {
                            return option;
                        }
                    }
                }
            }
            return null;
        }
    }
}
