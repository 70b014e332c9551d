/*
 * Builds the detail encoding list for Cartesian plots with the single-data-field detail builder as
 * its only builder, and filters the results so that grouping encodings do not clash. Options are
 * handled in order. Null results and definitions that are not single-data-field are dropped. At
 * most one cluster-or-stack group and at most one mirror group are kept, and the mirror group is
 * moved to the front.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianDetailEncodingDefinitionListBuilder : _DetailEncodingDefinitionListBuilder
    {
        public _CartesianDetailEncodingDefinitionListBuilder()
            : base(new List<IDetailEncodingDefinitionBuilder>()
            { _SingleDataFieldDetailEncodingDefinitionBuilder._detailEncodingDefinitionBuilder }, true)
        {

        }

        /// <summary>
        /// Shared default that the Cartesian encodings builder uses when it is given no detail list
        /// builder.
        /// </summary>
        public static readonly _CartesianDetailEncodingDefinitionListBuilder _detailEncodingDefinitionListBuilder = new _CartesianDetailEncodingDefinitionListBuilder();

        public override List<IDetailEncodingDefinition> _buildDetailEncodingDefinitions(
            IPlotDefinition plotDefinition,
            List<IDetailEncodingOption> encodingOptions)
        {
            var dataFieldEncodingDefinitions = new List<IDetailEncodingDefinition>();

            // Null or empty options give an empty list, not null.
            if (encodingOptions != null && encodingOptions.Count > 0)
            {
                foreach (var encodingOption in encodingOptions)
                {
                    var encodingDefinition = _buildDetailEncodingDefinition(plotDefinition, encodingOption);

                    if (encodingDefinition != null)
                    {
                        if (encodingDefinition is ISingleDataFieldDetailEncodingDefinition)
                        {
                            var singleDataFieldEncodingDefinition = encodingDefinition as ISingleDataFieldDetailEncodingDefinition;

                            // Cluster and stack groups count as one kind. The first one kept wins
                            // and any later cluster or stack group is skipped, so a stack group
                            // followed by a cluster group keeps only the stack group.
                            if (singleDataFieldEncodingDefinition is IClusterGroupDetailEncodingDefintion || singleDataFieldEncodingDefinition is IStackGroupDetailEncodingDefintion)
                            {
                                var otherDefinition = dataFieldEncodingDefinitions.some(p => p is IClusterGroupDetailEncodingDefintion || p is IStackGroupDetailEncodingDefintion);

                                if (otherDefinition)
                                {
                                    continue;
                                }
                                else
                                {
                                    dataFieldEncodingDefinitions.push(singleDataFieldEncodingDefinition);
                                }
                            }
                            else if (singleDataFieldEncodingDefinition is IMirrorGroupDetailEncodingDefinition)
                            {
                                var otherDefinition = dataFieldEncodingDefinitions.some(p => p is IMirrorGroupDetailEncodingDefinition);

                                if (!otherDefinition)
                                {
                                    // Unshift puts the mirror group first, ahead of the details
                                    // added before it; a second mirror group is dropped.
                                    dataFieldEncodingDefinitions.unshift(singleDataFieldEncodingDefinition);
                                }
                            }
                            else
                            {
                                // All other single-field details are appended in option order,
                                // with no duplicate check.
                                dataFieldEncodingDefinitions.push(singleDataFieldEncodingDefinition);
                            }


                        }
                    }
                }
            }

            return dataFieldEncodingDefinitions;
        }
    }
}
