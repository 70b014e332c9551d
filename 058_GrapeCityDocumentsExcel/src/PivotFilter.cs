namespace GrapeCity.Documents.Excel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing.Printing;
    using System.Text;
    using GrapeCity.Documents.Excel.Resources;

    internal class PivotFilterCollection2 : IPivotFilters, IEnumerable<IPivotFilter>
    {
        private readonly FieldFilterState state;
        private readonly PivotTable2 pivotTable;

        public PivotFilterCollection2(FieldFilterState state, PivotTable2 pivotTable)
        {
            this.state = state;
            this.pivotTable = pivotTable;
        }

        public IPivotFilter this[int index]
        {
            get
            {
                // A new wrapper is created on every access. An index outside the filter list
                // throws from the list indexer.
                return new PivotFilter(this.state.filterList[index], this.pivotTable, this.state);
            }
        }

        public int Count
        {
            get
            {
                return this.state.filterList.Count;
            }
        }

        public IPivotFilter Add(PivotFilterType type, object value1 = null, object value2 = null, PivotFilterOptions options = null)
        {
            // These are the values used when no options are passed. Note that isTop10Type falls
            // back to false here, while a new PivotFilterOptions starts with IsTop10Type set to
            // true.
            int appliedDataField = -1;
            string name = null;
            string description = null;
            bool wholeDayFilter = false;
            bool isTop10Type = false;
            if (options != null)
            {
                appliedDataField = options.AppliedDataField;
                name = options.Name;
                description = options.Description;
                wholeDayFilter = options.WholeDayFilter;
                isTop10Type = options.IsTop10Type;
            }
            PivotFilterData filter = this.pivotTable.Tracker.CreateFilter(type, value1, value2, this.state.FieldId, appliedDataField, name, description, wholeDayFilter, isTop10Type);
            // The field's item selection is reset after the filter is created and before
            // GetDescendants runs, so the refresh sees the new filter without the earlier manual
            // selection.
            this.pivotTable.PivotFields[this.state.FieldId].ResetItemSelection(false);
            this.pivotTable.GetDescendants();
            // The returned wrapper shares the filter data object, so setting WholeDayFilter on it
            // changes the stored filter.
            return new PivotFilter(filter, this.pivotTable, this.state);
        }

        public IEnumerator<IPivotFilter> GetEnumerator()
        {
            foreach (PivotFilterData filter in this.state.filterList)
            {
                // Each pass of the enumeration wraps the same stored filter data in new
                // PivotFilter objects.
                yield return new PivotFilter(filter, this.pivotTable, this.state);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    internal class PivotFilter : IPivotFilter
    {
        private readonly PivotFilterData filter;
        private readonly PivotTable2 pivotTable;
        private readonly FieldFilterState state;

        public PivotFilter(PivotFilterData filter, PivotTable2 pivotTable, FieldFilterState state)
        {
            this.filter = filter;
            this.pivotTable = pivotTable;
            this.state = state;
        }

        public IPivotField DataField
        {
            get
            {
                // A negative index means the filter applies to no data field, so null is returned.
                if (this.filter.MeasureFieldIndex < 0)
                {
                    return null;
                }
                // The lookup list is rebuilt on every call in DataFields order. The stored index t
                // counts positions in that order.
                List<PivotFieldInfo> fields = new List<PivotFieldInfo>();
                foreach (DataFieldModel dataField in this.pivotTable.DataFields)
                {
                    fields.Add(new PivotFieldInfo(this.FindPivotField(dataField), dataField));
                }
                return new PivotFieldCollection(fields, true)[this.filter.MeasureFieldIndex];
            }
        }

        private PivotField2 FindPivotField(DataFieldModel dataField)
        {
            foreach (PivotField2 field in this.pivotTable.PivotFields)
            {
                if (field.FieldIndex == dataField.FieldIndex)
                {
                    return field;
                }
            }
            // This returns null when no pivot field has the data field's source index. The
            // PivotFieldInfo is then built with a null field.
            return null;
        }

        public string Description
        {
            get
            {
                return this.filter.Description;
            }
        }

        public PivotFilterType FilterType
        {
            get
            {
                return (PivotFilterType)this.filter.Kind;
            }
        }

        public string Name
        {
            get
            {
                return this.filter.Name;
            }
        }

        public IPivotField PivotField
        {
            get
            {
                List<PivotFieldInfo> fields = new List<PivotFieldInfo>();
                foreach (PivotField2 @field in this.pivotTable.PivotFields)
                {
                    fields.Add(new PivotFieldInfo(@field, (DataFieldModel)null));
                }
                // When -2 appears on the row or column axis, one extra entry is appended after all
                // real pivot fields. A stored index n equal to the field count then refers to that
                // entry.
                if (this.pivotTable.RowAxisFields.Contains(-2) || this.pivotTable.ColAxisFields.Contains(-2))
                {
                    fields.Add(new PivotFieldInfo(this.pivotTable, this.pivotTable.RowAxisFields.Contains(-2) ? PivotFieldOrientation.ColumnField : PivotFieldOrientation.RowField));
                }
                // The index n counts positions in PivotFields order, plus the appended entry when
                // there is one.
                return new PivotFieldCollection(fields, false)[this.filter.FieldIndex];
            }
        }

        public object Value1
        {
            get
            {
                return this.filter.StringValue1;
            }
        }

        public object Value2
        {
            get
            {
                return this.filter.StringValue2;
            }
        }

        public bool WholeDayFilter
        {
            get
            {
                return this.filter.UseWholeDay;
            }
            set
            {
                this.filter.UseWholeDay = value;
            }
        }

        public void Delete()
        {
            // Value conditions and other filter kinds are cleared through different tracker calls,
            // both keyed by the owning field.
            if (FilterMapper.IsValueCondition(this.filter))
            {
                this.pivotTable.Tracker.RemoveFieldFilter(this.state.FieldId);
            }
            else
            {
                this.pivotTable.Tracker.ClearFieldFilter(this.state.FieldId);
            }
            // The pivot table is refreshed after removal so its output matches the remaining
            // filters.
            this.pivotTable.GetDescendants();
        }
    }
}
