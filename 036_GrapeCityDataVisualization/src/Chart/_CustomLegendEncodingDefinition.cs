/*
 * Holds a legend definition whose items come from an explicit list of legend item options rather
 * than from a data field, and compares two such definitions. The base class gets the plot, legend
 * type, label, sort definition and data model builder, with no final argument. The item list is
 * kept here and returned unchanged by _getCustomLegendItems.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CustomLegendEncodingDefinition : _LegendEncodingDefinition, ICustomLegendEncodingDefinition, ILegendDefinition, IEquatable<ILegendDefinition>, IQueryInterface
    {
        /// <summary>
        /// Items are kept in their configured order, and equalsWith compares them position by
        /// position. The same items in a different order make two definitions unequal.
        /// </summary>
        private readonly List<ILegendItemEncodingOption> _customLegendItems;

        public _CustomLegendEncodingDefinition(
            IPlotDefinition plotDefinition,
            LegendType type,
            List<ILegendItemEncodingOption> legendItems,
            string label,
            ISortDefinition sortDefinition,
            ILegendDataModelBuilder legendDataModelBuilder) 
            : base(plotDefinition,type, "", label, sortDefinition, legendDataModelBuilder, null)
        {
            // The list is stored by reference, so later changes to the caller's list show through
            // _getCustomLegendItems.
            this._customLegendItems = legendItems;
        }

        public List<ILegendItemEncodingOption> _getCustomLegendItems()
        {
            return this._customLegendItems;
        }

        public override bool equalsWith(ILegendDefinition definition)
        {
            // The base comparison runs first, and any difference it finds ends the check.
            if (!base.equalsWith(definition))
            {
                return false;
            }

            if (definition is ICustomLegendEncodingDefinition)
            {
                var definition1 = definition as ICustomLegendEncodingDefinition;
                // Sort definitions must both be absent, or both be present and equal by their own
                // equalsWith.
                if (this._sortDefinition == null && definition1._sortDefinition != null)
                {
                    return false;
                }

                if (this._sortDefinition != null && definition1._sortDefinition == null)
                {
                    return false;
                }

                if (this._sortDefinition != null && definition1._sortDefinition != null && !this._sortDefinition.equalsWith(definition1._sortDefinition))
                {
                    return false;
                }

                // The lists must match in length before the per-item loop runs.
                if (this._getCustomLegendItems().Count != definition1._getCustomLegendItems().Count)
                {
                    return false;
                }

                var itemEquals = false;
                for (var i = 0; i < this._getCustomLegendItems().Count; i += 1)
                {
                    // Two items match when their title and ruleType agree at the same index; no
                    // other item property is compared. For example, item A with rule r1 against
                    // item A with rule r2 fails on ruleType and ends the loop.
                    if (this._getCustomLegendItems().get(i).title != definition1._getCustomLegendItems().get(i).title)
                    {
                        itemEquals = false;
                        break;
                    }
                    else if (this._getCustomLegendItems().get(i).ruleType != definition1._getCustomLegendItems().get(i).ruleType)
                    {
                        itemEquals = false;
                        break;
                    }

                    itemEquals = true;
                }

                return itemEquals;
            }

            return false;
        }
    }
}
