/*
 * Makes sure the tooltip list holds an entry whose scope is series, appending a new
 * _PlotConfigTooltipOption built with null arguments when it has none. A null list is replaced by
 * a new one-entry list, while an empty or non-empty list is changed in place and returned.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PlotConfigTooltipArrayValidator : _BaseValidator<List<IPlotConfigTooltipOption>>
    {
        public _PlotConfigTooltipArrayValidator(bool strictMode = true)
            : base(strictMode)
        {
        }

        public override List<IPlotConfigTooltipOption> validate(List<IPlotConfigTooltipOption> tooltipArray, string propName, object instance)
        {
            if (tooltipArray == null)
            {
                tooltipArray = new List<IPlotConfigTooltipOption> { new _PlotConfigTooltipOption(null, null) };
            }
            else if (tooltipArray.Count == 0)
            {
                tooltipArray.push(new _PlotConfigTooltipOption(null, null));
            }
            else
            {
                // The scope must equal series exactly; a scope such as series.text does not count,
                // so a list holding only that still gets a default appended.
                var foundTooltip = false;
                foreach (var item in tooltipArray)
                {
                    if (item.scope == "series")
                    {
                        foundTooltip = true;
                        break;
                    }
                }

                if (!foundTooltip)
                {
                    tooltipArray.push(new _PlotConfigTooltipOption(null, null));
                }
            }

            return tooltipArray;
        }
    }
}
