/*
 * Holds an in-memory pivot cache: its field list, the calculated fields and items added by
 * callers, and a row table of item indices that is turned into a grouped table on demand. Refresh
 * rebuilds the field list from the source range, which is either set directly or found lazily by
 * searching the workbook's tables for tableName. Calculated items are kept in three places that
 * must stay in step: the field's item list, ItemsByField keyed by field index, and CalculatedItems
 * holding formula and target location. Formulas are parsed through the worksheet, and dependencies
 * between fields or items go through a topological pass that raises ArgumentException on a cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal class PivotCache2
    {
        private object tag;
        public object Tag { get { return tag; } set { tag = value; } }

        public bool saveData;

        public int DefaultPageSize = 5;

        public bool CanRefresh = true;

        public bool refreshOnLoad;

        public int MinimumRowCount = 3;

        public int version;

        public bool isRefreshable;

        public string description;

        public double LastRefreshTime;

        public int DefaultColumnLimit = 5;

        public bool isSharedCache;

        public bool IsCompact = true;

        public bool showDrillIndicators;

        public bool autoRefresh;

        public bool saveSourceData;

        public bool isEnabled;

        public bool isLoaded;

        public PivotSourceType cacheState;

        public int refreshCount;

        public string displayName;

        public string tableName;

        private Worksheet4 worksheet;
        /// <summary>
        /// Resolved lazily by looking up SheetName only when the cache state is Worksheet; for any
        /// other state a null backing field stays null.
        /// </summary>
        public Worksheet4 Worksheet { get { if (worksheet == null && cacheState == PivotSourceType.Worksheet) { worksheet = tracker.Workbook.Worksheets[this.SheetName]; } return worksheet; } set { worksheet = value; } }

        private TableRangeTracker tracker;
        /// <summary>
        /// IndexOf gives -1 when the tracker does not list this cache.
        /// </summary>
        public int Position { get { return tracker.TrackedRanges.IndexOf(this); } }

        public int cacheId = 0;
        /// <summary>
        /// Zero means "not yet assigned", so the first read takes the tracker's next id and keeps
        /// it; Clone resets it to zero so a copy gets its own id on first use.
        /// </summary>
        public int CacheIdValue { get { if (cacheId == 0) { cacheId = tracker.GetNextId(); } return cacheId; } }

        private List<PivotField> fields = new List<PivotField>();

        private List<PivotField> visibleFields = new List<PivotField>();

        public List<PivotField> Fields { get { return fields; } set { fields = value; } }

        public List<PivotField> VisibleFields { get { return visibleFields; } }

        /// <summary>
        /// Maps a field index to the calculated items added to that field, each paired with its
        /// index in that field's item list; AddItem adds to it, RemoveItem renumbers it, and
        /// Refresh re-appends it through AppendCalculatedItems.
        /// </summary>
        private readonly Dictionary<int, List<KeyValuePair<int, PivotItem2>>> itemsByField = new Dictionary<int, List<KeyValuePair<int, PivotItem2>>>();
        public Dictionary<int, List<KeyValuePair<int, PivotItem2>>> ItemsByField { get { return itemsByField; } }

        /// <summary>
        /// True only when the key exists and its list is non-null and non-empty, so a field whose
        /// calculated items were all removed reports false.
        /// </summary>
        public bool HasItemsForField(int fieldIndex)
        {
            if (ItemsByField.ContainsKey(fieldIndex))
            {
                var items = ItemsByField[fieldIndex];
                if (items != null && items.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Called by Refresh after Fields is rebuilt, so calculated items survive a refresh; each
        /// pair's value is appended at the end of Fields[key].Items, and a key past the end of
        /// Fields throws.
        /// </summary>
        private void AppendCalculatedItems()
        {
            foreach (var entry in itemsByField)
            {
                foreach (var pair in entry.Value)
                {
                    Fields[entry.Key].Items.Add(pair.Value);
                }
            }
        }

        /// <summary>
        /// Filled by Refresh with the indices of fields marked IsRemoved just before Fields is
        /// cleared, and emptied at the end of Refresh, so it is only populated while the columns
        /// are being rebuilt.
        /// </summary>
        public List<int> pendingRemovals = new List<int>();

        public List<CellStyleSettings> Relations = new List<CellStyleSettings>();

        public List<TextOptions> Hierarchies = new List<TextOptions>();

        public List<CellFilter> CalculatedItems = new List<CellFilter>();

        public List<ChartOptions> Filters = new List<ChartOptions>();

        public List<ValidationOptions> Subtotals = new List<ValidationOptions>();

        public List<KeyValuePair2> Formats = new List<KeyValuePair2>();

        public List<RangeBounds> ExtraSettings = new List<RangeBounds>();

        /// <summary>
        /// Picks the highest CalculatedItems index among the matches, which is the one added last;
        /// with no match it returns null instead of letting Max throw on an empty list.
        /// </summary>
        public CellFilter ResolveCalculatedItem(List<ItemLocation> locations)
        {
            var indices = this.GetMatchingIndices(locations);
            if (indices.Count == 0)
            {
                return null;
            }
            var maxIndex = indices.Max();
            return this.CalculatedItems[maxIndex];
        }

        /// <summary>
        /// A location counts only when it is non-null and its item has IsSelected set; the index
        /// then comes from IndexOfCalculatedItem and is -1 if no CalculatedItems entry matches, so
        /// -1 can appear in the result.
        /// </summary>
        public List<int> GetMatchingIndices(List<ItemLocation> locations)
        {
            List<int> ret = new List<int>();
            foreach (var location in locations)
            {
                var found = false;
                if (location != null)
                {
                    found = this.IsCalculatedItem(location.FieldIndex, location.ItemIndex);
                }
                if (found)
                {
                    var index = this.IndexOfCalculatedItem(location.FieldIndex, location.ItemIndex);
                    ret.Add(index);
                }
            }
            return ret;
        }

        /// <summary>
        /// Both indices are used as list positions, so an out-of-range value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private bool IsCalculatedItem(int fieldIndex, int itemIndex)
        {
            var field = this.Fields[fieldIndex];
            var item = field.Items[itemIndex];
            return item.IsSelected;
        }

        internal int IndexOfCalculatedItem(int fieldIndex, int itemIndex)
        {
            return this.CalculatedItems.FindIndex(calculatedItem => calculatedItem.MatchesItem(fieldIndex, itemIndex));
        }

        internal CellFilter FindCalculatedItem(int fieldIndex, int itemIndex)
        {
            return this.CalculatedItems.Find(calculatedItem => calculatedItem.MatchesItem(fieldIndex, itemIndex));
        }

        /// <summary>
        /// Compares the latest matching calculated item of each list; if either list has no match,
        /// Max on the empty list throws InvalidOperationException.
        /// </summary>
        public bool IsLaterThan(List<ItemLocation> first, List<ItemLocation> second)
        {
            return this.GetMatchingIndices(first).Max() > this.GetMatchingIndices(second).Max();
        }

        /// <summary>
        /// Built on first read and then reused; calling BuildItemTable again replaces it.
        /// </summary>
        public GroupSet ItemTable { get { if (this.itemTable == null) { this.BuildItemTable(); } return this.itemTable; } }

        /// <summary>
        /// Each group is one source row holding an item index per field; BuildItemTable reads it,
        /// and Refresh swaps it for an empty set.
        /// </summary>
        public GroupSet ItemIndexTable = new GroupSet();

        private GroupSet itemTable;

        /// <summary>
        /// Makes one IndexBuffer per field first, so the per-row loop only does array lookups; each
        /// output row has exactly Fields.Count entries, one per field in field order.
        /// </summary>
        public void BuildItemTable()
        {
            this.itemTable = new GroupSet();
            var count = this.Fields.Count;
            IndexBuffer[] buffers = new IndexBuffer[count];
            for (int f = 0; f < count; f++)
            {
                buffers[f] = this.CreateIndexBuffer(f);
            }
            for (int row = 0; row < this.ItemIndexTable.Groups.Count; row++)
            {
                var source = this.ItemIndexTable.Groups[row];
                List<int> target = new List<int>(count);
                for (int f = 0; f < count; f++)
                {
                    target.Add(this.GetGroupedIndex(buffers[f], source));
                }
                this.itemTable.Groups.Add(target);
            }
        }

        /// <summary>
        /// Created on first access so a cache that never uses it allocates nothing.
        /// </summary>
        internal CellMargins Lookup { get { if (this.lookup == null) { this.lookup = new CellMargins(); } return this.lookup; } }

        private CellMargins lookup;

        public List<string> Names = new List<string>();

        /// <summary>
        /// The tracker is required by Worksheet, Position, CacheIdValue and table lookup; ws may be
        /// null and is then resolved from SheetName later.
        /// </summary>
        public PivotCache2(TableRangeTracker parentCacheCollection, Worksheet4 ws = null)
        {
            this.tracker = parentCacheCollection;
            this.worksheet = ws;
        }

        /// <summary>
        /// Size records the field index and IsSorted the field's IsVisible flag; for a grouped
        /// field, Offset points at the parent field and Buffer holds one precomputed group number
        /// per parent entry, indexed like the parent's Entries.
        /// </summary>
        private IndexBuffer CreateIndexBuffer(int index)
        {
            var buffer = new IndexBuffer();
            buffer.Size = index;
            buffer.IsSorted = true;
            var field = this.Fields[index];
            buffer.IsSorted = field.IsVisible;
            if (field.Grouping != null)
            {
                buffer.Offset = field.Grouping.ParentIndex;
                var parent = this.Fields[buffer.Offset];
                // Days uses DayOfYear as-is, so values run from 1 up to 366.
                if (field.Grouping.Unit == GroupByType.Days)
                {
                    buffer.Buffer = new int[parent.Entries.Count];
                    for (int i = 0; i < parent.Entries.Count; i++)
                    {
                        buffer.Buffer[i] = parent.Entries[i].DateValue.DayOfYear;
                    }
                }
                else if (field.Grouping.Unit == GroupByType.Months)
                {
                    buffer.Buffer = new int[parent.Entries.Count];
                    for (int i = 0; i < parent.Entries.Count; i++)
                    {
                        buffer.Buffer[i] = parent.Entries[i].DateValue.Month;
                    }
                }
                else if (field.Grouping.Unit == GroupByType.Quarters)
                {
                    buffer.Buffer = new int[parent.Entries.Count];
                    for (int i = 0; i < parent.Entries.Count; i++)
                    {
                        // Integer division maps months to quarters, e.g. August: (8 - 1) / 3 + 1 =
                        // 2 + 1 = 3.
                        buffer.Buffer[i] = ((parent.Entries[i].DateValue.Month - 1) / 3) + 1;
                    }
                }
                else if (field.Grouping.Unit == GroupByType.Years)
                {
                    buffer.Buffer = new int[parent.Entries.Count];
                    // Years are counted from the grouping's StartDate, so the start year maps to 1
                    // and a year two later maps to 3.
                    var startYear = field.Grouping.StartDate.Year;
                    for (int i = 0; i < parent.Entries.Count; i++)
                    {
                        buffer.Buffer[i] = parent.Entries[i].DateValue.Year - startYear + 1;
                    }
                }
                else if (field.Grouping.Unit == GroupByType.Seconds)
                {
                    buffer.Buffer = new int[parent.Entries.Count];
                    for (int i = 0; i < parent.Entries.Count; i++)
                    {
                        // Seconds, minutes and hours start at zero, so the +1 makes the first one
                        // map to 1, e.g. second 0 gives 1 and second 59 gives 60.
                        buffer.Buffer[i] = parent.Entries[i].DateValue.Second + 1;
                    }
                }
                else if (field.Grouping.Unit == GroupByType.Minutes)
                {
                    buffer.Buffer = new int[parent.Entries.Count];
                    for (int i = 0; i < parent.Entries.Count; i++)
                    {
                        buffer.Buffer[i] = parent.Entries[i].DateValue.Minute + 1;
                    }
                }
                else if (field.Grouping.Unit == GroupByType.Hours)
                {
                    buffer.Buffer = new int[parent.Entries.Count];
                    for (int i = 0; i < parent.Entries.Count; i++)
                    {
                        buffer.Buffer[i] = parent.Entries[i].DateValue.Hour + 1;
                    }
                }
            }
            return buffer;
        }

        /// <summary>
        /// For a grouped field, the row's value for the parent field (at Offset) is an index into
        /// Buffer, giving the group number; otherwise the row's own value at Size is returned when
        /// IsSorted is set, else -1.
        /// </summary>
        private int GetGroupedIndex(IndexBuffer buffer, IList<int> row)
        {
            if (buffer.Buffer != null)
            {
                return buffer.Buffer[row[buffer.Offset]];
            }
            else
            {
                if (buffer.IsSorted)
                {
                    return row[buffer.Size];
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Order matters: removed field indices are collected before Fields is cleared, the table
        /// source is re-resolved so Range and SheetName are current, UpdateColumns then rebuilds
        /// from the worksheet, and only afterwards are the caller-added fields and calculated items
        /// put back.
        /// </summary>
        public void Refresh()
        {
            if (!this.CanRefresh)
            {
                throw new System.InvalidOperationException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionPivotRefreshIsDisabled2);
            }
            // A source needs at least two rows, e.g. one header row and one data row; an unset
            // source resolves to CellRange4.Empty and fails here.
            if (this.Range.RowCount < 2)
            {
                throw new System.ArgumentException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionPivotInvalidRangeWhenAdd2);
            }
            for (int i = 0; i < this.Fields.Count; i++)
            {
                if (this.Fields[i].IsRemoved)
                {
                    this.pendingRemovals.Add(i);
                }
            }
            this.Fields.Clear();
            this.ItemIndexTable = new GroupSet();
            if (this.tableName != null)
            {
                this.ResolveTableSource();
            }
            TableStyleElements.UpdateColumns(this.Worksheet, this.Range, this);
            // Fields added through AddField live in VisibleFields, which Fields.Clear does not
            // touch, so they are put back after the rebuilt columns.
            this.Fields.AddRange(this.VisibleFields);
            this.AppendCalculatedItems();
            // Stored as a serial date number rounded through DateSerial, not as a DateTime.
            this.LastRefreshTime = DateSerial.DateTimeToSerialRounded(DateTime.Now);
            this.pendingRemovals.Clear();
        }

        /// <summary>
        /// MemberwiseClone copies every field, then the lists below are replaced with deep copies
        /// and each cloned field's Owner is pointed at the copy; ItemsByField, VisibleFields, the
        /// caption caches, the item table and Lookup are not replaced here, so copy and original
        /// share those objects.
        /// </summary>
        public PivotCache2 Clone(TableRangeTracker newTracker)
        {
            var copy = (PivotCache2)MemberwiseClone();
            copy.tracker = newTracker;
            // Forces CacheIdValue to draw a fresh id from the new tracker.
            copy.cacheId = 0;
            if (this.options != null)
            {
                copy.options = this.options.Clone();
            }
            if (this.Fields != null)
            {
                copy.Fields = new List<PivotField>();
                foreach (var field in this.Fields)
                {
                    var fieldCopy = field.Clone();
                    fieldCopy.Owner = copy;
                    copy.Fields.Add(fieldCopy);
                }
            }
            if (this.pendingRemovals != null)
            {
                copy.pendingRemovals = new List<int>(this.pendingRemovals);
            }
            if (this.Relations != null)
            {
                copy.Relations = new List<CellStyleSettings>();
                foreach (var relation in this.Relations)
                {
                    copy.Relations.Add(relation.Clone());
                }
            }
            if (this.Hierarchies != null)
            {
                copy.Hierarchies = new List<TextOptions>();
                foreach (var hierarchy in this.Hierarchies)
                {
                    copy.Hierarchies.Add(hierarchy.Clone());
                }
            }
            if (this.Layout != null)
            {
                copy.Layout = this.Layout.Clone();
            }
            if (this.CalculatedItems != null)
            {
                copy.CalculatedItems = new List<CellFilter>();
                foreach (var calculatedItem in this.CalculatedItems)
                {
                    copy.CalculatedItems.Add(calculatedItem.Clone());
                }
            }
            if (this.Filters != null)
            {
                copy.Filters = new List<ChartOptions>();
                foreach (var filter in this.Filters)
                {
                    copy.Filters.Add(filter.Clone());
                }
            }
            if (this.Subtotals != null)
            {
                copy.Subtotals = new List<ValidationOptions>();
                foreach (var subtotal in this.Subtotals)
                {
                    copy.Subtotals.Add(subtotal.Clone());
                }
            }
            if (this.Formats != null)
            {
                copy.Formats = new List<KeyValuePair2>();
                foreach (var format in this.Formats)
                {
                    copy.Formats.Add(format.Clone());
                }
            }
            if (this.ExtraSettings != null)
            {
                copy.ExtraSettings = new List<RangeBounds>();
                foreach (var setting in this.ExtraSettings)
                {
                    copy.ExtraSettings.Add(setting.Clone());
                }
            }
            if (this.ItemIndexTable != null)
            {
                copy.ItemIndexTable = this.ItemIndexTable.Clone();
            }
            if (this.Names != null)
            {
                copy.Names = new List<string>(this.Names);
            }
            return copy;
        }

        /// <summary>
        /// The duplicate-name check here is case-sensitive, while field lookups by name in formulas
        /// are case-insensitive. The new field's Id is one more than the largest existing field Id.
        /// </summary>
        public void AddField(string name, string formula)
        {
            if (this.Fields.FindIndex(x => x.Name.Equals(name)) != -1)
            {
                throw new ArgumentException(GrapeCity.Documents.Excel.Resources.ResourceStrings.PivotFieldNameExist2 + name);
            }
            // With existing Ids 0, 1 and 4 the new field gets 5; an empty list starts at 0,
            // because Max would throw on no elements.
            var field = new PivotField(this, this.Fields.Count == 0 ? 0 : this.Fields.Max(f => f.Id) + 1);
            field.Formula = formula;
            field.Name = name;
            // The new field is added to both lists; VisibleFields keeps it across Refresh, which
            // clears Fields and re-adds VisibleFields.
            field.IsVisible = false;
            this.Fields.Add(field);
            this.VisibleFields.Add(field);
        }

        /// <summary>
        /// Adds a calculated item to the field at fieldIndex: appends a text item to the field,
        /// records it in ItemsByField, and adds a CalculatedItems entry whose filter points back at
        /// the same field and item index.
        /// </summary>
        public void AddItem(string caption, string formula, int fieldIndex)
        {
            if (!this.ItemsByField.ContainsKey(fieldIndex))
            {
                this.ItemsByField.Add(fieldIndex, new List<KeyValuePair<int, PivotItem2>>());
            }
            // Compares the formatted value of each existing calculated item of the field with the
            // caption, ignoring case, so "Total" and "TOTAL" clash.
            if (this.ItemsByField[fieldIndex].FindIndex(pair => string.Equals(this.FormatItemValue(this.Fields[fieldIndex], pair.Key), caption, StringComparison.OrdinalIgnoreCase)) != -1)
            {
                throw new ArgumentException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionCalcItemExist2 + caption);
            }
            var item = new PivotItem2();
            // The item is created with kind Sum and the caption in TextValue, so its Value and its
            // equality both use the caption; IsSelected marks it for GetMatchingIndices and
            // BuildItemDependencies.
            item.kind = PivotAxisCode.Sum;
            item.TextValue = caption;
            item.IsSelected = true;
            // Taken before the Add, so it is the new item's position at the end of the list.
            var itemIndex = this.Fields[fieldIndex].Items.Count;
            this.Fields[fieldIndex].Items.Add(item);
            this.ItemsByField[fieldIndex].Add(new KeyValuePair<int, PivotItem2>(itemIndex, item));
            var calculatedItem = new CellFilter(this);
            calculatedItem.escapedText = formula;
            var settings = new FilterSettings();
            calculatedItem.Filter = settings;
            settings.IsEnabled = true;
            settings.IsSubtotal = true;
            settings.IsAutoSize = false;
            settings.Index = 0;
            var filterItem = new FilterItem();
            filterItem.Position = fieldIndex;
            // The filter names the target by field position and a single item index; RemoveItem
            // later drops or renumbers these values.
            filterItem.Values = new List<int>() { itemIndex };
            settings.Items.Add(filterItem);
            this.CalculatedItems.Add(calculatedItem);
            // Forces ItemCaptions to rebuild on its next read.
            this.isDirty = true;
        }

        /// <summary>
        /// Matches names exactly with ordinal comparison and removes only the first match from each
        /// list; an unknown name changes nothing and does not throw.
        /// </summary>
        public void RemoveField(string name)
        {
            var visibleIndex = this.VisibleFields.FindIndex(field => field.Name == name);
            var index = this.Fields.FindIndex(field => field.Name == name);
            if (visibleIndex >= 0)
            {
                this.VisibleFields.RemoveAt(visibleIndex);
            }
            if (index >= 0)
            {
                this.Fields.RemoveAt(index);
            }
        }

        /// <summary>
        /// Removes the item, then keeps the two index-based structures consistent: ItemsByField
        /// keys above the removed index move down by one, and calculated items that target the
        /// removed item are dropped while their other values above it are also shifted down.
        /// </summary>
        internal void RemoveItem(int fieldIndex, int itemIndex)
        {
            var item = this.Fields[fieldIndex].Items[itemIndex];
            this.Fields[fieldIndex].Items.Remove(item);
            if (this.ItemsByField.ContainsKey(fieldIndex))
            {
                // KeyValuePair equality compares both key and value, and the value comparison goes
                // through PivotItem2.Equals.
                this.ItemsByField[fieldIndex].Remove(new KeyValuePair<int, PivotItem2>(itemIndex, item));
                // Matching entries are collected first because a list cannot change while being
                // enumerated; e.g. keys 2, 4, 5 with item 3 removed become 2, 3, 4, each moved
                // entry re-added at the end.
                var shifted = new List<KeyValuePair<int, PivotItem2>>();
                foreach (var pair in this.ItemsByField[fieldIndex])
                {
                    if (pair.Key > itemIndex)
                    {
                        shifted.Add(pair);
                    }
                }
                foreach (var pair in shifted)
                {
                    this.ItemsByField[fieldIndex].Remove(pair);
                    this.ItemsByField[fieldIndex].Add(new KeyValuePair<int, PivotItem2>(pair.Key - 1, pair.Value));
                }
            }
            // Dropped entries are gathered and removed after the loop, since CalculatedItems is
            // being enumerated.
            var removed = new List<CellFilter>();
            foreach (var calculatedItem in this.CalculatedItems)
            {
                if (calculatedItem.Filter.Items != null && calculatedItem.Filter.Items.Count != 0)
                {
                    foreach (var filterItem in calculatedItem.Filter.Items)
                    {
                        if (filterItem != null && filterItem.Position == fieldIndex)
                        {
                            // The break only leaves the loop over this entry's filter items, so
                            // values of the dropped entry are not shifted.
                            if (filterItem.Values.Contains(itemIndex))
                            {
                                removed.Add(calculatedItem);
                                break;
                            }
                            for (int j = 0; j < filterItem.Values.Count; j++)
                            {
                                var value = filterItem.Values[j];
                                if (value > itemIndex)
                                {
                                    filterItem.Values[j] = value - 1;
                                }
                            }
                        }
                    }
                }
            }
            foreach (var calculatedItem in removed)
            {
                this.CalculatedItems.Remove(calculatedItem);
            }
            this.isDirty = true;
        }

        private readonly List<string> fieldCaptions = new List<string>();

        /// <summary>
        /// Keyed by field name, with one formatted caption per item in item order.
        /// </summary>
        private readonly Dictionary<string, List<string>> itemCaptions = new Dictionary<string, List<string>>();

        internal List<string> FieldCaptions
        {
            get
            {
                // Rebuilt when the cached names differ from the current field names.
                if (this.fieldCaptions.Count != this.Fields.Count || !this.fieldCaptions.SequenceEqual(this.Fields.Select(f => f.Name)))
                {
                    this.fieldCaptions.Clear();
                    foreach (var @field in this.Fields)
                    {
                        this.fieldCaptions.Add(@field.Name);
                    }
                }
                return this.fieldCaptions;
            }
        }

        internal Dictionary<string, List<string>> ItemCaptions
        {
            get
            {
                // Rebuilt when empty or after AddItem or RemoveItem set isDirty; the flag is
                // cleared on every read.
                if (this.itemCaptions.Count == 0 || this.isDirty)
                {
                    this.itemCaptions.Clear();
                    foreach (var @field in this.Fields)
                    {
                        var captions = new List<string>();
                        for (int i = 0; i < @field.Items.Count; i++)
                        {
                            captions.Add(this.FormatItemValue(@field, i));
                        }
                        // Dictionary.Add throws ArgumentException if two fields share a name.
                        this.itemCaptions.Add(@field.Name, captions);
                    }
                }
                this.isDirty = false;
                return this.itemCaptions;
            }
        }

        /// <summary>
        /// Dates become serial numbers and time spans become fractional days before formatting,
        /// e.g. a 12-hour TimeSpan becomes 0.5; a GroupLevel above zero is passed as the format
        /// index, otherwise index 0 is used, and a null value returns null.
        /// </summary>
        internal string FormatItemValue(PivotField field, int item)
        {
            var value = field.Items[item].Value;
            if (value is DateTime dt)
            {
                value = DateSerial.DateTimeToSerial(dt);
            }
            else if (value is TimeSpan ts)
            {
                value = ts.TotalDays;
            }
            if (value != null)
            {
                if (field.GroupLevel > 0)
                {
                    return this.Worksheet.FormatWithIndex(field.GroupLevel, value);
                }
                else
                {
                    return this.Worksheet.FormatWithIndex(0, value);
                }
            }
            return null;
        }

        internal void OrderFields()
        {
            var dependencies = this.BuildFieldDependencies();
            this.TopologicalSort(dependencies);
        }

        internal void OrderCalculatedItems()
        {
            var dependencies = this.BuildItemDependencies();
            this.TopologicalSort(dependencies);
        }

        /// <summary>
        /// Repeatedly takes every key whose dependency list is empty, removes it and strips it from
        /// the other lists; e.g. A depending on B and B on nothing: round one takes B, round two
        /// takes A. The dictionary is emptied on success, and a pass that finds nothing ready
        /// throws, which also happens for references that are not keys, such as -1.
        /// </summary>
        internal void TopologicalSort<T>(Dictionary<T, List<T>> dependencies)
        {
            while (dependencies.Count > 0)
            {
                List<T> ready = new List<T>();
                foreach (var entry in dependencies)
                {
                    if (entry.Value == null || entry.Value.Count == 0)
                    {
                        ready.Add(entry.Key);
                    }
                }
                // With Count already above zero from the loop condition, this fires whenever a
                // pass finds nothing ready, i.e. a cycle or an unresolved reference remains.
                if (ready.Count == 0 && dependencies.Count != 0)
                {
                    throw new ArgumentException(GrapeCity.Documents.Excel.Resources.ResourceStrings.PivotCircularReference2);
                }
                foreach (var key in ready)
                {
                    dependencies.Remove(key);
                    foreach (var entry in dependencies)
                    {
                        entry.Value.RemoveAll(other => other.Equals(key));
                    }
                }
            }
        }

        /// <summary>
        /// Fields with a formula depend on the Ids returned by ParseFieldFormula, where -1 marks a
        /// name with no field; other fields start with no dependencies. Duplicate Ids make
        /// Dictionary.Add throw.
        /// </summary>
        private Dictionary<int, List<int>> BuildFieldDependencies()
        {
            var dependencies = new Dictionary<int, List<int>>();
            foreach (var field in this.Fields)
            {
                if (field.HasFormula)
                {
                    this.ParseFieldFormula(field);
                    var references = field.ItemIndexByName.Values.ToList();
                    dependencies.Add(field.Id, references);
                }
                else
                {
                    dependencies.Add(field.Id, new List<int>());
                }
            }
            return dependencies;
        }

        /// <summary>
        /// Every item of every field gets a location key; selected items depend on the locations
        /// their calculated item's formula refers to, found through ResolveCalculatedItem and
        /// ParseCalculatedItemFormula.
        /// </summary>
        private Dictionary<ItemLocation, List<ItemLocation>> BuildItemDependencies()
        {
            var dependencies = new Dictionary<ItemLocation, List<ItemLocation>>();
            for (int fieldIndex = 0; fieldIndex < this.Fields.Count; fieldIndex++)
            {
                var field = this.Fields[fieldIndex];
                for (int itemIndex = 0; itemIndex < field.Items.Count; itemIndex++)
                {
                    var item = field.Items[itemIndex];
                    var location = new ItemLocation(fieldIndex, itemIndex);
                    if (item.IsSelected)
                    {
                        var locations = new List<ItemLocation>() { location };
                        var calculatedItem = this.ResolveCalculatedItem(locations);
                        this.ParseCalculatedItemFormula(calculatedItem);
                        var references = calculatedItem.Selections;
                        dependencies.Add(location, references);
                    }
                    else
                    {
                        dependencies.Add(location, new List<ItemLocation>());
                    }
                }
            }
            return dependencies;
        }

        /// <summary>
        /// Parses only when ParsedFormula or ItemIndexByName is null, so results are reused across
        /// calls; a new PivotField starts with an empty, non-null ItemIndexByName, so a null
        /// ParsedFormula alone triggers the parse.
        /// </summary>
        internal void ParseFieldFormula(PivotField field)
        {
            if (field.ParsedFormula == null || field.ItemIndexByName == null)
            {
                string formula = field.Formula;
                try
                {
                    field.ParsedFormula = this.Worksheet.GetNameObject(formula);
                }
                catch (InvalidFormulaException e)
                {
                    // Rewrapped so the message names the field's DisplayName and keeps the
                    // original message.
                    throw new InvalidFormulaException("The pivot cache's field " + field.DisplayName + " is invalid! [" + e.Message + "]");
                }
                field.ItemIndexByName = this.GetFieldReferences(formula);
            }
        }

        internal void ParseCalculatedItemFormula(CellFilter calculatedItem)
        {
            // Re-evaluated when no value is stored yet or no references were recorded; the formula
            // is evaluated at row 0, column 0.
            if (calculatedItem.Value == null || calculatedItem.Selections == null || calculatedItem.Selections.Count == 0)
            {
                string formula = calculatedItem.escapedText;
                try
                {
                    calculatedItem.Value = this.Worksheet.EvaluateFormula(formula, 0, 0, false);
                }
                catch (InvalidFormulaException e)
                {
                    throw new InvalidFormulaException("The pivot caculated item's formula is invalid! " + e.Message);
                }
                calculatedItem.Selections = this.GetItemReferences(formula);
            }
        }

        /// <summary>
        /// Each distinct name appears once, keeping its first occurrence; a name with no field maps
        /// to -1.
        /// </summary>
        private Dictionary<string, int> GetFieldReferences(string formula)
        {
            var names = this.Worksheet.GetDefinedNames(formula);
            var references = new Dictionary<string, int>();
            foreach (var name in names)
            {
                if (!references.ContainsKey(name))
                {
                    int id = this.FindFieldId(name);
                    references.Add(name, id);
                }
            }
            return references;
        }

        private int FindFieldId(string name)
        {
            // Field names are matched ignoring case here, unlike the ordinal checks in AddField
            // and RemoveField.
            var field = this.Fields.Find(candidate => string.Equals(candidate.Name, name, StringComparison.OrdinalIgnoreCase));
            if (field != null)
            {
                return field.Id;
            }
            return -1;
        }

        private List<ItemLocation> GetItemReferences(string formula)
        {
            var entries = this.Worksheet.GetNameEntries(formula);
            var locations = new List<ItemLocation>();
            foreach (var entry in entries)
            {
                var location = this.ResolveItemReference(entry);
                if (location != null)
                {
                    locations.Add(location);
                }
            }
            return locations;
        }

        /// <summary>
        /// Field name and item text both match ignoring case, the item through its Value's
        /// ToString; FieldIndex is set to the field's Id. A missing field or item returns null, and
        /// GetItemReferences then drops the entry.
        /// </summary>
        private ItemLocation ResolveItemReference(KeyValuePair<string, string> entry)
        {
            var location = new ItemLocation(entry.Key, entry.Value);
            var field = this.Fields.Find(a => string.Equals(a.Name, entry.Key, StringComparison.OrdinalIgnoreCase));
            if (field != null)
            {
                location.FieldIndex = field.Id;
                var index = field.Items.FindIndex(a => a.Value != null && string.Equals(a.Value.ToString(), entry.Value, StringComparison.OrdinalIgnoreCase));
                if (index != -1)
                {
                    location.ItemIndex = index;
                    return location;
                }
            }
            return null;
        }

        private string sheetName;

        public RowSet options;

        /// <summary>
        /// Reading resolves the table source lazily when only a table name is known; assigning a
        /// sheet name clears tableName, so the cache stops following the table.
        /// </summary>
        public string SheetName
        {
            get
            {
                if (sheetName == null && this.tableName != null)
                {
                    this.ResolveTableSource();
                }
                return sheetName;
            }
            set
            {
                sheetName = value;
                this.tableName = null;
            }
        }

        public string connectionName;

        public SeriesSet Layout;

        /// <summary>
        /// Null means "not yet resolved"; the Range getter fills it.
        /// </summary>
        public CellRange4? cachedRange;

        /// <summary>
        /// The getter never returns an unresolved value: an unset source or a table name that
        /// matches no table both give CellRange4.Empty. Setting a range clears tableName, as
        /// SheetName's setter does.
        /// </summary>
        public CellRange4 Range
        {
            get
            {
                if (cachedRange == null)
                {
                    if (this.tableName != null)
                    {
                        this.ResolveTableSource();
                    }
                    else
                    {
                        cachedRange = CellRange4.Empty;
                    }
                }
                if (cachedRange == null)
                {
                    cachedRange = CellRange4.Empty;
                }
                return cachedRange.Value;
            }
            set
            {
                cachedRange = value;
                tableName = null;
            }
        }

        /// <summary>
        /// Set by AddItem and RemoveItem; read and cleared by ItemCaptions.
        /// </summary>
        internal bool isDirty;

        /// <summary>
        /// Scans sheets in workbook order and takes the first table whose name equals tableName
        /// exactly; if none matches, cachedRange and sheetName keep their earlier values.
        /// </summary>
        private void ResolveTableSource()
        {
            foreach (Worksheet4 sheet in tracker.Workbook.Worksheets)
            {
                bool found = false;
                foreach (GrapeCity.Documents.Excel.Core.Table.TableModel table in ((GrapeCity.Documents.Excel.Core.Table.ISheetTables)sheet.Tables).Tables)
                {
                    if (tableName == table.Name)
                    {
                        // CellRange4 is a struct, so this is a copy and the decrement does not
                        // alter the table's own range; e.g. an 11-row table with a totals row
                        // gives a 10-row source.
                        var range = table.Range;
                        if (table.HasTotalsRow)
                        {
                            range.RowCount--;
                        }
                        cachedRange = range;
                        sheetName = table.Sheet.Name;
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
        }
    }
    /// <summary>
    /// One cache field; its Items come from Entries, or from the grouping's items when Grouping is
    /// set, so code that fills a grouped field must write to Grouping.Items.
    /// </summary>
    internal class PivotField
    {
        public string Caption;

        public bool IsVisible = true;

        public string Formula;

        public object ParsedFormula;

        /// <summary>
        /// Filled by ParseFieldFormula with each name found in Formula mapped to a field Id, or -1
        /// when no field matches.
        /// </summary>
        public Dictionary<string, int> ItemIndexByName = new Dictionary<string, int>();

        public int ColumnIndex;

        public int RowIndex;

        public int StartIndex;

        public bool IsHidden;

        public string Name;

        public int GroupLevel;

        public string DisplayName;

        public bool IsDataField;

        public int Position;

        public bool ShowBlank = true;

        public bool IsRowField;

        public bool IsColumnField;

        public bool IsPageField;

        public bool IsSubtotaled;

        public bool ShowItems = true;

        public bool IsFiltered;

        public bool AllowDrillDown = true;

        public bool ShowHeader = true;

        public bool IsSorted;

        public DateTime MinDate;

        public double MinValue = 0;

        public DateTime MaxDate;

        public double MaxValue = 0;

        public bool IsRemoved = false;

        /// <summary>
        /// Raw items in source order; CreateIndexBuffer reads these entries' DateValue for the
        /// fields grouped under this one.
        /// </summary>
        public List<PivotItem2> Entries = new List<PivotItem2>();

        public FieldGrouping Grouping;

        public List<int> ItemOrder = new List<int>();

        public string SourceName;

        /// <summary>
        /// Fixed at construction; BuildFieldDependencies keys on it, and ResolveItemReference
        /// stores it as the field index.
        /// </summary>
        private readonly int id;

        public int Id
        {
            get
            {
                return id;
            }
        }

        private PivotCache2 owner;

        public PivotCache2 Owner
        {
            get
            {
                return owner;
            }
            set
            {
                owner = value;
            }
        }

        public bool HasFormula
        {
            get
            {
                return !string.IsNullOrEmpty(Formula);
            }
        }

        public PivotField(PivotCache2 owner, int id)
        {
            this.owner = owner;
            this.id = id;
        }

        public List<PivotItem2> Items
        {
            get
            {
                if (this.Grouping == null)
                {
                    return this.Entries;
                }
                else
                {
                    return this.Grouping.Items;
                }
            }
        }

        /// <summary>
        /// Entries, Grouping and ItemOrder are deep-copied; Owner still points at the original
        /// cache until the caller resets it, as PivotCache2.Clone does.
        /// </summary>
        public PivotField Clone()
        {
            var copy = (PivotField)MemberwiseClone();
            if (this.Entries != null)
            {
                copy.Entries = new List<PivotItem2>();
                foreach (var entry in this.Entries)
                {
                    copy.Entries.Add(entry.Clone());
                }
            }
            if (this.Grouping != null)
            {
                copy.Grouping = this.Grouping.Clone();
            }
            copy.ItemOrder = new List<int>(this.ItemOrder);
            return copy;
        }
    }

    /// <summary>
    /// A cache item whose payload field is picked by kind; equality and hashing read only the
    /// payload of that kind, so two items with different kinds are never equal.
    /// </summary>
    internal class PivotItem2 : IEquatable<PivotItem2>
    {
        public PivotAxisCode kind;

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // A non-PivotItem2 argument becomes null through the cast and so compares unequal.
            return this.Equals(obj as PivotItem2);
        }

        public bool BoolValue;

        public DateTime DateValue;

        public CalcError ErrorValue;

        public double NumberValue;

        public string TextValue;

        /// <summary>
        /// Each kind exposes exactly one payload field; Multi and unknown kinds give null.
        /// </summary>
        public object Value
        {
            get
            {
                switch (this.kind)
                {
                    case PivotAxisCode.Blank:
                        return this.BoolValue;
                    case PivotAxisCode.Data:
                        return this.DateValue;
                    case PivotAxisCode.Error:
                        return this.ErrorValue;
                    case PivotAxisCode.Multi:
                        return null;
                    case PivotAxisCode.None:
                        return this.NumberValue;
                    case PivotAxisCode.Sum:
                        return this.TextValue;
                    default:
                        return null;
                }
            }
        }

        public string Expression;

        public int Rank;

        public bool IsSelected;

        public bool IsExpanded;

        public bool IsCollapsed;

        public int SortIndex;

        public int Count;

        public bool IsDefault;

        public int Order;

        public bool IsMissing;

        public bool IsRepeated;

        private string normalizedText;

        /// <summary>
        /// Upper-cased once and cached; a later change to TextValue is not picked up unless the
        /// cached text is empty, so the hash stays stable for a stored item.
        /// </summary>
        private string NormalizedText
        {
            get
            {
                if (this.kind != PivotAxisCode.Sum)
                {
                    return null;
                }
                else
                {
                    if (string.IsNullOrEmpty(this.normalizedText))
                    {
                        this.normalizedText = this.TextValue.ToUpperInvariant();
                    }
                    return this.normalizedText;
                }
            }
        }

        /// <summary>
        /// Each kind mixes its payload with the kind shifted by a different amount; the text case
        /// hashes the upper-cased text so values differing only in case hash alike, matching the
        /// case-insensitive Equals.
        /// </summary>
        public override int GetHashCode()
        {
            switch (this.kind)
            {
                case PivotAxisCode.Blank:
                    return ((int)this.kind << 18) ^ (this.BoolValue ? -1 : 0);
                case PivotAxisCode.Data:
                    return ((int)this.kind) ^ this.DateValue.GetHashCode();
                case PivotAxisCode.Error:
                    return ((int)this.kind << 20) ^ this.ErrorValue.GetHashCode();
                case PivotAxisCode.None:
                    return ((int)this.kind << 21) ^ this.NumberValue.GetHashCode();
                case PivotAxisCode.Sum:
                    return ((int)this.kind) ^ this.NormalizedText.GetHashCode();
                default:
                    return this.kind.GetHashCode();
            }
        }

        public bool Equals(PivotItem2 other)
        {
            if (other == null)
            {
                return false;
            }
            if (this.kind == other.kind)
            {
                switch (this.kind)
                {
                    case PivotAxisCode.Blank:
                        return this.BoolValue == other.BoolValue;
                    case PivotAxisCode.Data:
                        return this.DateValue.Equals(other.DateValue);
                    case PivotAxisCode.Error:
                        return this.ErrorValue == other.ErrorValue;
                    case PivotAxisCode.Multi:
                        // All Multi items compare equal, since they carry no payload.
                        return true;
                    case PivotAxisCode.None:
                        return this.NumberValue == other.NumberValue;
                    case PivotAxisCode.Sum:
                        return string.Equals(this.TextValue, other.TextValue, StringComparison.OrdinalIgnoreCase);
                }
            }
            return false;
        }

        public PivotItem2 Clone()
        {
            return (PivotItem2)MemberwiseClone();
        }
    }

    /// <summary>
    /// Grouping settings for a field; Items replaces the field's raw entries when set, and
    /// ParentIndex names the field whose entries are grouped.
    /// </summary>
    internal class FieldGrouping
    {
        public int GroupCount = 0;

        public int ParentIndex = -1;

        public bool IsAuto;

        public bool IsStartIncluded = true;

        public bool IsEndIncluded = true;

        public GroupByType Unit;

        public double MinimumValue = 0;

        public double MaximumValue = 0;

        public DateTime StartDate;

        public DateTime EndDate;

        public double Step = 1;

        public List<int> Indices = new List<int>();

        public List<PivotItem2> Items = new List<PivotItem2>();

        /// <summary>
        /// Indices and Items are deep-copied so edits to the copy's groups leave the original
        /// intact.
        /// </summary>
        public FieldGrouping Clone()
        {
            var copy = (FieldGrouping)MemberwiseClone();
            copy.Indices = new List<int>(this.Indices);
            copy.Items = new List<PivotItem2>();
            foreach (var item in this.Items)
            {
                copy.Items.Add(item.Clone());
            }
            return copy;
        }
    }
}
