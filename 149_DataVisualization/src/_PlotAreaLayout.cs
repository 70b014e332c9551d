/*
 * Places each plot-area view in a grid cell. _layout finds the largest row and column index among
 * the views and sizes every column and row with _calculateLengths. It then sums the lengths before
 * each view's cell to get that cell's offset and passes the cell rectangle to the view's own
 * _layout. _calculateLengths gives fixed pixel lengths first and shares what remains among
 * weighted segments. _parseOption turns a string or double setting into one of these length units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataVisualization.models;
using DataVisualization.options;
using DataVisualization.plugins;

namespace DataVisualization
{
    // PlotArea's Content Layout 
    internal class _PlotAreaLayout
    {
        /// <summary>
        /// Supplies the configured column widths and row heights, read through
        /// _PlotAreaLayoutOption.GetSide on every _layout call.
        /// </summary>
        private _PlotAreaLayoutOption ___option;

        public _PlotAreaLayout(_PlotAreaLayoutOption option)
        {
            ___option = option;
        }

        //layout group
        public void _layout(IRender engine, System.Drawing.RectangleF rectangle, List<_PlotAreaView> plotAreaViews)
        {
            // NaN marks that no view has been seen yet. After the loop each value holds the
            // largest zero-based index, so an empty list leaves NaN and the method returns without
            // laying anything out.
            double rows = double.NaN;
            double columns = double.NaN;

            foreach (_PlotAreaView view in plotAreaViews)
            {
                _PlotAreaOption option = view._option();

                columns = double.IsNaN(columns) ? option.column : Math.Max(columns, option.column);
                rows = double.IsNaN(rows) ? option.row : Math.Max(rows, option.row);
            }

            if (double.IsNaN(rows) || double.IsNaN(columns))
            {
                return;
            }

            //start from zero
            rows++;
            columns++;

            // rows and columns are now counts rather than indexes: views at columns 0 and 2 give 3
            // columns, so column 1 still gets a width even though no view sits in it.
            List<double> columnWidths = this._calculateLengths(rectangle.Width, columns, _PlotAreaLayoutOption.GetSide(___option.columnWidths));
            List<double> rowHeights = this._calculateLengths(rectangle.Height, rows, _PlotAreaLayoutOption.GetSide(___option.rowHeights));

            foreach (_PlotAreaView view in plotAreaViews)
            {

                _PlotAreaOption option = view._option();

                //calculate left offset
                int left = 0;
                // Adds the widths of every column left of this view's column, truncating each one
                // to int before summing. Widths [100.6, 50.5] and column 2 give left = 150.
                columnWidths.Select((double o, int i) => new { value = o, index = i }).ToList().ForEach(o =>
                {
                    double value = o.value;
                    int index = o.index;
                    left += (int)(index < option.column ? value : 0);
                });

                //calcualte top offset
                int top = 0;
                // Same sum for the rows above the view; the cell's own size is the single width
                // and height at its index.
                rowHeights.Select((double o, int i) => new { value = o, index = i }).ToList().ForEach(o =>
                {
                    double value = o.value;
                    int index = o.index;
                    top += (int)(index < option.row ? value : 0);
                });

                //notify component element layout
                view._layout(engine, new System.Drawing.RectangleF((float)rectangle.Left + left, (float)rectangle.Top + top, (float)columnWidths[(int)option.column], (float)rowHeights[(int)option.row]));
            }
        }
        //calculate with size
        private List<double> _calculateLengths(double totalLength, double segmentCount, List<tGridValueUnit> options)
        {
            // Splits totalLength into segmentCount lengths. Pixel entries keep their value, and
            // every other entry, Auto included, is a weight that shares what the pixels leave.
            // Example: total 300, three segments, options [Pixel 100, Star 2]: 100 is fixed, and
            // weights 2 and a default 1 share 200, giving [100, 133.3, 66.7].
            List<tGridValueUnit> inputs = new List<tGridValueUnit>();
            foreach (tGridValueUnit o in options)
            {
                inputs.Add(o);
            }

            List<double> results = new List<double>();

            // Sum all the defined lengths and count the star segments.  
            double sum = 0;
            double starSum = 0;

            // Example: options [Pixel 50, Pixel 80] over 200 for two segments ignore the 50. Index
            // 0 becomes weight 1 and gets 200 - 80 = 120, giving [120, 80].
            bool firstFills = inputs.All(u => u.unit == GridUnitType.Pixel);
            for (int i = 0; i < segmentCount; i++)
            {
                tGridValueUnit input = new tGridValueUnit() { value = 1, unit = GridUnitType.Auto };
                // Index 0 uses the default weight of 1 when every entry is a pixel length, so it
                // fills the rest; indexes past the list end also use the default.
                if ((i > 0 || !firstFills) && i < inputs.Count)
                {
                    input = inputs[i];
                }

                if (input.unit == GridUnitType.Pixel)
                {
                    results.Add(input.value);
                    sum += input.value;
                }
                else
                {
                    // NaN is only a placeholder; the second loop overwrites every entry once
                    // unitSize is known.
                    results.Add(double.NaN);
                    starSum += input.value;
                }

            }

            //calcualtes one star's unit's real length
            double unitSize = (totalLength - sum) / starSum;

            //rebuild Star Results
            for (int i = 0; i < segmentCount; i++)
            {
                // Repeats the first loop's choice of input for each index, so each result uses the
                // unit it was counted under. If the pixels exceed totalLength, unitSize is
                // negative and weighted segments get negative lengths. With no weights, starSum is
                // 0, but unitSize is then never multiplied.
                tGridValueUnit input = new tGridValueUnit() { value = 1, unit = GridUnitType.Auto };
                if ((i > 0 || !firstFills) && i < inputs.Count)
                {
                    input = inputs[i];
                }

                if (input.unit == GridUnitType.Pixel)
                {
                    results[i] = input.value;
                    continue;
                }
                results[i] = unitSize * input.value;
            }

            return results;
        }
        /// <summary>
        /// A string containing '*' becomes a Star weight of the number left after removing the
        /// asterisks, so '2*' gives weight 2. Any other string is parsed from option.ToString() as
        /// a Pixel length, and a double is a Pixel length. Every other type, and a parsed NaN,
        /// falls back to Auto with weight 1.
        /// </summary>
        private tGridValueUnit _parseOption(MultiType option)
        {
            if (option.IsType<string>())
            {
                string value = option.GetValue<string>();
                if (value.IndexOf("*") >= 0)
                {
                    value = value.Replace("*", "");
                    float numberValue = float.Parse(value);
                    if (float.IsNaN(numberValue))
                    {
                        return new tGridValueUnit() { value = 1, unit = GridUnitType.Auto };
                    }
                    return new tGridValueUnit() { value = numberValue, unit = GridUnitType.Star };
                }
                else
                {
                    float val = float.Parse(option.ToString());
                    if (float.IsNaN(val))
                    {
                        return new tGridValueUnit() { value = 1, unit = GridUnitType.Auto };
                    }
                    return new tGridValueUnit() { value = val, unit = GridUnitType.Pixel };
                }

            }
            else if (option.IsType<double>())
            {
                return new tGridValueUnit() { value = option.GetValue<double>(), unit = GridUnitType.Pixel };
            }
            else
            {
                return new tGridValueUnit() { value = 1, unit = GridUnitType.Auto };
            }
        }
    }
}
