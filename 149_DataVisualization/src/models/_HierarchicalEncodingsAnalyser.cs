/*
 * Turns encoding options into definitions for hierarchical points, keeping only value, detail and
 * color. Category dimension, shape and size yield nothing. For values and details only the first
 * option is used, so any later options are ignored.
 */
using DataVisualization.options;
using System.Collections.Generic;

namespace DataVisualization.models
{
    class _HierarchicalEncodingsAnalyser : _EncodingsAnalyser
    {
        public _HierarchicalEncodingsAnalyser(Dictionary<string, _FieldInfo> fields): base(fields)
        {
        }

        protected override _CategoriedDimensionDefinition _createCategoriedDimensionDefinition(ICategoryEncodingOption option)
        {
            return null;
        }

        protected override List<IValueDefinition> _createValueDefinitions(List<_ValueAggregateEncodingOption> options)
        {
            var defs = new List<IValueDefinition>();
            if (options != null && options.Count > 0)
            {
                // Only options[0] is parsed. The list ends up with one definition, or none when
                // parsing returns null.
                var def = _createValueDefinition(options[0]);
                if (def != null)
                {
                    defs.Add(def);
                }
            }
            return defs;
        }

        protected override IValueDefinition _createValueDefinition(IValueAggregateEncodingOption option)
        {
            return _AggregateValueDefinition._parse(option, _fields());
        }

        protected override List<_DetailDefinition> _createDetailDefinitions(List<_DetailEncodingOption> options)
        {
            var defs = new List<_DetailDefinition>();
            if (options != null && options.Count > 0)
            {
                var def = _createDetailDefinition(options[0]);
                // A detail definition is kept only if it is a _HierarchicalFieldsDetailDefinition.
                // The base point code reads its ordered field definitions as tree levels.
                if (def != null && def is _HierarchicalFieldsDetailDefinition)
                {
                    defs.Add((_HierarchicalFieldsDetailDefinition)def);
                }
            }
            return defs;
        }

        protected override _DetailDefinition _createDetailDefinition(IDetailEncodingOption option)
        {
            return _HierarchicalFieldsDetailDefinition._parse(option, _fields());
        }

        protected override _LegendDefinition _createColorDefinition(IColorEncodingOption option, ILegendOption legendOption)
        {
            // The legend option is not used. Color comes only from the encoding, and a missing
            // encoding gives no color legend.
            if (option == null) { return null; }
            return _HierarchicalLegendDefinition._parse(option, _fields());
        }

        protected override _LegendDefinition _createShapeDefinition(IShapeEncodingOption option)
        {
            return null;
        }

        protected override _LegendDefinition _createSizeDefinition(ISizeEncodingOption option)
        {
            return null;
        }
    }
}
