/*
 * Filters rows by the conditional-formatting icon in a cell, using an icon set type and optional
 * icon index fixed at construction. Each row check fetches that cell's conditional format and
 * hands it with both values to a shared comparison helper; cloning and equality use the same two
 * values.
 */
using Infragistics.Documents.Excel.ConditionalFormatting;
using Infragistics.Documents.OfficeOpenXml.Excel;

namespace Infragistics.Documents.Excel.Filtering
{
    public class IconFilter : Filter
    {
        private readonly uint? _iconIndex;
        private readonly ST_IconSetType _iconSet;

        internal IconFilter(IFilterable owner, ST_IconSetType iconSetInternal, uint? iconIndex)
            : base(owner)
        {
            _iconSet = iconSetInternal;
            _iconIndex = iconIndex;
        }

        internal override Filter Clone(IFilterable owner)
        {
            return new IconFilter(owner, this._iconSet, this._iconIndex);
        }

        internal override bool HasSameData(Filter filter)
        {
            // The same instance is equal without field checks.
            if (this == filter)
                return true;

            IconFilter other = filter as IconFilter;
            // Null or another filter type is never the same data.
            if (other == null)
                return false;

            // Two null indexes match; null against a value does not.
            return _iconIndex == other._iconIndex
                && _iconSet == other._iconSet;
        }

        internal override bool MeetsCriteria(Worksheet worksheet, WorksheetRow row, int rowIndex, short columnIndex)
        {
            CellConditionalFormat cellCondFormat = worksheet.GetCellConditionalFormat(rowIndex, columnIndex);

            bool result = Utilities.CompareIconsForSortOrFilter(cellCondFormat, _iconSet, _iconIndex);

            return result;
        }

        public int? IconIndex
        {
            // Null stays null; a stored 2u is returned as 2.
            get { return _iconIndex == null ? (int?)null : (int)_iconIndex.Value; }
        }

        public FormatConditionIconSet IconSet
        {
            get { return Utilities.ToFormatConditionIconSet(_iconSet); }
        }

        internal uint? IconIndexInternal
        {
            get { return _iconIndex; }
        }

        internal ST_IconSetType IconSetInternal
        {
            get { return _iconSet; }
        }

    }
}
