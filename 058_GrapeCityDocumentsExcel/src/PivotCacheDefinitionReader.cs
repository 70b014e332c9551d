/*
 * Loads a pivot cache definition, its records, the shared string table and the stylesheet from
 * JSON into workbook model objects. Each reader is a JsonPartReader with a part name and index,
 * and parents register child readers for nested parts. Readers share state through constructor
 * arguments: one PivotCache2 for all pivot readers, one FieldGrouping per group, and a PivotField
 * that CacheFieldReader hands to its children before they read. RecordReader sizes its per-field
 * tables from Fields.Count when it is built, so cache fields must already be loaded by then.
 * StylesheetReader2 fills ColumnIndexMap, which CacheFieldReader needs for numFmtId, so styles
 * must be read before cache fields for that lookup to apply.
 */
using GrapeCity.Documents.Excel.AutoIo.SharedStrings;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Root reader for a cache definition part. It builds a new PivotCache2 each time it loads and
    /// exposes it through cacheDefinition. It writes the relationship id into the TextValue the
    /// caller supplied.
    /// </summary>
    internal class PivotCacheDefinitionReader : JsonPartReader
    {
        readonly WorkbookDocument document;
        public PivotCache2 cacheDefinition;
        /// <summary>
        /// Caller-owned holder. The "r:id" property sets its Text, so the caller can read the value
        /// after the load.
        /// </summary>
        TextValue relationId;
        public PivotCacheDefinitionReader(WorkbookDocument a_item, TextValue a_relationId, WorkbookContext a_ctx)
        {
            this.document = a_item;
            this.relationId = a_relationId;
            this.Workbook = a_ctx;
        }
        /// <summary>
        /// Creates a fresh cache and rebuilds the child list so every child reader points at that
        /// instance. Clearing first keeps readers bound to an earlier cache from piling up if this
        /// reader is loaded again.
        /// </summary>
        public override void OnBeforeLoad()
        {
            // The cast goes through object, so it compiles whatever ObjectHelper's static type is.
            // It throws InvalidCastException at run time if the object is not a TableRangeTracker.
            this.cacheDefinition = new PivotCache2((TableRangeTracker)(object)this.document.ObjectHelper, null);
            this.cacheDefinition.isLoaded = true;

            this.Children.Clear();
            this.Children.Add(new CacheSourceReader(this.cacheDefinition));
            this.Children.Add(new CacheFieldsReader(this.cacheDefinition, this.Workbook));
            this.Children.Add(new CalculatedItemsReader(this.cacheDefinition));
            this.Children.Add(new PivotCacheExtensionReader(this.cacheDefinition));
        }
        /// <summary>
        /// Takes the property name from ReadRaw and reads the value with the typed call each case
        /// needs. For names that are not listed, this method reads no value.
        /// </summary>
        public override void ReadUnknownProperty(JsonReaderBase a_reader)
        {
            switch (a_reader.ReadRaw() as string)
            {
                case "backgroundQuery":
                    this.cacheDefinition.saveData = a_reader.ReadBool();
                    break;
                case "createdVersion":
                    this.cacheDefinition.DefaultPageSize = a_reader.ReadInt();
                    break;
                case "enableRefresh":
                    this.cacheDefinition.CanRefresh = a_reader.ReadBool();
                    break;
                case "r:id":
                    this.relationId.Text = a_reader.ReadString();
                    break;
                case "invalid":
                    this.cacheDefinition.refreshOnLoad = a_reader.ReadBool();
                    break;
                case "minRefreshableVersion":
                    this.cacheDefinition.MinimumRowCount = a_reader.ReadInt();
                    break;
                case "missingItemsLimit":
                    this.cacheDefinition.version = a_reader.ReadInt();
                    break;
                case "optimizeMemory":
                    this.cacheDefinition.isRefreshable = a_reader.ReadBool();
                    break;
                case "refreshedBy":
                    this.cacheDefinition.description = a_reader.ReadString();
                    break;
                case "refreshedDate":
                    // Kept as the raw double from the JSON; it is not converted to a DateTime
                    // here.
                    this.cacheDefinition.LastRefreshTime = a_reader.ReadDouble();
                    break;
                case "refreshedVersion":
                    this.cacheDefinition.DefaultColumnLimit = a_reader.ReadInt();
                    break;
                case "refreshOnLoad":
                    this.cacheDefinition.isSharedCache = a_reader.ReadBool();
                    break;
                case "saveData":
                    this.cacheDefinition.IsCompact = a_reader.ReadBool();
                    break;
                case "supportAdvancedDrill":
                    this.cacheDefinition.showDrillIndicators = a_reader.ReadBool();
                    break;
                case "supportSubquery":
                    this.cacheDefinition.autoRefresh = a_reader.ReadBool();
                    break;
                case "tupleCache":
                    this.cacheDefinition.saveSourceData = a_reader.ReadBool();
                    break;
                case "upgradeOnRefresh":
                    this.cacheDefinition.isEnabled = a_reader.ReadBool();
                    break;
            }
        }
        /// <summary>
        /// Registers the finished cache with the tracker and then builds ItemsByField. For each
        /// field index i, that is a list of (item index j, item) pairs for its selected items.
        /// Example: items [a selected, b not, c selected] in field 0 give ItemsByField[0] =
        /// [(0,a),(2,c)]. A field with no selected items gets no key.
        /// </summary>
        public override void OnAfterLoad()
        {
            ((TableRangeTracker)(object)this.document.ObjectHelper).TrackedRanges.Add(this.cacheDefinition);
            for (int i = 0; i < this.cacheDefinition.Fields.Count; i++)
                for (int j = 0; j < this.cacheDefinition.Fields[i].Items.Count; j++)
                {
                    var item = this.cacheDefinition.Fields[i].Items[j];
                    if (item.IsSelected)
                    {
                        // The list is created lazily, so the key exists only once the first
                        // selected item of the field is seen.
                        if (!this.cacheDefinition.ItemsByField.ContainsKey(i))
                            this.cacheDefinition.ItemsByField.Add(i, new List<KeyValuePair<int, PivotItem2>>());
                        this.cacheDefinition.ItemsByField[i].Add(new KeyValuePair<int, PivotItem2>(j, item));
                    }
                }
            // Relationships come from the base reader. Each one whose Type contains the substring
            // "externalLinkPath" adds its Target to Names. A null Type is skipped.
            foreach (var relationship in Relationships)
                if (relationship.Type != null && relationship.Type.Contains("externalLinkPath")) this.cacheDefinition.Names.Add(relationship.Target);
        }
    }

    /// <summary>
    /// Walks the extLst array looking for "c_" arrays whose objects hold pivotCacheId. Nesting is
    /// tracked against the depth recorded at entry: the outer objects sit at depth+1, the "c_"
    /// array closes at depth+2, and its objects close at depth+3. If pivotCacheId appears more than
    /// once, the last value wins.
    /// </summary>
    internal class PivotCacheExtensionReader : JsonPartReader
    {
        PivotCache2 pivotCache;
        public PivotCacheExtensionReader(PivotCache2 a_manager) { this.pivotCache = a_manager; this.PartName = "extLst"; this.Index = 2; }
        public override void ReadChildren(JsonReaderBase a_reader)
        {
            // With Newtonsoft tokens, an EndArray has the same depth as its StartArray. Breaking
            // on EndArray at the entry depth therefore stops exactly at the end of this part's
            // array and leaves the reader on that token.
            for (var depth = a_reader.GetDepth(); a_reader.Read();)
            {
                if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && depth == a_reader.GetDepth())
                    break;
                if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
                    for (; a_reader.Read();)
                    {
                        if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject
                            && a_reader.GetDepth() == depth + 1)
                            break;
                        if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName
                            && a_reader.ReadRaw() as string == "c_")
                            for (; a_reader.Read();)
                            {
                                if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && depth + 2 == a_reader.GetDepth())
                                    break;
                                if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
                                    for (; a_reader.Read();)
                                    {
                                        if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && depth + 3 == a_reader.GetDepth())
                                            break;
                                        if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName && a_reader.ReadRaw() as string == "pivotCacheId")
                                            this.pivotCache.cacheId = a_reader.ReadInt();
                                    }
                            }
                    }
            }
        }
    }
    /// <summary>
    /// Reads the cacheSource part. The "type" property sets the source kind, and the objects in its
    /// array supply the source range, sheet, table name and relationship id.
    /// </summary>
    internal class CacheSourceReader : JsonPartReader
    {
        PivotCache2 pivotCache;
        public CacheSourceReader(PivotCache2 a_manager) { this.pivotCache = a_manager; this.PartName = "cacheSource"; this.Index = 2; }
        public override void ReadUnknownProperty(JsonReaderBase a_reader)
        {
            if (a_reader.ReadRaw() as string == "type")
                this.pivotCache.cacheState = (PivotSourceType)Enum.Parse(typeof(PivotSourceType), a_reader.ReadString(), true);
        }
        public override void ReadChildren(JsonReaderBase a_reader)
        {
            for (var depth = a_reader.GetDepth(); a_reader.Read();)
            {
                if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && depth == a_reader.GetDepth())
                    break;
                if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
                {
                    for (; a_reader.Read();)
                    {
                        // Depth+1 is the depth of the objects inside the array, so this stops at
                        // the end of the current object only.
                        if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && a_reader.GetDepth() == depth + 1)
                            break;
                        // ReadRaw is called on every token inside the object. Only tokens whose
                        // raw value equals one of the four names trigger a read of the following
                        // value.
                        switch (a_reader.ReadRaw() as string)
                        {
                            // The ref text is turned into a range object by CellRange4.Parse.
                            case "ref": this.pivotCache.Range = CellRange4.Parse(a_reader.ReadString()); break;
                            case "sheet": this.pivotCache.SheetName = a_reader.ReadString(); break;
                            case "name": this.pivotCache.tableName = a_reader.ReadString(); break;
                            case "r:id": this.pivotCache.displayName = a_reader.ReadString(); break;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Container for the cacheFields part. Its single CacheFieldReader child handles each
    /// cacheField entry.
    /// </summary>
    internal class CacheFieldsReader : JsonPartReader
    {
        public CacheFieldsReader(PivotCache2 a_manager, WorkbookContext a_ctx)
        {
            this.Index = 2;
            this.Children.Add(new CacheFieldReader(a_manager, a_ctx));
            this.PartName = "cacheFields";
        }
    }
    /// <summary>
    /// One instance is reused for every cacheField. Each load creates a new PivotField, fills it
    /// from properties and children, and then appends it to the cache.
    /// </summary>
    internal class CacheFieldReader : JsonPartReader
    {
        readonly PivotCache2 pivotCache;
        PivotField field;
        SharedItemsReader sharedItemsReader;
        FieldGroupReader fieldGroupReader;
        public CacheFieldReader(PivotCache2 a_manager, WorkbookContext a_ctx)
        {
            this.Workbook = a_ctx;
            pivotCache = a_manager;
            this.Index = 4;
            this.sharedItemsReader = new SharedItemsReader();
            this.fieldGroupReader = new FieldGroupReader();
            this.Children.Add(this.sharedItemsReader); // sharedItems
            this.Children.Add(this.fieldGroupReader); // fieldGroup

            this.PartName = "cacheField";
        }
        public override void OnBeforeLoad()
        {
            // The new field's index is the current Fields.Count. OnAfterLoad appends the field, so
            // the index matches its final position. Example: the first field gets 0, is added, and
            // the second then gets 1.
            this.field = new PivotField(pivotCache, pivotCache.Fields.Count);
            // Both child readers must receive the new field before they read. Otherwise their
            // values would land on the previous field, or fail on a null reference for the first
            // one.
            this.sharedItemsReader.cacheField = this.field;
            this.fieldGroupReader.cacheField = this.field;
        }
        public override void ReadUnknownProperty(JsonReaderBase a_reader)
        {
            switch (a_reader.ReadRawString())
            {
                case "caption":
                    this.field.Caption = a_reader.ReadString();
                    break;
                case "databaseField":
                    this.field.IsVisible = a_reader.ReadBool();
                    break;
                case "formula":
                    var formula = a_reader.ReadString();
                    // A leading "=" is stripped, so "=Sales*2" is stored as "Sales*2". A null
                    // formula stays null.
                    if (formula != null && formula.StartsWith("="))
                        formula = formula.Substring(1);
                    this.field.Formula = formula;
                    break;
                case "hierarchy":
                    this.field.ColumnIndex = a_reader.ReadInt();
                    break;
                case "level":
                    this.field.RowIndex = a_reader.ReadInt();
                    break;
                case "mappingCount":
                    this.field.StartIndex = a_reader.ReadInt();
                    break;
                case "memberPropertyField":
                    this.field.IsHidden = a_reader.ReadBool();
                    break;
                case "name":
                    this.field.Name = a_reader.ReadString();
                    break;
                case "numFmtId":
                    int num = a_reader.ReadInt();
                    // The numeric id is translated through ColumnIndexMap, which ReadNumberFormats
                    // builds. If the map has not been built or lacks the key, GroupLevel keeps its
                    // current value.
                    if (Workbook.ColumnIndexMap != null && Workbook.ColumnIndexMap.ContainsKey(num)) {
                        this.field.GroupLevel = Workbook.ColumnIndexMap[num];
                    }
                    break;
                case "propertyName":
                    this.field.DisplayName = a_reader.ReadString();
                    break;
                case "serverField":
                    this.field.IsDataField = a_reader.ReadBool();
                    break;
                case "sqlType":
                    this.field.Position = a_reader.ReadInt();
                    break;
                case "uniqueList":
                    this.field.ShowBlank = a_reader.ReadBool();
                    break;
            }
        }
        public override void OnAfterLoad()
        {
            this.pivotCache.Fields.Add(this.field);
            // Every field goes into Fields. Only fields with a non-empty formula are also added to
            // VisibleFields.
            if (!string.IsNullOrEmpty(this.field.Formula))
                this.pivotCache.VisibleFields.Add(this.field);
        }
    }
    /// <summary>
    /// Reads the sharedItems part into the PivotField that CacheFieldReader assigns to cacheField
    /// before each load.
    /// </summary>
    internal class SharedItemsReader : JsonPartReader
    {
        public PivotField cacheField;
        public SharedItemsReader() { this.PartName = "sharedItems"; this.Index = 6; }
        public override void ReadUnknownProperty(JsonReaderBase a_reader)
        {
            switch (a_reader.ReadRawString())
            {
                case "containsBlank": this.cacheField.IsRowField = a_reader.ReadBool(); break;
                case "containsDate": this.cacheField.IsColumnField = a_reader.ReadBool(); break;
                case "containsInteger": this.cacheField.IsPageField = a_reader.ReadBool(); break;
                case "containsMixedTypes": this.cacheField.IsSubtotaled = a_reader.ReadBool(); break;
                case "containsNonDate": this.cacheField.ShowItems = a_reader.ReadBool(); break;
                case "containsNumber": this.cacheField.IsFiltered = a_reader.ReadBool(); break;
                case "containsSemiMixedTypes": this.cacheField.AllowDrillDown = a_reader.ReadBool(); break;
                case "containsString": this.cacheField.ShowHeader = a_reader.ReadBool(); break;
                case "longText": this.cacheField.IsSorted = a_reader.ReadBool(); break;
                // DateTime.Parse uses the current culture and throws FormatException on text it
                // cannot parse.
                case "maxDate": this.cacheField.MinDate = DateTime.Parse(a_reader.ReadString()); break;
                case "minDate": this.cacheField.MaxDate = DateTime.Parse(a_reader.ReadString()); break;
                case "minValue": a_reader.Read(); var minValue = a_reader.ReadRaw();
                    if (minValue == null) break;
                    this.cacheField.MaxValue = Convert.ToDouble(minValue);
                    break;
                case "maxValue": a_reader.Read(); var maxValue = a_reader.ReadRaw();
                    if (maxValue != null)
                        this.cacheField.MinValue = Convert.ToDouble(maxValue);
                    break;
            }
        }
        /// <summary>
        /// Each object in the array is turned into a cached value by ReadCachedCellValue and
        /// appended to Entries in document order. Once at least one object is seen, IsRemoved
        /// becomes true. An empty array leaves it as it was.
        /// </summary>
        public override void ReadChildren(JsonReaderBase a_reader)
        {
            for (var depth = a_reader.GetDepth(); a_reader.Read();)
            {
                if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && depth == a_reader.GetDepth())
                    break;
                if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
                {
                    if (!cacheField.IsRemoved)
                        cacheField.IsRemoved = true;
                    cacheField.Entries.Add(JsonModelHelper.ReadCachedCellValue(a_reader, depth));
                }
            }
        }
    }
    /// <summary>
    /// Reads one fieldGroup part. Its child readers are created in OnBeforeLoad and cleared in
    /// OnAfterLoad, so each group's rangePr, discretePr and groupItems readers write only into that
    /// group's FieldGrouping.
    /// </summary>
    internal class FieldGroupReader : JsonPartReader
    {
        public PivotField cacheField;
        FieldGrouping grouping;
        public FieldGroupReader() => this.SetPartInfo("fieldGroup", 6);
        public override void OnBeforeLoad()
        {
            this.grouping = new FieldGrouping();
            this.Children.Add(new RangePrReader(this.grouping));
            this.Children.Add(new DiscretePrReader(this.grouping));
            this.Children.Add(new GroupItemsReader(this.grouping));
        }
        public override void ReadUnknownProperty(JsonReaderBase a_reader)
        {
            switch (a_reader.ReadRawString())
            {
                case "par": this.grouping.GroupCount = a_reader.ReadInt(); break;
                case "base": this.grouping.ParentIndex = a_reader.ReadInt(); break;
            }
        }
        public override void OnAfterLoad()
        {
            // The grouping is attached to the current field, then both the grouping and the
            // children are dropped. The next load therefore starts with no stale object.
            this.cacheField.Grouping = this.grouping;
            this.grouping = null;
            this.Children.Clear();
        }
    }
    /// <summary>
    /// Fills the numeric or date range settings of a grouping.
    /// </summary>
    internal class RangePrReader : JsonPartReader
    {
        FieldGrouping grouping;
        public RangePrReader(FieldGrouping a_manager) { grouping = a_manager; this.SetPartInfo("rangePr", 8); }
        public override void ReadUnknownProperty(JsonReaderBase a_reader)
        {
            switch (a_reader.ReadRawString())
            {
                case "autoStart": this.grouping.IsStartIncluded = a_reader.ReadBool(); break;
                case "autoEnd": this.grouping.IsEndIncluded = a_reader.ReadBool(); break;
                // Parsing ignores case and throws ArgumentException when the name is not a
                // GroupByType member.
                case "groupBy": this.grouping.Unit = (GroupByType)Enum.Parse(typeof(GroupByType), a_reader.ReadString(), true); break;
                case "startNum": this.grouping.MinimumValue = a_reader.ReadDouble(); break;
                case "endNum": this.grouping.MaximumValue = a_reader.ReadDouble(); break;
                case "startDate": this.grouping.StartDate = DateTime.Parse(a_reader.ReadString()); break;
                case "endDate": this.grouping.EndDate = DateTime.Parse(a_reader.ReadString()); break;
                case "groupInterval": this.grouping.Step = a_reader.ReadDouble(); break;
            }
        }
        /// <summary>
        /// IsAuto is set whenever a rangePr part finishes loading, whichever properties it held.
        /// </summary>
        public override void OnAfterLoad() => this.grouping.IsAuto = true;
    }
    /// <summary>
    /// Collects the discretePr values. Each "v" found in the array's objects is appended to Indices
    /// in document order.
    /// </summary>
    internal class DiscretePrReader : JsonPartReader
    {
        FieldGrouping grouping;
        public DiscretePrReader(FieldGrouping a_manager) { grouping = a_manager; this.SetPartInfo("discretePr", 8); }
        public override void ReadChildren(JsonReaderBase a_reader)
        {
            for (var depth = a_reader.GetDepth(); a_reader.Read();)
            {
                if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && depth == a_reader.GetDepth())
                    break;
                if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
                {
                    for (; a_reader.Read();)
                    {
                        if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject
                            && a_reader.GetDepth() == depth + 1)
                            break;
                        if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            switch (a_reader.ReadRawString())
                            {
                                case "v":
                                    this.grouping.Indices.Add(a_reader.ReadInt());
                                    break;
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Each object in groupItems becomes a cached value through ReadCachedCellValue and is appended
    /// to Items in order.
    /// </summary>
    internal class GroupItemsReader : JsonPartReader
    {
        FieldGrouping grouping;
        public GroupItemsReader(FieldGrouping a_manager) { grouping = a_manager; this.SetPartInfo("groupItems", 8); }
        public override void ReadChildren(JsonReaderBase a_reader)
        {
            for (var depth = a_reader.GetDepth(); a_reader.Read();)
            {
                if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && depth == a_reader.GetDepth())
                    break;
                if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
                {
                    this.grouping.Items.Add(JsonModelHelper.ReadCachedCellValue(a_reader, depth));
                }
            }
        }
    }
    /// <summary>
    /// Container for the calculatedItems part, with one CalculatedItemReader handling each entry.
    /// </summary>
    internal class CalculatedItemsReader : JsonPartReader
    {
        public CalculatedItemsReader(PivotCache2 a_manager)
        {
            this.SetPartInfo("calculatedItems", 2);
            this.Children.Add(new CalculatedItemReader(a_manager));
        }
    }
    /// <summary>
    /// Builds one CellFilter per calculatedItem and adds it to CalculatedItems after the load.
    /// </summary>
    internal class CalculatedItemReader : JsonPartReader
    {
        readonly PivotCache2 pivotCache;
        CellFilter calculatedItem;
        public CalculatedItemReader(PivotCache2 a_manager)
        {
            pivotCache = a_manager; this.SetPartInfo("calculatedItem", 4);
        }
        public override void OnBeforeLoad() => this.calculatedItem = new CellFilter(pivotCache);
        public override void ReadUnknownProperty(JsonReaderBase a_reader)
        {
            switch (a_reader.ReadRawString())
            {
                case "_field": this.calculatedItem.Order = a_reader.ReadInt(); break;
                // Single quotes are doubled, so "it's" becomes "it''s".
                case "formula": this.calculatedItem.escapedText = a_reader.ReadString().Replace("'", "''"); break;
            }
        }
        /// <summary>
        /// Every object in the array is read by ReadPivotField and assigned to Filter, so with
        /// several objects the last one wins.
        /// </summary>
        public override void ReadChildren(JsonReaderBase a_reader)
        {
            for (var depth = a_reader.GetDepth(); a_reader.Read();)
            {
                if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && depth == a_reader.GetDepth())
                    break;
                if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
                    this.calculatedItem.Filter = JsonModelHelper.ReadPivotField(a_reader);
            }
        }
        public override void OnAfterLoad() => this.pivotCache.CalculatedItems.Add(this.calculatedItem);
    }
    /// <summary>
    /// Owns the GroupSet that RecordReader appends rows to. After the load, that set becomes the
    /// cache's ItemIndexTable.
    /// </summary>
    internal class PivotCacheRecordsReader : JsonPartReader
    {
        public PivotCache2 cacheDefinition;
        readonly GroupSet groups = new GroupSet();
        public PivotCacheRecordsReader(PivotCache2 a_manager)
        {
            this.cacheDefinition = a_manager;
            this.Children.Add(new RecordReader(a_manager, this.groups));
        }
        public override void OnAfterLoad()
        {
            this.cacheDefinition.ItemIndexTable = this.groups;
        }
    }
    internal class RecordReader : JsonPartReader
    {
        /// <summary>
        /// One dictionary per cache field. Each maps an item value this reader has met to its
        /// position in that field's Entries, so a repeated value reuses one entry. Lookups depend
        /// on PivotItem2's own equality.
        /// </summary>
        private readonly Dictionary<PivotItem2, int>[] itemIndexes;

        readonly GroupSet groups;
        readonly PivotCache2 pivotCache;
        public RecordReader(PivotCache2 a_manager, GroupSet cache)
        {
            this.pivotCache = a_manager;
            this.groups = cache;
            // The array length is fixed from Fields.Count at construction, so the cache fields
            // must already be loaded. The field counter i in ReadChildren has to stay below that
            // count.
            this.itemIndexes = new Dictionary<PivotItem2, int>[a_manager.Fields.Count];
            for (int i = 0; i < this.itemIndexes.Count(); i++)
                this.itemIndexes[i] = new Dictionary<PivotItem2, int>();

            this.SetPartInfo("r", 2);
        }
        /// <summary>
        /// Turns one record array into a row of item indexes, with i counting the objects seen so
        /// far. A "x" value is already an index into shared items and is taken directly. Any other
        /// type letter builds a PivotItem2, which is found in or appended to field i's Entries.
        /// Example: [{n_:"x",v:2},{n_:"s",v:"East"}] gives row [2,k], where k is East's slot in
        /// Fields[1].Entries.
        /// </summary>
        public override void ReadChildren(JsonReaderBase a_reader)
        {
            var depth = a_reader.GetDepth();
            var i = 0;
            List<int> row = new List<int>();
            while (a_reader.Read())
            {
                if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && depth == a_reader.GetDepth())
                    break;
                if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
                {
                    var rowName = null as string;
                    var v = null as object;
                    while (a_reader.Read())
                    {
                        if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject
                            && a_reader.GetDepth() == depth + 1)
                            break;
                        if (a_reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            switch (a_reader.ReadRawString())
                            {
                                case "n_": rowName = a_reader.ReadString(); break;
                                case "v":
                                    a_reader.Read();
                                    v = a_reader.ReadRaw();
                                    break;
                            }
                        }
                    }

                    // An object whose v is null adds nothing to the row, but i still advances.
                    // Later values keep their field numbers while the row gets shorter. Example:
                    // [{x,1},{m,null},{x,0}] gives row [1,0].
                    if (v != null)
                    {
                        if ("x".Equals(rowName))
                        {
                            // The value goes through Int64 first, so both integer and floating
                            // tokens convert before the narrowing cast to int.
                            row.Add((int)Convert.ToInt64(v));
                        }
                        else
                        {
                            var item = new PivotItem2();
                            switch (rowName)
                            {
                                case "b":
                                    item.kind = PivotAxisCode.Blank;
                                    item.BoolValue = JsonModelHelper.ToBool(v);
                                    break;
                                case "d":
                                    item.kind = PivotAxisCode.Data;
                                    item.DateValue = DateTime.Parse(v.ToString());
                                    break;
                                case "e": item.kind = PivotAxisCode.Error;
                                    CalcError calcError;
                                    // The boolean result is not checked, so ErrorValue receives
                                    // the out value whether or not parsing succeeded.
                                    CalcErrorHelpers.TryParseErrorText(v.ToString(), out calcError);
                                    item.ErrorValue = calcError;
                                    break;
                                case "m": item.kind = PivotAxisCode.Multi; break;
                                case "n": item.kind = PivotAxisCode.None; double d;
                                    // If the text does not parse as a double, the item keeps kind
                                    // None with no NumberValue set.
                                    if (v == null || !double.TryParse(v.ToString(), out d)) break;
                                    item.NumberValue = d;
                                    break;
                                case "s": item.kind = PivotAxisCode.Sum; item.TextValue = v.ToString(); break;
                            }

                            int idx;
                            // Only items added by this reader are in the dictionary. A value equal
                            // to one already in Entries from shared items is still appended as a
                            // new entry.
                            if (!this.itemIndexes[i].TryGetValue(item, out idx))
                            {
                                List<PivotItem2> itemsList = this.pivotCache.Fields[i].Entries;
                                itemsList.Add(item);
                                idx = itemsList.Count - 1;
                                this.itemIndexes[i].Add(item, idx);
                            }
                            row.Add(idx);
                        }
                    }
                    ++i;
                }
            }
            // One row is appended per call, even when the record held no values.
            this.groups.Groups.Add(row);
        }
    }

    /// <summary>
    /// Fills the sheet string sink and the rich text store from a shared strings JSON stream.
    /// </summary>
    internal class SharedStringsReader2 : JsonPartReader
    {
        readonly SharedStringSink sharedStrings;
        readonly RichTextStore richTexts;
        public SharedStringsReader2(SharedStringSink a_sheetStringsRecord, RichTextStore a_richTextsRecord)
        {
            this.sharedStrings = a_sheetStringsRecord;
            this.richTexts = a_richTextsRecord;
        }

        public override void WriteTo(Stream a_stream)
        {
            var io_reader = new GrapeCity.Documents.Excel.AutoIo.SharedStringsJsonFormat();
            io_reader.Write(a_stream);
            IReadOnlyList<SharedStringEntry> items = io_reader.SharedStringItems;
            // The index advances only for stored entries: plain strings, and rich texts with at
            // least one run. Entries with neither do not use an index, so later strings shift
            // down. Example: ["a", rich with 0 runs, "b"] stores "a" at 0 and "b" at 1.
            int idx = 0;
            foreach (SharedStringEntry item in items)
            {
                if (item.Key != null)
                    this.sharedStrings.SetString(idx++, item.Key);
                else if (item.Item != null)
                {
                    List<RichTextRun> richTextRuns = item.Item.BuildRuns();
                    if (richTextRuns.Count > 0)
                        this.richTexts.Add(idx++, richTextRuns);
                }
            }
            // EndLoad runs after all strings are set, so the sink sees the complete table.
            this.sharedStrings.EndLoad();
        }
    }
    internal class StylesheetReader2 : JsonPartReader
    {
        /// <summary>
        /// The context must already hold a Host, because the style tables it owns receive every
        /// style read here.
        /// </summary>
        public StylesheetReader2(WorkbookContext ctx)
        {
            if (ctx?.Host == null)
                throw new InvalidOperationException("We must read the workbook first.");
            this.Workbook = ctx;
        }

        /// <summary>
        /// Loads the stylesheet into the converters, then registers named styles, column styles,
        /// number formats, table styles, row styles and table style groups. The order matters:
        /// ReadTableStyleGroups looks up styles that ReadTableStyles added by name, and it uses the
        /// map of row style indexes built just before it.
        /// </summary>
        public override void WriteTo(Stream a_stream)
        {
            var ctx = this.Workbook;
            var io_reader = new GrapeCity.Documents.Excel.AutoIo.StyleSerializationMap();
            io_reader.Write(a_stream);
            this.Workbook.Layout.Converters.Load(io_reader.StyleSheet);

            // Register styles
            var hs = new List<FormatRecord>();
            var idx = 0;
            foreach (var item in this.Workbook.Layout.Converters.Plain.GetNamedStyles())
            {
                // Styles whose key is already in CellIndexes are skipped. idx counts only added
                // styles, so it always equals the style's position in hs. Example: keys A, B, A
                // give A→0 and B→1, and the second A is dropped.
                if (ctx.CellIndexes.ContainsKey(item.Item2)) continue;
                hs.Add(new FormatRecord() { Format = ProjectWorkbookStyles.ToCellFormat(item.Item3, null), Name = item.Item1 });
                ctx.CellIndexes.Add(item.Item2, idx);
                idx++;
            }
            this.Workbook.Host.RenderContext.Layout.SetNamedStyles(hs);

            for (int i = 0; i < this.Workbook.Layout.Converters.Extended.Count; i++)
            {
                CellFormat format = this.Workbook.Layout.Converters.Extended.GetStyle(i);

                // ColumnIndexes maps each extended format position i to the index that
                // AddColumnStyle returned.
                int styleIndex = this.Workbook.Host.RenderContext.Layout.AddColumnStyle(ProjectWorkbookStyles.ToCellFormat(format, ctx));

                this.Workbook.ColumnIndexes.Add(i, styleIndex);
            }

            this.ReadNumberFormats(ctx.Host.RenderContext.Layout, io_reader.StyleSheet, ctx);
            this.ReadTableStyles(io_reader.StyleSheet, (IStyleCollection2)ctx.Host.RenderContext.Layout.NameStyleTable);

            // This map translates a fallback format position into its row style index, for use by
            // ReadTableStyleGroups.
            Dictionary<int, int> map = new Dictionary<int, int>();
            for (int i = 0; i < this.Workbook.Layout.Converters.Fallback.Count; i++)
            {
                CellFormat format = this.Workbook.Layout.Converters.Fallback.GetStyle(i);
                int dxfIndex = this.Workbook.Host.RenderContext.Layout.AddRowStyle(ProjectWorkbookStyles.ToCellFormat(format, ctx), false);
                map.Add(i, dxfIndex);
            }

            this.ReadTableStyleGroups(io_reader.StyleSheet, (IStyleCollection2)ctx.Host.RenderContext.Layout.NameStyleTable, map);
        }

        /// <summary>
        /// Builds ColumnIndexMap from entry position to number format index. An in-range Thickness
        /// index is used when its format code matches. Otherwise an existing format with the same
        /// code is used, and failing that a new format is appended. Example: formats [General,
        /// "0.00"]. An entry with Thickness 1 and code "0.00" maps to 1. An entry with code "0%"
        /// and no match maps to 2 and adds that format.
        /// </summary>
        void ReadNumberFormats(ISheetCore a_styles, GrapeCity.Documents.Excel.AutoIo.Styles.StyleSheetData a_doc, WorkbookContext a_ctx)
        {
            var ctx = a_ctx;
            // The map is replaced on every call, so the numFmtId lookups in CacheFieldReader see
            // only this stylesheet's entries.
            ctx.ColumnIndexMap = new Dictionary<int, int>();

            var xfs = a_doc.Fonts;
            if (xfs == null)
                return;

            // 构建字典索引检查是否有重复的numberformat
            var nfmts = new Dictionary<string,(int, NumberFormatState)>();
            for (int i = 0; i < a_styles.NumberFormatCount; i++)
            {
                NumberFormatState nf = a_styles.NumberFormats[i];
                // A null format code is keyed as "General". If a code repeats, the later index
                // overwrites the earlier one.
                nfmts[nf.FormatCode??"General"] = (i, nf);
            }

            var items = a_doc.Extensions;

            for (int i = 0; i < xfs.Count; i++)
            {
                var xf = xfs[i];
                if (xf == null)
                    continue;
                if (xf.Columns == null)
                    continue;
                // Columns is used as a direct index into Extensions, without a range check here.
                var item = items[(int)xf.Columns];
                if (item == null)
                    continue;
                // An entry without a Border key counts as "General" for matching.
                var numStr = item.Border?.Key ?? "General";
                bool ok = false;
                if(item.Thickness != null)
                {
                    var candidateKey = item.Thickness.Value;
                    if (candidateKey >= 0 && candidateKey < a_styles.NumberFormatCount)
                    {
                        // 这里保证key是存在的。
                        var candidateNf = a_styles.NumberFormats[candidateKey];
                        if((candidateNf.FormatCode??"General") == numStr)
                        {
                            ctx.ColumnIndexMap[i] = candidateKey;
                            ok = true;
                        }
                    }
                }
                if (!ok)
                {
                    // 这里检查nfmts中是否有这个值，没有再加进去。记录每个自定义格式对应于style中的index。
                    if (nfmts.TryGetValue(numStr, out var t))
                    {
                        ctx.ColumnIndexMap[i] = t.Item1;
                        continue;
                    }
                    // The new format takes the next free slot, NumberFormatCount, which becomes
                    // the mapped index.
                    ctx.ColumnIndexMap[i] = a_styles.NumberFormatCount;
                    a_styles.SetNumberFormat(a_styles.NumberFormatCount, new NumberFormatState() { FormatCode = item.Border?.Key });
                }
            }
            return;
        }
        /// <summary>
        /// Reads table style definitions from the Theme data. Subtitle and Title set the default
        /// table and pivot style names. Each Series element becomes a hidden TableStyleDefinition
        /// whose entries are grouped by element type, and each definition is added to the style
        /// table's Context.
        /// </summary>
        void ReadTableStyles(GrapeCity.Documents.Excel.AutoIo.Styles.StyleSheetData a_doc, IStyleCollection2 a_workbook)
        {
            var table_elm = a_doc.Theme;
            if (table_elm == null)
                return;
            var elements = table_elm.Series;

            var style_mgr = a_workbook.DefaultStyleTable;
            if (table_elm.Subtitle != null)
                style_mgr.TableStyle = table_elm.Subtitle;
            if (table_elm.Title != null)
                style_mgr.PivotStyle = table_elm.Title;

            foreach (var element in elements)
            {
                if (element == null)
                    continue;
                var style = new TableStyleDefinition() { IsVisible = false };
                if (element.Title != null)
                    style.Name = element.Title;
                if (element.Enabled != null)
                    style.ShowRowStripes = (bool)element.Enabled;
                if (element.Hidden != null)
                    style.IsPivot = (bool)element.Hidden;

                if (element.Entries != null)
                {
                    var styles = new Dictionary<TableStyleElementType, TableStyleElement2>();
                    foreach (var element1 in element.Entries)
                    {
                        if (element1 == null)
                            continue;
                        // The initial value does not matter, because TryParse overwrites it.
                        // Entries with a null or unparseable Formula are skipped.
                        TableStyleElementType t = TableStyleElementType.WholeTable;
                        if (element1.Formula != null && Enum.TryParse( element1.Formula, true, out t))
                        {
                            TableStyleElement2 value = null;
                            // Entries sharing an element type merge into one element, and later
                            // entries overwrite DxfIndex and Size.
                            if (!styles.TryGetValue(t, out value))
                            {
                                value = new TableStyleElement2(a_workbook, true) { Enabled = false };
                                styles.Add(t, value);
                            }
                            value.ElementType = t;
                            if (element1.Row != null)
                                value.DxfIndex = (int)element1.Row;
                            if (element1.Column != null)
                                value.Size = (uint)element1.Column;
                        }
                    }
                    foreach (var value in styles)
                        style.Elements.Add(value.Value);
                }
                style_mgr.Context.Add(style);
            }
        }
        /// <summary>
        /// Adds elements to table styles already registered by ReadTableStyles. A group is skipped
        /// if its name is empty or no style with that name exists.
        /// </summary>
        void ReadTableStyleGroups(GrapeCity.Documents.Excel.AutoIo.Styles.StyleSheetData a_doc, IStyleCollection2 a_workbook, Dictionary<int, int> a_map)
        {
            if (a_doc.Settings == null)
                return;
            if (a_doc.Settings.Groups != null)
            {
                foreach (var item in a_doc.Settings.Groups)
                {
                    if (string.IsNullOrEmpty(item.Name))
                        continue;
                    var style = a_workbook.DefaultStyleTable.Context[item.Name];
                    if (style == null)
                        continue;

                    // Every style matched by a group gets ShowColumnStripes set to true, even when
                    // none of its entries is added.
                    style.ShowColumnStripes = true;
                    foreach (var item1 in item.Entries)
                    {
                        var element = new TableStyleElement2(a_workbook, true);
                        if (Enum.TryParse( item1.Value, true, out InternalTableStyleElement elementType))
                        {
                            element.ElementType = TableStyleElementMapper.ToTableStyleElementType(elementType);
                            // Extension becomes an int through ToIntOrZero and is translated
                            // through the row style map. Example: Extension "3" with map {3→17}
                            // gives DxfIndex 17. Entries whose index is not in the map are not
                            // added.
                            if (a_map.TryGetValue(GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToIntOrZero(item1.Extension), out int num))
                            {
                                element.DxfIndex = num;
                                style.Elements.Add(element);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps each listed BrushPattern to the FillPattern of the same name. Any other value
        /// becomes None.
        /// </summary>
        public static FillPattern ConvertFillPattern(BrushPattern a_patternFill)
        {
            switch (a_patternFill)
            {
                case BrushPattern.None:
                    return FillPattern.None;
                case BrushPattern.Solid:
                    return FillPattern.Solid;
                case BrushPattern.DarkGray:
                    return FillPattern.DarkGray;
                case BrushPattern.MediumGray:
                    return FillPattern.MediumGray;
                case BrushPattern.LightGray:
                    return FillPattern.LightGray;
                case BrushPattern.Gray125:
                    return FillPattern.Gray125;
                case BrushPattern.Gray0625:
                    return FillPattern.Gray0625;
                case BrushPattern.DarkHorizontal:
                    return FillPattern.DarkHorizontal;
                case BrushPattern.DarkVertical:
                    return FillPattern.DarkVertical;
                case BrushPattern.DarkDown:
                    return FillPattern.DarkDown;
                case BrushPattern.DarkUp:
                    return FillPattern.DarkUp;
                case BrushPattern.DarkGrid:
                    return FillPattern.DarkGrid;
                case BrushPattern.DarkTrellis:
                    return FillPattern.DarkTrellis;
                case BrushPattern.LightHorizontal:
                    return FillPattern.LightHorizontal;
                case BrushPattern.LightVertical:
                    return FillPattern.LightVertical;
                case BrushPattern.LightDown:
                    return FillPattern.LightDown;
                case BrushPattern.LightUp:
                    return FillPattern.LightUp;
                case BrushPattern.LightGrid:
                    return FillPattern.LightGrid;
                case BrushPattern.LightTrellis:
                    return FillPattern.LightTrellis;
                default:
                    return FillPattern.None;
            }
        }

        /// <summary>
        /// Maps Top, Center and Bottom by name. Any other value becomes Center.
        /// </summary>
        public static VerticalAlignment ConvertVerticalAlign(VerticalAlignment2 a_verticalAlignment)
        {
            switch (a_verticalAlignment)
            {
                case VerticalAlignment2.Top:
                    return VerticalAlignment.Top;
                case VerticalAlignment2.Center:
                    return VerticalAlignment.Center;
                case VerticalAlignment2.Bottom:
                    return VerticalAlignment.Bottom;
                default:
                    return VerticalAlignment.Center;
            }
        }
        /// <summary>
        /// Maps the six listed alignments by name. Any other value becomes General.
        /// </summary>
        public static HorizontalAlignment ConvertHorizontalAlign(AutoIo.Styles.HorizontalAlignment2 a_horizontalAlignment)
        {
            switch (a_horizontalAlignment)
            {
                case AutoIo.Styles.HorizontalAlignment2.Left:
                    return HorizontalAlignment.Left;
                case AutoIo.Styles.HorizontalAlignment2.Center:
                    return HorizontalAlignment.Center;
                case AutoIo.Styles.HorizontalAlignment2.Right:
                    return HorizontalAlignment.Right;
                case AutoIo.Styles.HorizontalAlignment2.General:
                    return HorizontalAlignment.General;
                case AutoIo.Styles.HorizontalAlignment2.CenterContinuous:
                    return HorizontalAlignment.CenterContinuous;
                case AutoIo.Styles.HorizontalAlignment2.Distributed:
                    return HorizontalAlignment.Distributed;
                default:
                    return HorizontalAlignment.General;
            }
        }
    }
}
