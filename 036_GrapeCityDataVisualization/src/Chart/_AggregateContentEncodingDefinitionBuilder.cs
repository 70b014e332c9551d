/*
 * Builds an aggregate field encoding from a content encoding option. When the field passes the
 * type check, the field text is split and its first part is resolved against the plot's data
 * schema by the shared data field definition builder. The resolved definition is then wrapped
 * together with the option's aggregate. Any failed step gives null.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AggregateContentEncodingDefinitionBuilder : IContentEncodingDefinitionBuilder<IAggregateFieldEncodingDefinition>
    {
        public IAggregateFieldEncodingDefinition _buildContentEncodingDefinition(IPlotDefinition plotDefinition, IContentEncodingOption option)
        {
            if (Functions.TypeOf((DataValueType)option.field) == "")
            {
                var fields = _EscapedCharacterStringUtility._split(option.field, "");
                // With no label, an empty list is used, so the lookup below passes a null label.
                var labels = (option.label != null ? (option.label).split("") : new List<string>());
                if (fields.Count > 0)
                {
                    // Only the first field and the first label are used and any extra ones are
                    // ignored. A null label makes the definition fall back to the field's name.
                    var dataFieldDefinition = _DataFieldDefinitionBuilder._dataFieldDefinitionBuilder._buildDataFieldDefinition((fields).get(0), plotDefinition._dataSchema, labels.Count > 0 ? (labels).get(0) : null);
                    if (dataFieldDefinition != null)
                    {
                        // _toNonNullEnum receives default(Aggregate) as its fallback for the
                        // option's aggregate.
                        return new _AggregateFieldEncodingDefinition(plotDefinition, dataFieldDefinition, _NativeExtension._toNonNullEnum<Aggregate>(option.aggregate, default(Aggregate)));
                    }
                };
            };

            // This is reached when the type check fails, no field part exists, or the field cannot
            // be resolved in the schema.
            return null;
        }

        /// <summary>
        /// The builder has no fields, so this one shared instance can serve every call.
        /// </summary>
        public static readonly _AggregateContentEncodingDefinitionBuilder _contentEncodingDefinitionBuilder = new _AggregateContentEncodingDefinitionBuilder();
    }
}
