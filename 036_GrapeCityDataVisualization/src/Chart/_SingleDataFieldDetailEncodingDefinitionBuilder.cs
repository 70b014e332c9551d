/*
 * Builds a single-field detail encoding from an option, using only the first name in the field
 * string and the first label, if there is one. The concrete class is chosen from the option's
 * group: cluster, stack and mirror each get their own subclass, and any other group gets the plain
 * single-field definition. Returns null when the option has no field or when the first name does
 * not resolve against the data schema.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SingleDataFieldDetailEncodingDefinitionBuilder : IDetailEncodingDefinitionBuilder
    {
        public static readonly _SingleDataFieldDetailEncodingDefinitionBuilder _detailEncodingDefinitionBuilder = new _SingleDataFieldDetailEncodingDefinitionBuilder();
        public IDetailEncodingDefinition _buildDetailEncodingDefinition(IPlotDefinition plotDefinition, IDetailEncodingOption option)
        {
            if (option.field == null)
            {
                return null;
            }
            ISortEncodingOption sortEncodingOption = option.sort;
            // The sort is resolved against the whole field string, before it is split.
            ISortDefinition sortDefinition = _SortDefinitionBuilder._sortDefinitionBuilder._buildSortDefinition(sortEncodingOption, plotDefinition._dataSchema, option.field);
            List<string> fields = _EscapedCharacterStringUtility._split(option.field, PredefinedCharacters._sameLevelSplitSeparatorString);
            // Labels use a plain split rather than the escape-aware split used for fields. With no
            // label the list is empty, and the field gets a null label.
            List<string> labels = option.label != null ? option.label.split(PredefinedCharacters._sameLevelSplitSeparatorString) : new List<string>();
            if (fields.Count > 0)
            {
                IDataFieldDefinition dataFieldDefinition = _DataFieldDefinitionBuilder._dataFieldDefinitionBuilder._buildDataFieldDefinition(fields.get(0), plotDefinition._dataSchema, labels.Count > 0 ? labels.get(0) : null);
                if (dataFieldDefinition != null)
                {
                    // The same option.group is also passed to the constructor, so each subclass's
                    // stored group matches its type.
                    switch (option.group)
                    {
                        case Group.Cluster:
                            return new _ClusterGroupDetailEncodingDefinition(plotDefinition, dataFieldDefinition, option.group, option.excludeNulls, sortDefinition);
                        case Group.Stack:
                            return new _StackGroupDetailEncodingDefinition(plotDefinition, dataFieldDefinition, option.group, option.excludeNulls, sortDefinition);
                        case Group.Mirror:
                            return new _MirrorGroupDetailEncodingDefinition(plotDefinition, dataFieldDefinition, option.group, option.excludeNulls, sortDefinition);
                        default:
                            return new _SingleDataFieldDetailEncodingDefinition(plotDefinition, dataFieldDefinition, option.group, option.excludeNulls, sortDefinition);
                    }
                }
            }
            return null;
        }
    }
}
