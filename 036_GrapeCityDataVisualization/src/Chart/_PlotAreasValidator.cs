/*
 * Fills in missing row and column indexes on plot area options and drops those whose row and
 * column pair is already taken. Items are changed in place: a missing row becomes the item's list
 * index and a missing column becomes 0. For example, three items with neither set end up at (0,0),
 * (1,0) and (2,0). Each dropped duplicate is reported with ErrorCode.Repeat, and a null or empty
 * input gives an empty list.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PlotAreasValidator : _BaseValidator<List<IPlotAreaOption>>
    {
        public _PlotAreasValidator(bool strictMode)
            : base(strictMode)
        {
        }
        public override List<IPlotAreaOption> validate(List<IPlotAreaOption> value, string propName, object instance)
        {
            List<IPlotAreaOption> result = new List<IPlotAreaOption>();
            if (value == null || value.Count == 0)
            {
                return result;
            }
            // Never changed, so every defaulted column is 0.
            int col = 0;
            for (int i = 0; i < value.Count; i++)
            {
                IPlotAreaOption item = value.get(i);
                if (item.row == null)
                {
                    item.row = i;
                }
                if (item.column == null)
                {
                    item.column = col;
                }
                var repeat = false;
                // Compares against kept items only, so the first item at a position wins; two
                // items that both have row 0 and no column both become (0,0), and the second is
                // dropped.
                foreach (var a in result)
                {
                    if (a.row != item.row)
                    {
                        continue;
                    }
                    if (a.column == item.column)
                    {
                        this._processError<List<IPlotAreaOption>>(result, propName, instance, ErrorCode.Repeat);
                        repeat = true;
                    }
                }

                if (!repeat)
                {
                    result.push(item);
                }
            }
            return result;
        }
    }
}
