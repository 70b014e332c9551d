using GrapeCity.Spreadsheet.PivotTables.API;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// A pivot table's field collection; the base constructor is passed true, and CreateInstance
    /// passes that same table to the new collection.
    /// </summary>
    sealed class PivotFieldCollection : KeyedCollection2<PivotField>, IPivotFields
    {
        private PivotTable _pivotTable;
        public PivotFieldCollection(PivotTable pivotTable) : base(true)
        {
            _pivotTable = pivotTable;
        }

        IPivotField IPivotFields.this[string name]
        {
            get
            {
                // A name that matches no pivot field falls back to the data fields, and null is
                // returned only when neither matches.
                var pivotField = this[name];
                if (pivotField != null)
                {
                    return new PivotFieldImpl(pivotField);
                }

                var dataField = _pivotTable.GetDataField(name);
                if (dataField == null) return null;
                return new PivotDataFieldImpl(dataField, _pivotTable);
            }
        }

        IPivotField IPivotFields.this[int index]
        {
            get
            {
                // A null entry is returned as null and is not wrapped.
                var pivotField = this[index];
                if (pivotField == null)
                {
                    return null;
                }
                return new PivotFieldImpl(pivotField);
            }
        }
        /// <summary>
        /// Drops the fields an automatic grouping made (and the ones it recalculated from the cache) before an undo
        /// puts the saved fields back: its one caller (AutoGroupCommand.Undo) re-adds every saved field and reads it
        /// back at its index from 0, so the collection is left empty.
        /// </summary>
        internal void RemoveCalculatedItems()
        {
            Clear();
        }

        protected override KeyedCollection2<PivotField> CreateInstance(bool ignoreCase)
        {
            return new PivotFieldCollection(_pivotTable);
        }
    }
}
