/*
 * Represents one item of a data field as an IPivotItem whose label is one cell, given by row and
 * column at construction. Caption and SourceName both read the data field's Name, and Field wraps
 * the same data field in a new PivotDataFieldImpl. The setters of ShowDetail, Visible, Caption and
 * Formula ignore the assigned value, and Delete and DrillTo do nothing. The item therefore reports
 * fixed state: no detail shown, visible, not calculated, and a null formula.
 */
namespace GrapeCity.Spreadsheet.PivotTables.API
{
    internal sealed class PivotDataFieldItemIpml : IPivotItem
    {
        readonly PivotDataField _dataField;
        readonly Worksheet _worksheet;
        private int _labelRangeRow;
        private int _labelRangeColumn;
        readonly int _index;

        public PivotDataFieldItemIpml(PivotDataField dataField, Worksheet worksheet,
            int index, int labelRangeRow, int labelRangeColumn)
        {
            _dataField = dataField;
            _worksheet = worksheet;
            _labelRangeColumn = labelRangeColumn;
            _labelRangeRow = labelRangeRow;
            _index = index;
        }

        /// <summary>
        /// Builds a new Range on every read from the row and column stored at construction, which
        /// are never changed afterwards.
        /// </summary>
        public IRange LabelRange
        {
            get { return new Spreadsheet.API.Range(_worksheet, _labelRangeRow, _labelRangeColumn, true); }
        }

        public bool ShowDetail
        {
            get
            {
                return false;
            }
            set
            {
                return;
            }
        }

        public IPivotField Field
        {
            get
            {
                // Creates a new wrapper on each access, so two reads give distinct objects over
                // the same PivotDataField and its table.
                return new PivotDataFieldImpl(_dataField, _dataField.PivotTable);
            }
        }

        public bool Visible
        {
            get
            {
                return true;
            }

            set
            {
                return;
            }
        }
        public int Index { get { return _index; } }

        public string Caption
        {
            get
            {
                return _dataField.Name;
            }
            set
            {
                return;
            }
        }

        public string SourceName
        {
            get
            {
                return _dataField.Name;
            }
        }

        public bool IsCalculated
        {
            get
            {
                return false;
            }
        }

        public string Formula
        {
            get
            {
                return null;
            }
            set
            {
                return;
            }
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
