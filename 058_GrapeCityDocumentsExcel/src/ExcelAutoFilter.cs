/*
 * Exposes a table's auto filter by reading the table model's filter state and passing the
 * filtering work to the owning worksheet. ApplyFilter walks the per-column criteria and applies
 * each one to the table range without its totals row. ShowAllData asks the worksheet core to
 * refresh the table.
 */
using GrapeCity.Documents.Excel.Core.Table;

namespace GrapeCity.Documents.Excel
{
    internal class ExcelAutoFilter : IAutoFilter
    {
        private readonly ExcelTable _owner;
        private readonly TableModel _table;
        private IFilters _filters;
        private readonly Worksheet2 worksheet;
        public ExcelAutoFilter(ExcelTable owner, TableModel table, Worksheet2 parent)
        {
            _owner = owner;
            _table = table;
            worksheet = parent;
        }

        public bool FilterMode
        {
            get { return _table.AutoFilter.FilterMode; }
        }

        public IFilters Filters
        {
            get
            {
                // Built on the first read and then reused, so every later read returns the same
                // collection over the model's filter cells.
                if (_filters == null) _filters = new FilterCollection(worksheet, _table.AutoFilter.AutoFilter);
                return _filters;
            }
        }

        public IRange Range
        {
            get { return new CellRange(this.worksheet, _table.RangeWithoutTotals, ResizeUnit.Cell); }
        }

        public ISort Sort
        {
            get { return _owner.Sort; }
        }

        public void ApplyFilter()
        {
            // i is the column offset within the table, and columns with null criteria are skipped.
            for (var i = 0; i < _table.AutoFilter.AutoFilter.Cells.Count; i++)
            {
                IPivotFilter2 f = _table.AutoFilter.AutoFilter.Cells[i].Criteria;
                if (f != null)
                    worksheet.ApplyAutoFilter(_table.RangeWithoutTotals, i, f, true, false);
            }
        }

        public void ShowAllData()
        {
            worksheet.Core.RefreshTable(_table);
        }
    }
}
