/*
 * Holds the finished encodings of a parallel plot. The category, the five legend-style encodings
 * and the text and tooltip lists go to the shared encodings base, while the detail and value
 * encodings are kept here as arrays. The parallel encodings builder creates instances from a
 * filled context.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ParallelEncodingsDefinition : _EncodingsDefinition<
                                        IParallelCategoryEncodingDefinition,
                                        ILegendDefinition,
                                        ILegendDefinition,
                                        ILegendDefinition,
                                        ILegendDefinition,
                                        ILegendDefinition>,
                                        IParallelEncodingsDefinition,
                                        IEncodingsDefinition
    {
        /// <summary>
        /// Detail encodings in the order the detail list builder produced them, set once in the
        /// constructor.
        /// </summary>
        public IDetailEncodingDefinition[] _detailEncodingDefinitions { get; private set; }
        /// <summary>
        /// When built by _ParallelEncodingsDefinitionBuilder, this holds at most one entry: the
        /// definition made from the first value option.
        /// </summary>
        public IValueEncodingDefinition[] _valueEncodingDefinitions { get; private set; }

        public _ParallelEncodingsDefinition(
                    IParallelCategoryEncodingDefinition categoryEncodingdefinition,
                    List<IDetailEncodingDefinition> detailEncodingDefinitions,
                    List<IValueEncodingDefinition> valueEncodingDefinitions,
                    ILegendDefinition colorEncodingDefinition,
                    ILegendDefinition shapeEncodingDefinition,
                    ILegendDefinition sizeEncodingDefinition,
                    ILegendDefinition backgroundColorEncodingDefinition,
                    ILegendDefinition lightnessEncodingDefinition,
                    List<IAggregateFieldEncodingDefinition> textEncodingDefinitions,
                    List<IAggregateFieldEncodingDefinition> tooltipEncodingDefinitions)
            : base(
                  categoryEncodingdefinition,
                  colorEncodingDefinition,
                  shapeEncodingDefinition,
                  sizeEncodingDefinition,
                  backgroundColorEncodingDefinition,
                  lightnessEncodingDefinition,
                  textEncodingDefinitions,
                  tooltipEncodingDefinitions)
        {
            // Only the detail and value lists are turned into arrays here; the text and tooltip
            // lists reach the base as lists.
            this._detailEncodingDefinitions = detailEncodingDefinitions.toArray();
            this._valueEncodingDefinitions = valueEncodingDefinitions.toArray();
        }
    }
}
