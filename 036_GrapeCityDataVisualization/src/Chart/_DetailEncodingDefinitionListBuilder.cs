/*
 * Turns a list of detail encoding options into detail encoding definitions by trying a fixed,
 * ordered chain of builders on each option. Each option is offered to the builders in turn, and
 * the first non-null result is kept. Options that no builder accepts are dropped. A flag set at
 * construction limits the work to the first option only.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DetailEncodingDefinitionListBuilder : IDetailEncodingDefinitionListBuilder
    {
        /// <summary>
        /// Order matters: an earlier builder that accepts an option hides every later builder for
        /// that option.
        /// </summary>
        private readonly List<IDetailEncodingDefinitionBuilder> _detailEncodingDefinitionBuilders;
        /// <summary>
        /// When true, only option 0 is built, and if it yields null the result is empty even if
        /// later options would resolve.
        /// </summary>
        private readonly bool _onlyChooseFirstDefinition;

        public _DetailEncodingDefinitionListBuilder(List<IDetailEncodingDefinitionBuilder> detailEncodingDefinitionBuilders, bool onlyChooseFirstDefinition = false)
        {
            _detailEncodingDefinitionBuilders = detailEncodingDefinitionBuilders;
            _onlyChooseFirstDefinition = onlyChooseFirstDefinition;
        }
        /// <summary>
        /// Returns null when every builder returns null, which includes the case of an empty
        /// builder list.
        /// </summary>
        protected IDetailEncodingDefinition _buildDetailEncodingDefinition(IPlotDefinition plotDefinition, IDetailEncodingOption option)
        {
            foreach (IDetailEncodingDefinitionBuilder detailEncodingDefinitionBuilder in _detailEncodingDefinitionBuilders)
            {
                IDetailEncodingDefinition detailEncodingDefinition = detailEncodingDefinitionBuilder._buildDetailEncodingDefinition(plotDefinition, option);
                if(detailEncodingDefinition != null)
                {
                    return detailEncodingDefinition;
                }
            }
            return null;
        }

        /// <summary>
        /// Never returns null; with no options, or none that resolve, the returned list is empty.
        /// </summary>
        public virtual List<IDetailEncodingDefinition> _buildDetailEncodingDefinitions(IPlotDefinition plotDefinition, List<IDetailEncodingOption> encodingOptions)
        {
            List<IDetailEncodingDefinition> detailEncodingDefinitions = new List<IDetailEncodingDefinition>();
            if (_onlyChooseFirstDefinition)
            {
                if (encodingOptions.Count > 0)
                {
                    IDetailEncodingDefinition detailEncodingDefinition = _buildDetailEncodingDefinition(plotDefinition, encodingOptions.get(0));
                    if (detailEncodingDefinition != null)
                    {
                        detailEncodingDefinitions.push(detailEncodingDefinition);
                    }
                }
            }
            else
            {
                foreach (var encodingOption in encodingOptions)
                {
                    IDetailEncodingDefinition detailEncodingDefinition = _buildDetailEncodingDefinition(plotDefinition, encodingOption);
                    if (detailEncodingDefinition != null)
                    {
                        detailEncodingDefinitions.push(detailEncodingDefinition);
                    }
                }
            }
            return detailEncodingDefinitions;
        }
    }
}
