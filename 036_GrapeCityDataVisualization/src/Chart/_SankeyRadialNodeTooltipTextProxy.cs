/*
 * Resolves tooltip tokens for a radial Sankey node view. "category" and "weight" read the node
 * itself, while "incomes" and "outcomes" use an index to pick one flow, whose path then selects
 * its category or weight. Each result is wrapped in a _DataValueInfo with the proxy's string
 * formatting.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyRadialNodeTooltipTextProxy : _SankeyNodeTooltipTextProxy<ISankeyRadialNodeView>
    {
        public _SankeyRadialNodeTooltipTextProxy(ISankeyRadialNodeView nodeView, IStringFormatting stringFormatting = default) : base(nodeView, stringFormatting)
        {
        }

        /// <summary>
        /// A null or unknown token, or incomes or outcomes without an index, yields null.
        /// </summary>
        public override IValue getTokenValue(string token, string path, double? index)
        {
            if (token == null)
            {
                return null;
            }

            if (token == "category")
            {
                return new _DataValueInfo(_nodeView._value, _stringFormatting);
            }
            else if (token == "weight")
            {
                return new _DataValueInfo(_nodeView._weight(), _stringFormatting);
            }
            else if (token == "incomes" && index != null)
            {
                // The double index is cast to int, so 1.0 selects the second incoming flow.
                return GetFlowTokenValue(_nodeView._incomes.get((int)index), path, true, _stringFormatting);
            }
            else if (token == "outcomes" && index != null)
            {
                return GetFlowTokenValue(_nodeView._outcomes.get((int)index), path, false, _stringFormatting);
            }
            return null;
        }

        /// <summary>
        /// For incoming flows (isLink true), the category is the source node's value; for outgoing
        /// flows it is the target's. A null flow or any other path gives null.
        /// </summary>
        private IValue GetFlowTokenValue(ISankeyRadialFlowView nodeViewflow, string path, bool isLink, IStringFormatting stringFormatting)
        {
            if (nodeViewflow != null)
            {
                if (path == "category")
                {
                    return new _DataValueInfo(isLink ? nodeViewflow._source._value : nodeViewflow._target._value, stringFormatting);
                }
                else if (path == "weight")
                {
                    return new _DataValueInfo((DataValueType)nodeViewflow._weight, stringFormatting);
                }
            }
            return null;
        }
    }
}
