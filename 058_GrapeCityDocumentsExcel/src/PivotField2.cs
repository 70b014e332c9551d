/*
 * Holds the per-field state of a pivot table: which axis the field sits on, its subtotal flags,
 * its layout switches and its item list. When the field is moved or reordered, it keeps the owning
 * PivotTable2's ordered lists (page filters, ColAxisFields, RowAxisFields, DataFields) in step.
 * Several property wrappers compare the new value with the stored one and call the table's
 * GetDescendants only on a real change. RebuildItems builds items from the cache field at
 * fieldIndex, sorted by value kind and followed by one item per subtotal function, then carries
 * selection state over from the previous items by matching text. While IsLoading is set, Axis
 * skips validation and item building and IsExpanded accepts writes. CloneFor copies state onto a
 * new instance bound to another table, and Reset restores defaults without triggering a refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Each instance is tied to one PivotTable2 for its lifetime, because the reference is
    /// readonly, and it reaches its cache field through fieldIndex; placing the field on another
    /// table goes through CloneFor.
    /// </summary>
    class PivotField2
    {
        /// <summary>
        /// Item list exposed through Items. RebuildItems empties it while refilling ItemCollection.
        /// CloneFor expects each entry here to also be in ItemCollection, since it maps entries by
        /// their position there.
        /// </summary>
        private System.Collections.Generic.List<PivotItem3> items = new System.Collections.Generic.List<PivotItem3>();

        /// <summary>
        /// Owning table, fixed at construction; every cache lookup and every axis list this class
        /// touches goes through it.
        /// </summary>
        private readonly PivotTable2 pivotTable;

        /// <summary>
        /// Current axis. The Axis setter validates and builds items, but Reset, CloneFor and
        /// AddGroupedFields write this field directly and so skip those steps.
        /// </summary>
        private PivotFieldAxis axis;

        /// <summary>
        /// Index into pivotTable.CacheDefinition.Fields. SourceName, IsHiddenInSource,
        /// RebuildItems, Formula and the axis lists all identify the field by this number.
        /// </summary>
        private int fieldIndex;

        /// <summary>
        /// Null means no explicit name; the CustomName getter then copies SourceName into it on
        /// first read.
        /// </summary>
        private string customName;

        private string sourceName;

        /// <summary>
        /// Bit set of SubtotalType flags. Automatic is treated as exclusive: each specific flag
        /// setter clears it, and the Subtotal setter reduces any value containing it to exactly
        /// Automatic.
        /// </summary>
        private SubtotalType subtotal = SubtotalType.Automatic;

        private bool isExpanded;

        /// <summary>
        /// While true, Axis stores the value without validation, item building or grouped-field
        /// handling, and IsExpanded accepts writes. Outside loading, IsExpanded ignores writes.
        /// </summary>
        public bool IsLoading;

        public bool IsSubtotalInlineSet;

        public bool ShowSummaries = true;

        public bool IsCollapsed;

        public bool IsFiltered;

        public bool IsDataField;

        public bool IsSorted;

        public bool HasCustomSort;

        public bool CanHide = true;

        public bool CanMoveToCols = true;

        public bool CanMoveToValues = true;

        public bool CanMoveToPage = true;

        public bool CanMoveToRows = true;

        public bool ShowAllItems;

        public bool ShowDetail;

        public bool RepeatLabels;

        public bool IsCompact;

        public bool IsOutline;

        /// <summary>
        /// The default of 10 is also what Reset restores.
        /// </summary>
        public int ItemLimit = 10;

        public bool IsAutoSort;

        public bool IsStale;

        public bool HasNumberFormat;

        /// <summary>
        /// -1 marks no format id. The constructor may seed it from the cache field's GroupLevel,
        /// and SetNumberFormat overwrites it with a looked-up id.
        /// </summary>
        public int NumberFormatId = -1;

        public bool ColumnTotalsShown = true;

        public bool IsInsertedBlank;

        public int GroupIndex = -1;

        public bool ShowInOutline;

        public bool IsAutoSortEnabled = true;

        public bool RepeatItemLabels;

        public bool IsAutoFormat;

        public bool IsRetained;

        public DataFieldModel DataField;

        public PivotItemSortOrder SortMode = PivotItemSortOrder.Manual;

        public string Caption;

        public bool AutoRefreshFlag = true;

        public bool IsVisibleFlag = true;

        /// <summary>
        /// Filled by RebuildItems with value items first and then one item per subtotal function.
        /// PageSelection indexes into it directly.
        /// </summary>
        public System.Collections.Generic.List<PivotItem3> ItemCollection = new System.Collections.Generic.List<PivotItem3>();

        public string Comment;

        public FilterSettings Layout;

        public string Description;

        /// <summary>
        /// Writes take effect only while IsLoading. RebuildItems sets the backing field to true and
        /// Reset sets it to false, both directly.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                if (IsLoading)
                {
                    isExpanded = value;
                }
            }
        }

        /// <summary>
        /// Reads the IsVisible flag of the cache field at fieldIndex; the Axis setter and
        /// AddGroupedFields branch on this value.
        /// </summary>
        public bool IsHiddenInSource
        {
            get
            {
                return pivotTable.CacheDefinition.Fields[fieldIndex].IsVisible;
            }
        }

        /// <summary>
        /// The flag properties below share one pattern. Turning a flag on drops Automatic and adds
        /// the flag, so Automatic becomes just Average. Turning it off clears only that flag. None
        /// of them call RebuildItems, unlike the Subtotal setter.
        /// </summary>
        public bool AverageSubtotal
        {
            get
            {
                return (subtotal & SubtotalType.Average) != SubtotalType.None;
            }
            set
            {
                if (value)
                {
                    // Automatic is removed before the flag is added, so it never coexists with an
                    // explicit function set this way.
                    subtotal &= ~SubtotalType.Automatic;
                    subtotal |= SubtotalType.Average;
                }
                else
                {
                    // Automatic is not restored here, so clearing the only remaining flag leaves
                    // None.
                    subtotal &= ~SubtotalType.Average;
                }
            }
        }

        public bool CountSubtotal
        {
            get
            {
                return (subtotal & SubtotalType.Count) != SubtotalType.None;
            }
            set
            {
                if (value)
                {
                    subtotal &= ~SubtotalType.Automatic;
                    subtotal |= SubtotalType.Count;
                }
                else
                {
                    subtotal &= ~SubtotalType.Count;
                }
            }
        }

        public bool CountNumsSubtotal
        {
            get
            {
                return (subtotal & SubtotalType.CountNums) != SubtotalType.None;
            }
            set
            {
                if (value)
                {
                    subtotal &= ~SubtotalType.Automatic;
                    subtotal |= SubtotalType.CountNums;
                }
                else
                {
                    subtotal &= ~SubtotalType.CountNums;
                }
            }
        }

        /// <summary>
        /// Compares for equality rather than testing a bit, so any extra flag beside Automatic
        /// reads as false.
        /// </summary>
        public bool IsAutomaticSubtotal
        {
            get
            {
                return subtotal == SubtotalType.Automatic;
            }
            set
            {
                if (value)
                {
                    // Setting true discards every explicit flag at once. Setting false clears only
                    // the Automatic bit, which turns a plain Automatic into None.
                    subtotal = SubtotalType.Automatic;
                }
                else
                {
                    subtotal &= ~SubtotalType.Automatic;
                }
            }
        }

        public bool MaxSubtotal
        {
            get
            {
                return (subtotal & SubtotalType.Max) != SubtotalType.None;
            }
            set
            {
                if (value)
                {
                    subtotal &= ~SubtotalType.Automatic;
                    subtotal |= SubtotalType.Max;
                }
                else
                {
                    subtotal &= ~SubtotalType.Max;
                }
            }
        }

        public bool MinSubtotal
        {
            get
            {
                return (subtotal & SubtotalType.Min) != SubtotalType.None;
            }
            set
            {
                if (value)
                {
                    subtotal &= ~SubtotalType.Automatic;
                    subtotal |= SubtotalType.Min;
                }
                else
                {
                    subtotal &= ~SubtotalType.Min;
                }
            }
        }

        public bool ProductSubtotal
        {
            get
            {
                return (subtotal & SubtotalType.Product) != SubtotalType.None;
            }
            set
            {
                if (value)
                {
                    subtotal &= ~SubtotalType.Automatic;
                    subtotal |= SubtotalType.Product;
                }
                else
                {
                    subtotal &= ~SubtotalType.Product;
                }
            }
        }

        public bool StdDevPSubtotal
        {
            get
            {
                return (subtotal & SubtotalType.StdDevP) != SubtotalType.None;
            }
            set
            {
                if (value)
                {
                    subtotal &= ~SubtotalType.Automatic;
                    subtotal |= SubtotalType.StdDevP;
                }
                else
                {
                    subtotal &= ~SubtotalType.StdDevP;
                }
            }
        }

        public bool StdDevSubtotal
        {
            get
            {
                return (subtotal & SubtotalType.StdDev) != SubtotalType.None;
            }
            set
            {
                if (value)
                {
                    subtotal &= ~SubtotalType.Automatic;
                    subtotal |= SubtotalType.StdDev;
                }
                else
                {
                    subtotal &= ~SubtotalType.StdDev;
                }
            }
        }

        public bool SumSubtotal
        {
            get
            {
                return (subtotal & SubtotalType.Sum) != SubtotalType.None;
            }
            set
            {
                if (value)
                {
                    subtotal &= ~SubtotalType.Automatic;
                    subtotal |= SubtotalType.Sum;
                }
                else
                {
                    subtotal &= ~SubtotalType.Sum;
                }
            }
        }

        public bool VarPSubtotal
        {
            get
            {
                return (subtotal & SubtotalType.VarP) != SubtotalType.None;
            }
            set
            {
                if (value)
                {
                    subtotal &= ~SubtotalType.Automatic;
                    subtotal |= SubtotalType.VarP;
                }
                else
                {
                    subtotal &= ~SubtotalType.VarP;
                }
            }
        }

        public bool VarSubtotal
        {
            get
            {
                return (subtotal & SubtotalType.Var) != SubtotalType.None;
            }
            set
            {
                if (value)
                {
                    subtotal &= ~SubtotalType.Automatic;
                    subtotal |= SubtotalType.Var;
                }
                else
                {
                    subtotal &= ~SubtotalType.Var;
                }
            }
        }

        /// <summary>
        /// Backed by AutoRefreshFlag. Like the other wrappers below, it calls the table's
        /// GetDescendants only when the stored value changes, so assigning the current value
        /// triggers nothing.
        /// </summary>
        public bool AutoRefresh
        {
            get
            {
                return AutoRefreshFlag;
            }
            set
            {
                if (AutoRefreshFlag != value)
                {
                    AutoRefreshFlag = value;
                    pivotTable.GetDescendants();
                }
            }
        }

        /// <summary>
        /// Wrapper over IsSubtotalInlineSet, with the same change check before GetDescendants.
        /// </summary>
        public bool ShowSubtotalsInline
        {
            get
            {
                return IsSubtotalInlineSet;
            }
            set
            {
                if (IsSubtotalInlineSet != value)
                {
                    IsSubtotalInlineSet = value;
                    pivotTable.GetDescendants();
                }
            }
        }

        /// <summary>
        /// Wrapper over IsCompact, with the same change check before GetDescendants.
        /// </summary>
        public bool ShowEmptyRows
        {
            get
            {
                return IsCompact;
            }
            set
            {
                if (IsCompact != value)
                {
                    IsCompact = value;
                    pivotTable.GetDescendants();
                }
            }
        }

        /// <summary>
        /// Wrapper over ColumnTotalsShown, with the same change check before GetDescendants.
        /// </summary>
        public bool ColumnTotalsEnabled
        {
            get
            {
                return ColumnTotalsShown;
            }
            set
            {
                if (ColumnTotalsShown != value)
                {
                    ColumnTotalsShown = value;
                    pivotTable.GetDescendants();
                }
            }
        }

        /// <summary>
        /// Wrapper over ShowSummaries, with the same change check before GetDescendants.
        /// </summary>
        public bool ShowTotalsRow
        {
            get
            {
                return ShowSummaries;
            }
            set
            {
                if (ShowSummaries != value)
                {
                    ShowSummaries = value;
                    pivotTable.GetDescendants();
                }
            }
        }

        /// <summary>
        /// Wrapper over ShowInOutline, with the same change check before GetDescendants.
        /// </summary>
        public bool ShowRowGrandTotals
        {
            get
            {
                return ShowInOutline;
            }
            set
            {
                if (ShowInOutline != value)
                {
                    ShowInOutline = value;
                    pivotTable.GetDescendants();
                }
            }
        }

        /// <summary>
        /// Once the fallback is cached, later source-name changes are not seen until customName is
        /// cleared again, which the FieldIndex setter and Reset both do.
        /// </summary>
        public string CustomName
        {
            get
            {
                if (customName == null)
                {
                    customName = SourceName;
                }
                return customName;
            }
            set
            {
                customName = value;
            }
        }

        public string SourceName
        {
            get
            {
                // Loaded lazily, and only while fieldIndex is below the cache field count.
                // Otherwise null is returned and the next read tries again.
                if (sourceName == null && fieldIndex < pivotTable.CacheDefinition.Fields.Count)
                {
                    sourceName = pivotTable.CacheDefinition.Fields[fieldIndex].Name;
                }
                return sourceName;
            }
        }

        public PivotFieldAxis Axis
        {
            get
            {
                return axis;
            }
            set
            {
                // Validation runs before the assignment, so a forbidden move throws and leaves
                // axis unchanged.
                if (!IsLoading)
                {
                    ValidateAxis(value);
                }
                // Both values are captured before axis changes, because the grouped-field check
                // below needs the state the field is moving from.
                bool wasDataField = IsDataField;
                PivotFieldAxis previousAxis = axis;
                axis = value;
                if (!IsLoading)
                {
                    // Items are built on the first placement onto a non-values axis. An existing
                    // list is kept, and moving to the values axis never builds one.
                    if (ItemCollection.Count == 0 && value != PivotFieldAxis.AxisValues)
                    {
                        RebuildItems();
                    }
                    // Grouped fields come along only when this field was not a data field, was
                    // previously Hidden, and now lands on the row or column axis.
                    bool wasHidden = !wasDataField && previousAxis == PivotFieldAxis.Hidden;
                    if (IsHiddenInSource && wasHidden && (axis == PivotFieldAxis.AxisRow || axis == PivotFieldAxis.AxisCol))
                    {
                        AddGroupedFields();
                    }
                }
            }
        }

        public PivotTable2 PivotTable
        {
            get
            {
                return pivotTable;
            }
        }

        /// <summary>
        /// The setter swaps the list object, and RebuildItems, ResetItemSelection and CloneFor then
        /// work on whichever list is current.
        /// </summary>
        public System.Collections.Generic.List<PivotItem3> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
            }
        }

        /// <summary>
        /// Changing the index re-reads the name from the cache straight away, without the bounds
        /// check SourceName uses. It also clears customName so CustomName falls back to the new
        /// source name.
        /// </summary>
        public int FieldIndex
        {
            get
            {
                return fieldIndex;
            }
            set
            {
                if (fieldIndex != value)
                {
                    fieldIndex = value;
                    sourceName = pivotTable.CacheDefinition.Fields[value].Name;
                    customName = null;
                }
            }
        }

        /// <summary>
        /// Both accessors throw NotSupportedException for a data field on the values axis.
        /// </summary>
        public SubtotalType Subtotal
        {
            get
            {
                if (IsDataField && axis == PivotFieldAxis.AxisValues)
                {
                    throw new System.NotSupportedException(ResourceStrings.ExceptionPivotNonDataOnly2);
                }
                return subtotal;
            }
            set
            {
                if (IsDataField && axis == PivotFieldAxis.AxisValues)
                {
                    throw new System.NotSupportedException(ResourceStrings.ExceptionPivotNonDataOnly2);
                }
                if (subtotal != value)
                {
                    bool changed = false;
                    // The incoming value is normalised. None clears everything. Any value
                    // containing Automatic is stored as exactly Automatic, so Automatic|Sum
                    // becomes Automatic. Anything else is stored as given.
                    if (value == SubtotalType.None)
                    {
                        if (subtotal != SubtotalType.None)
                        {
                            changed = true;
                            subtotal = SubtotalType.None;
                        }
                    }
                    else if (value.HasFlag(SubtotalType.Automatic))
                    {
                        if (subtotal != SubtotalType.Automatic)
                        {
                            changed = true;
                            subtotal = SubtotalType.Automatic;
                        }
                    }
                    else
                    {
                        // subtotal is already known to differ from value here, so this branch
                        // always counts as a change.
                        changed = true;
                        subtotal = value;
                    }
                    if (changed)
                    {
                        // Items are rebuilt because RebuildItems appends one item per subtotal
                        // function, so the item list depends on the subtotal set.
                        RebuildItems();
                        // GetDescendants is called only when the list checked for the current axis
                        // holds more than one field. Fields on other axes get the rebuild without
                        // that call.
                        if (axis == PivotFieldAxis.AxisRow && pivotTable.ColAxisFields.Count > 1 || axis == PivotFieldAxis.AxisCol && pivotTable.RowAxisFields.Count > 1)
                        {
                            pivotTable.GetDescendants();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Valid only for a data field on the values axis; other fields get NotSupportedException.
        /// Neither loop breaks on a match, so when several DataFields entries share this
        /// fieldIndex, the last one is used.
        /// </summary>
        public ConsolidationFunction SummaryFunction
        {
            get
            {
                if (IsDataField && axis == PivotFieldAxis.AxisValues)
                {
                    DataFieldModel found = null;
                    foreach (DataFieldModel dataField in pivotTable.DataFields)
                    {
                        if (dataField.FieldIndex == fieldIndex)
                        {
                            found = dataField;
                        }
                    }
                    // A data field with no matching entry in DataFields raises
                    // InvalidOperationException on read.
                    if (found == null)
                    {
                        throw new System.InvalidOperationException("DataField was not found");
                    }
                    return found.Function;
                }
                throw new System.NotSupportedException(ResourceStrings.ExceptionPivotDataOnly2);
            }
            set
            {
                if (IsDataField && axis == PivotFieldAxis.AxisValues)
                {
                    DataFieldModel found = null;
                    foreach (DataFieldModel dataField in pivotTable.DataFields)
                    {
                        if (dataField.FieldIndex == fieldIndex)
                        {
                            found = dataField;
                        }
                    }
                    if (found != null)
                    {
                        found.Function = value;
                        return;
                    }
                }
                else
                {
                    throw new System.NotSupportedException(ResourceStrings.ExceptionPivotDataOnly2);
                }
            }
        }

        /// <summary>
        /// The getter returns the Tertiary value of the first page filter whose Primary equals
        /// fieldIndex, or -1 when none matches. Both accessors throw NotSupportedException when the
        /// field is not on the page axis.
        /// </summary>
        public int PageSelection
        {
            get
            {
                if (Axis != PivotFieldAxis.AxisPage)
                {
                    throw new System.NotSupportedException(ResourceStrings.ExceptionPivotPageOnly2);
                }
                foreach (CellLabel pageFilter in pivotTable.PageFilters)
                {
                    if (pageFilter.Primary == fieldIndex)
                    {
                        return pageFilter.Tertiary;
                    }
                }
                return -1;
            }
            set
            {
                if (Axis != PivotFieldAxis.AxisPage)
                {
                    throw new System.NotSupportedException(ResourceStrings.ExceptionPivotPageOnly2);
                }
                // The accepted range is -1 to ItemCollection.Count - 1, and that count includes
                // the subtotal items RebuildItems appends.
                if (value < -1 || value >= ItemCollection.Count)
                {
                    throw new System.ArgumentOutOfRangeException();
                }
                // IsStale is cleared even when the field has no page filter or the value is
                // unchanged.
                IsStale = false;
                CellLabel found = null;
                foreach (CellLabel pageFilter in pivotTable.PageFilters)
                {
                    if (pageFilter.Primary == fieldIndex)
                    {
                        found = pageFilter;
                        break;
                    }
                }
                // Nothing else is touched unless a filter exists and the value differs, so
                // reassigning the current selection leaves the item flags as they are.
                if (found != null && found.Tertiary != value)
                {
                    found.Tertiary = value;
                    // Every index-sourced item is set Selected, and then only the chosen one is
                    // unset. For example, value 2 over four index items leaves items 0, 1 and 3
                    // Selected and item 2 not. With -1, all of them stay Selected.
                    foreach (PivotItem3 item in ItemCollection)
                    {
                        if (item.Source == PivotSubtotalType.Index)
                        {
                            // SuppressRefresh is set around the assignment, the same bracket this
                            // class uses whenever it sets item state in bulk.
                            item.SuppressRefresh = true;
                            item.Selected = true;
                            item.SuppressRefresh = false;
                        }
                    }
                    if (value >= 0)
                    {
                        ItemCollection[value].Selected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Zero-based position of this field in the table's list for its current axis. It is -1
        /// when the field is not found, is Hidden, or is on the values axis without IsDataField.
        /// </summary>
        public int ItemPosition
        {
            get
            {
                int position = -1;
                PivotFieldAxis currentAxis = axis;
                switch (currentAxis)
                {
                    case PivotFieldAxis.AxisPage:
                        // The first page filter naming this field decides the position.
                        for (int i = 0; i < PivotTable.PageFilters.Count; i++)
                        {
                            CellLabel pageFilter = PivotTable.PageFilters[i];
                            if (FieldIndex == pageFilter.Primary)
                            {
                                position = i;
                                break;
                            }
                        }
                        break;
                    case PivotFieldAxis.AxisRow:
                        // List.IndexOf gives -1 when the field is absent from ColAxisFields.
                        position = PivotTable.ColAxisFields.IndexOf(FieldIndex);
                        break;
                    case PivotFieldAxis.AxisCol:
                        position = PivotTable.RowAxisFields.IndexOf(FieldIndex);
                        break;
                    case PivotFieldAxis.AxisValues:
                        {
                            if (IsDataField)
                            {
                                for (int i = 0; i < PivotTable.DataFields.Count; i++)
                                {
                                    DataFieldModel dataField = PivotTable.DataFields[i];
                                    if (FieldIndex == dataField.FieldIndex)
                                    {
                                        position = i;
                                        break;
                                    }
                                }
                            }
                            break;
                        }
                }
                return position;
            }
            // Moves this field's entry within the list for its axis to the given index. On the
            // Hidden axis, or for a non-data field on the values axis, the call does nothing. An
            // out-of-range value throws IndexOutOfRangeException.
            set
            {
                int target = value;
                bool changed = false;
                switch (axis)
                {
                    case PivotFieldAxis.AxisPage:
                        {
                            if (value >= 0 && value < PivotTable.PageFilters.Count)
                            {
                                int current = 0;
                                for (int i = 0; i < PivotTable.PageFilters.Count; i++)
                                {
                                    CellLabel pageFilter = PivotTable.PageFilters[i];
                                    if (FieldIndex == pageFilter.Primary)
                                    {
                                        current = i;
                                        break;
                                    }
                                }
                                if (current != target)
                                {
                                    changed = true;
                                    CellLabel moved = PivotTable.PageFilters[current];
                                    PivotTable.PageFilters.RemoveAt(current);
                                    // After RemoveAt the list is one shorter, so a target equal to
                                    // the new count means the last slot and uses Add. For example,
                                    // moving 5 to position 2 in [5,7,9] first gives [7,9]; 2 is
                                    // not below 2, so the result is [7,9,5].
                                    if (target < PivotTable.PageFilters.Count)
                                    {
                                        PivotTable.PageFilters.Insert(target, moved);
                                    }
                                    else
                                    {
                                        PivotTable.PageFilters.Add(moved);
                                    }
                                }
                            }
                            else
                            {
                                throw new System.IndexOutOfRangeException();
                            }
                            break;
                        }
                    case PivotFieldAxis.AxisRow:
                        {
                            if (value >= 0 && value < PivotTable.ColAxisFields.Count)
                            {
                                int current = PivotTable.ColAxisFields.IndexOf(FieldIndex);
                                if (current != target)
                                {
                                    changed = true;
                                    int moved = PivotTable.ColAxisFields[current];
                                    PivotTable.ColAxisFields.RemoveAt(current);
                                    if (target < PivotTable.ColAxisFields.Count)
                                    {
                                        PivotTable.ColAxisFields.Insert(target, moved);
                                    }
                                    else
                                    {
                                        PivotTable.ColAxisFields.Add(moved);
                                    }
                                }
                            }
                            else
                            {
                                throw new System.IndexOutOfRangeException();
                            }
                            break;
                        }
                    case PivotFieldAxis.AxisCol:
                        {
                            if (value >= 0 && value < PivotTable.RowAxisFields.Count)
                            {
                                int current = PivotTable.RowAxisFields.IndexOf(FieldIndex);
                                if (current != target)
                                {
                                    changed = true;
                                    int moved = PivotTable.RowAxisFields[current];
                                    PivotTable.RowAxisFields.RemoveAt(current);
                                    if (target < PivotTable.RowAxisFields.Count)
                                    {
                                        PivotTable.RowAxisFields.Insert(target, moved);
                                    }
                                    else
                                    {
                                        PivotTable.RowAxisFields.Add(moved);
                                    }
                                }
                            }
                            else
                            {
                                throw new System.IndexOutOfRangeException();
                            }
                            break;
                        }
                    case PivotFieldAxis.AxisValues:
                        {
                            if (IsDataField)
                            {
                                if (value >= 0 && value < PivotTable.DataFields.Count)
                                {
                                    int current = 0;
                                    for (int i = 0; i < PivotTable.DataFields.Count; i++)
                                    {
                                        DataFieldModel dataField = PivotTable.DataFields[i];
                                        if (FieldIndex == dataField.FieldIndex)
                                        {
                                            current = i;
                                            break;
                                        }
                                    }
                                    if (current != target)
                                    {
                                        changed = true;
                                        DataFieldModel moved = PivotTable.DataFields[current];
                                        PivotTable.DataFields.RemoveAt(current);
                                        if (target < PivotTable.DataFields.Count)
                                        {
                                            PivotTable.DataFields.Insert(target, moved);
                                        }
                                        else
                                        {
                                            PivotTable.DataFields.Add(moved);
                                        }
                                    }
                                }
                                else
                                {
                                    throw new System.IndexOutOfRangeException();
                                }
                            }
                            break;
                        }
                }
                // Only a real move calls GetDescendants; setting the current position does
                // nothing.
                if (changed)
                {
                    PivotTable.GetDescendants();
                }
            }
        }

        /// <summary>
        /// The table must be non-null, because its CacheDefinition is read at once. Without a cache
        /// definition the name stays null, and SourceName loads it lazily later.
        /// </summary>
        public PivotField2(PivotTable2 table, int index)
        {
            pivotTable = table;
            fieldIndex = index;
            if (pivotTable.CacheDefinition != null)
            {
                sourceName = pivotTable.CacheDefinition.Fields[index].Name;
                // A positive GroupLevel on the cache field is copied into NumberFormatId; zero or
                // less leaves it at -1.
                if (pivotTable.CacheDefinition.Fields[index].GroupLevel > 0)
                {
                    NumberFormatId = pivotTable.CacheDefinition.Fields[index].GroupLevel;
                }
                if (!IsHiddenInSource)
                {
                    // ShowInOutline starts false, so this assignment through the wrapper finds no
                    // change and makes no GetDescendants call.
                    ShowRowGrandTotals = false;
                }
            }
        }

        /// <summary>
        /// Maps each target axis to its permission flag and throws InvalidOperationException when
        /// that flag is off. For the values axis, CanMoveToValues applies only to data fields;
        /// other fields are checked against CanHide. Axis values not listed in the switch pass.
        /// </summary>
        private void ValidateAxis(PivotFieldAxis target)
        {
            bool forbidden = false;
            switch (target)
            {
                case PivotFieldAxis.AxisPage:
                    if (!CanMoveToPage)
                    {
                        forbidden = true;
                    }
                    break;
                case PivotFieldAxis.AxisRow:
                    if (!CanMoveToRows)
                    {
                        forbidden = true;
                    }
                    break;
                case PivotFieldAxis.AxisCol:
                    if (!CanMoveToCols)
                    {
                        forbidden = true;
                    }
                    break;
                case PivotFieldAxis.AxisValues:
                    if (IsDataField)
                    {
                        if (!CanMoveToValues)
                        {
                            forbidden = true;
                        }
                    }
                    else if (!CanHide)
                    {
                        forbidden = true;
                    }
                    break;
                case PivotFieldAxis.Hidden:
                    if (!CanHide)
                    {
                        forbidden = true;
                    }
                    break;
            }
            if (forbidden)
            {
                throw new System.InvalidOperationException(ResourceStrings.ExceptionPivotAxisForbidden2);
            }
        }

        /// <summary>
        /// Collects the cache field named by this field's Grouping.ParentIndex, plus every
        /// lower-indexed cache field that is not visible and whose grouping points back at this
        /// field. The scan runs downward from just below that parent index.
        /// </summary>
        private void AddGroupedFields()
        {
            PivotField cacheField = pivotTable.CacheDefinition.Fields[fieldIndex];
            if (cacheField.Grouping != null)
            {
                System.Collections.Generic.List<int> groupIndexes = new System.Collections.Generic.List<int>();
                int baseIndex = cacheField.Grouping.ParentIndex;
                groupIndexes.Add(baseIndex);
                for (int i = baseIndex - 1; i >= 0; i--)
                {
                    PivotField other = pivotTable.CacheDefinition.Fields[i];
                    if (!other.IsVisible && other.Grouping != null && other.Grouping.ParentIndex == fieldIndex)
                    {
                        groupIndexes.Add(i);
                    }
                }
                // All or nothing: if any collected field has IsHiddenInSource set or already sits
                // on an axis, none of the collected fields are moved.
                bool allHidden = true;
                foreach (int index in groupIndexes)
                {
                    PivotField2 field = pivotTable.PivotFields[index];
                    if (field.IsHiddenInSource || field.axis != PivotFieldAxis.Hidden)
                    {
                        allHidden = false;
                        break;
                    }
                }
                if (allHidden)
                {
                    foreach (int index in groupIndexes)
                    {
                        PivotField2 field = pivotTable.PivotFields[index];
                        // axis is written directly, so the Axis setter's validation and
                        // grouped-field step do not run for these fields. Missing items are built
                        // here instead.
                        field.axis = axis;
                        if (field.ItemCollection.Count == 0)
                        {
                            field.RebuildItems();
                        }
                        if (axis == PivotFieldAxis.AxisRow)
                        {
                            // Indexes are appended, so the grouped fields land after the fields
                            // already on that axis: the parent first, then the rest in descending
                            // index order.
                            PivotTable.ColAxisFields.Add(field.FieldIndex);
                        }
                        else if (axis == PivotFieldAxis.AxisCol)
                        {
                            PivotTable.RowAxisFields.Add(field.FieldIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces ItemCollection with fresh items built from the cache field, then carries
        /// selection, visibility and label over from the old index items.
        /// </summary>
        public void RebuildItems()
        {
            // The old items are copied before Clear so their state can be matched against the new
            // items at the end.
            System.Collections.Generic.List<PivotItem3> oldItems = new System.Collections.Generic.List<PivotItem3>();
            oldItems.AddRange(ItemCollection);
            ItemCollection.Clear();
            PivotField cacheField = pivotTable.CacheDefinition.Fields[fieldIndex];
            // Every rebuild, grouped or not, flags the cache field as IsRemoved and marks this
            // field expanded.
            cacheField.IsRemoved = true;
            isExpanded = true;
            if (cacheField.Grouping == null)
            {
                System.Collections.Generic.Dictionary<int, object> valuesByIndex = new System.Collections.Generic.Dictionary<int, object>();
                System.Collections.Generic.List<object> boolValues = new System.Collections.Generic.List<object>();
                System.Collections.Generic.List<object> dateValues = new System.Collections.Generic.List<object>();
                System.Collections.Generic.List<object> errorValues = new System.Collections.Generic.List<object>();
                System.Collections.Generic.List<object> numberValues = new System.Collections.Generic.List<object>();
                System.Collections.Generic.List<object> missingValues = new System.Collections.Generic.List<object>();
                System.Collections.Generic.List<object> textValues = new System.Collections.Generic.List<object>();
                int entryIndex = 0;
                // Each cache entry goes into a per-kind list and into valuesByIndex under its
                // position. Multi entries contribute null.
                foreach (PivotItem2 entry in cacheField.Entries)
                {
                    object entryValue = null;
                    switch (entry.kind)
                    {
                        case PivotAxisCode.Blank:
                            entryValue = entry.BoolValue;
                            boolValues.Add(entryValue);
                            break;
                        case PivotAxisCode.Data:
                            entryValue = entry.DateValue;
                            dateValues.Add(entryValue);
                            break;
                        case PivotAxisCode.Error:
                            entryValue = entry.ErrorValue;
                            errorValues.Add(entryValue);
                            break;
                        case PivotAxisCode.Multi:
                            missingValues.Add(entryValue);
                            break;
                        case PivotAxisCode.None:
                            entryValue = entry.NumberValue;
                            numberValues.Add(entryValue);
                            break;
                        case PivotAxisCode.Sum:
                            entryValue = entry.TextValue;
                            textValues.Add(entryValue);
                            break;
                    }
                    valuesByIndex.Add(entryIndex, entryValue);
                    entryIndex++;
                }
                // Each kind is sorted on its own, and the lists are then joined in a fixed order:
                // numbers, text, bools, errors, dates, then the nulls.
                boolValues.Sort();
                dateValues.Sort();
                errorValues.Sort();
                numberValues.Sort();
                textValues.Sort();
                System.Collections.Generic.List<object> sortedValues = new System.Collections.Generic.List<object>();
                sortedValues.AddRange(numberValues);
                sortedValues.AddRange(textValues);
                sortedValues.AddRange(boolValues);
                sortedValues.AddRange(errorValues);
                sortedValues.AddRange(dateValues);
                sortedValues.AddRange(missingValues);
                // Each sorted value is mapped back to a cache position by equality. For example,
                // text and number entries ["b", 3, "a", 1] sort to [1, 3, "a", "b"], giving item
                // indexes 3, 1, 2, 0. Equal values, including several nulls, all match the same
                // first pair found, so duplicates produce items that share one index.
                foreach (object sortedValue in sortedValues)
                {
                    foreach (System.Collections.Generic.KeyValuePair<int, object> pair in valuesByIndex)
                    {
                        if (object.Equals(sortedValue, pair.Value))
                        {
                            ItemCollection.Add(new PivotItem3(this) { Index = pair.Key });
                            break;
                        }
                    }
                }
            }
            else
            {
                // A grouped field gets one item per group item, in group order. Those items are
                // visible only when the cache field has entries.
                for (int i = 0; i < cacheField.Grouping.Items.Count; i++)
                {
                    PivotItem3 groupItem = new PivotItem3(this);
                    groupItem.SuppressRefresh = true;
                    groupItem.Index = i;
                    groupItem.Visible = cacheField.Entries.Count > 0;
                    groupItem.SuppressRefresh = false;
                    ItemCollection.Add(groupItem);
                }
            }
            // Subtotal items follow the value items, one for each function GetSubtotalFunctions
            // returns for the current subtotal set.
            foreach (PivotSubtotalType function in pivotTable.GetSubtotalFunctions(subtotal))
            {
                ItemCollection.Add(new PivotItem3(this) { Source = function });
            }
            // Items is emptied here and is not refilled by this method.
            Items.Clear();
            foreach (PivotItem3 oldItem in oldItems)
            {
                // State moves from an old non-manual index item to the first new one whose
                // DefaultText equals the old CachedText. Unmatched old items are dropped along
                // with their state, and subtotal items start fresh.
                if (oldItem.Source == PivotSubtotalType.Index && !oldItem.IsManual)
                {
                    foreach (PivotItem3 newItem in ItemCollection)
                    {
                        if (newItem.Source == PivotSubtotalType.Index && !newItem.IsManual && newItem.DefaultText == oldItem.CachedText)
                        {
                            newItem.SuppressRefresh = true;
                            newItem.Selected = oldItem.Selected;
                            newItem.Visible = oldItem.Visible;
                            newItem.Label = oldItem.Label;
                            newItem.SuppressRefresh = false;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears this field's filtering. A page field with a selection is reset to -1; any other
        /// field has its Items deselected without a refresh. The tracker's filter for FieldIndex is
        /// then cleared and removed. The axis itself is not changed.
        /// </summary>
        public void Remove(bool refresh = true)
        {
            // The && short-circuit matters: PageSelection throws off the page axis, so it is read
            // only after Axis is known to be AxisPage.
            if (Axis == PivotFieldAxis.AxisPage && PageSelection >= 0)
            {
                PageSelection = -1;
            }
            else
            {
                ResetItemSelection(false);
            }
            pivotTable.Tracker.ClearFieldFilter(FieldIndex);
            pivotTable.Tracker.RemoveFieldFilter(FieldIndex);
            // With refresh false, calling GetDescendants is left to the caller.
            if (refresh)
            {
                pivotTable.GetDescendants();
            }
        }

        /// <summary>
        /// Deselects every entry in Items, not ItemCollection, and clears IsStale. Iterating a copy
        /// keeps the loop independent of any change to Items while Selected is being set.
        /// </summary>
        public void ResetItemSelection(bool refresh = true)
        {
            IsStale = false;
            System.Collections.Generic.List<PivotItem3> selectedItems = new System.Collections.Generic.List<PivotItem3>();
            selectedItems.AddRange(Items);
            foreach (PivotItem3 item in selectedItems)
            {
                item.SuppressRefresh = true;
                item.Selected = false;
                item.SuppressRefresh = false;
            }
            if (refresh)
            {
                pivotTable.GetDescendants();
            }
        }

        /// <summary>
        /// Restores state by writing fields directly, so no setter validation, item building or
        /// GetDescendants call happens. fieldIndex, IsLoading, IsSubtotalInlineSet, DataField,
        /// Layout and Description keep their current values.
        /// </summary>
        public void Reset()
        {
            isExpanded = false;
            IsCollapsed = false;
            IsFiltered = false;
            axis = PivotFieldAxis.Hidden;
            ShowSummaries = true;
            IsDataField = false;
            IsSorted = false;
            HasCustomSort = false;
            CanHide = true;
            CanMoveToCols = true;
            CanMoveToValues = true;
            CanMoveToPage = true;
            CanMoveToRows = true;
            ShowAllItems = false;
            ShowDetail = false;
            RepeatLabels = false;
            IsCompact = false;
            IsOutline = false;
            ItemLimit = 10;
            ItemCollection.Clear();
            Items.Clear();
            IsAutoSort = false;
            IsStale = false;
            // Going through the CustomName setter clears customName. With sourceName also cleared
            // below, both names are re-derived lazily from the cache on the next read.
            CustomName = null;
            HasNumberFormat = false;
            NumberFormatId = -1;
            ColumnTotalsShown = true;
            GroupIndex = -1;
            IsInsertedBlank = false;
            ShowInOutline = false;
            IsAutoSortEnabled = true;
            RepeatItemLabels = false;
            IsAutoFormat = false;
            IsRetained = false;
            SortMode = PivotItemSortOrder.Manual;
            sourceName = null;
            Caption = null;
            subtotal = SubtotalType.Automatic;
            AutoRefreshFlag = false;
            IsVisibleFlag = true;
            Comment = null;
        }

        /// <summary>
        /// Creates a field on the given table with the same fieldIndex and copies state across. The
        /// constructor first reads the new table's cache, and sourceName is then overwritten with
        /// this field's value. IsLoading, IsSubtotalInlineSet, DataField, Layout and Description
        /// are not copied and keep their initial values.
        /// </summary>
        public PivotField2 CloneFor(PivotTable2 table)
        {
            PivotField2 clone = new PivotField2(table, fieldIndex);
            clone.isExpanded = isExpanded;
            clone.IsCollapsed = IsCollapsed;
            clone.IsFiltered = IsFiltered;
            clone.axis = Axis;
            clone.ShowSummaries = ShowTotalsRow;
            clone.IsDataField = IsDataField;
            clone.IsSorted = IsSorted;
            clone.HasCustomSort = HasCustomSort;
            clone.CanHide = CanHide;
            clone.CanMoveToCols = CanMoveToCols;
            clone.CanMoveToValues = CanMoveToValues;
            clone.CanMoveToPage = CanMoveToPage;
            clone.CanMoveToRows = CanMoveToRows;
            clone.ShowAllItems = ShowAllItems;
            clone.ShowDetail = ShowDetail;
            clone.RepeatLabels = RepeatLabels;
            clone.IsCompact = ShowEmptyRows;
            clone.IsOutline = IsOutline;
            clone.ItemLimit = ItemLimit;
            // ItemCollection is copied item by item in order, so positions stay equal and Items
            // can be mapped by index below.
            clone.ItemCollection = new System.Collections.Generic.List<PivotItem3>();
            foreach (PivotItem3 item in ItemCollection)
            {
                clone.ItemCollection.Add(item.Clone(clone));
            }
            clone.Items = new System.Collections.Generic.List<PivotItem3>();
            foreach (PivotItem3 item in Items)
            {
                // Each Items entry is found by its position in ItemCollection and replaced with
                // the clone at that position. An entry missing from ItemCollection gives IndexOf
                // -1, and the indexer throws.
                clone.Items.Add(clone.ItemCollection[ItemCollection.IndexOf(item)]);
            }
            clone.IsAutoSort = IsAutoSort;
            clone.IsStale = IsStale;
            // Reading CustomName fills this field's own customName from SourceName when it was
            // null, so the clone receives a concrete name whenever one is known.
            clone.CustomName = CustomName;
            clone.HasNumberFormat = HasNumberFormat;
            clone.NumberFormatId = NumberFormatId;
            clone.ColumnTotalsShown = ColumnTotalsEnabled;
            clone.GroupIndex = GroupIndex;
            clone.IsInsertedBlank = IsInsertedBlank;
            clone.ShowInOutline = ShowRowGrandTotals;
            clone.IsAutoSortEnabled = IsAutoSortEnabled;
            clone.RepeatItemLabels = RepeatItemLabels;
            clone.IsAutoFormat = IsAutoFormat;
            clone.IsRetained = IsRetained;
            clone.SortMode = SortMode;
            clone.sourceName = sourceName;
            clone.Caption = Caption;
            clone.subtotal = subtotal;
            clone.AutoRefreshFlag = AutoRefresh;
            clone.IsVisibleFlag = IsVisibleFlag;
            clone.Comment = Comment;
            return clone;
        }

        /// <summary>
        /// Collects the sheet cells this field occupies in the rendered table as an IntervalList. A
        /// negative fieldIndex yields an empty list, and a Hidden field matches no branch and also
        /// gets none.
        /// </summary>
        public IntervalList GetCellRange()
        {
            IntervalList result = new IntervalList();
            if (fieldIndex < 0)
            {
                return result;
            }
            // position comes from the entry at fieldIndex in the table's PivotFields; the column
            // and page branches use it.
            int position = PivotTable.PivotFields[fieldIndex].ItemPosition;
            if (Axis == PivotFieldAxis.AxisValues)
            {
                // With at most one data field, the whole data body belongs to it.
                if (PivotTable.DataFields.Count <= 1)
                {
                    result.AddRegion(PivotTable.DataBodyRange);
                }
                else
                {
                    // A negative entry in ColAxisFields switches the lookup from column items to
                    // row items.
                    bool dataOnColumns = true;
                    for (int i = 0; i < PivotTable.ColAxisFields.Count; i++)
                    {
                        if (PivotTable.ColAxisFields[i] < 0)
                        {
                            dataOnColumns = false;
                            break;
                        }
                    }
                    if (dataOnColumns)
                    {
                        System.Collections.Generic.List<PivotFieldSettings> colItems = PivotTable.ColItems;
                        // Column i of the data body is included when its item's LevelIndex equals
                        // this field's position, or when LevelIndex is -1 and this is the first
                        // data field. For example, position 1 with LevelIndex values [0, 1, 0, 1]
                        // yields body columns 1 and 3.
                        for (int i = 0; i < colItems.Count; i++)
                        {
                            if (colItems[i].LevelIndex == -1 && ItemPosition == 0)
                            {
                                result.AddRegion(new CellRange4(PivotTable.DataBodyRange.Row, PivotTable.DataBodyRange.Column + i, PivotTable.DataBodyRange.RowCount, 1));
                            }
                            else if (colItems[i].LevelIndex == ItemPosition)
                            {
                                result.AddRegion(new CellRange4(PivotTable.DataBodyRange.Row, PivotTable.DataBodyRange.Column + i, PivotTable.DataBodyRange.RowCount, 1));
                            }
                        }
                    }
                    else
                    {
                        System.Collections.Generic.List<PivotFieldSettings> rowItems = PivotTable.RowItems;
                        // Same rule applied to row items, with each match contributing a
                        // full-width row of the data body.
                        for (int i = 0; i < rowItems.Count; i++)
                        {
                            if (rowItems[i].LevelIndex == -1 && ItemPosition == 0)
                            {
                                result.AddRegion(new CellRange4(PivotTable.DataBodyRange.Row + i, PivotTable.DataBodyRange.Column, 1, PivotTable.DataBodyRange.ColumnCount));
                            }
                            else if (rowItems[i].LevelIndex == ItemPosition)
                            {
                                result.AddRegion(new CellRange4(PivotTable.DataBodyRange.Row + i, PivotTable.DataBodyRange.Column, 1, PivotTable.DataBodyRange.ColumnCount));
                            }
                        }
                    }
                }
            }
            else if (Axis == PivotFieldAxis.AxisRow)
            {
                // firstRow is StartCol offset by RowLabelWidth. column is StartRow plus the
                // RowItemIndexes entry at this field's level in ColAxisFields.
                int firstRow = PivotTable.StartCol + PivotTable.RowLabelWidth;
                int level = PivotTable.ColAxisFields.IndexOf(FieldIndex);
                int column = PivotTable.StartRow + PivotTable.RowItemIndexes[level];
                bool inline = PivotTable.PivotFields[FieldIndex].ShowSubtotalsInline;
                for (int i = 0; i < PivotTable.RowItems.Count; i++)
                {
                    PivotFieldSettings rowItem = PivotTable.RowItems[i];
                    // With inline subtotals every row item contributes a cell. Otherwise only
                    // items whose span from Position to Position + ItemIndexes.Count - 1 covers
                    // this level contribute. For example, level 1 matches an item at Position 0
                    // with two indexes, covering 0 and 1, but not an item at Position 2.
                    if (inline || rowItem.Position <= level && rowItem.Position + rowItem.ItemIndexes.Count > level)
                    {
                        result.AddRegion(new CellRange4(firstRow + i, column, 1, 1));
                    }
                }
            }
            else if (Axis == PivotFieldAxis.AxisCol)
            {
                // One range, shifted by position, with its last extent taken from the data body's
                // column count.
                CellRange4 columnRange = new CellRange4(PivotTable.StartCol + 1 + position, PivotTable.StartRow + PivotTable.ColLabelHeight, 1, PivotTable.DataBodyRange.ColumnCount);
                result.AddRegion(columnRange);
            }
            else if (Axis == PivotFieldAxis.AxisPage)
            {
                // The page filter cell sits at the first area's origin, shifted down by position
                // and one column to the right.
                CellRange4 pageRange = new CellRange4(PivotTable.Areas[0].Row + position, PivotTable.Areas[0].Column + 1, 1, 1);
                result.AddRegion(pageRange);
            }
            return result;
        }

        /// <summary>
        /// A null format is ignored. Otherwise the sheet's format table supplies the id, which is
        /// stored here and, for a data field, on its DataFields entry at ItemPosition, or on entry
        /// 0 when ItemPosition is -1. GetDescendants is then always called.
        /// </summary>
        internal void SetNumberFormat(string format)
        {
            if (format == null)
            {
                return;
            }
            int formatId = ((IWorksheetRange)PivotTable.Sheet.CellValues).Formats.GetNumberFormatId(format);
            NumberFormatId = formatId;
            if (IsDataField)
            {
                PivotTable.DataFields[ItemPosition == -1 ? 0 : ItemPosition].NumberFormatId = formatId;
            }
            PivotTable.GetDescendants();
        }

        /// <summary>
        /// Reads HasFormula from the cache field at fieldIndex.
        /// </summary>
        internal bool IsCalculated
        {
            get
            {
                return pivotTable.CacheDefinition.Fields[fieldIndex].HasFormula;
            }
        }

        /// <summary>
        /// Exposes the cache field's formula with a leading "=", or null when the formula is empty.
        /// The stored text itself never carries the "=".
        /// </summary>
        internal string Formula
        {
            get
            {
                if (string.IsNullOrEmpty(pivotTable.CacheDefinition.Fields[fieldIndex].Formula))
                {
                    return null;
                }
                return "=" + pivotTable.CacheDefinition.Fields[fieldIndex].Formula;
            }
            set
            {
                // Exactly one leading "=" is stripped, so "=Qty*2" is stored as "Qty*2" and read
                // back as "=Qty*2". value must be non-null, because StartsWith is called on it.
                if (value.StartsWith("="))
                {
                    value = value.Substring(1);
                }
                // The sheet receives the expression with the cache's field captions before the
                // stored text changes. The parsed form and the name-to-index map are then cleared
                // so neither still reflects the old formula, and the cache fields are reordered
                // last.
                pivotTable.Sheet.SetNameValues(value, pivotTable.CacheDefinition.FieldCaptions);
                pivotTable.CacheDefinition.Fields[fieldIndex].Formula = value;
                pivotTable.CacheDefinition.Fields[fieldIndex].ParsedFormula = null;
                pivotTable.CacheDefinition.Fields[fieldIndex].ItemIndexByName.Clear();
                pivotTable.CacheDefinition.OrderFields();
            }
        }

        /// <summary>
        /// Returns the first page filter whose Primary matches fieldIndex, or null from List.Find
        /// when none does. Unlike PageSelection, it works on any axis.
        /// </summary>
        public CellLabel FindPageItem()
        {
            return pivotTable.PageFilters.Find(label => label.Primary == fieldIndex);
        }
    }
}
