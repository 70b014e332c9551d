/*
 * Gives indexed and named access to the fields of one pivot table that have a single orientation,
 * wrapping each field found in a new API object on every access. Data fields become
 * PivotDataFieldImpl, page fields reached by index become PivotPageFieldImpl, and other fields
 * PivotFieldImpl.
 */
namespace GrapeCity.Spreadsheet.PivotTables.API
{
    internal class PivotFieldsImpl : IPivotFields
    {
        private PivotTable _pivotTable;
        private PivotFieldOrientation _orientation;

        public PivotFieldsImpl(PivotTable pivotTable, PivotFieldOrientation orientation)
        {
            _pivotTable = pivotTable;
            _orientation = orientation;
        }

        public IPivotField this[string name]
        {
            get
            {
                switch (_orientation)
                {
                    case PivotFieldOrientation.Data:
                        var field = _pivotTable.GetDataField(name);
                        return field == null ? null : new PivotDataFieldImpl(field, _pivotTable);

                    default:
                        var implField = _pivotTable.PivotFields[name];
                        // Searches all table fields by name and returns null when the name is
                        // unknown or the field has another orientation. A page field found by name
                        // is wrapped as PivotFieldImpl, not PivotPageFieldImpl.
                        return implField == null || implField.Orientation != _orientation ? null : new PivotFieldImpl(implField);
                }
            }
        }

        public IPivotField this[int index]
        {
            get
            {
                switch (_orientation)
                {
                    case PivotFieldOrientation.Row:
                        return new PivotFieldImpl(_pivotTable.GetRowField(index));
                    case PivotFieldOrientation.Data:
                        return new PivotDataFieldImpl(_pivotTable.GetDataField(index), _pivotTable);
                    case PivotFieldOrientation.Page:
                        return new PivotPageFieldImpl(_pivotTable.GetPageField(index), _pivotTable);
                    // Column and any orientation not listed, such as Hidden, read from the table's
                    // column fields.
                    default:
                        return new PivotFieldImpl(_pivotTable.GetColumnField(index));
                }
            }
        }

        public int Count
        {
            get
            {
                switch (_orientation)
                {
                    case PivotFieldOrientation.Row:
                        return _pivotTable.RowFieldCount;
                    case PivotFieldOrientation.Column:
                        return _pivotTable.ColumnFieldCount;
                    case PivotFieldOrientation.Page:
                        return _pivotTable.PageFieldCount;
                    case PivotFieldOrientation.Data:
                        return _pivotTable.DataFieldCount;
                }
                // Orientations without their own list, such as Hidden, count as empty.
                return 0;
            }
        }
    }
}
