/*
 * Checks a list of plot offset values in place and returns the same list. Null and Auto entries
 * are left as they are. Entries of any type other than Number are reported as OutOfRange but kept.
 * Number values are clamped to the range -1 to 1 with a LessThanMin or GreatThanMax report. The
 * list must not be null, since its Count is read first.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PlotConfigOffsetValidator : _BaseValidator<List<IValueOption>>
    {
        public _PlotConfigOffsetValidator(bool strictMode = true)
            : base(strictMode)
        {
        }

        public override List<IValueOption> validate(List<IValueOption> values, string propName, object instance)
        {
            // Walks from the last entry to the first; no entry is removed, so the order affects
            // only the order of the reports.
            for (var i = values.Count - 1; i >= 0; i--)
            {
                if (values.get(i) == null || values.get(i).type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Auto)
                {
                    continue;
                }

                if (values.get(i).type != global::GrapeCity.DataVisualization.Options.ValueOptionType.Number)
                {
                    this._processError(values.get(i), propName, instance, ErrorCode.OutOfRange);
                    continue;
                }
                
                if (values.get(i).value < -1)
                {
                    this._processError(values.get(i).value, propName, instance, ErrorCode.LessThanMinError, -1);
                    // For example, -2.5 is reported with limit -1 and stored as -1; likewise, 1.5
                    // is stored as 1 below.
                    values.get(i).value = -1;
                }

                if (values.get(i).value > 1)
                {
                    this._processError(values.get(i).value, propName, instance, ErrorCode.GreatThanMaxError, 1);
                    values.get(i).value = 1;
                }
            }

            return values;
        }
    }
}
