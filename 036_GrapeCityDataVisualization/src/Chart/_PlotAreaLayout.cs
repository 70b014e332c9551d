/*
 * Lays plot areas out on a grid inside a given rectangle, using each plot area's row and column
 * indexes and the layout option's row heights and column widths. _analyse derives the grid size
 * from the largest row and column index and asks _getSizes for the size of every row and column.
 * It then gives each view a rectangle that starts after the sizes of the rows and columns before
 * it. _getSizes splits a total length between fixed pixel sizes and weighted shares of the
 * remaining length, and _autoRatio decides whether the first slot must be a weighted share.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PlotAreaLayout
    {
        private readonly IPlotAreaLayoutOption option;

        public _PlotAreaLayout(IPlotAreaLayoutOption option)
        {
            this.option = option;
        }

        protected IPlotAreaLayoutOption _option()
        {
            return this.option;
        }

        /// <summary>
        /// Leaves every view's rectangle unchanged when the list is empty, because both maxima then
        /// stay NaN.
        /// </summary>
        public void _analyse(List<IPlotAreaView> plotAreaViews, IRectangle rectangle)
        {
            List<double> rowHeights, columnWidths;
            double absoluteTotalRows = double.NaN, absoluteTotalColumns = double.NaN;

            foreach (var plotAreaView in plotAreaViews)
            {
                var option = plotAreaView._getDefinition()._plotAreaOption;

                var plotAreaColumn = option.column != null ? option.column.Value : 0;
                var plotAreaRow = option.row != null ? option.row.Value : 0;

                absoluteTotalColumns = Double.IsNaN(absoluteTotalColumns) ? plotAreaColumn : System.Math.Max(absoluteTotalColumns, plotAreaColumn);
                absoluteTotalRows = Double.IsNaN(absoluteTotalRows) ? plotAreaRow : System.Math.Max(absoluteTotalRows, plotAreaRow);
            }

            if (Double.IsNaN(absoluteTotalRows) || Double.IsNaN(absoluteTotalColumns))
            {
                return;
            }

            // Turns the largest zero-based index into a count, so a largest column index of 2
            // gives 3 columns.
            absoluteTotalRows += 1;
            absoluteTotalColumns += 1;

            rowHeights = _getSizes(rectangle.height, absoluteTotalRows, this.option.rowHeights);
            columnWidths = _getSizes(rectangle.width, absoluteTotalColumns, this.option.columnWidths);

            foreach (var plotAreaView in plotAreaViews)
            {
                var option = plotAreaView._getDefinition()._plotAreaOption;

                var row = option.row != null ? option.row.Value : 0;
                var column = option.column != null ? option.column.Value : 0;

                // Sums the widths of columns left of this one; with column 2 and widths [100, 80,
                // 120] the left offset is 180. Rows are summed the same way for the top offset.
                var beforeColumnsWidth = 0.0;
                for (var i = 0; i < columnWidths.Count; i++)
                {
                    var columnWidth = columnWidths.get(i);
                    beforeColumnsWidth += i < column ? columnWidth : 0;
                }

                var beforeRowsHeight = 0.0;
                for (var i = 0; i < rowHeights.Count; i++)
                {
                    var columnHeight = rowHeights.get(i);
                    beforeRowsHeight += i < row ? columnHeight : 0;
                }

                plotAreaView._setRectangle(
                    new _Rectangle(
                        rectangle.left + beforeColumnsWidth,
                        rectangle.top + beforeRowsHeight,
                        columnWidths.get((double?)option.column),
                        rowHeights.get((double?)option.row)));
            }
        }

        /// <summary>
        /// Returns one size per slot in two passes. The first pass totals the pixel sizes and the
        /// share weights, with weight 1 for a slot without an option. The second pass fills in each
        /// share from the ratio (total minus pixels) / weights. Example: total 300, count 3,
        /// options [Auto 2, Pixel 60] gives ratio 240 / 3 = 80 and sizes [160, 60, 80].
        /// </summary>
        private List<double> _getSizes(double total, double count, List<IValueOption> sizeOptions)
        {
            var list = new List<double>();
            double totalAbsolute = 0,
                    totalRatio = 0;
            var autoRatio = false;

            autoRatio = this._autoRatio(sizeOptions);

            // A single slot takes the whole length, and the options are ignored.
            if (count == 1)
            {
                list.push(total);
                return list;
            }

            for (int index = 0; index < count; index++)
            {
                IValueOption sizeOption = null;
                if (index >= 0 && index < sizeOptions.Count)
                {
                    sizeOption = sizeOptions.get(index);
                }

                // When every option is a pixel size, slot 0 is made a share of weight 1 so that
                // the leftover length is filled. For total 400 and options [Pixel 50, Pixel 100],
                // slot 0 becomes (400 - 100) / 1 = 300, giving [300, 100].
                if (!autoRatio && index == 0)
                {
                    list.push(double.NaN);
                    totalRatio += 1;
                    continue;
                }

                if (sizeOption == null)
                {
                    list.push(double.NaN);
                    totalRatio += 1;
                    continue;
                }

                if (sizeOption.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Pixel)
                {
                    list.push(sizeOption.value);
                    totalAbsolute += sizeOption.value;
                    continue;
                }

                if (sizeOption.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Auto)
                {
                    list.push(double.NaN);
                    totalRatio += sizeOption.value;
                    continue;
                }
            }
            var ratio = (total - totalAbsolute) / totalRatio;

            // The first pass leaves NaN in every share slot, and this pass overwrites it with the
            // final size.
            for (int index = 0; index < count; index++)
            {
                IValueOption sizeOption = null;
                if (index >= 0 && index < sizeOptions.Count)
                {
                    sizeOption = sizeOptions.get(index);
                }

                if (!autoRatio && index == 0)
                {
                    list.set(index, ratio);
                    continue;
                }

                if (sizeOption == null)
                {
                    list.set(index, ratio);
                    continue;
                }

                if (sizeOption.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Pixel)
                {
                    list.set(index, (double)sizeOption.value);
                    continue;
                }
                else
                {
                    list.set(index, ratio * sizeOption.value);
                    continue;
                }
            }

            return list;
        }

        /// <summary>
        /// Returns false only when there is at least one option and every option is a pixel size;
        /// an empty list returns true.
        /// </summary>
        private bool _autoRatio(List<IValueOption> columnWidths)
        {
            var totalAutoRatio = 0;

            foreach (var optionValue in columnWidths)
            {
                if (optionValue.type != global::GrapeCity.DataVisualization.Options.ValueOptionType.Pixel)
                {
                    continue;
                }

                totalAutoRatio++;
            }

            if (totalAutoRatio == columnWidths.Count && columnWidths.Count >= 1)
            {
                return false;
            }

            return true;
        }
    }
}
