/*
 * Represents the single item a page field shows, its current filter selection, as an IPivotItem
 * placed at one label cell. Caption asks PivotTableGenerator for the page field's selected filter
 * value and formats it with the table's worksheet, and Field wraps the same page field in a new
 * PivotPageFieldImpl. Index is fixed at 0, SourceName is empty, and the setters, Delete and
 * DrillTo have no effect.
 */
namespace GrapeCity.Spreadsheet.PivotTables.API
{
    internal sealed class PivotPageFieldItemImpl : IPivotItem
    {
        readonly PivotPageField _pageField;
        readonly PivotTable _pivotTable;
        readonly Worksheet _worksheet;
        private int _labelRangeRow;
        private int _labelRangeColumn;

		public PivotPageFieldItemImpl(PivotPageField pageField, PivotTable pivotTable, Worksheet worksheet,
            int labelRangeRow, int labelRangeColumn)
		{
            _pageField = pageField;
            _pivotTable = pivotTable;
            _worksheet = worksheet;
            _labelRangeRow = labelRangeRow;
            _labelRangeColumn = labelRangeColumn;
        }

        public IRange LabelRange
        {
            // Builds a new Range on every read from the row and column given at construction.
            get { return new Spreadsheet.API.Range(_worksheet, _labelRangeRow, _labelRangeColumn, true); }
        }
        public bool ShowDetail
        {
            get { return false; }
            set { return; }
        }
        public IPivotField Field
        {
            get { return new PivotPageFieldImpl(_pageField, _pivotTable); }
        }
        public bool Visible
        {
            get { return true; }
            set { return; }
        }
        public int Index
        {
            get { return 0; }
        }
        public string Caption
        {
            get
            {
                // The table must be a SpreadsheetPivotTable here, since its worksheet is used to
                // format the selected value.
                var pivotTable = (SpreadsheetPivotTable)_pivotTable;
                var @field = _pivotTable.GetFieldCore(_pageField.Field);
                // The selected value is derived from the page field and the underlying PivotField
                // resolved by its Field index.
                var selectedValue = PivotTableGenerator.GetFilterSelectedValue(_pageField, @field);
                return WorksheetPivotTableGenerator.FormatValue(pivotTable.Worksheet, @field, selectedValue);
            }
            set { return; }
        }
        public string SourceName
        {
            get { return ""; }
        }
        public bool IsCalculated
        {
            get { return false; }
        }
        public string Formula
        {
            get { return null; }
            set { return; }
        }

        public void Delete()
        {
        }

        public void DrillTo(string pivotItemName)
        {
            return;
        }
    }
}
