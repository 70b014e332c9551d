/*
 * Accepts a cell when its number lies above or below the average of all numbers in a set of
 * ranges, optionally shifted by a number of sample standard deviations. The average and deviation
 * are computed once, on the first numeric cell tested, and cached for later calls on the same
 * instance. Null cells and values that do not convert to a number are rejected. Clone copies the
 * cached statistics and gives the copy its own range list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal class AverageCriterion : IRowFilter
    {
        private IEnumerable<CellRange4> _ranges;
        private readonly bool _above;
        private readonly bool _isEquals;
        private readonly int _rank;
        private readonly WorkbookContext3 _workbook;
        /// <summary>
        /// Cached statistics filled lazily by Accept; _stdsCore is computed only when _rank is
        /// nonzero.
        /// </summary>
        private double _average;
        private double _stdsCore;
        private bool _isLoaded;

        public AverageCriterion(IEnumerable<CellRange4> ranges, bool above, bool isEquals, int rank, WorkbookContext3 workbook)
        {
            this._ranges = ranges;
            this._above = above;
            this._isEquals = isEquals;
            this._rank = rank;
            this._workbook = workbook;
        }

        public bool Accept(CalcContext3 ctx, int row, int column, object cellValue, bool ignoreBlank)
        {
            // Null cells are rejected before any statistics are loaded.
            if (cellValue == null)
            {
                return false;
            }

            double? cellNumberValue = ValueConverter.ToNullableDouble(cellValue, _workbook.Culture);

            if (cellNumberValue.HasValue)
            {
                double value = (double)cellNumberValue;

                // The ranges are read only here, so later edits to their cells do not change the
                // cached average of this instance.
                if (!_isLoaded)
                {
                    IEnumerable<double> enumerable = ctx.GetNumbers(_ranges);
                    _average = Average(enumerable);

                    if (_rank != 0)
                        _stdsCore = StdDev(enumerable, _average);


                    _isLoaded = true;
                }

                if (_above)
                {
                    // The or-equal variant ignores _rank and uses an approximate comparison with
                    // the plain average.
                    if (_isEquals)
                    {
                        return DoubleExtensions.IsGreaterOrApproxEqual(value, _average);
                    }

                    // Rank shifts the threshold by that many deviations: with average 10,
                    // deviation 2 and rank 1, only values above 12 pass.
                    if (_rank != 0)
                        return DoubleExtensions.IsGreaterThan(value, _average + _stdsCore * _rank);

                    return DoubleExtensions.IsGreaterThan(value, _average);
                }

                if (_isEquals)
                {
                    return DoubleExtensions.IsLessOrApproxEqual(value, _average);
                }

                if (_rank != 0)
                    return DoubleExtensions.IsLessThan(value, _average - _stdsCore * _rank);

                return DoubleExtensions.IsLessThan(value, _average);
            }
            return false;
        }

        private double Average(IEnumerable<double> enumerable)
        {
            return enumerable.Average();
        }

        /// <summary>
        /// Sample standard deviation, dividing the summed squared deviations by count minus one:
        /// values 2, 4 and 6 with average 4 give sqrt(8 / 2) = 2.
        /// </summary>
        private double StdDev(IEnumerable<double> enumerable, double average)
        {
            double p = 0;
            foreach (var v in enumerable)
            {
                p += Math.Pow(v - average, 2);
            }
            var d = Math.Sqrt(Math.Max(0, p / (enumerable.Count() - 1)));
            return d;
        }

        /// <summary>
        /// MemberwiseClone carries over the cached average, deviation and loaded flag; only the
        /// range list is copied into a new list.
        /// </summary>
        public AverageCriterion Clone()
        {
            AverageCriterion c = (AverageCriterion)MemberwiseClone();
            if (_ranges != null)
            {
                c._ranges = new List<CellRange4>(_ranges);
            }
            return c;
        }
    }
}
