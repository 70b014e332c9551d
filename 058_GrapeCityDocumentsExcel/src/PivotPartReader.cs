/*
 * Loads pivot caches and pivot tables from the XML parts of a zipped spreadsheet package into
 * in-memory model objects. ReadPivotCacheReference handles one workbook pivotCache element. It
 * resolves the relationship id to a cache definition part and reads that part's own relationships.
 * It then builds a PivotCache2 through ReadPivotCacheDefinition, which also pulls in the records
 * part, and appends it to TrackedRanges. ReadPivotTablePart later reads one pivot table part and
 * finds its cache through a cacheId-to-position map, so caches must be loaded first. Helpers start
 * on their element, walk attributes, call MoveToElement and consume children by Depth.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Globalization;
#nullable disable
namespace GrapeCity.Documents.Excel;

/// <summary>
/// Holds no state of its own: every member is static, and each call works only through the
/// XmlReader, the package and the model objects it is handed.
/// </summary>
internal static class PivotPartReader
{
    /// <summary>
    /// Called with the reader on a workbook pivotCache element and returns its cacheId, or -1 when
    /// that attribute is absent. When the relationship id resolves to an existing part, the cache
    /// is also loaded and appended to the workbook's TrackedRanges as a side effect. A caller that
    /// records the returned id against the new list position gets the map that
    /// ReadPivotTableDefinition later indexes.
    /// </summary>
    public static int ReadPivotCacheReference(IPackageArchive package, XmlReader xr, Dictionary<string, string> rels, WorkbookDocument rd)
    {
        int cacheId = -1;
        string cacheFile = string.Empty;
        // Attributes are visited in document order, so cacheId may come before or after the
        // relationship id; both cases give the same result.
        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                // LocalName drops the namespace prefix, so a prefixed relationship attribute such
                // as r:id lands here as well. An id that is not in rels is skipped silently and
                // nothing is added to TrackedRanges.
                case "id":
                    if (rels.TryGetValue(xr.ReadContentAsString(), out cacheFile))
                    {
                        // Relationship targets are relative to the xl folder, so the part path is
                        // rebuilt by prefixing "xl/". A missing entry yields null and the cache is
                        // not loaded, but cacheId is still returned.
                        var zipEntry = package.OpenEntry("xl/" + cacheFile);
                        if (zipEntry != null)
                        {
                            using (var xrCache = XmlReader.Create(zipEntry.OpenStream()))
                            {

                                // Builds the path of the part's relationships file by inserting
                                // "_rels" before the file name. For example, cacheFile
                                // "pivotCache/pivotCacheDefinition1.xml" gives
                                // "xl/pivotCache/_rels/pivotCacheDefinition1.xml.rels". The target
                                // must contain a '/', because Substring with a LastIndexOf result
                                // of -1 would throw.
                                var cacheRelsUri = "xl/" + cacheFile.Substring(0, cacheFile.LastIndexOf("/", StringComparison.Ordinal)) +
                                                    "/_rels" + cacheFile.Substring(cacheFile.LastIndexOf("/", StringComparison.Ordinal)) + ".rels";

                                // These relationships are separate from the workbook's rels.
                                // ReadPivotCacheDefinition uses them to locate the records part
                                // and passes the leftover targets on to the cache's Names list.
                                var cacheRels = RelationshipReader.ReadRelationships(package.OpenEntry(cacheRelsUri));

                                // The workbook's ObjectHelper must be a TableRangeTracker; any
                                // other runtime type makes this cast throw InvalidCastException.
                                var wb = (TableRangeTracker)rd.ObjectHelper;
                                // The cache is appended, so its index in TrackedRanges equals the
                                // number of caches loaded before it. Pivot tables reach it through
                                // that index.
                                wb.TrackedRanges.Add(ReadPivotCacheDefinition(xrCache, package, cacheRels, wb));
                            }
                        }
                    }
                    break;

                case "cacheId":
                    cacheId = xr.ReadContentAsInt();
                    break;
            }
        }
        // Returns the reader from the last attribute to the pivotCache element, so the caller's
        // next Read continues after it.
        xr.MoveToElement();
        return cacheId;
    }

    /// <summary>
    /// Builds one PivotCache2 from a whole cache definition part. Control passes in a fixed order.
    /// First, one pass over the part dispatches each known element to a helper that consumes its
    /// subtree. Next, the records part named by the definition's id is read. Then the selected
    /// shared items of each field are indexed. Finally, every relationship target that was not used
    /// for the records part is copied to Names.
    /// </summary>
    private static PivotCache2 ReadPivotCacheDefinition(XmlReader xr, IPackageArchive package, Dictionary<string, string> rels, TableRangeTracker workbook)
    {
        PivotCache2 cacheDefinition = new PivotCache2(workbook, null);
        cacheDefinition.isLoaded = true;
        string targetValueRefId = null;
        // Elements are matched at any depth, not only as direct children of the root. This works
        // because each helper leaves the reader at or past the end of the element it handled.
        while (xr.Read())
        {
            if (xr.NodeType == XmlNodeType.Element)
            {
                switch (xr.LocalName)
                {
                    case "pivotCacheDefinition":
                        // Only the root element carries the relationship id of the records part.
                        // It is held back until every cacheField has been read, because record
                        // parsing needs the final field count.
                        targetValueRefId = ReadCacheDefinitionAttributes(xr, cacheDefinition);
                        break;

                    case "cacheSource":
                        ReadCacheSource(xr, cacheDefinition);
                        break;

                    case "cacheField":
                        ReadCacheField(xr, cacheDefinition);
                        break;

                    case "cacheHierarchy":
                        cacheDefinition.Relations.Add(ReadCacheHierarchy(xr));
                        break;

                    case "kpi":
                        cacheDefinition.Hierarchies.Add(ReadKpi(xr));
                        break;

                    case "tupleCache":
                        ReadTupleCache(xr, cacheDefinition);
                        break;

                    case "calculatedItem":
                        ReadCalculatedItem(xr, cacheDefinition);
                        break;

                    case "calculatedMember":
                        ReadCalculatedMember(xr, cacheDefinition);
                        break;

                    case "dimension":
                        ReadDimension(xr, cacheDefinition);
                        break;

                    case "measureGroup":
                        ReadMeasureGroup(xr, cacheDefinition);
                        break;

                    case "map":
                        ReadMap(xr, cacheDefinition);
                        break;

                    case "extLst":
                        ReadCacheDefinitionExtensions(xr, cacheDefinition);
                        break;

                    default:
                        break;
                }
            }
        }

        // Records are read after the element loop so that Fields is complete. ReadCacheRecords
        // sizes its per-field maps from Fields.Count and appends inline values to each field's
        // Entries.
        if (targetValueRefId != null)
        {
            var cacheRecRelName = string.Empty;
            if (rels.TryGetValue(targetValueRefId, out cacheRecRelName))
            {
                // Unlike the definition path, this target is resolved against "xl/pivotCache/".
                // For example, target "pivotCacheRecords1.xml" opens
                // "xl/pivotCache/pivotCacheRecords1.xml".
                var zipEntry = package.OpenEntry("xl/pivotCache/" + cacheRecRelName);

                if (zipEntry != null)
                {
                    using (var xr2 = XmlReader.Create(zipEntry.OpenStream()))
                    {
                        cacheDefinition.ItemIndexTable = ReadCacheRecords(xr2, cacheDefinition);
                    }
                }
                // The id is removed once it has been resolved, even when the entry was missing.
                // This keeps the records part out of the Names list built below.
                rels.Remove(targetValueRefId);
            }
        }


        // Groups the shared items flagged through their "f" attribute by field, keeping each
        // item's position. For example, if field 2 has items at 0, 1 and 2 and only item 1 is
        // flagged, ItemsByField[2] holds one pair (1, item). Fields with no flagged item get no
        // key at all.
        for (int f = 0; f < cacheDefinition.Fields.Count; f++)
        {
            for (int i = 0; i < cacheDefinition.Fields[f].Items.Count; i++)
            {
                var si = cacheDefinition.Fields[f].Items[i];
                if (si.IsSelected)
                {
                    // The list for a field is created lazily the first time a flagged item is
                    // found, so absence of a key means the field has no flagged items.
                    if (!cacheDefinition.ItemsByField.ContainsKey(f))
                        cacheDefinition.ItemsByField.Add(f, new List<KeyValuePair<int, PivotItem2>>());

                    cacheDefinition.ItemsByField[f].Add(new KeyValuePair<int, PivotItem2>(i, si));
                }
            }
        }

        // Every relationship target still left in rels is recorded in Names, in the dictionary's
        // enumeration order.
        foreach (var item in rels)
        {
            cacheDefinition.Names.Add(item.Value);
        }
        return cacheDefinition;
    }

    /// <summary>
    /// Reads only the first x14:pivotCacheDefinition element under the extension list; any other
    /// extension content is skipped when the outer loop reads on.
    /// </summary>
    private static void ReadCacheDefinitionExtensions(XmlReader xr, PivotCache2 cacheDefinition)
    {
        // ReadToDescendant compares the qualified name, so the element is matched only when it
        // uses the literal "x14" prefix. If it is not found, the reader ends on the extLst end tag
        // and nothing is set.
        if (xr.ReadToDescendant("x14:pivotCacheDefinition"))
        {
            // Attributes are read straight from the extension element. The reader is left on its
            // last attribute, which the caller's next Read moves past.
            while (xr.MoveToNextAttribute())
            {
                switch (xr.LocalName)
                {
                    case "pivotCacheId":
                        cacheDefinition.cacheId = xr.ReadContentAsInt();
                        break;

                    case "supportSubqueryNonVisual":
                        cacheDefinition.Lookup.SupportSubqueryNonVisual = xr.ReadContentAsInt();
                        break;

                    case "supportSubqueryCalcMem":
                        cacheDefinition.Lookup.SupportSubqueryCalcMem = xr.ReadContentAsInt();
                        break;

                    case "supportAddCalcMems":
                        cacheDefinition.Lookup.SupportAddCalcMems = xr.ReadContentAsInt();
                        break;

                    case "slicerData":
                        cacheDefinition.Lookup.SlicerData = xr.ReadContentAsInt();
                        break;

                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Copies the root element's attributes into the cache and returns its relationship id, or null
    /// when there is none. A null return tells ReadPivotCacheDefinition not to look for a records
    /// part.
    /// </summary>
    private static string ReadCacheDefinitionAttributes(XmlReader xr, PivotCache2 cacheDefinition)
    {
        string id = null;
        // Each boolean attribute goes through ReadContentAsBoolean, which accepts "true", "false",
        // "1" and "0"; any other text throws. Integer attributes likewise throw on non-numeric
        // text.
        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "backgroundQuery":
                    cacheDefinition.saveData = xr.ReadContentAsBoolean();
                    break;

                case "createdVersion":
                    cacheDefinition.DefaultPageSize = xr.ReadContentAsInt();
                    break;

                case "enableRefresh":
                    cacheDefinition.CanRefresh = xr.ReadContentAsBoolean();
                    break;

                // Matched by local name, so a prefixed r:id attribute is what normally arrives
                // here.
                case "id":
                    id = xr.ReadContentAsString();
                    break;

                case "invalid":
                    cacheDefinition.refreshOnLoad = xr.ReadContentAsBoolean();
                    break;

                case "minRefreshableVersion":
                    cacheDefinition.MinimumRowCount = xr.ReadContentAsInt();
                    break;

                case "missingItemsLimit":
                    cacheDefinition.version = xr.ReadContentAsInt();
                    break;

                case "optimizeMemory":
                    cacheDefinition.isRefreshable = xr.ReadContentAsBoolean();
                    break;

                case "refreshedBy":
                    cacheDefinition.description = xr.ReadContentAsString();
                    break;

                case "refreshedDate":
                    // The value is kept as a raw double, exactly as written in the part; no
                    // conversion to DateTime happens here.
                    cacheDefinition.LastRefreshTime = xr.ReadContentAsDouble();
                    break;

                case "refreshedVersion":
                    cacheDefinition.DefaultColumnLimit = xr.ReadContentAsInt();
                    break;

                case "refreshOnLoad":
                    cacheDefinition.isSharedCache = xr.ReadContentAsBoolean();
                    break;

                case "saveData":
                    cacheDefinition.IsCompact = xr.ReadContentAsBoolean();
                    break;

                case "supportAdvancedDrill":
                    cacheDefinition.showDrillIndicators = xr.ReadContentAsBoolean();
                    break;

                case "supportSubquery":
                    cacheDefinition.autoRefresh = xr.ReadContentAsBoolean();
                    break;

                case "tupleCache":
                    cacheDefinition.saveSourceData = xr.ReadContentAsBoolean();
                    break;

                case "upgradeOnRefresh":
                    cacheDefinition.isEnabled = xr.ReadContentAsBoolean();
                    break;

                default:
                    break;
            }
        }
        // Puts the reader back on the element so the caller's loop resumes from a known node
        // rather than from an attribute.
        xr.MoveToElement();
        return id;
    }

    /// <summary>
    /// Reads the cacheSource element's attributes, then dispatches its children to the worksheet or
    /// consolidation readers. An extLst child is kept as raw markup in connectionName.
    /// </summary>
    private static void ReadCacheSource(XmlReader xr, PivotCache2 cacheDefinition)
    {
        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "type":
                    // Enum.Parse is called with ignoreCase true, so "worksheet" and "Worksheet"
                    // both match the same member. A name the enum does not define throws
                    // ArgumentException and aborts loading the cache.
                    cacheDefinition.cacheState = (PivotSourceType)(Enum.Parse(typeof(PivotSourceType), xr.ReadContentAsString(), true));
                    break;

                case "connectionId":
                    cacheDefinition.refreshCount = xr.ReadContentAsInt();
                    break;
            }
        }
        xr.MoveToElement();
        // An empty element has no end tag. Reading on from it would enter the parent's following
        // siblings, so the child loop is skipped.
        if (!xr.IsEmptyElement)
        {
            // The loop reads nodes while they are deeper than this element. It therefore stops on
            // this element's end tag, which has the same depth as its start tag.
            int curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch (xr.LocalName)
                    {
                        case "worksheetSource":
                            ReadWorksheetSource(xr, cacheDefinition);
                            break;

                        case "consolidation":
                            ReadConsolidation(xr, cacheDefinition);
                            break;

                        case "extLst":
                            // ReadOuterXml returns the whole extension as text and moves the
                            // reader to the node after it, so no other child reader sees its
                            // contents.
                            cacheDefinition.connectionName = xr.ReadOuterXml();
                            break;

                        default:
                            break;
                    }
                }
                // After ReadOuterXml the reader may already sit on this element's end tag.
                // Breaking there stops the loop's next Read from stepping into the parent's
                // content.
                if (xr.Depth <= curDepth)
                    break;
            }
            xr.MoveToElement();
        }
    }

    /// <summary>
    /// Attributes only: the source range, sheet name, relationship id and table name. A source
    /// given only by name leaves Range unset.
    /// </summary>
    private static void ReadWorksheetSource(XmlReader xr, PivotCache2 cacheDefinition)
    {
        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "ref":
                    // CellRange4.Parse turns the ref text into the range. Its behaviour on text
                    // that is not a range is defined by that type, not here.
                    cacheDefinition.Range = CellRange4.Parse(xr.ReadContentAsString());
                    break;

                case "sheet":
                    cacheDefinition.SheetName = xr.ReadContentAsString();
                    break;

                case "id":
                    cacheDefinition.displayName = xr.ReadContentAsString();
                    break;

                case "name":
                    cacheDefinition.tableName = xr.ReadContentAsString();
                    break;

                default:
                    break;
            }
        }
        xr.MoveToElement();
    }

    /// <summary>
    /// Builds a RowSet from a consolidation source. Each page becomes a list of item names, and
    /// each rangeSet becomes a RangeEntry. The result replaces options even when the element is
    /// empty.
    /// </summary>
    private static void ReadConsolidation(XmlReader xr, PivotCache2 cacheDefinition)
    {
        var consolidation = new RowSet();

        while (xr.MoveToNextAttribute())
        {
            if (xr.LocalName == "autoPage")
            {
                consolidation.IsEnabled = xr.ReadContentAsBoolean();
            }
        }
        xr.MoveToElement();

        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;
            // Stays null until the first page element. pageItem names found before any page are
            // dropped.
            List<string> pageField = null;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch (xr.LocalName)
                    {
                        // A new list is started for each page, and later pageItem names attach to
                        // the most recent one. For example, page, item A, item B, page, item C
                        // gives Rows [[A, B], [C]].
                        case "page":
                            pageField = new List<string>();
                            consolidation.Rows.Add(pageField);
                            break;

                        case "pageItem":
                            while (xr.MoveToNextAttribute())
                            {
                                if (xr.LocalName == "name" && pageField != null)
                                {
                                    pageField.Add(xr.ReadContentAsString());
                                }
                            }
                            break;

                        // Each rangeSet becomes one entry, even when it has no recognized
                        // attributes. Unset fields keep RangeEntry's defaults.
                        case "rangeSet":
                            var item = new RangeEntry();
                            while (xr.MoveToNextAttribute())
                            {
                                switch (xr.LocalName)
                                {
                                    case "i1":
                                        item.Start = xr.ReadContentAsInt();
                                        break;

                                    case "i2":
                                        item.End = xr.ReadContentAsInt();
                                        break;

                                    case "i3":
                                        item.Row = xr.ReadContentAsInt();
                                        break;

                                    case "i4":
                                        item.Column = xr.ReadContentAsInt();
                                        break;

                                    case "ref":
                                        item.Name = xr.ReadContentAsString();
                                        break;

                                    case "name":
                                        item.Format = xr.ReadContentAsString();
                                        break;

                                    case "sheet":
                                        item.Source = xr.ReadContentAsString();
                                        break;

                                    case "id":
                                        item.Target = xr.ReadContentAsString();
                                        break;

                                    default:
                                        break;
                                }
                            }
                            consolidation.Entries.Add(item);
                            break;
                    }
                }
            }
            xr.MoveToElement();
        }

        cacheDefinition.options = consolidation;
    }

    /// <summary>
    /// Reads one cacheField into a PivotField, including its shared items, grouping and mpMap
    /// indices. It then appends the field to the cache. Fields with a formula are also listed in
    /// VisibleFields.
    /// </summary>
    private static void ReadCacheField(XmlReader xr, PivotCache2 cacheDefinition)
    {
        // The new field's index is the current count. Because the field is appended only at the
        // end of this method, that index equals its final position in Fields.
        var cacheField = new PivotField(cacheDefinition, cacheDefinition.Fields.Count);
        //Attributes
        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "caption":
                    cacheField.Caption = xr.ReadContentAsString();
                    break;

                case "databaseField":
                    cacheField.IsVisible = xr.ReadContentAsBoolean();
                    break;

                case "formula":
                    var formula = xr.ReadContentAsString();
                    // A leading '=' is stripped, so "=Sales*2" is stored as "Sales*2". A formula
                    // without '=' is stored unchanged.
                    if (formula.StartsWith("="))
                        formula = formula.Substring(1);
                    cacheField.Formula = formula;
                    break;

                case "hierarchy":
                    cacheField.ColumnIndex = xr.ReadContentAsInt();
                    break;

                case "level":
                    cacheField.RowIndex = xr.ReadContentAsInt();
                    break;

                case "mappingCount":
                    cacheField.StartIndex = xr.ReadContentAsInt();
                    break;

                case "memberPropertyField":
                    cacheField.IsHidden = xr.ReadContentAsBoolean();
                    break;

                case "name":
                    cacheField.Name = xr.ReadContentAsString();
                    break;

                case "numFmtId":
                    cacheField.GroupLevel = xr.ReadContentAsInt();
                    break;

                case "propertyName":
                    cacheField.DisplayName = xr.ReadContentAsString();
                    break;

                case "serverField":
                    cacheField.IsDataField = xr.ReadContentAsBoolean();
                    break;

                case "sqlType":
                    cacheField.Position = xr.ReadContentAsInt();
                    break;

                case "uniqueList":
                    cacheField.ShowBlank = xr.ReadContentAsBoolean();
                    break;

                default:
                    break;
            }
        }
        xr.MoveToElement();

        //Process Child Elements
        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch (xr.LocalName)
                    {
                        case "sharedItems":
                            ReadSharedItems(xr, cacheField);
                            break;

                        case "fieldGroup":
                            ReadFieldGroup(xr, cacheField);
                            break;

                        case "mpMap":
                            // An mpMap without a "v" attribute contributes nothing. Otherwise the
                            // value is appended, so ItemOrder keeps the document order of the
                            // mpMap elements.
                            if (!xr.MoveToAttribute("v"))
                                break;
                            cacheField.ItemOrder.Add(xr.ReadContentAsInt());
                            break;

                        case "extLst":
                            // Raw extension markup is kept as text. ReadOuterXml also advances the
                            // reader, which is why the depth check below is needed.
                            cacheField.SourceName = xr.ReadOuterXml();
                            break;
                    }
                }
                if (xr.Depth <= curDepth)
                    break;
            }
            xr.MoveToElement();
        }
        // The field is appended after its children are read, so nested readers cannot observe it
        // in Fields.
        cacheDefinition.Fields.Add(cacheField);

        //计算成员
        if (!string.IsNullOrEmpty(cacheField.Formula))
        {
            cacheDefinition.VisibleFields.Add(cacheField);
        }
    }

    /// <summary>
    /// Reads the sharedItems flags and bounds into the field. It then reads every child element as
    /// a PivotItem2 and appends it to Entries, in document order.
    /// </summary>
    private static void ReadSharedItems(XmlReader xr, PivotField cacheField)
    {
        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "containsBlank":
                    cacheField.IsRowField = xr.ReadContentAsBoolean();
                    break;

                case "containsDate":
                    cacheField.IsColumnField = xr.ReadContentAsBoolean();
                    break;

                case "containsInteger":
                    cacheField.IsPageField = xr.ReadContentAsBoolean();
                    break;

                case "containsMixedTypes":
                    cacheField.IsSubtotaled = xr.ReadContentAsBoolean();
                    break;

                case "containsNonDate":
                    cacheField.ShowItems = xr.ReadContentAsBoolean();
                    break;

                case "containsNumber":
                    cacheField.IsFiltered = xr.ReadContentAsBoolean();
                    break;

                case "containsSemiMixedTypes":
                    cacheField.AllowDrillDown = xr.ReadContentAsBoolean();
                    break;

                case "containsString":
                    cacheField.ShowHeader = xr.ReadContentAsBoolean();
                    break;

                case "longText":
                    cacheField.IsSorted = xr.ReadContentAsBoolean();
                    break;

                case "maxDate":
                    // DateTime.Parse uses the current culture's rules, so the result for ambiguous
                    // date text can differ between machines. ISO 8601 text parses the same way
                    // everywhere.
                    cacheField.MinDate = DateTime.Parse(xr.ReadContentAsString());
                    break;

                case "maxValue":
                    cacheField.MinValue = xr.ReadContentAsDouble();
                    break;

                case "minDate":
                    cacheField.MaxDate = DateTime.Parse(xr.ReadContentAsString());
                    break;

                case "minValue":
                    cacheField.MaxValue = xr.ReadContentAsDouble();
                    break;

                default:
                    break;
            }
        }
        xr.MoveToElement();

        //Child Elements
        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    // Set as soon as one child item exists. A sharedItems element that is empty or
                    // has no child elements leaves the flag as it was.
                    cacheField.IsRemoved = true;
                    // Entries is appended to, so ReadCacheRecords can later append inline record
                    // values after these shared items.
                    cacheField.Entries.Add(ReadSharedItem(xr));
                }
            }
            xr.MoveToElement();
        }
    }

    /// <summary>
    /// Builds a FieldGrouping from a fieldGroup element. It reads the parent and base indices, the
    /// range settings from rangePr, the discrete indices from discretePr and the group item values
    /// from groupItems. The grouping is assigned to the field even when no child is present.
    /// </summary>
    private static void ReadFieldGroup(XmlReader xr, PivotField cacheField)
    {
        var fieldGroup = new FieldGrouping();

        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "par":
                    fieldGroup.GroupCount = xr.ReadContentAsInt();
                    break;

                case "base":
                    fieldGroup.ParentIndex = xr.ReadContentAsInt();
                    break;

                default:
                    break;
            }
        }
        xr.MoveToElement();

        //Child Elements
        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch (xr.LocalName)
                    {
                        case "rangePr":
                            // The presence of rangePr alone marks the grouping as a range
                            // grouping, whatever attributes it carries.
                            fieldGroup.IsAuto = true;
                            while (xr.MoveToNextAttribute())
                            {
                                switch (xr.LocalName)
                                {
                                    case "autoStart":
                                        fieldGroup.IsStartIncluded = xr.ReadContentAsBoolean();
                                        break;

                                    case "autoEnd":
                                        fieldGroup.IsEndIncluded = xr.ReadContentAsBoolean();
                                        break;

                                    case "groupBy":
                                        // groupBy is parsed case-insensitively into GroupByType; a
                                        // name that enum does not define throws ArgumentException.
                                        fieldGroup.Unit = (GroupByType)(Enum.Parse(typeof(GroupByType), xr.ReadContentAsString(), true));
                                        break;

                                    case "startNum":
                                        fieldGroup.MinimumValue = xr.ReadContentAsDouble();
                                        break;

                                    case "endNum":
                                        fieldGroup.MaximumValue = xr.ReadContentAsDouble();
                                        break;

                                    case "startDate":
                                        fieldGroup.StartDate = DateTime.Parse(xr.ReadContentAsString());
                                        break;

                                    case "endDate":
                                        fieldGroup.EndDate = DateTime.Parse(xr.ReadContentAsString());
                                        break;

                                    case "groupInterval":
                                        fieldGroup.Step = xr.ReadContentAsDouble();
                                        break;

                                    default:
                                        break;
                                }
                            }
                            break;

                        case "discretePr":
                            // An empty discretePr has no end tag. Entering the inner loop would
                            // consume nodes belonging to the following siblings, so it is skipped.
                            if (xr.IsEmptyElement)
                                break;
                            var discreteDepth = xr.Depth;
                            while (xr.Read() && xr.Depth > discreteDepth)
                            {
                                // Each x element adds its "v" value to Indices, so Indices[i] is
                                // the value of the i-th x.
                                if (xr.NodeType == XmlNodeType.Element && xr.LocalName == "x")
                                {
                                    xr.MoveToAttribute("v");
                                    fieldGroup.Indices.Add(xr.ReadContentAsInt());
                                }
                            }
                            xr.MoveToElement();
                            break;

                        case "groupItems":
                            // Group item values use the same element-name-to-kind rules as shared
                            // items, through ReadSharedItem.
                            if (xr.IsEmptyElement)
                                break;
                            var groupItemsDepth = xr.Depth;
                            while (xr.Read() && xr.Depth > groupItemsDepth)
                            {
                                if (xr.NodeType == XmlNodeType.Element)
                                {
                                    fieldGroup.Items.Add(ReadSharedItem(xr));
                                }
                            }
                            xr.MoveToElement();
                            break;
                    }
                }
            }
            xr.MoveToElement();
        }
        cacheField.Grouping = fieldGroup;
    }

    /// <summary>
    /// Turns one item element into a PivotItem2. The element's name sets the kind, and its "v"
    /// attribute is stored in the value property that matches that kind. Child nodes are not read
    /// here; callers' loops move past them.
    /// </summary>
    private static PivotItem2 ReadSharedItem(XmlReader xr)
    {
        var result = new PivotItem2();
        // The element name is saved before the attributes are visited. Once the reader moves onto
        // an attribute, LocalName reports the attribute's name instead.
        var elementName = xr.LocalName;
        //attribute
        switch (elementName)
        {
            case "b":
                result.kind = PivotAxisCode.Blank;
                break;

            case "d":
                result.kind = PivotAxisCode.Data;
                break;

            case "e":
                result.kind = PivotAxisCode.Error;
                break;

            case "m":
                result.kind = PivotAxisCode.Multi;
                break;

            case "n":
                result.kind = PivotAxisCode.None;
                break;

            case "s":
                result.kind = PivotAxisCode.Sum;
                break;

            default:
                break;
        }

        // The reader is left on the last attribute rather than the element. The callers' next Read
        // moves on from there without trouble.
        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "c":
                    result.Expression = xr.ReadContentAsString();
                    break;

                case "cp":
                    result.Rank = xr.ReadContentAsInt();
                    break;

                case "f":
                    result.IsSelected = xr.ReadContentAsBoolean();
                    break;

                case "u":
                    result.IsExpanded = xr.ReadContentAsBoolean();
                    break;

                case "b":
                    result.IsCollapsed = xr.ReadContentAsBoolean();
                    break;

                case "bc":
                    result.SortIndex = xr.ReadContentAsInt();
                    break;

                case "fc":
                    result.Count = xr.ReadContentAsInt();
                    break;

                case "i":
                    result.IsDefault = xr.ReadContentAsBoolean();
                    break;

                case "in":
                    result.Order = xr.ReadContentAsInt();
                    break;

                case "st":
                    result.IsMissing = xr.ReadContentAsBoolean();
                    break;

                case "un":
                    result.IsRepeated = xr.ReadContentAsBoolean();
                    break;

                // The same "v" attribute feeds a different property depending on the element: b
                // gives a bool, d a date, e an error, n a double, s text. An "m" element has no
                // case here, so its "v" would be ignored.
                case "v":
                    switch (elementName)
                    {
                        case "b":
                            result.BoolValue = xr.ReadContentAsBoolean();
                            break;

                        case "d":
                            result.DateValue = DateTime.Parse(xr.ReadContentAsString());
                            break;

                        case "e":
                            CalcError e;
                            // The success flag is not checked; ErrorValue receives whatever the
                            // out parameter holds after the call.
                            CalcErrorHelpers.TryParseErrorText(xr.ReadContentAsString(), out e);
                            result.ErrorValue = e;
                            break;

                        case "n":
                            // ReadContentAsDouble throws on text that is not an xs:double. The
                            // record reader instead parses numbers with TryParse and skips bad
                            // ones.
                            result.NumberValue = xr.ReadContentAsDouble();

                            break;

                        case "s":
                            result.TextValue = xr.ReadContentAsString();
                            break;
                    }
                    break;

                default:
                    break;
            }
        }

        return result;
    }

    /// <summary>
    /// Reads one cacheHierarchy into a CellStyleSettings. It collects the fieldUsage indices,
    /// groupLevel definitions and raw extension text.
    /// </summary>
    private static CellStyleSettings ReadCacheHierarchy(XmlReader xr)
    {
        var result = new CellStyleSettings();
        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "uniqueName":
                    result.Name = xr.ReadContentAsString();
                    break;

                case "caption":
                    result.Caption = xr.ReadContentAsString();
                    break;

                case "measure":
                    result.IsHidden = xr.ReadContentAsBoolean();
                    break;

                case "set":
                    result.IsCollapsed = xr.ReadContentAsBoolean();
                    break;

                case "parentSet":
                    result.Position = xr.ReadContentAsInt();
                    break;

                case "iconSet":
                    result.Level = xr.ReadContentAsInt();
                    break;

                case "attribute":
                    result.IsDefault = xr.ReadContentAsBoolean();
                    break;

                case "time":
                    result.IsSelected = xr.ReadContentAsBoolean();
                    break;

                case "keyAttribute":
                    result.IsVisible = xr.ReadContentAsBoolean();
                    break;

                case "defaultMemberUniqueName":
                    result.Format = xr.ReadContentAsString();
                    break;

                case "allUniqueName":
                    result.Label = xr.ReadContentAsString();
                    break;

                case "allCaption":
                    result.Prefix = xr.ReadContentAsString();
                    break;

                case "dimensionUniqueName":
                    result.Suffix = xr.ReadContentAsString();
                    break;

                case "displayFolder":
                    result.Unit = xr.ReadContentAsString();
                    break;

                case "measureGroup":
                    result.Text = xr.ReadContentAsString();
                    break;

                case "measures":
                    result.IsFixed = xr.ReadContentAsBoolean();
                    break;

                case "count":
                    result.Rank = xr.ReadContentAsInt();
                    break;

                case "oneField":
                    result.IsRequired = xr.ReadContentAsBoolean();
                    break;

                case "memberValueDatatype":
                    result.Index = xr.ReadContentAsInt();
                    break;

                case "unbalanced":
                    result.IsExpanded = xr.ReadContentAsBoolean();
                    break;

                case "unbalancedGroup":
                    result.IsActive = xr.ReadContentAsBoolean();
                    break;

                case "hidden":
                    result.IsEnabled = xr.ReadContentAsBoolean();
                    break;

                default:
                    break;
            }
        }
        xr.MoveToElement();
        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch (xr.LocalName)
                    {
                        case "fieldUsage":
                            // The index is read from the "x" attribute; the value is appended in
                            // document order.
                            xr.MoveToAttribute("x");
                            result.Indices.Add(xr.ReadContentAsInt());
                            break;

                        case "groupLevel":
                            // Each groupLevel is read by ReadGroupLevel, which consumes that
                            // level's whole subtree, including its groups and members.
                            result.Items.Add(ReadGroupLevel(xr));
                            break;

                        case "extLst":
                            result.Description = xr.ReadOuterXml();
                            break;

                        default:
                            break;
                    }
                }
                if (xr.Depth <= curDepth)
                    break;
            }
            xr.MoveToElement();
        }
        return result;
    }

    /// <summary>
    /// Reads one calculatedItem into a CellFilter tied to the cache, with its field, formula, pivot
    /// area and raw extension. It is appended to CalculatedItems.
    /// </summary>
    private static void ReadCalculatedItem(XmlReader xr, PivotCache2 cacheDefinition)
    {
        var calculatedItem = new CellFilter(cacheDefinition);

        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "field":
                    calculatedItem.Order = xr.ReadContentAsInt();
                    break;

                case "formula":
                    // Every single quote is doubled, so the formula text 'Q1'+1 is stored as
                    // ''Q1''+1.
                    calculatedItem.escapedText = xr.ReadContentAsString().Replace("'", "''");
                    break;

                default:
                    break;
            }
        }
        xr.MoveToElement();

        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch (xr.LocalName)
                    {
                        case "pivotArea":
                            // A later pivotArea child would replace an earlier one, because Filter
                            // holds just one area.
                            calculatedItem.Filter = ReadPivotArea(xr);
                            break;

                        case "extLst":
                            calculatedItem.Tag = xr.ReadOuterXml();
                            break;

                        default:
                            break;
                    }
                }
                if (xr.Depth <= curDepth)
                    break;
            }
            xr.MoveToElement();
        }
        cacheDefinition.CalculatedItems.Add(calculatedItem);
    }

    /// <summary>
    /// Reads a pivotArea into FilterSettings. It takes the area's own attributes, then one
    /// FilterItem per reference child with its "x" values. An extLst child is kept as raw text in
    /// Name.
    /// </summary>
    private static FilterSettings ReadPivotArea(XmlReader xr)
    {
        var pivotArea = new FilterSettings();
        // Set before the attributes are read, so the only way IsAutoSize ends up true is an
        // "outline" attribute that says so.
        pivotArea.IsAutoSize = false;

        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "axis":
                    // The axis name is parsed case-insensitively; a value PivotFieldAxis does not
                    // define throws ArgumentException.
                    pivotArea.Kind = (PivotFieldAxis)(Enum.Parse(typeof(PivotFieldAxis), xr.ReadContentAsString(), true));
                    break;

                case "cacheIndex":
                    pivotArea.IsSubtotal = xr.ReadContentAsBoolean();
                    break;

                case "collapsedLevelsAreSubtotals":
                    pivotArea.IsRepeated = xr.ReadContentAsBoolean();
                    break;

                case "dataOnly":
                    pivotArea.IsEnabled = xr.ReadContentAsBoolean();
                    break;

                case "field":
                    pivotArea.Depth = xr.ReadContentAsInt();
                    break;

                case "fieldPosition":
                    pivotArea.Index = xr.ReadContentAsInt();
                    break;

                case "grandCol":
                    pivotArea.IsTotal = xr.ReadContentAsBoolean();
                    break;

                case "grandRow":
                    pivotArea.IsCollapsed = xr.ReadContentAsBoolean();
                    break;

                case "labelOnly":
                    pivotArea.IsHidden = xr.ReadContentAsBoolean();
                    break;

                case "offset":
                    pivotArea.Caption = xr.ReadContentAsString();
                    break;

                case "outline":
                    pivotArea.IsAutoSize = xr.ReadContentAsBoolean();
                    break;

                case "type":
                    pivotArea.Mode = (PivotViewMode)(Enum.Parse(typeof(PivotViewMode), xr.ReadContentAsString(), true));
                    break;

                default:
                    break;
            }
        }
        xr.MoveToElement();
        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    if (xr.LocalName.Equals("reference"))
                    {
                        var reference = new FilterItem();

                        while (xr.MoveToNextAttribute())
                        {
                            switch (xr.LocalName)
                            {
                                case "avgSubtotal":
                                    reference.IsExcluded = xr.ReadContentAsBoolean();
                                    break;

                                case "byPosition":
                                    reference.IsTop = xr.ReadContentAsBoolean();
                                    break;

                                case "countASubtotal":
                                    reference.IsBottom = xr.ReadContentAsBoolean();
                                    break;

                                case "countSubtotal":
                                    reference.IsFirst = xr.ReadContentAsBoolean();
                                    break;

                                case "defaultSubtotal":
                                    reference.IsLast = xr.ReadContentAsBoolean();
                                    break;

                                case "field":
                                    // Parsed with uint.Parse before the cast, so the parse accepts
                                    // the full unsigned 32-bit range instead of stopping at
                                    // int.MaxValue.
                                    reference.Position = (int)(uint.Parse(xr.ReadContentAsString()));
                                    break;

                                case "maxSubtotal":
                                    reference.IsNullable = xr.ReadContentAsBoolean();
                                    break;

                                case "minSubtotal":
                                    reference.IsEmpty = xr.ReadContentAsBoolean();
                                    break;

                                case "productSubtotal":
                                    reference.IsSelected = xr.ReadContentAsBoolean();
                                    break;

                                case "relative":
                                    reference.IsRange = xr.ReadContentAsBoolean();
                                    break;

                                case "selected":
                                    reference.IsVisible = xr.ReadContentAsBoolean();
                                    break;

                                case "stdDevPSubtotal":
                                    reference.IsLocked = xr.ReadContentAsBoolean();
                                    break;

                                case "stdDevSubtotal":
                                    reference.IsDefault = xr.ReadContentAsBoolean();
                                    break;

                                case "sumSubtotal":
                                    reference.IsFixed = xr.ReadContentAsBoolean();
                                    break;

                                case "varPSubtotal":
                                    reference.IsGrouped = xr.ReadContentAsBoolean();
                                    break;

                                case "varSubtotal":
                                    reference.IsExpanded = xr.ReadContentAsBoolean();
                                    break;

                                default:
                                    break;
                            }
                        }
                        xr.MoveToElement();
                        // Only non-empty references are scanned for x children; an empty one keeps
                        // an empty Values list.
                        if (!xr.IsEmptyElement)
                        {
                            int curDepth2 = xr.Depth;
                            while (xr.Read() && xr.Depth > curDepth2)
                            {
                                if (xr.NodeType == XmlNodeType.Element && xr.LocalName.Equals("x"))
                                {
                                    // x elements without a "v" attribute add nothing, so Values
                                    // can be shorter than the number of x elements.
                                    if (xr.MoveToAttribute("v"))
                                    {
                                        reference.Values.Add(xr.ReadContentAsInt());
                                        xr.MoveToElement();
                                    }
                                }
                            }
                        }
                        // The reference is added after its children, so Items keeps the document
                        // order of the reference elements.
                        pivotArea.Items.Add(reference);
                    }
                    else if (xr.LocalName.Equals("extLst"))
                    {
                        pivotArea.Name = xr.ReadOuterXml();
                    }
                }
                // Stops once a nested read has already reached this element's end tag, so the
                // loop's next Read does not leave the pivotArea.
                if (xr.Depth <= curDepth)
                    break;
            }
        }
        return pivotArea;
    }

    /// <summary>
    /// Reads one groupLevel into a ColumnDefinition, with its name, caption, flags, its group
    /// children in order and any raw extension text.
    /// </summary>
    private static ColumnDefinition ReadGroupLevel(XmlReader xr)
    {
        var groupLevel = new ColumnDefinition();
        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "uniqueName":
                    groupLevel.Name = xr.ReadContentAsString();
                    break;

                case "caption":
                    groupLevel.Title = xr.ReadContentAsString();
                    break;

                case "user":
                    groupLevel.IsHidden = xr.ReadContentAsBoolean();
                    break;

                case "customRollUp":
                    groupLevel.IsCollapsed = xr.ReadContentAsBoolean();
                    break;

                default:
                    break;
            }
        }
        xr.MoveToElement();
        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch (xr.LocalName)
                    {
                        case "group":
                            // Each group is read with its groupMember children; Children keeps
                            // document order.
                            groupLevel.Children.Add(ReadLevelGroup(xr));
                            break;

                        case "extLst":
                            groupLevel.Caption = xr.ReadOuterXml();
                            break;

                        default:
                            break;
                    }
                }
                if (xr.Depth <= curDepth)
                    break;
            }
            xr.MoveToElement();
        }
        return groupLevel;
    }

    /// <summary>
    /// Reads one group into a ColumnPart and collects each groupMember child's unique name and flag
    /// as a PartToken.
    /// </summary>
    private static ColumnPart ReadLevelGroup(XmlReader xr)
    {
        var group = new ColumnPart();

        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "name":
                    group.Key = xr.ReadContentAsString();
                    break;

                case "uniqueName":
                    group.Label = xr.ReadContentAsString();
                    break;

                case "caption":
                    group.Value = xr.ReadContentAsString();
                    break;

                case "uniqueParent":
                    group.Text = xr.ReadContentAsString();
                    break;

                case "id":
                    group.Level = xr.ReadContentAsInt();
                    break;

                default:
                    break;
            }
        }

        xr.MoveToElement();
        //处理孩子元素

        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    // Only groupMember elements are used; any other child element is passed over.
                    if (xr.LocalName == "groupMember")
                    {
                        var groupMember = new PartToken();
                        while (xr.MoveToNextAttribute())
                        {
                            switch (xr.LocalName)
                            {
                                case "uniqueName":
                                    groupMember.Token = xr.ReadContentAsString();
                                    break;

                                case "group":
                                    groupMember.IsRequired = xr.ReadContentAsBoolean();
                                    break;

                                default:
                                    break;
                            }
                        }
                        xr.MoveToElement();

                        group.Parts.Add(groupMember);
                    }
                }
            }
            xr.MoveToElement();
        }

        return group;
    }

    /// <summary>
    /// Reads a kpi element's attributes into a TextOptions; child elements are not read here and
    /// are passed over by the caller's loop.
    /// </summary>
    private static TextOptions ReadKpi(XmlReader xr)
    {
        var kpi = new TextOptions();
        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "uniqueName":
                    kpi.Alias = xr.ReadContentAsString();
                    break;

                case "caption":
                    kpi.Formula = xr.ReadContentAsString();
                    break;

                case "displayFolder":
                    kpi.Prefix = xr.ReadContentAsString();
                    break;

                case "measureGroup":
                    kpi.Suffix = xr.ReadContentAsString();
                    break;

                case "parent":
                    kpi.Separator = xr.ReadContentAsString();
                    break;

                case "value":
                    kpi.Pattern = xr.ReadContentAsString();
                    break;

                case "goal":
                    kpi.Culture = xr.ReadContentAsString();
                    break;

                case "status":
                    kpi.Comment = xr.ReadContentAsString();
                    break;

                case "trend":
                    kpi.Reference = xr.ReadContentAsString();
                    break;

                case "weight":
                    kpi.Source = xr.ReadContentAsString();
                    break;

                case "time":
                    kpi.Target = xr.ReadContentAsString();
                    break;

                default:
                    break;
            }
        }
        xr.MoveToElement();
        return kpi;
    }

    /// <summary>
    /// Builds a SeriesSet from a tupleCache element. Items under entries become Series, set
    /// elements become Groups, query elements become Sorts and serverFormats become Filters. The
    /// result replaces Layout even when the element is empty.
    /// </summary>
    private static void ReadTupleCache(XmlReader xr, PivotCache2 cacheDefinition)
    {
        var tupleCache = new SeriesSet();

        if (!xr.IsEmptyElement)
        {
            var curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch (xr.LocalName)
                    {
                        case "entries":
                            // Empty entries elements are skipped, because without an end tag the
                            // inner loop would consume following nodes.
                            if (xr.IsEmptyElement)
                                break;
                            var entriesDepth = xr.Depth;
                            while (xr.Read() && xr.Depth > entriesDepth)
                            {
                                if (xr.NodeType == XmlNodeType.Element)
                                {
                                    // Each entry uses the same element-name-to-kind rules as
                                    // shared items.
                                    tupleCache.Series.Add(ReadSharedItem(xr));
                                }
                            }
                            break;

                        case "set":
                            tupleCache.Groups.Add(ReadSet(xr));
                            break;

                        case "query":
                            tupleCache.Sorts.Add(ReadQuery(xr));
                            break;

                        case "serverFormats":
                            tupleCache.Filters.Add(ReadServerFormat(xr));
                            break;

                        case "extLst":
                            tupleCache.Title = xr.ReadOuterXml();
                            break;
                    }
                }
                if (xr.Depth <= curDepth)
                    break;
            }
            xr.MoveToElement();
        }
        cacheDefinition.Layout = tupleCache;
    }

    /// <summary>
    /// Reads a set element into a SortGroup. Its attributes come first, then each tpls child
    /// becomes one row of tuples, and a sortByTuple child becomes Items.
    /// </summary>
    private static SortGroup ReadSet(XmlReader xr)
    {
        var setDefinition = new SortGroup();

        //attributes
        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "count":
                    setDefinition.Index = xr.ReadContentAsInt();
                    break;

                case "maxRank":
                    setDefinition.Level = xr.ReadContentAsInt();
                    break;

                case "setDefinition":
                    setDefinition.Name = xr.ReadContentAsString();
                    break;

                case "sortType":
                    // The sort type is parsed case-insensitively into PivotSortType; an undefined
                    // name throws ArgumentException.
                    setDefinition.Range = (PivotSortType)(Enum.Parse(typeof(PivotSortType), xr.ReadContentAsString(), true));
                    break;

                case "queryFailed":
                    setDefinition.IsVisible = xr.ReadContentAsBoolean();
                    break;
            }
        }
        xr.MoveToElement();

        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;

            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch (xr.LocalName)
                    {
                        case "tpls":
                            setDefinition.Rows.Add(ReadTuples(xr));
                            break;

                        case "sortByTuple":
                            // sortByTuple is parsed like tpls but assigned, so a second one
                            // replaces the first.
                            setDefinition.Items = ReadTuples(xr);
                            break;
                    }
                }
            }
            xr.MoveToElement();
        }
        return setDefinition;
    }

    /// <summary>
    /// Returns one SortRange per tpl element, in document order. Empty elements give an empty list.
    /// Other child elements are ignored.
    /// </summary>
    private static List<SortRange> ReadTuples(XmlReader xr)
    {
        var tuples = new List<SortRange>();

        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;

            while (xr.Read() && xr.Depth > curDepth)
            {
                //子元素
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName == "tpl")
                {
                    var tpl = new SortRange();
                    while (xr.MoveToNextAttribute())
                    {
                        switch (xr.LocalName)
                        {
                            case "fld":
                                tpl.Start = xr.ReadContentAsInt();
                                break;

                            case "hier":
                                tpl.End = xr.ReadContentAsInt();
                                break;

                            case "item":
                                // Parsed as unsigned first, like other item indices here, so the
                                // parse accepts values above int.MaxValue.
                                tpl.Step = (int)(uint.Parse(xr.ReadContentAsString()));
                                break;
                        }
                    }

                    tuples.Add(tpl);
                }
            }
            xr.MoveToElement();
        }
        return tuples;
    }

    /// <summary>
    /// Reads a query element's mdx text and its tuple list. A second tpls child would replace the
    /// first.
    /// </summary>
    private static SortRule ReadQuery(XmlReader xr)
    {
        var queryCache = new SortRule();

        //attribute
        while (xr.MoveToNextAttribute())
        {
            if (xr.LocalName == "mdx")
            {
                queryCache.Name = xr.ReadContentAsString();
            }
        }
        xr.MoveToElement();

        //子元素

        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName == "tpls")
                {
                    queryCache.Ranges = ReadTuples(xr);
                }
            }
            xr.MoveToElement();
        }
        return queryCache;
    }

    /// <summary>
    /// Reads only the culture and format attributes of the element it is given; children are not
    /// read.
    /// </summary>
    private static FilterRule ReadServerFormat(XmlReader xr)
    {
        var serverFormatCache = new FilterRule();

        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "culture":
                    serverFormatCache.Key = xr.ReadContentAsString();
                    break;

                case "format":
                    serverFormatCache.Value = xr.ReadContentAsString();
                    break;

                default:
                    break;
            }
        }
        xr.MoveToElement();

        return serverFormatCache;
    }

    /// <summary>
    /// Reads one calculatedMember into a ChartOptions with its names, hierarchy, parent, solve
    /// order and set flag, plus raw extension text. It is appended to the cache's Filters list.
    /// </summary>
    private static void ReadCalculatedMember(XmlReader xr, PivotCache2 cacheDefinition)
    {
        var calcMem = new ChartOptions();

        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "name":
                    calcMem.Key = xr.ReadContentAsString();
                    break;

                case "mdx":
                    calcMem.Name = xr.ReadContentAsString();
                    break;

                case "memberName":
                    calcMem.Label = xr.ReadContentAsString();
                    break;

                case "hierarchy":
                    calcMem.Format = xr.ReadContentAsString();
                    break;

                case "parent":
                    calcMem.Source = xr.ReadContentAsString();
                    break;

                case "solveOrder":
                    calcMem.Order = xr.ReadContentAsInt();
                    break;

                case "set":
                    calcMem.IsVisible = xr.ReadContentAsBoolean();
                    break;
            }
        }
        xr.MoveToElement();

        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName == "extLst")
                {
                    calcMem.Description = xr.ReadOuterXml();
                }
                if (xr.Depth <= curDepth)
                    break;
            }
            xr.MoveToElement();
        }

        cacheDefinition.Filters.Add(calcMem);
    }

    /// <summary>
    /// Reads one dimension element's attributes into a ValidationOptions and appends it to
    /// Subtotals; children are not read.
    /// </summary>
    private static void ReadDimension(XmlReader xr, PivotCache2 cacheDefinition)
    {
        var dimensionItem = new ValidationOptions();

        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "measure":
                    dimensionItem.IsEnabled = xr.ReadContentAsBoolean();
                    break;

                case "name":
                    dimensionItem.Name = xr.ReadContentAsString();
                    break;

                case "uniqueName":
                    dimensionItem.Formula = xr.ReadContentAsString();
                    break;

                case "caption":
                    dimensionItem.Comment = xr.ReadContentAsString();
                    break;

                default:
                    break;
            }
        }
        xr.MoveToElement();
        cacheDefinition.Subtotals.Add(dimensionItem);
    }

    /// <summary>
    /// Reads a measureGroup's name and caption into a KeyValuePair2 and appends it to Formats.
    /// </summary>
    private static void ReadMeasureGroup(XmlReader xr, PivotCache2 cacheDefinition)
    {
        var measuregroup = new KeyValuePair2();

        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "name":
                    measuregroup.Key = xr.ReadContentAsString();
                    break;

                case "caption":
                    measuregroup.Value = xr.ReadContentAsString();
                    break;

                default:
                    break;
            }
        }
        xr.MoveToElement();

        cacheDefinition.Formats.Add(measuregroup);
    }

    /// <summary>
    /// Reads a map element's two indices into a RangeBounds and appends it to ExtraSettings.
    /// </summary>
    private static void ReadMap(XmlReader xr, PivotCache2 cacheDefinition)
    {
        var map = new RangeBounds();

        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "measureGroup":
                    map.Start = xr.ReadContentAsInt();
                    break;

                case "dimension":
                    map.End = xr.ReadContentAsInt();
                    break;

                default:
                    break;
            }
        }
        xr.MoveToElement();

        cacheDefinition.ExtraSettings.Add(map);
    }

    /// <summary>
    /// Reads every r element of a records part into a list of per-field integers. An x child gives
    /// a shared-item index directly. An inline value child is appended to that field's Entries,
    /// unless an equal one was added earlier, and its index is used. Requires Fields to be fully
    /// read first.
    /// </summary>
    private static GroupSet ReadCacheRecords(XmlReader xr, PivotCache2 cacheDefinition)
    {
        // One map per field remembers the index of every inline item this method has added. Maps
        // start empty, so items already in Entries from sharedItems are not in them.
        var sharedItemMaps = new Dictionary<PivotItem2, int>[cacheDefinition.Fields.Count];
        for (int i = 0; i < sharedItemMaps.Count(); i++)
        {
            sharedItemMaps[i] = new Dictionary<PivotItem2, int>();
        }

        var records = new GroupSet();

        // Scans the whole part. Each r element, wherever it sits, is read as one record.
        while (xr.Read())
        {
            if (xr.NodeType == XmlNodeType.Element && xr.LocalName == "r")
            {
                var record = new List<int>();
                if (!xr.IsEmptyElement)
                {
                    // Position of the next value in the record. It always equals record.Count
                    // before the guard below, so it stays below Fields.Count and is a valid index
                    // into the maps and Fields.
                    var itemIndex = 0;

                    var curDepth = xr.Depth;
                    while (xr.Read() && xr.Depth > curDepth)
                    {
                        if (xr.NodeType == XmlNodeType.Element)
                        {
                            // Values beyond the field count are skipped. continue also skips the
                            // MoveToElement and the increment below, so extra children change
                            // nothing.
                            if (record.Count == cacheDefinition.Fields.Count)
                                continue;

                            string chieldName = xr.LocalName;

                            if ("x".Equals(chieldName))
                            {
                                xr.MoveToAttribute("v");
                                // The x value is the index of an existing shared item and is
                                // stored as-is, with no range check against Entries.
                                record.Add((int)(uint.Parse(xr.ReadContentAsString())));
                            }
                            else
                            {
                                // Inline values are decoded with the same element-name rules as
                                // ReadSharedItem, but numbers are parsed more leniently.
                                var item = new PivotItem2();
                                switch (chieldName)
                                {
                                    case "b":
                                        item.kind = PivotAxisCode.Blank;
                                        break;

                                    case "d":
                                        item.kind = PivotAxisCode.Data;
                                        break;

                                    case "e":
                                        item.kind = PivotAxisCode.Error;
                                        break;

                                    case "m":
                                        item.kind = PivotAxisCode.Multi;
                                        break;

                                    case "n":
                                        item.kind = PivotAxisCode.None;
                                        break;

                                    case "s":
                                        item.kind = PivotAxisCode.Sum;
                                        break;

                                    default:
                                        break;
                                }

                                while (xr.MoveToNextAttribute())
                                {
                                    switch (xr.LocalName)
                                    {
                                        case "c":
                                            item.Expression = xr.ReadContentAsString();
                                            break;

                                        case "cp":
                                            item.Rank = xr.ReadContentAsInt();
                                            break;

                                        case "f":
                                            item.IsSelected = xr.ReadContentAsBoolean();
                                            break;

                                        case "u":
                                            item.IsExpanded = xr.ReadContentAsBoolean();
                                            break;

                                        case "b":
                                            item.IsCollapsed = xr.ReadContentAsBoolean();
                                            break;

                                        case "bc":
                                            item.SortIndex = xr.ReadContentAsInt();
                                            break;

                                        case "fc":
                                            item.Count = xr.ReadContentAsInt();
                                            break;

                                        case "i":
                                            item.IsDefault = xr.ReadContentAsBoolean();
                                            break;

                                        case "in":
                                            item.Order = xr.ReadContentAsInt();
                                            break;

                                        case "st":
                                            item.IsMissing = xr.ReadContentAsBoolean();
                                            break;

                                        case "un":
                                            item.IsRepeated = xr.ReadContentAsBoolean();
                                            break;

                                        case "v":
                                            switch (chieldName)
                                            {
                                                case "b":
                                                    item.BoolValue = xr.ReadContentAsBoolean();
                                                    break;

                                                case "d":
                                                    item.DateValue = DateTime.Parse(xr.ReadContentAsString());
                                                    break;

                                                case "e":
                                                    CalcError e;
                                                    CalcErrorHelpers.TryParseErrorText(xr.ReadContentAsString(), out e);
                                                    item.ErrorValue = e;
                                                    break;

                                                case "n":
                                                    double num;
                                                    // Parsed with the invariant culture, allowing
                                                    // thousands separators: "1,234.5" gives 1234.5. On
                                                    // text that fails, continue moves to the next
                                                    // attribute, so the item is still stored, with
                                                    // NumberValue unset.
                                                    if (!double.TryParse(xr.ReadContentAsString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num))
                                                        continue;
                                                    item.NumberValue = num;

                                                    break;

                                                case "s":
                                                    item.TextValue = xr.ReadContentAsString();
                                                    break;
                                            }
                                            break;
                                    }
                                }

                                int sharedItemIndex;

                                // Lookup uses PivotItem2's equality. For example, if field 1
                                // already holds 3 entries, the first inline n v="7" is stored at
                                // index 3; a later item equal to it reuses 3 instead of adding
                                // another entry.
                                if (!sharedItemMaps[itemIndex].TryGetValue(item, out sharedItemIndex))
                                {
                                    var sharedItems = cacheDefinition.Fields[itemIndex].Entries;
                                    sharedItems.Add(item);
                                    sharedItemIndex = sharedItems.Count - 1;
                                    sharedItemMaps[itemIndex].Add(item, sharedItemIndex);
                                }

                                record.Add(sharedItemIndex);
                            }

                            // Returns the reader from the value's attributes to its element before
                            // the next Read.
                            xr.MoveToElement();

                            itemIndex++;
                        }
                    }
                }

                // Added even when the r element is empty, so record count and row count stay in
                // step; such a record has no values.
                records.Groups.Add(record);
            }
        }

        return records;
    }

    #region PivotTable

    /// <summary>
    /// Reads one pivot table part and adds the resulting table to the worksheet's pivot table
    /// collection. The sheet's "pivotCaches" entry supplies the cacheId-to-cache-position map.
    /// </summary>
    public static void ReadPivotTablePart(IPackageEntry pivotTableFile, Worksheet3 workbook, Dictionary<string, object> sheetInfo, IEnumerable<ConditionalFormatRule2> wbDxfs, ImportOptions wbProps)
    {
        using (var xr = XmlReader.Create(pivotTableFile.OpenStream()))
        {
            object o;
            // The map is null when the entry is missing or is not a Dictionary<int, int>. A table
            // part with a cacheId attribute then fails when ReadPivotTableDefinition indexes it.
            sheetInfo.TryGetValue("pivotCaches", out o);

            // The worksheet's DataTables must be a PivotTableManager; the cast throws otherwise.
            // The table is added only after the whole part has been read.
            var item = ReadPivotTable(xr, workbook, o as Dictionary<int, int>, wbDxfs, wbProps);
            ((PivotTableManager)workbook.DataTables).Tables.Add(item);
        }
    }

    /// <summary>
    /// Reads a whole pivot table part into one PivotTable2. Every element the reader meets, at any
    /// depth, is dispatched by name. Each handler consumes its own subtree, so nested elements are
    /// not dispatched twice.
    /// </summary>
    private static PivotTable2 ReadPivotTable(XmlReader xr, Worksheet3 sheet, Dictionary<int, int> caches, IEnumerable<ConditionalFormatRule2> dxfs, ImportOptions wbProps)
    {
        //xl/pivotTables/pivotTable1.xml
        var item = new PivotTable2(sheet);
        // Set before any field or item is attached and cleared only after the last element has
        // been read.
        item.SuspendRefresh=true;
        // Starts false; only a hideValuesRow extension attribute can change it, through
        // ReadPivotTableExtensions.
        item.PrintTitles = false;

        // Counts pivotField elements as they appear. The first gets index 0 and the third gets
        // index 2, matching the order of cache fields those indices refer to.
        var fieldIndex = 0;
        while (xr.Read())
        {
            if (xr.NodeType == XmlNodeType.Element)
            {
                switch (xr.LocalName)
                {
                    case "pivotTableDefinition":
                        ReadPivotTableDefinition(xr, item, sheet.Workbook2, caches);
                        break;

                    case "location":
                        ReadLocation(xr, item);
                        break;

                    case "pivotField":
                        item.PivotFields.Add(ReadPivotField(xr, item, fieldIndex));
                        fieldIndex++;
                        break;

                    case "format":
                        ReadFormat(xr, item, wbProps);
                        break;

                    case "conditionalFormat":
                        ReadConditionalFormat(xr, item, dxfs);
                        break;

                    case "chartFormat":
                        ReadChartFormat(xr, item);
                        break;

                    case "filter":
                        ReadFilter(xr, item);
                        break;

                    case "pivotTableStyleInfo":
                        ReadStyleInfo(xr, item, wbProps);
                        break;

                    case "rowFields":
                        ReadRowFields(xr, item);
                        break;

                    case "rowItems":
                        ReadRowItems(xr, item);
                        break;

                    case "colFields":
                        ReadColFields(xr, item);
                        break;

                    case "colItems":
                        ReadColItems(xr, item);
                        break;

                    case "pageFields":
                        ReadPageFields(xr, item);
                        break;

                    case "dataFields":
                        ReadDataFields(xr, item);
                        break;

                    case "pivotHierarchies":
                        ReadPivotHierarchies(xr, item);
                        break;

                    case "rowHierarchiesUsage":
                        ReadHierarchiesUsage(xr, item, true);
                        break;

                    case "colHierarchiesUsage":
                        ReadHierarchiesUsage(xr, item, false);
                        break;

                    case "extLst":
                        ReadPivotTableExtensions(xr, item);
                        break;
                }
            }
        }
        // Cleared only on normal completion; a parse exception propagates before this step.
        item.SuspendRefresh = false;
        return item;
    }

    /// <summary>
    /// Reads the table-level extension list. Two elements are matched by their qualified names with
    /// the literal x14 and xpdl prefixes; other extensions are passed over.
    /// </summary>
    private static void ReadPivotTableExtensions(XmlReader xr, PivotTable2 pivotTable)
    {
        var curDepth = xr.Depth;
        while (xr.Read() && xr.Depth > curDepth)
        {
            if (xr.NodeType == XmlNodeType.Element)
            {
                if (xr.Name == "x14:pivotTableDefinition")
                {
                    if (xr.MoveToAttribute("hideValuesRow"))
                    {
                        // The attribute is read as an integer, and Convert.ToBoolean maps any
                        // non-zero value to true. Text such as "true" throws here instead of
                        // parsing.
                        pivotTable.PrintTitles = Convert.ToBoolean(xr.ReadContentAsInt());
                    }

                    if (xr.MoveToAttribute("fillDownLabelsDefault"))
                    {
                        pivotTable.PrintHeaders = Convert.ToBoolean(xr.ReadContentAsInt());
                    }

                    if (xr.MoveToAttribute("altText"))
                    {
                        pivotTable.PageOrderLabel = xr.ReadContentAsString();
                    }

                    if (xr.MoveToAttribute("altTextSummary"))
                    {
                        pivotTable.DataSourceName = xr.ReadContentAsString();
                    }
                }
                else if (xr.Name == "xpdl:pivotTableDefinition16")
                {
                    // Like the attributes above, the value must be numeric; "1" gives true and "0"
                    // gives false.
                    if (xr.MoveToAttribute("SubtotalsOnTopDefault"))
                    {
                        pivotTable.EnableSort = Convert.ToBoolean(xr.ReadContentAsInt());
                    }
                }

                xr.MoveToElement();
            }
        }
    }

    /// <summary>
    /// Copies the pivotTableDefinition root attributes into the table. It also resolves the table's
    /// cache through cacheId, using the caches map and the workbook's TrackedRanges.
    /// </summary>
    private static void ReadPivotTableDefinition(XmlReader xr, PivotTable2 pivotTable, WorkbookDocument wbData, Dictionary<int, int> caches)
    {
        // Defaults applied before the attributes, so each keeps this value unless the matching
        // attribute is present.
        pivotTable.ShowDrillIndicators = false;
        pivotTable.MergeLabels = false;
        pivotTable.AutoFit = true;

        // Records whether an indent attribute was present. Without one, filterPageIndex gets the
        // fallback value after the loop.
        bool hasIndent = false;

        #region PivotTableDefinition

        //解析Attributes
        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "applyAlignmentFormats":
                    pivotTable.ShowGrandTotalsRow = xr.ReadContentAsBoolean();
                    break;

                case "applyBorderFormats":
                    pivotTable.ShowGrandTotalsCol = xr.ReadContentAsBoolean();
                    break;

                case "applyFontFormats":
                    pivotTable.ShowRowHeaders = xr.ReadContentAsBoolean();
                    break;

                case "applyNumberFormats":
                    pivotTable.ShowColHeaders = xr.ReadContentAsBoolean();
                    break;

                case "applyPatternFormats":
                    pivotTable.ShowFieldButtons = xr.ReadContentAsBoolean();
                    break;

                case "applyWidthHeightFormats":
                    pivotTable.RepeatItemLabels = xr.ReadContentAsBoolean();
                    break;

                case "asteriskTotals":
                    pivotTable.AutoFormat = xr.ReadContentAsBoolean();
                    break;

                case "autoFormatId":
                    pivotTable.DefaultIndex = xr.ReadContentAsInt();
                    break;

                case "cacheId":
                    pivotTable.CachedIndex = xr.ReadContentAsInt();
                    // caches maps the attribute's cacheId to a position in TrackedRanges, the list
                    // ReadPivotCacheReference appends to. A cacheId missing from the map throws
                    // KeyNotFoundException, and a null map throws NullReferenceException.
                    pivotTable.CacheDefinition = wbData.ObjectHelper.TrackedRanges[caches[pivotTable.CachedIndex]];
                    break;

                case "chartFormat":
                    pivotTable.PageOrder = xr.ReadContentAsInt();
                    break;

                case "colGrandTotals":
                    pivotTable.ShowAxisData = xr.ReadContentAsBoolean();
                    break;

                case "colHeaderCaption":
                    pivotTable.DataCaption = xr.ReadContentAsString();
                    break;

                case "compact":
                    pivotTable.SingleValueAxis = xr.ReadContentAsBoolean();
                    break;

                case "compactData":
                    pivotTable.DefaultExpand = xr.ReadContentAsBoolean();
                    break;

                case "createdVersion":
                    pivotTable.PageSize = xr.ReadContentAsInt();
                    break;

                case "customListSort":
                    pivotTable.AutoSort = xr.ReadContentAsBoolean();
                    break;

                case "dataCaption":
                    pivotTable.ValuesCaption = xr.ReadContentAsString();
                    break;

                case "disableFieldList":
                    pivotTable.UseCustomSort = xr.ReadContentAsBoolean();
                    break;

                case "editData":
                    pivotTable.RepeatRowLabels = xr.ReadContentAsBoolean();
                    break;

                case "enableDrill":
                    pivotTable.ShowEmptyRows = xr.ReadContentAsBoolean();
                    break;

                case "enableFieldProperties":
                    pivotTable.ShowEmptyCols = xr.ReadContentAsBoolean();
                    break;

                case "enableWizard":
                    pivotTable.FillBlankCells = xr.ReadContentAsBoolean();
                    break;

                case "errorCaption":
                    pivotTable.Comment = xr.ReadContentAsString();
                    break;

                case "fieldListSortAscending":
                    pivotTable.EnableRefresh = xr.ReadContentAsBoolean();
                    break;

                case "fieldPrintTitles":
                    pivotTable.EnableHighlight = xr.ReadContentAsBoolean();
                    break;

                case "grandTotalCaption":
                    pivotTable.NumberFormat = xr.ReadContentAsString();
                    break;

                case "gridDropZones":
                    pivotTable.HasColumnHeaders = xr.ReadContentAsBoolean();
                    break;

                case "immersive":
                    pivotTable.HasRowHeaders = xr.ReadContentAsBoolean();
                    break;

                case "indent":
                    hasIndent = true;//有此属性优先级高
                    var indent = xr.ReadContentAsInt();
                    // Traced cases: indent="127" gives -1; indent="4" gives 4; indent="0" gives 0.
                    pivotTable.filterPageIndex = indent == 127 ? -1 : indent;
                    break;

                case "itemPrintTitles":
                    pivotTable.IsOutline = xr.ReadContentAsBoolean();
                    break;

                case "mdxSubqueries":
                    pivotTable.ShowButtonRow = xr.ReadContentAsBoolean();
                    break;

                case "mergeItem":
                    pivotTable.ShowFieldNames = xr.ReadContentAsBoolean();
                    break;

                case "minRefreshableVersion":
                    pivotTable.IndentSpacing = xr.ReadContentAsInt();
                    break;

                case "missingCaption":
                    pivotTable.Separator = xr.ReadContentAsString();
                    break;

                case "multipleFieldFilters":
                    pivotTable.AutoFit = xr.ReadContentAsBoolean();
                    break;

                case "name":
                    pivotTable.DataHeader = xr.ReadContentAsString();
                    break;

                case "outline":
                    pivotTable.ShowDrillIndicators = xr.ReadContentAsBoolean();
                    break;

                case "outlineData":
                    pivotTable.MergeLabels = xr.ReadContentAsBoolean();
                    break;

                case "pageOverThenDown":
                    pivotTable.CompactRows = xr.ReadContentAsBoolean();
                    break;

                case "pageStyle":
                    pivotTable.PageFieldCaption = xr.ReadContentAsString();
                    break;

                case "pageWrap":
                    pivotTable.Indent = xr.ReadContentAsInt();
                    break;

                case "preserveFormatting":
                    pivotTable.ShowEmptyItems = xr.ReadContentAsBoolean();
                    break;

                case "printDrill":
                    pivotTable.IsTabular = xr.ReadContentAsBoolean();
                    break;

                case "published":
                    pivotTable.ShowRepeatedLabels = xr.ReadContentAsBoolean();
                    break;

                case "rowGrandTotals":
                    pivotTable.ShowSubtotalsAtTop = xr.ReadContentAsBoolean();
                    break;

                case "rowHeaderCaption":
                    pivotTable.SubtotalCaption = xr.ReadContentAsString();
                    break;

                case "showCalcMbrs":
                    pivotTable.AllowMultipleFilters = xr.ReadContentAsBoolean();
                    break;

                case "showDataDropDown":
                    pivotTable.ShowTotalRow = xr.ReadContentAsBoolean();
                    break;

                case "showDataTips":
                    pivotTable.ShowTotalColumn = xr.ReadContentAsBoolean();
                    break;

                case "showDrill":
                    pivotTable.ShowRowGrandTotals = xr.ReadContentAsBoolean();
                    break;

                case "showDropZones":
                    pivotTable.ShowColGrandTotals = xr.ReadContentAsBoolean();
                    break;

                case "showEmptyCol":
                    pivotTable.ShowPageFieldList = xr.ReadContentAsBoolean();
                    break;

                case "showEmptyRow":
                    pivotTable.ShowCaption = xr.ReadContentAsBoolean();
                    break;

                case "showError":
                    pivotTable.AutoResize = xr.ReadContentAsBoolean();
                    break;

                case "showHeaders":
                    pivotTable.ShowDataCaption = xr.ReadContentAsBoolean();
                    break;

                case "showItems":
                    pivotTable.ShowTitle = xr.ReadContentAsBoolean();
                    break;

                case "showMemberPropertyTips":
                    pivotTable.ShowAltText = xr.ReadContentAsBoolean();
                    break;

                case "showMissing":
                    pivotTable.ShowErrors = xr.ReadContentAsBoolean();
                    break;

                case "showMultipleLabel":
                    pivotTable.ShowBlankRows = xr.ReadContentAsBoolean();
                    break;

                case "subtotalHiddenItems":
                    pivotTable.ShowBlankCols = xr.ReadContentAsBoolean();
                    break;

                case "tag":
                    pivotTable.DisplayName = xr.ReadContentAsString();
                    break;

                case "updatedVersion":
                    pivotTable.MaxItemCount = xr.ReadContentAsInt();
                    break;

                case "useAutoFormatting":
                    pivotTable.IsMultiSelect = xr.ReadContentAsBoolean();
                    break;

                case "vacatedStyle":
                    pivotTable.EmptyCellText = xr.ReadContentAsString();
                    break;

                case "visualTotals":
                    pivotTable.ShowEmptyHeaders = xr.ReadContentAsBoolean();
                    break;
                default:
                    break;
            }
        }

        // Fallback when the attribute is absent: filterPageIndex becomes 1.
        if (!hasIndent)
            pivotTable.filterPageIndex = 1;
        xr.MoveToElement();

        #endregion
    }

    /// <summary>
    /// Reads the location element. The ref text is parsed into FilterArea and the start position is
    /// taken from that parsed range. The remaining attributes are row, column and page counts.
    /// </summary>
    private static void ReadLocation(XmlReader xr, PivotTable2 pivotTable)
    {
        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "ref":
                    pivotTable.FilterArea = CellRange4.Parse(xr.ReadContentAsString());
                    pivotTable.StartCol = pivotTable.FilterArea.Row;
                    pivotTable.StartRow = pivotTable.FilterArea.Column;
                    break;

                case "firstHeaderRow":
                    pivotTable.TopLeftWidth = xr.ReadContentAsInt();
                    break;

                case "firstDataRow":
                    pivotTable.RowLabelWidth = xr.ReadContentAsInt();
                    break;

                case "firstDataCol":
                    pivotTable.ColLabelHeight = xr.ReadContentAsInt();
                    break;

                case "rowPageCount":
                    pivotTable.RowLevelCount = xr.ReadContentAsInt();
                    break;

                case "colPageCount":
                    pivotTable.ColLevelCount = xr.ReadContentAsInt();
                    break;

                default:
                    break;
            }
        }
        xr.MoveToElement();
    }

    /// <summary>
    /// Reads one pivotField into a PivotField2 at the given index. Its attributes come first, then
    /// its item list, sort scope area and extensions. The field is left with IsLoading false.
    /// </summary>
    private static PivotField2 ReadPivotField(XmlReader xr, PivotTable2 pivotTable, int fieldIndex)
    {
        var item = new PivotField2(pivotTable, fieldIndex);
        // Held true while the attributes and items are applied and cleared just before return.
        item.IsLoading = true;

        // Set before the attributes, so it ends false only when a showAll attribute says so.
        item.ShowRowGrandTotals = true;

        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "allDrilled":
                    item.IsCollapsed = xr.ReadContentAsBoolean();
                    break;

                case "autoShow":
                    item.IsFiltered = xr.ReadContentAsBoolean();
                    break;

                case "avgSubtotal":
                    item.AverageSubtotal = xr.ReadContentAsBoolean();
                    break;

                case "axis":
                    item.Axis = (PivotFieldAxis)(Enum.Parse(typeof(PivotFieldAxis), xr.ReadContentAsString(), true));
                    break;

                case "compact":
                    item.ShowTotalsRow = xr.ReadContentAsBoolean();
                    break;

                case "countASubtotal":
                    item.CountSubtotal = xr.ReadContentAsBoolean();
                    break;

                case "countSubtotal":
                    item.CountNumsSubtotal = xr.ReadContentAsBoolean();
                    break;

                case "dataField":
                    item.IsDataField = xr.ReadContentAsBoolean();
                    break;

                case "dataSourceSort":
                    item.IsSorted = xr.ReadContentAsBoolean();
                    break;

                case "defaultAttributeDrillState":
                    item.HasCustomSort = xr.ReadContentAsBoolean();
                    break;

                case "defaultSubtotal":
                    item.IsAutomaticSubtotal = xr.ReadContentAsBoolean();
                    break;

                case "dragOff":
                    item.CanHide = xr.ReadContentAsBoolean();
                    break;

                case "dragToCol":
                    item.CanMoveToCols = xr.ReadContentAsBoolean();
                    break;

                case "dragToData":
                    item.CanMoveToValues = xr.ReadContentAsBoolean();
                    break;

                case "dragToPage":
                    item.CanMoveToPage = xr.ReadContentAsBoolean();
                    break;

                case "dragToRow":
                    item.CanMoveToRows = xr.ReadContentAsBoolean();
                    break;

                case "hiddenLevel":
                    item.ShowAllItems = xr.ReadContentAsBoolean();
                    break;

                case "hideNewItems":
                    item.ShowDetail = xr.ReadContentAsBoolean();
                    break;

                case "includeNewItemsInFilter":
                    item.RepeatLabels = xr.ReadContentAsBoolean();
                    break;

                case "insertBlankRow":
                    item.ShowEmptyRows = xr.ReadContentAsBoolean();
                    break;

                case "insertPageBreak":
                    item.IsOutline = xr.ReadContentAsBoolean();
                    break;

                case "itemPageCount":
                    item.ItemLimit = xr.ReadContentAsInt();
                    break;

                case "maxSubtotal":
                    item.MaxSubtotal = xr.ReadContentAsBoolean();
                    break;

                case "measureFilter":
                    item.IsAutoSort = xr.ReadContentAsBoolean();
                    break;

                case "minSubtotal":
                    item.MinSubtotal = xr.ReadContentAsBoolean();
                    break;

                case "multipleItemSelectionAllowed":
                    item.IsStale = xr.ReadContentAsBoolean();
                    break;

                case "name":
                    item.CustomName = xr.ReadContentAsString();
                    break;

                case "nonAutoSortDefault":
                    item.HasNumberFormat = xr.ReadContentAsBoolean();
                    break;

                case "numFmtId":
                    item.NumberFormatId = xr.ReadContentAsInt();
                    break;

                case "outline":
                    item.ColumnTotalsEnabled = xr.ReadContentAsBoolean();
                    break;

                case "productSubtotal":
                    item.ProductSubtotal = xr.ReadContentAsBoolean();
                    break;

                case "rankBy":
                    item.GroupIndex = xr.ReadContentAsInt();
                    break;

                case "serverField":
                    item.IsInsertedBlank = xr.ReadContentAsBoolean();
                    break;

                case "showAll":
                    item.ShowRowGrandTotals = xr.ReadContentAsBoolean();
                    break;

                case "showDropDowns":
                    item.IsAutoSortEnabled = xr.ReadContentAsBoolean();
                    break;

                case "showPropAsCaption":
                    item.RepeatItemLabels = xr.ReadContentAsBoolean();
                    break;

                case "showPropCell":
                    item.IsAutoFormat = xr.ReadContentAsBoolean();
                    break;

                case "showPropTip":
                    item.IsRetained = xr.ReadContentAsBoolean();
                    break;

                case "sortType":
                    item.SortMode = (PivotItemSortOrder)Enum.Parse(typeof(PivotItemSortOrder), xr.ReadContentAsString(), true);
                    break;

                case "stdDevPSubtotal":
                    item.StdDevPSubtotal = xr.ReadContentAsBoolean();
                    break;

                case "stdDevSubtotal":
                    item.StdDevSubtotal = xr.ReadContentAsBoolean();
                    break;

                case "subtotalCaption":
                    item.Caption = xr.ReadContentAsString();
                    break;

                case "subtotalTop":
                    item.AutoRefresh = xr.ReadContentAsBoolean();
                    break;

                case "sumSubtotal":
                    item.SumSubtotal = xr.ReadContentAsBoolean();
                    break;

                case "topAutoShow":
                    item.IsVisibleFlag = xr.ReadContentAsBoolean();
                    break;

                case "uniqueMemberProperty":
                    item.Comment = xr.ReadContentAsString();
                    break;

                case "varPSubtotal":
                    item.VarPSubtotal = xr.ReadContentAsBoolean();
                    break;

                case "varSubtotal":
                    item.VarSubtotal = xr.ReadContentAsBoolean();
                    break;

                default:
                    break;
            }
        }
        xr.MoveToElement();

        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch (xr.LocalName)
                    {
                        case "items":
                            // An empty items element is skipped so the inner loop does not consume
                            // the following siblings.
                            if (xr.IsEmptyElement)
                                break;
                            var itemsDepth = xr.Depth;
                            while (xr.Read() && xr.Depth > itemsDepth)
                            {
                                if (xr.NodeType == XmlNodeType.Element)
                                {
                                    // Each child of items becomes one PivotItem3. SuppressRefresh
                                    // is true while its attributes are applied and false before it
                                    // joins the collection.
                                    var pivotFieldItem = new PivotItem3(item);
                                    bool hasSdAttr = false;
                                    pivotFieldItem.SuppressRefresh = true;
                                    while (xr.MoveToNextAttribute())
                                    {
                                        switch (xr.LocalName)
                                        {
                                            case "c":
                                                pivotFieldItem.IsHidden = xr.ReadContentAsBoolean();
                                                break;

                                            case "d":
                                                pivotFieldItem.IsFiltered = xr.ReadContentAsBoolean();
                                                break;

                                            case "e":
                                                pivotFieldItem.IsIncluded = xr.ReadContentAsBoolean();
                                                break;

                                            case "h":
                                                pivotFieldItem.Selected = xr.ReadContentAsBoolean();
                                                break;

                                            case "m":
                                                pivotFieldItem.IsManual = xr.ReadContentAsBoolean();
                                                break;

                                            case "n":
                                                pivotFieldItem.Label = xr.ReadContentAsString();
                                                break;

                                            case "s":
                                                pivotFieldItem.IsDefault = xr.ReadContentAsBoolean();
                                                break;

                                            case "sd":
                                                pivotFieldItem.Visible = xr.ReadContentAsBoolean();
                                                hasSdAttr = true;
                                                break;

                                            case "t":
                                                pivotFieldItem.Source = (PivotSubtotalType)Enum.Parse(typeof(PivotSubtotalType), xr.ReadContentAsString(), true);
                                                break;

                                            case "x":
                                                pivotFieldItem.Index = xr.ReadContentAsInt();
                                                break;

                                            default:
                                                break;
                                        }
                                    }

                                    //默认值是true
                                    if (!hasSdAttr)
                                    {
                                        // With no "sd" attribute, Visible ends true. With sd="0"
                                        // it ends false.
                                        pivotFieldItem.Visible = true;
                                    }

                                    xr.MoveToElement();
                                    pivotFieldItem.SuppressRefresh = false;
                                    item.ItemCollection.Add(pivotFieldItem);
                                }
                            }
                            // Set only when at least one item was read; otherwise the field's
                            // existing value is kept.
                            if (item.ItemCollection.Count > 0)
                                item.IsExpanded = true;
                            break;

                        case "autoSortScope":
                            // Moves to the first pivotArea inside the sort scope and reads it into
                            // Layout. If none exists, ReadToDescendant leaves the reader on the
                            // scope's end tag before ReadPivotArea runs.
                            xr.ReadToDescendant("pivotArea");
                            item.Layout = ReadPivotArea(xr);
                            break;

                        case "extLst":
                            ReadPivotFieldExtensions(xr, item);
                            break;

                        default:
                            break;
                    }
                }
                if (xr.Depth <= curDepth)
                    break;
            }
            xr.MoveToElement();
        }
        item.IsLoading = false;
        return item;
    }

    /// <summary>
    /// Scans the field's extension list for a pivotField element, whatever its prefix, and reads
    /// only its fillDownLabels flag.
    /// </summary>
    private static void ReadPivotFieldExtensions(XmlReader xr, PivotField2 pivotField)
    {
        var curDepth = xr.Depth;
        while (xr.Read() && xr.Depth > curDepth)
        {
            if (xr.NodeType == XmlNodeType.Element)
            {
                if (xr.LocalName == "pivotField")
                {
                    while (xr.MoveToNextAttribute())
                    {
                        if (xr.LocalName == "fillDownLabels")
                        {
                            pivotField.ShowSubtotalsInline = xr.ReadContentAsBoolean();
                        }
                    }
                    xr.MoveToElement();
                }
            }
        }
    }

    /// <summary>
    /// Each child element's "x" attribute is appended in document order. Children without "x" add
    /// nothing.
    /// </summary>
    private static void ReadRowFields(XmlReader xr, PivotTable2 pivotTable)
    {
        var curDepth = xr.Depth;
        while (xr.Read() && xr.Depth > curDepth)
        {
            if (xr.NodeType == XmlNodeType.Element)
            {
                // MoveToAttribute returns false without moving when the attribute is absent, so
                // the reader stays on the element.
                if (xr.MoveToAttribute("x"))
                {
                    pivotTable.ColAxisFields.Add(xr.ReadContentAsInt());
                    xr.MoveToElement();
                }
            }
        }
    }

    private static void ReadRowItems(XmlReader xr, PivotTable2 pivotTable)
    {
        // A new list is created on each call, so a second rowItems element would replace the
        // first.
        pivotTable.RowItemList = new List<PivotFieldSettings>();

        var curDepth = xr.Depth;
        while (xr.Read() && xr.Depth > curDepth)
        {
            if (xr.NodeType == XmlNodeType.Element)
            {
                pivotTable.RowItemList.Add(ReadRowColItem(xr));
            }
        }
    }

    /// <summary>
    /// Reads one row or column item: its type, repeat count, data index, and one index per x child.
    /// An x child without "v" counts as 0. For example, an item with r="1" and children x, x v="2"
    /// gives Position 1 and ItemIndexes [0, 2].
    /// </summary>
    private static PivotFieldSettings ReadRowColItem(XmlReader xr)
    {
        var item = new PivotFieldSettings(null);

        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "t":
                    item.Placement = (PivotSubtotalType)Enum.Parse(typeof(PivotSubtotalType), xr.ReadContentAsString(), true);
                    break;

                case "r":
                    item.Position = xr.ReadContentAsInt();
                    break;

                case "i":
                    item.LevelIndex = xr.ReadContentAsInt();
                    break;

                default:
                    break;
            }
        }
        xr.MoveToElement();

        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    if (xr.MoveToAttribute("v"))
                    {
                        item.ItemIndexes.Add(xr.ReadContentAsInt());
                    }
                    else
                    {
                        // Keeps one entry per x child, so positions in ItemIndexes line up with
                        // the x elements even when "v" is left out.
                        item.ItemIndexes.Add(0);
                    }
                    xr.MoveToElement();
                }
            }
        }
        return item;
    }

    /// <summary>
    /// Each child element's "x" attribute is appended in document order; children without "x" are
    /// skipped.
    /// </summary>
    private static void ReadColFields(XmlReader xr, PivotTable2 pivotTable)
    {
        var curDepth = xr.Depth;
        while (xr.Read() && xr.Depth > curDepth)
        {
            if (xr.NodeType == XmlNodeType.Element)
            {
                if (xr.MoveToAttribute("x"))
                {
                    pivotTable.RowAxisFields.Add(xr.ReadContentAsInt());
                    xr.MoveToElement();
                }
            }
        }
    }

    /// <summary>
    /// Creates a new list on each call, like ReadRowItems, using the same item reader.
    /// </summary>
    private static void ReadColItems(XmlReader xr, PivotTable2 pivotTable)
    {
        pivotTable.ColItemList = new List<PivotFieldSettings>();

        var curDepth = xr.Depth;
        while (xr.Read() && xr.Depth > curDepth)
        {
            if (xr.NodeType == XmlNodeType.Element)
            {
                pivotTable.ColItemList.Add(ReadRowColItem(xr));
            }
        }
    }

    /// <summary>
    /// Each child pageField becomes one CellLabel built from its caption, field, hierarchy, item
    /// and name attributes. It is appended to PageFilters in document order.
    /// </summary>
    private static void ReadPageFields(XmlReader xr, PivotTable2 pivotTable)
    {
        var curDepth = xr.Depth;
        while (xr.Read() && xr.Depth > curDepth)
        {
            if (xr.NodeType == XmlNodeType.Element)
            {
                var item = new CellLabel();

                while (xr.MoveToNextAttribute())
                {
                    switch (xr.LocalName)
                    {
                        case "cap":
                            item.Name = xr.ReadContentAsString();
                            break;

                        case "fld":
                            item.Primary = xr.ReadContentAsInt();
                            break;

                        case "hier":
                            item.Secondary = xr.ReadContentAsInt();
                            break;

                        case "item":
                            item.Tertiary = xr.ReadContentAsInt();
                            break;

                        case "name":
                            item.Title = xr.ReadContentAsString();
                            break;
                    }
                }
                xr.MoveToElement();

                pivotTable.PageFilters.Add(item);
            }
        }
    }

    /// <summary>
    /// Reads each dataField child into a DataFieldModel, with IsLoading true while its attributes
    /// and extensions are applied. It is added to DataFields only after IsLoading is cleared.
    /// </summary>
    private static void ReadDataFields(XmlReader xr, PivotTable2 pivotTable)
    {
        var curDepth = xr.Depth;
        while (xr.Read() && xr.Depth > curDepth)
        {
            if (xr.NodeType == XmlNodeType.Element)
            {
                var dataField = new DataFieldModel(pivotTable);
                dataField.IsLoading = true;

                #region Parse Attributes

                while (xr.MoveToNextAttribute())
                {
                    switch (xr.LocalName)
                    {
                        case "baseField":
                            dataField.BaseField = xr.ReadContentAsInt();
                            break;

                        case "baseItem":
                            dataField.BaseItem = xr.ReadContentAsInt();
                            break;

                        case "fld":
                            dataField.FieldIndex = xr.ReadContentAsInt();
                            break;

                        case "name":
                            dataField.Name = xr.ReadContentAsString();
                            break;

                        case "numFmtId":
                            dataField.NumberFormatId = xr.ReadContentAsInt();
                            break;

                        case "showDataAs":
                            // The showDataAs text is converted by DataFieldModel.ParseShowDataAs.
                            dataField.ShowDataAs = DataFieldModel.ParseShowDataAs(xr.ReadContentAsString());
                            break;

                        case "subtotal":
                            dataField.Function = (ConsolidationFunction)Enum.Parse(typeof(ConsolidationFunction), xr.ReadContentAsString(), true);
                            break;
                    }
                }
                xr.MoveToElement();

                #endregion Parse Attributes

                if (!xr.IsEmptyElement)
                {
                    int curDepth2 = xr.Depth;
                    while (xr.Read() && xr.Depth > curDepth2)
                    {
                        //对应x14 Extenssion
                        if (xr.NodeType == XmlNodeType.Element && xr.LocalName == "extLst")
                        {
                            // The extension is read after the attributes, so a pivotShowAs value
                            // found there replaces the ShowDataAs set from showDataAs.
                            ReadDataFieldExtensions(xr, dataField);
                        }
                        if (xr.Depth <= curDepth2)
                            break;
                    }
                    xr.MoveToElement();
                }
                // Cleared before the field joins the table's DataFields collection.
                dataField.IsLoading = false;

                pivotTable.DataFields.Add(dataField);
            }
        }
    }

    /// <summary>
    /// Looks for a dataField element, whatever its prefix, in the data field's extensions and
    /// applies only its pivotShowAs attribute.
    /// </summary>
    private static void ReadDataFieldExtensions(XmlReader xr, DataFieldModel dataField)
    {
        var curDepth = xr.Depth;
        while (xr.Read() && xr.Depth > curDepth)
        {
            //Child Element
            if (xr.NodeType == XmlNodeType.Element)
            {
                //PivotTableDataField
                if (xr.LocalName == "dataField")
                {
                    while (xr.MoveToNextAttribute())
                    {
                        if (xr.LocalName == "pivotShowAs")
                        {
                            dataField.ShowDataAs = DataFieldModel.ParseShowDataAs(xr.ReadContentAsString());
                        }
                    }

                    xr.MoveToElement();
                }
            }
        }
    }

    /// <summary>
    /// Reads the style info element: the style name and five display flags.
    /// </summary>
    private static void ReadStyleInfo(XmlReader xr, PivotTable2 pivotTable, ImportOptions wbProps)
    {
        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "name":
                    pivotTable.FilterLabel = xr.ReadContentAsString();
                    break;

                case "showColHeaders":
                    pivotTable.IsHiddenLayout = xr.ReadContentAsBoolean();
                    break;

                case "showColStripes":
                    pivotTable.IsCompactLayout = xr.ReadContentAsBoolean();
                    break;

                case "showLastColumn":
                    pivotTable.ShowPageBreaks = xr.ReadContentAsBoolean();
                    break;

                case "showRowHeaders":
                    pivotTable.HasCustomSort = xr.ReadContentAsBoolean();
                    break;

                case "showRowStripes":
                    pivotTable.KeepAlive = xr.ReadContentAsBoolean();
                    break;

                default:
                    break;
            }
        }

        // When the import options carry no styles, a style name that was read is replaced with
        // "PivotStyleLight16". A table whose element had no name attribute keeps null.
        if (!wbProps.HasStyle && pivotTable.FilterLabel != null)
        {
            pivotTable.FilterLabel = "PivotStyleLight16";
        }

        xr.MoveToElement();
    }

    /// <summary>
    /// Reads each pivotHierarchy into a PivotHierarchy with its flags, member properties, member
    /// sets and raw extension text. Each is appended to ValueFormats in document order.
    /// </summary>
    private static void ReadPivotHierarchies(XmlReader xr, PivotTable2 pivotTable)
    {
        var curDepth = xr.Depth;
        while (xr.Read() && xr.Depth > curDepth)
        {
            if (xr.NodeType == XmlNodeType.Element)
            {
                //pivotHierarchy
                var pivotHierarchy = new PivotHierarchy();
                while (xr.MoveToNextAttribute())
                {
                    switch (xr.LocalName)
                    {
                        case "caption":
                            pivotHierarchy.Caption = xr.ReadContentAsString();
                            break;

                        case "dragOff":
                            pivotHierarchy.DragOff = xr.ReadContentAsBoolean();
                            break;

                        case "dragToCol":
                            pivotHierarchy.DragToCol = xr.ReadContentAsBoolean();
                            break;

                        case "dragToData":
                            pivotHierarchy.DragToData = xr.ReadContentAsBoolean();
                            break;

                        case "dragToPage":
                            pivotHierarchy.DragToPage = xr.ReadContentAsBoolean();
                            break;

                        case "dragToRow":
                            pivotHierarchy.DragToRow = xr.ReadContentAsBoolean();
                            break;

                        case "includeNewItemsInFilter":
                            pivotHierarchy.IncludeNewItemsInFilter = xr.ReadContentAsBoolean();
                            break;

                        case "multipleItemSelectionAllowed":
                            pivotHierarchy.MultipleItemSelectionAllowed = xr.ReadContentAsBoolean();
                            break;

                        case "outline":
                            pivotHierarchy.Outline = xr.ReadContentAsBoolean();
                            break;

                        case "showInFieldList":
                            pivotHierarchy.ShowInFieldList = xr.ReadContentAsBoolean();
                            break;

                        case "subtotalTop":
                            pivotHierarchy.SubtotalTop = xr.ReadContentAsBoolean();
                            break;

                        default:
                            break;
                    }
                }
                xr.MoveToElement();

                if (!xr.IsEmptyElement)
                {
                    var curDepth2 = xr.Depth;
                    while (xr.Read() && xr.Depth > curDepth2)
                    {
                        if (xr.NodeType == XmlNodeType.Element)
                        {
                            switch (xr.LocalName)
                            {
                                case "mp":
                                    var item = new MemberProperty();
                                    while (xr.MoveToNextAttribute())
                                    {
                                        switch (xr.LocalName)
                                        {
                                            case "name":
                                                item.Name = xr.ReadContentAsString();
                                                break;

                                            case "showCell":
                                                item.ShowCell = xr.ReadContentAsBoolean();
                                                break;

                                            case "showTip":
                                                item.ShowTip = xr.ReadContentAsBoolean();
                                                break;

                                            case "showAsCaption":
                                                item.ShowAsCaption = xr.ReadContentAsBoolean();
                                                break;

                                            case "nameLen":
                                                item.NameLength = xr.ReadContentAsInt();
                                                break;

                                            case "pPos":
                                                item.PropertyPosition = xr.ReadContentAsInt();
                                                break;

                                            case "pLen":
                                                item.PropertyLength = xr.ReadContentAsInt();
                                                break;

                                            case "level":
                                                item.Level = xr.ReadContentAsInt();
                                                break;

                                            case "field":
                                                item.FieldIndex = xr.ReadContentAsInt();
                                                break;
                                        }
                                    }
                                    xr.MoveToElement();
                                    pivotHierarchy.MemberProperties.Add(item);
                                    break;

                                case "members":
                                    var member = new MemberSet();
                                    // The level attribute is optional; without it the member set
                                    // keeps its default level.
                                    if (xr.MoveToAttribute("level"))
                                    {
                                        member.Level = xr.ReadContentAsInt();
                                        xr.MoveToElement();
                                    }

                                    if (!xr.IsEmptyElement)
                                    {
                                        int curDepth3 = xr.Depth;
                                        while (xr.Read() && xr.Depth > curDepth3)
                                        {
                                            // Only member elements that carry a name are
                                            // collected. The reader is left on that attribute, and
                                            // the next Read moves past it.
                                            if (xr.NodeType == XmlNodeType.Element && xr.LocalName == "member" && xr.MoveToAttribute("name"))
                                            {
                                                member.Members.Add(xr.ReadContentAsString());
                                            }
                                        }
                                    }

                                    pivotHierarchy.MemberSets.Add(member);
                                    break;

                                case "extLst":
                                    pivotHierarchy.ExtensionXml = xr.ReadOuterXml();
                                    break;
                            }
                        }
                        if (xr.Depth <= curDepth2)
                            break;
                    }
                    xr.MoveToElement();
                }
                pivotTable.ValueFormats.Add(pivotHierarchy);
            }
        }
    }

    /// <summary>
    /// Appends each child's hierarchyUsage value to the row list when isRow is true and to the
    /// column list otherwise. ReadPivotTable passes true for rowHierarchiesUsage and false for
    /// colHierarchiesUsage.
    /// </summary>
    private static void ReadHierarchiesUsage(XmlReader xr, PivotTable2 pivotTable, bool isRow)
    {
        var curDepth = xr.Depth;
        while (xr.Read() && xr.Depth > curDepth)
        {
            if (xr.NodeType == XmlNodeType.Element)
            {
                // The return value of MoveToAttribute is not checked, so each child is expected to
                // carry hierarchyUsage.
                xr.MoveToAttribute("hierarchyUsage");
                var item = xr.ReadContentAsInt();
                if (isRow)
                {
                    pivotTable.HiddenRowItems.Add(item);
                }
                else
                {
                    pivotTable.HiddenColItems.Add(item);
                }
                xr.MoveToElement();
            }
        }
    }

    /// <summary>
    /// Reads one format element: its action, its differential format id, its pivot area and any raw
    /// extension. The result is appended to ChangedCells.
    /// </summary>
    private static void ReadFormat(XmlReader xr, PivotTable2 pivotTable, ImportOptions wbProps)
    {
        var item = new PivotFormatModel();

        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "action":
                    item.Action = (PivotFormatType)Enum.Parse(typeof(PivotFormatType), xr.ReadContentAsString(), true);
                    break;

                case "dxfId":
                    // The dxfId is kept only when the import options carry styles; otherwise DxfId
                    // stays at its default.
                    if (wbProps.HasStyle)
                        item.DxfId = xr.ReadContentAsInt();
                    break;

                default:
                    break;
            }
        }
        xr.MoveToElement();

        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch (xr.LocalName)
                    {
                        case "pivotArea":
                            item.PivotArea = ReadPivotArea(xr);
                            break;

                        case "extLst":
                            item.ExtensionXml = xr.ReadOuterXml();
                            break;

                        default:
                            break;
                    }
                }
                if (xr.Depth <= curDepth)
                    break;
            }
            xr.MoveToElement();
        }
        // Added after the children, so ChangedCells keeps the document order of format elements.
        pivotTable.ChangedCells.Add(item);
    }

    /// <summary>
    /// Reads one conditionalFormat element. Its priority picks the matching rule from dxfs, and
    /// each pivotArea child is added to its list. The result is appended to SubtotalGroups.
    /// </summary>
    private static void ReadConditionalFormat(XmlReader xr, PivotTable2 pivotTable, IEnumerable<ConditionalFormatRule2> dxfs)
    {
        var conditionFormat = new ConditionalFormat();

        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "scope":
                    conditionFormat.Scope = (PivotSelectionScope)Enum.Parse(typeof(PivotSelectionScope), xr.ReadContentAsString(), true);
                    break;

                case "type":
                    conditionFormat.Type = (PivotFilterScope)Enum.Parse(typeof(PivotFilterScope), xr.ReadContentAsString(), true);
                    break;

                case "priority":
                    var priority = xr.ReadContentAsInt();

                    // The first rule whose Priority equals the attribute wins. With priorities [1,
                    // 3, 3] and priority="3", the first rule with 3 is chosen. With no match, Rule
                    // is left unset.
                    foreach (var item in dxfs)
                    {
                        if (item.Priority == priority)
                        {
                            conditionFormat.Rule = item;
                            break;
                        }
                    }
                    break;
            }
        }
        xr.MoveToElement();

        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch (xr.LocalName)
                    {
                        case "pivotArea":
                            conditionFormat.PivotAreas.Add(ReadPivotArea(xr));
                            break;

                        case "extLst":
                            conditionFormat.ExtensionXml = xr.ReadOuterXml();
                            break;

                        default:
                            break;
                    }
                }
                if (xr.Depth <= curDepth)
                    break;
            }
            xr.MoveToElement();
        }
        pivotTable.SubtotalGroups.Add(conditionFormat);
    }

    /// <summary>
    /// Reads one chartFormat element's chart index, format index, series flag and pivot area, and
    /// appends the result to FormatRules.
    /// </summary>
    private static void ReadChartFormat(XmlReader xr, PivotTable2 pivotTable)
    {
        var chartFormat = new PivotChartFormat();

        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "chart":
                    chartFormat.ChartIndex = xr.ReadContentAsInt();
                    break;

                case "format":
                    chartFormat.FormatIndex = xr.ReadContentAsInt();
                    break;

                case "series":
                    chartFormat.IsSeries = xr.ReadContentAsBoolean();
                    break;

                default:
                    break;
            }
        }
        xr.MoveToElement();

        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName == "pivotArea")
                {
                    chartFormat.PivotArea = ReadPivotArea(xr);
                }
            }
            xr.MoveToElement();
        }
        pivotTable.FormatRules.Add(chartFormat);
    }

    /// <summary>
    /// Reads one filter element into PivotFilterData: its attributes, an autoFilter child and the
    /// useWholeDay flag from the extensions. Filters of unknown kind are dropped; the rest are
    /// added to the table's Tracker.
    /// </summary>
    private static void ReadFilter(XmlReader xr, PivotTable2 pivotTable)
    {
        var item = new PivotFilterData();

        while (xr.MoveToNextAttribute())
        {
            switch (xr.LocalName)
            {
                case "fld":
                    item.FieldIndex = xr.ReadContentAsInt();
                    break;

                case "mpFld":
                    item.MemberPropertyFieldIndex = xr.ReadContentAsInt();
                    break;

                case "type":
                    item.Kind = (PivotFilterKind)Enum.Parse(typeof(PivotFilterKind), xr.ReadContentAsString(), true);
                    break;

                case "evalOrder":
                    item.EvaluationOrder = xr.ReadContentAsInt();
                    break;

                case "id":
                    item.Id = xr.ReadContentAsInt();
                    break;

                case "iMeasureHier":
                    item.MeasureHierarchyIndex = xr.ReadContentAsInt();
                    break;

                case "iMeasureFld":
                    item.MeasureFieldIndex = xr.ReadContentAsInt();
                    break;

                case "name":
                    item.Name = xr.ReadContentAsString();
                    break;

                case "description":
                    item.Description = xr.ReadContentAsString();
                    break;

                case "stringValue1":
                    item.StringValue1 = xr.ReadContentAsString();
                    break;

                case "stringValue2":
                    item.StringValue2 = xr.ReadContentAsString();
                    break;

                default:
                    break;
            }
        }
        xr.MoveToElement();

        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch (xr.LocalName)
                    {
                        case "autoFilter":
                            item.AutoFilter = new AutoFilterColumn();
                            // The autoFilter content is parsed by the shared table loader into a
                            // fresh AutoFilterColumn, so pivot filters use the same autoFilter
                            // parsing as tables.
                            TableXmlLoader.ReadAutoFilterContent(xr, item.AutoFilter);
                            break;

                        case "extLst":
                            ReadFilterExtensions(xr, item);
                            break;

                        default:
                            break;
                    }
                }
                if (xr.Depth <= curDepth)
                    break;
            }
            xr.MoveToElement();
        }

        //忽略不支持的filter
        if (item.Kind == PivotFilterKind.Unknown)
            return;

        // The second argument is false. Whatever it controls inside Tracker.Add is decided there.
        pivotTable.Tracker.Add(item, false);
    }

    /// <summary>
    /// Walks an extLst and passes each ext child to ReadFilterExtension.
    /// </summary>
    private static void ReadFilterExtensions(XmlReader xr, PivotFilterData filter)
    {
        // Makes sure IsEmptyElement and Depth describe the element and not an attribute left
        // current by an earlier read.
        xr.MoveToElement();

        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName == "ext")
                {
                    ReadFilterExtension(xr, filter);
                }
                if (xr.Depth <= curDepth)
                    break;
            }
            xr.MoveToElement();
        }
    }

    /// <summary>
    /// Walks one ext element and passes any pivotFilter child, whatever its prefix, to
    /// ReadPivotFilterAttributes.
    /// </summary>
    private static void ReadFilterExtension(XmlReader xr, PivotFilterData filter)
    {
        xr.MoveToElement();

        if (!xr.IsEmptyElement)
        {
            int curDepth = xr.Depth;
            while (xr.Read() && xr.Depth > curDepth)
            {
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName == "pivotFilter")
                {
                    ReadPivotFilterAttributes(xr, filter);
                }
                if (xr.Depth <= curDepth)
                    break;
            }
            xr.MoveToElement();
        }
    }

    /// <summary>
    /// Reads only useWholeDay from the extension's pivotFilter element; other attributes are
    /// ignored.
    /// </summary>
    private static void ReadPivotFilterAttributes(XmlReader xr, PivotFilterData filter)
    {
        while (xr.MoveToNextAttribute())
        {
            if (xr.LocalName == "useWholeDay")
            {
                filter.UseWholeDay = xr.ReadContentAsBoolean();
            }
        }
        xr.MoveToElement();
    }

    #endregion PivotTable
}
