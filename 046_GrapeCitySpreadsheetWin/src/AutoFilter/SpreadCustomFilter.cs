/*
 * Custom-criteria filter for the Windows spreadsheet. It is built from one criterion, or from two
 * joined by and/or, and is exported to Excel only when the range's Row is not -1; everything else
 * is left to CustomFilter.
 */
namespace GrapeCity.Spreadsheet.Win.AutoFilter
{
    internal abstract class SpreadCustomFilter : CustomFilter
    {
        protected SpreadCustomFilter()
        {
        }

        public SpreadCustomFilter(CustomFilterCriteria firstCriteria) : base(firstCriteria)
        {
        }

        public SpreadCustomFilter(CustomFilterCriteria firstCriteria, CustomFilterCriteria secondCriteria, bool and) : base(firstCriteria, secondCriteria, and)
        {
        }

        /// <summary>
        /// Whole-column ranges (Row -1) are never exported.
        /// </summary>
        internal override bool CanExportToExcel(GrapeCity.Spreadsheet.AutoFilter autoFilter)
        {
            return autoFilter.Range.Row != -1 && base.CanExportToExcel(autoFilter);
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
