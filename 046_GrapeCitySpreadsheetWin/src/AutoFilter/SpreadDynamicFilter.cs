
/*
 * Dynamic filter for the Windows spreadsheet that can be built from a type or copied from another
 * dynamic filter. It refuses Excel export for ranges whose Row is -1, exposes its stored value,
 * and otherwise defers to DynamicFilter.
 */
namespace GrapeCity.Spreadsheet.Win.AutoFilter
{
    internal abstract class SpreadDynamicFilter : DynamicFilter
    {
        protected SpreadDynamicFilter()
        {
        }

        public SpreadDynamicFilter(DynamicFilterType dynamicType) : base(dynamicType)
        {
        }

        /// <summary>
        /// Copies only the type, _value and _maxValue of referFilter.
        /// </summary>
        public SpreadDynamicFilter(DynamicFilter referFilter) : base(referFilter.Type)
        {
            this._maxValue = referFilter._maxValue;
            this._value = referFilter._value;
        }

        internal override bool CanExportToExcel(GrapeCity.Spreadsheet.AutoFilter autoFilter)
        {
            // Whole-column ranges (Row -1) are never exported.
            return autoFilter.Range.Row != -1 && base.CanExportToExcel(autoFilter);
        }

        internal override bool CalculateThreshold(WorksheetBase worksheet, int column, int row, int row2, out double average)
        {
            return base.CalculateThreshold(worksheet, column, row, row2, out average);
        }

        public override Filter Clone()
        {
            return base.Clone();
        }

        internal override void ApplyInternal(Worksheet worksheet, int column, int row, int row2, IndexBitmap filterOutList)
        {
            base.ApplyInternal(worksheet, column, row, row2, filterOutList);
        }

        /// <summary>
        /// Read-only view of the inherited _value.
        /// </summary>
        internal double Value { get { return _value; } }

        internal override void Dispose()
        {
            base.Dispose();
        }
    }
}
