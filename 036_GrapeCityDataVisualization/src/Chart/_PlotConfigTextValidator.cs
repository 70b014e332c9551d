/*
 * Makes sure the plot text list holds an entry whose scope is series.text. When the list is empty
 * or has no such entry, a new _PlotConfigTextOption built with null arguments is appended. The
 * same list is changed and returned, and it must not be null.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PlotConfigTextValidator : _BaseValidator<List<IPlotConfigTextOption>>
    {
        public _PlotConfigTextValidator(bool strictMode = true)
            : base(strictMode)
        {
        }

        public override List<IPlotConfigTextOption> validate(List<IPlotConfigTextOption> texts, string propName, object instance)
        {
            if (texts.Count == 0)
            {
                texts.push(new _PlotConfigTextOption(null, null));
            }
            else
            {
                // Only the first match matters; entries with other scopes, and extra series.text
                // entries, are kept as they are.
                var foundText = false;
                foreach (var item in texts)
                {
                    if (item.scope == "series.text")
                    {
                        foundText = true;
                        break;
                    }
                }

                if (!foundText)
                {
                    texts.push(new _PlotConfigTextOption(null, null));
                }
            }

            return texts;
        }
    }
}
