/*
 * Resolves each field listed in an encoding option into a data field definition, pairing it with
 * the label at the same position, and returns the results in reverse order.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _HierarchicalDataFieldDefinitionListBuilder
    {
        public List<IDataFieldDefinition> _buildHierarchicalDataFieldDefinitionList(IEncodingOption encodingOption, IDataSchema dataSchema)
        {
            var dataFieldDefinitionList = new List<IDataFieldDefinition>();

            var fields = _EscapedCharacterStringUtility._split(encodingOption.field, "");
            // With no label text, an empty list is used, so every field gets a null label and
            // falls back to its name.
            var labels = (encodingOption.label != null ? (encodingOption.label).split("") : new List<string>());
            int i;
            int count;

            for (i = 0, count = fields.Count; i < count; i += 1)
            {
                // Labels are matched by index. For fields a, b, c with labels x, y, field c gets a
                // null label and uses its own name.
                var dataFieldDefinition = _DataFieldDefinitionBuilder._dataFieldDefinitionBuilder._buildDataFieldDefinition((fields).get(i), dataSchema, i < labels.Count ? (labels).get(i) : null);
                // A field that cannot be resolved is dropped rather than kept as a null entry.
                // Labels still match by original index, but the list can end up shorter than the
                // field count.
                if (dataFieldDefinition != null)
                {
                    (dataFieldDefinitionList).push(dataFieldDefinition);
                }
            };

            (dataFieldDefinitionList).reverse();
            // The list was reversed in place just before this. With fields a, b, c all resolved,
            // the result is c, b, a.
            return dataFieldDefinitionList;
        }

        /// <summary>
        /// This builder has no fields, so one shared instance serves every call.
        /// </summary>
        public static readonly _HierarchicalDataFieldDefinitionListBuilder _dataFieldDefinitionListBuilder = new _HierarchicalDataFieldDefinitionListBuilder();
    }
}
