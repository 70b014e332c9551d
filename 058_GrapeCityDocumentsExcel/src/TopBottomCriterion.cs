/*
 * Accepts a cell when its number is among the highest or lowest ranked numbers of a set of ranges.
 * LoadRank works out how many values to keep and fills a cached list in one pass over the numbers;
 * the first numeric Accept or a GetCount call triggers the load, and later calls reuse the list.
 * Clone copies both the list and the ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{

    internal class TopBottomCriterion : IRowFilter
    {
        private List<double> _values;
        private IEnumerable<CellRange4> _ranges;
        private readonly bool _percent;
        private readonly bool _bottom;
        private readonly int _rank;

        public int GetCount(CalcContext3 ctx)
        {
            if (_values == null)
                LoadRank(ctx);
            return _values.Count;
        }

        public TopBottomCriterion(IEnumerable<CellRange4> ranges, bool percent, bool bottom, int rank)
        {
            this._ranges = ranges;
            this._percent = percent;
            this._bottom = bottom;
            this._rank = rank;
        }

        public bool Accept(CalcContext3 ctx, int row, int column, object cellValue, bool ignoreBlank)
        {
            if (cellValue != null)
            {
                double? cellNumberValue = ValueConverter.ToNullableDouble(cellValue, ctx.Workbook.Culture);

                if (cellNumberValue.HasValue)
                {
                    double value = (double)cellNumberValue;

                    if (_values == null)
                        LoadRank(ctx);

                    // Membership is an exact double match against the kept values, so cells tied
                    // with a kept value pass too: rank 2 over 9, 9, 9 keeps [9, 9] and accepts all
                    // three.
                    return _values.Contains(value);
                }
            }
            return false;
        }

        private void LoadRank(CalcContext3 ctx)
        {
            _values = new List<double>();

            int rankCount = 0;
            if (_percent)
            {
                // Percent rank keeps floor(count * rank / 100) values, at least one: 25 numbers at
                // 10 percent keep 2.
                rankCount = (int)Math.Floor(ctx.GetNumbers(_ranges).Count() * (_rank * 0.01));
                if (rankCount == 0)
                    rankCount = 1;
            }
            else
            {
                rankCount = _rank;
            }
            // A non-percent rank of zero leaves the list empty, so no cell is accepted.
            if (rankCount == 0)
                return;
            if (_bottom)
            {
                LoadBottomRank(ctx, rankCount);
            }
            else
            {
                LoadTopRank(ctx, rankCount);
            }
        }

        private void LoadTopRank(CalcContext3 ctx, int rank)
        {
            // The list starts with a double.MinValue placeholder; once full, each larger value
            // replaces the current minimum. With rank 2 over 5, 3, 8 the list goes [Min, 5], then
            // [5, 3], then [5, 8].
            double minRankedValue = double.MinValue;
            _values.Add(minRankedValue);

            foreach (var value in ctx.GetNumbers(_ranges))
            {
                if (value >= minRankedValue)
                {
                    if (_values.Count < rank)
                    {
                        _values.Add(value);
                    }
                    else if (value != minRankedValue)
                    {
                        // Values equal to the current minimum are skipped once the list is full,
                        // and Remove drops only one occurrence.
                        _values.Remove(minRankedValue);
                        _values.Add(value);
                        minRankedValue = DoubleExtremes.Min(_values);
                    }
                }
            }
        }

        private void LoadBottomRank(CalcContext3 ctx, int rank)
        {
            // Mirror of LoadTopRank with a double.MaxValue placeholder, keeping the smallest
            // values and replacing the current maximum.
            double maxRankedValue = double.MaxValue;
            _values.Add(maxRankedValue);

            foreach (var value in ctx.GetNumbers(_ranges))
            {
                if (value <= maxRankedValue)
                {
                    if (_values.Count < rank)
                    {
                        _values.Add(value);
                    }
                    else if (value != maxRankedValue)
                    {
                        _values.Remove(maxRankedValue);
                        _values.Add(value);
                        maxRankedValue = DoubleExtremes.Max(_values);
                    }
                }
            }
        }

        public TopBottomCriterion Clone()
        {
            TopBottomCriterion c = (TopBottomCriterion)MemberwiseClone();
            if (_values != null)
            {
                c._values = new List<double>(_values);
            }
            if (_ranges != null)
            {
                c._ranges = new List<CellRange4>(_ranges);
            }
            return c;
        }
    }
}
