/*
 * Holds the slots that an encodings definition builder fills: one legend definition per legend
 * kind, plus lists for text and tooltip entries. Both lists start empty, so a context that has not
 * been filled yields empty lists rather than null.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _EncodingsDefinitionContext : IEncodingsDefinitionContext
    {
        public _EncodingsDefinitionContext()
        {
            _textEncodingDefinitions = new List<IAggregateFieldEncodingDefinition>();
            _tooltipEncodingDefinitions = new List<IAggregateFieldEncodingDefinition>();
        }
        public ILegendDefinition _colorEncodingDefinition { get; set; }
        public ILegendDefinition _shapeEncodingDefinition { get; set; }
        public ILegendDefinition _sizeEncodingDefinition { get; set; }
        public ILegendDefinition _backgroundColorEncodingDefinition { get; set; }
        public ILegendDefinition _lightnessEncodingDefinition { get; set; }
        public List<IAggregateFieldEncodingDefinition> _textEncodingDefinitions { get; set; }
        public List<IAggregateFieldEncodingDefinition> _tooltipEncodingDefinitions { get; set; }
    }
}
