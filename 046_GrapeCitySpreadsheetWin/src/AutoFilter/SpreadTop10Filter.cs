/*
 * Top-10 filter for the Windows spreadsheet that selects by rank or by percent in either
 * direction. It refuses Excel export for ranges whose Row is -1 and otherwise defers to
 * Top10Filter.
 */
using System;

namespace GrapeCity.Spreadsheet.Win.AutoFilter
{
    internal abstract class SpreadTop10Filter : Top10Filter
    {
        protected SpreadTop10Filter()
        {
        }

        /// <summary>
        /// Runs the three-argument constructor first and then sets _filterValue to baseValue, so
        /// the given base value replaces whatever that constructor left there.
        /// </summary>
        public SpreadTop10Filter(bool isDescending, int rank, bool isPercent, double baseValue) : this(isDescending, rank, isPercent)
        {
            _filterValue = baseValue;
        }

        public SpreadTop10Filter(bool isDescending, int rank, bool isPercent) : base(isDescending, rank, isPercent)
        {
        }

        /// <summary>
        /// Whole-column ranges (Row -1) are never exported.
        /// </summary>
        internal override bool CanExportToExcel(GrapeCity.Spreadsheet.AutoFilter autoFilter)
        {
            return autoFilter.Range.Row != -1 && base.CanExportToExcel(autoFilter);
        }

        internal override bool CalculateThreshold(Worksheet worksheet, int column, int row, int row2, out double top10Threshold, out bool getAllNumber)
        {
            return base.CalculateThreshold(worksheet, column, row, row2, out top10Threshold, out getAllNumber);
        }

        public override Filter Clone()
        {
            return base.Clone();
        }

        internal override void ApplyInternal(Worksheet worksheet, int column, int row, int row2, IndexBitmap filterOutList)
        {
            base.ApplyInternal(worksheet, column, row, row2, filterOutList);
        }

        internal override void Dispose()
        {
            base.Dispose();
        }
    }
}
