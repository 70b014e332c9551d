/*
 * Icon filter for the Windows spreadsheet, built from a conditional-format icon. It refuses Excel
 * export for ranges whose Row is -1 and otherwise defers to IconFilter.
 */
namespace GrapeCity.Spreadsheet.Win.AutoFilter
{
    internal abstract class SpreadIconFilter : IconFilter
    {
        protected SpreadIconFilter()
        {
        }

        public SpreadIconFilter(CfIcon icon) : base(icon)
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
