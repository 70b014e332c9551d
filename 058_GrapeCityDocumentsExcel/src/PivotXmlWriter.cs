/*
 * Serializes a workbook's pivot caches and pivot tables into SpreadsheetML package parts. Each
 * cache gets a definition part, a records part and a relationships part. Each pivot table gets a
 * table part and a relationships part. The five public methods walk the same collections in the
 * same order and number parts from 1, so their names line up: definition N points by rId1 to
 * records N, and a table's relationships find cache N from the cache's position in the tracked
 * list. Each part is written through a UTF-8 XmlWriter, and private helpers emit the nested
 * elements, most of them leaving out an attribute or child whose value is null, empty, zero or a
 * negative marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Stateless: every member is static and keeps nothing between calls. The only link between the
    /// public writers is the order of the collections they enumerate, so callers must not change
    /// those collections between the calls that write one package.
    /// </summary>
    internal static class PivotXmlWriter
    {
        #region ** Excel 2007 - Pivot xml
        /// <summary>
        /// Writes one relationships part per tracked cache. Each part names the cache's records
        /// part as rId1, then adds one External relationship per entry in the cache's Names list as
        /// rId2, rId3 and so on. Example: the second cache with two names gets
        /// xl/pivotCache/_rels/pivotCacheDefinition2.xml.rels, holding rId1 for
        /// pivotCacheRecords2.xml and rId2 and rId3 for the two external targets.
        /// </summary>
        public static void WritePivotCacheRelationships(IPackageArchive archive, WorkbookDocument document)
        {
            // Both counters start at 1 and advance once per cache, so a cache's definition and
            // records parts share one number. WritePivotCacheDefinitions and
            // WritePivotCacheRecords use the same numbering.
            int cacheIndex = 1;
            int recordsIndex = 1;
            // The order of this tracked list decides every cache number this class writes,
            // including the targets that pivot table relationships point to.
            foreach (PivotCache2 wsPivotCache in ((TableRangeTracker)document.ObjectHelper).TrackedRanges)
            {
                // Reset for each cache because relationship ids only need to be unique inside one
                // .rels part.
                int relationshipId = 1;
                string entryName = "xl/pivotCache/_rels/pivotCacheDefinition" + cacheIndex.ToString() + ".xml.rels";
                IPackageEntry entry = archive.GetEntry(entryName);
                // The parameterless UTF8Encoding writes no byte order mark, so the part starts
                // directly with the XML declaration.
                XmlWriterSettings settings = new XmlWriterSettings
                {
                    Encoding = new UTF8Encoding()
                };
                // The inner writer is disposed first. That flushes its buffered output into the
                // stream before the outer using closes the stream.
                using (System.IO.Stream stream = entry.OpenStream())
                {
                    using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
                    {
                        // Passing true adds standalone="yes" to the XML declaration.
                        xmlWriter.WriteStartDocument(true);
                        xmlWriter.WriteStartElement("Relationships", "http://schemas.openxmlformats.org/package/2006/relationships");
                        // The post-increment uses 1 here and leaves 2 for the external links. The
                        // target is relative to the definition's own folder, so both parts sit in
                        // xl/pivotCache. The definition's r:id is hard-coded to rId1, so this
                        // relationship has to stay first.
                        PackageRelationshipsWriter.WriteRelationship(xmlWriter, "rId" + relationshipId++, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotCacheRecords", "pivotCacheRecords" + recordsIndex.ToString() + ".xml", null);
                        // Each name becomes an External target, written as stored. An empty Names
                        // list gives a part with only the records relationship.
                        foreach (string text in wsPivotCache.Names)
                        {
                            PackageRelationshipsWriter.WriteRelationship(xmlWriter, "rId" + relationshipId++, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLinkPath", text, "External");
                        }
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndDocument();
                    }
                }
                recordsIndex++;
                cacheIndex++;
            }
        }
        /// <summary>
        /// Writes pivotCacheDefinitionN.xml for each tracked cache, numbered from 1 in list order.
        /// The root gets the cache-level attributes, then cacheSource and cacheFields, then
        /// optional collections written only when their backing list is non-empty, and last an
        /// extension list written for every cache. Every attribute is written before the first
        /// child, because XmlWriter cannot add attributes to an element once its content has
        /// started.
        /// </summary>
        public static void WritePivotCacheDefinitions(IPackageArchive archive, WorkbookDocument document)
        {
            int cacheIndex = 1;
            using (IEnumerator<PivotCache2> enumerator = document.ObjectHelper.TrackedRanges.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    PivotCache2 current = enumerator.Current;
                    // Example: the first tracked cache goes to
                    // xl/pivotCache/pivotCacheDefinition1.xml, matching the rels part written with
                    // the same counter.
                    string entryName = "xl/pivotCache/pivotCacheDefinition" + cacheIndex.ToString() + ".xml";
                    IPackageEntry entry = archive.GetEntry(entryName);
                    XmlWriterSettings settings = new XmlWriterSettings
                    {
                        Encoding = new UTF8Encoding()
                    };
                    using (System.IO.Stream stream = entry.OpenStream())
                    {
                        using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
                        {
                            xmlWriter.WriteStartDocument(true);
                            xmlWriter.WriteStartElement("pivotCacheDefinition", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
                            // Declares the r prefix on the root, so r:id here and later in
                            // worksheetSource and rangeSet resolves to the relationships
                            // namespace.
                            xmlWriter.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
                            // Fixed to rId1, the id that WritePivotCacheRelationships gives to
                            // this cache's records part.
                            xmlWriter.WriteAttributeString("r", "id", null, "rId1");
                            // Each flag attribute from here on is written for one value only, '0'
                            // or '1', and left out otherwise, so a reader falls back to the schema
                            // default in the other case.
                            if (!current.IsCompact)
                            {
                                xmlWriter.WriteAttributeString("saveData", "0");
                            }
                            xmlWriter.WriteAttributeString("refreshedBy", current.description);
                            // Formatted with the invariant culture, so the text does not depend on
                            // the machine's regional settings; the same holds for the other
                            // numbers in this class.
                            xmlWriter.WriteAttributeString("refreshedDate", current.LastRefreshTime.ToString(InvariantFormats.Culture));
                            if (current.saveData)
                            {
                                xmlWriter.WriteAttributeString("backgroundQuery", "1");
                            }
                            // createdVersion and refreshedVersion are written for every cache. The
                            // createdVersion value also bounds minRefreshableVersion below.
                            xmlWriter.WriteAttributeString("createdVersion", current.DefaultPageSize.ToString(InvariantFormats.Culture));
                            xmlWriter.WriteAttributeString("refreshedVersion", current.DefaultColumnLimit.ToString(InvariantFormats.Culture));
                            if (!current.CanRefresh)
                            {
                                xmlWriter.WriteAttributeString("enableRefresh", "0");
                            }
                            if (current.refreshOnLoad)
                            {
                                xmlWriter.WriteAttributeString("invalid", "1");
                            }
                            // minRefreshableVersion is kept only when it is positive and not above
                            // the value written as createdVersion. Example: with DefaultPageSize
                            // 6, a MinimumRowCount of 3 is written, while 0 or 8 leaves the
                            // attribute out.
                            if (current.MinimumRowCount > 0 && current.MinimumRowCount <= current.DefaultPageSize)
                            {
                                xmlWriter.WriteAttributeString("minRefreshableVersion", current.MinimumRowCount.ToString(InvariantFormats.Culture));
                            }
                            // Zero means unset here, so missingItemsLimit appears only for a
                            // positive value.
                            if (current.version > 0u)
                            {
                                xmlWriter.WriteAttributeString("missingItemsLimit", current.version.ToString(InvariantFormats.Culture));
                            }
                            if (current.isRefreshable)
                            {
                                xmlWriter.WriteAttributeString("optimizeMemory", "1");
                            }
                            // recordCount is the number of record rows. WritePivotCacheRecords
                            // puts the same count on pivotCacheRecords, so both parts agree on the
                            // row total.
                            xmlWriter.WriteAttributeString("recordCount", current.ItemIndexTable.Groups.Count.ToString(InvariantFormats.Culture));
                            if (current.isSharedCache)
                            {
                                xmlWriter.WriteAttributeString("refreshOnLoad", "1");
                            }
                            if (current.autoRefresh)
                            {
                                xmlWriter.WriteAttributeString("supportSubquery", "1");
                            }
                            if (current.showDrillIndicators)
                            {
                                xmlWriter.WriteAttributeString("supportAdvancedDrill", "1");
                            }
                            if (current.saveSourceData)
                            {
                                xmlWriter.WriteAttributeString("tupleCache", "1");
                            }
                            if (current.isEnabled)
                            {
                                xmlWriter.WriteAttributeString("upgradeOnRefresh", "1");
                            }
                            // cacheSource is opened before its type attribute and stays open until
                            // the source-specific content and the raw trailer below have been
                            // written.
                            xmlWriter.WriteStartElement("cacheSource");
                            // The type value is the enum member name passed through ToCamelCase.
                            xmlWriter.WriteAttributeString("type", StringHelper.ToCamelCase(current.cacheState.ToString()));
                            // Each source kind adds different content: a worksheetSource child, a
                            // consolidation child, a connectionId attribute, or nothing for
                            // Scenario.
                            switch (current.cacheState)
                            {
                                case PivotSourceType.Worksheet:
                                    xmlWriter.WriteStartElement("worksheetSource");
                                    // A table name replaces the ref and sheet pair. When tableName
                                    // is set, neither ref nor sheet is written, even if Range and
                                    // SheetName hold values.
                                    if (current.tableName != null)
                                    {
                                        xmlWriter.WriteAttributeString("name", current.tableName);
                                    }
                                    else
                                    {
                                        // An empty range writes no ref. The sheet attribute, if
                                        // set, is then the only location written.
                                        if (!current.Range.IsEmpty)
                                        {
                                            xmlWriter.WriteAttributeString("ref", current.Range.ToString());
                                        }
                                        if (current.SheetName != null)
                                        {
                                            xmlWriter.WriteAttributeString("sheet", current.SheetName);
                                        }
                                    }
                                    // Written as r:id, using the prefix declared on the root
                                    // element.
                                    if (current.displayName != null)
                                    {
                                        xmlWriter.WriteAttributeString("r", "id", null, current.displayName);
                                    }
                                    xmlWriter.WriteEndElement();
                                    break;
                                case PivotSourceType.Consolidation:
                                    // Without an options object, a consolidation cacheSource is
                                    // written with no consolidation child.
                                    if (current.options != null)
                                    {
                                        xmlWriter.WriteStartElement("consolidation");
                                        // autoPage is written only as '0'. Enabled options leave
                                        // it out.
                                        if (!current.options.IsEnabled)
                                        {
                                            xmlWriter.WriteAttributeString("autoPage", "0");
                                        }
                                        // pages is written only when there are row lists. A row
                                        // list with no entries is skipped and produces no page
                                        // element.
                                        if (current.options.Rows.Count > 0)
                                        {
                                            xmlWriter.WriteStartElement("pages");
                                            xmlWriter.WriteAttributeString("count", current.options.Rows.Count.ToString(InvariantFormats.Culture));
                                            foreach (List<string> list in current.options.Rows)
                                            {
                                                if (list.Count > 0)
                                                {
                                                    xmlWriter.WriteStartElement("page");
                                                    xmlWriter.WriteAttributeString("count", list.Count.ToString(InvariantFormats.Culture));
                                                    foreach (string value in list)
                                                    {
                                                        xmlWriter.WriteStartElement("pageItem");
                                                        xmlWriter.WriteAttributeString("name", value);
                                                        xmlWriter.WriteEndElement();
                                                    }
                                                    xmlWriter.WriteEndElement();
                                                }
                                            }
                                            xmlWriter.WriteEndElement();
                                        }
                                        // rangeSets is written only when there are entries. Each
                                        // entry always writes its four indexes i1 to i4. ref,
                                        // name, sheet and r:id are written only when the matching
                                        // string is non-null.
                                        if (current.options.Entries.Count > 0)
                                        {
                                            xmlWriter.WriteStartElement("rangeSets");
                                            xmlWriter.WriteAttributeString("count", current.options.Entries.Count.ToString(InvariantFormats.Culture));
                                            foreach (RangeEntry rangeEntry in current.options.Entries)
                                            {
                                                xmlWriter.WriteStartElement("rangeSet");
                                                xmlWriter.WriteAttributeString("i1", rangeEntry.Start.ToString(InvariantFormats.Culture));
                                                xmlWriter.WriteAttributeString("i2", rangeEntry.End.ToString(InvariantFormats.Culture));
                                                xmlWriter.WriteAttributeString("i3", rangeEntry.Row.ToString(InvariantFormats.Culture));
                                                xmlWriter.WriteAttributeString("i4", rangeEntry.Column.ToString(InvariantFormats.Culture));
                                                if (rangeEntry.Name != null)
                                                {
                                                    xmlWriter.WriteAttributeString("ref", rangeEntry.Name);
                                                }
                                                if (rangeEntry.Format != null)
                                                {
                                                    xmlWriter.WriteAttributeString("name", rangeEntry.Format);
                                                }
                                                if (rangeEntry.Source != null)
                                                {
                                                    xmlWriter.WriteAttributeString("sheet", rangeEntry.Source);
                                                }
                                                if (rangeEntry.Target != null)
                                                {
                                                    xmlWriter.WriteAttributeString("r", "id", null, rangeEntry.Target);
                                                }
                                                xmlWriter.WriteEndElement();
                                            }
                                            xmlWriter.WriteEndElement();
                                        }
                                        xmlWriter.WriteEndElement();
                                    }
                                    break;
                                // The connection index is an attribute of cacheSource itself. It
                                // has to be written here, before any child or raw content, because
                                // XmlWriter closes the start tag once content begins.
                                case PivotSourceType.External:
                                    xmlWriter.WriteAttributeString("connectionId", current.refreshCount.ToString(InvariantFormats.Culture));
                                    break;
                                // Scenario sources write only the type attribute.
                                case PivotSourceType.Scenario:
                                    break;
                            }
                            // connectionName holds stored XML text. It is written unescaped after
                            // the source content, so it must be a well-formed fragment or the part
                            // will be malformed.
                            if (current.connectionName != null)
                            {
                                xmlWriter.WriteRaw(current.connectionName);
                            }
                            xmlWriter.WriteEndElement();
                            // cacheFields is written for every cache, even one with no fields, in
                            // which case count is "0".
                            PivotXmlWriter.WriteCacheFields(xmlWriter, current);
                            // Each optional collection below is written only when non-empty. The
                            // calls run in the element order the pivotCacheDefinition schema
                            // requires, so moving a call would reorder elements in the output.
                            if (current.Relations.Count > 0)
                            {
                                PivotXmlWriter.WriteCacheHierarchies(xmlWriter, current);
                            }
                            if (current.Hierarchies.Count > 0)
                            {
                                PivotXmlWriter.WriteKpis(xmlWriter, current);
                            }
                            if (current.Layout != null)
                            {
                                PivotXmlWriter.WriteTupleCache(xmlWriter, current.Layout);
                            }
                            if (current.CalculatedItems.Count > 0)
                            {
                                PivotXmlWriter.WriteCalculatedItems(xmlWriter, current);
                            }
                            if (current.Filters.Count > 0)
                            {
                                PivotXmlWriter.WriteCalculatedMembers(xmlWriter, current);
                            }
                            if (current.Subtotals.Count > 0)
                            {
                                PivotXmlWriter.WriteDimensions(xmlWriter, current);
                            }
                            if (current.Formats.Count > 0)
                            {
                                PivotXmlWriter.WriteMeasureGroups(xmlWriter, current);
                            }
                            if (current.ExtraSettings.Count > 0)
                            {
                                PivotXmlWriter.WriteMaps(xmlWriter, current);
                            }
                            // The extension block is written for every cache, as the last child of
                            // the root.
                            PivotXmlWriter.WriteCacheDefinitionExtension(xmlWriter, current);
                            xmlWriter.WriteEndElement();
                            xmlWriter.WriteEndDocument();
                        }
                    }
                    // Advances in step with the enumeration, so the next cache gets the next part
                    // number.
                    cacheIndex++;
                }
            }
        }
        /// <summary>
        /// Writes the root's extLst, with one ext element holding an x14:pivotCacheDefinition. The
        /// xmlns:x14 declaration is written on ext before the prefixed child starts. The child is
        /// created with a null namespace, so XmlWriter resolves its prefix from declarations
        /// already in scope. Each of the four Lookup values uses -1 to mean unset and is left out
        /// then; cacheId is left out when zero.
        /// </summary>
        private static void WriteCacheDefinitionExtension(XmlWriter writer, PivotCache2 cache)
        {
            writer.WriteStartElement("extLst");
            writer.WriteStartElement("ext");
            // The uri is a fixed identifier for the kind of extension this ext block carries,
            // written verbatim.
            writer.WriteAttributeString("uri", "{725AE2AE-9491-48be-B2B4-4EB974FC3084}");
            writer.WriteAttributeString("xmlns", "x14", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
            writer.WriteStartElement("x14", "pivotCacheDefinition", null);
            if (cache.cacheId > 0u)
            {
                writer.WriteAttributeString("pivotCacheId", cache.cacheId.ToString(InvariantFormats.Culture));
            }
            if (cache.Lookup.SupportSubqueryNonVisual != -1)
            {
                writer.WriteAttributeString("supportSubqueryNonVisual", cache.Lookup.SupportSubqueryNonVisual.ToString(InvariantFormats.Culture));
            }
            if (cache.Lookup.SupportSubqueryCalcMem != -1)
            {
                writer.WriteAttributeString("supportSubqueryCalcMem", cache.Lookup.SupportSubqueryCalcMem.ToString(InvariantFormats.Culture));
            }
            if (cache.Lookup.SupportAddCalcMems != -1)
            {
                writer.WriteAttributeString("supportAddCalcMems", cache.Lookup.SupportAddCalcMems.ToString(InvariantFormats.Culture));
            }
            if (cache.Lookup.SlicerData != -1)
            {
                writer.WriteAttributeString("slicerData", cache.Lookup.SlicerData.ToString(InvariantFormats.Culture));
            }
            // The three end calls close x14:pivotCacheDefinition, ext and extLst, in that order.
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes cacheFields with one cacheField per field, in list order; that position is the
        /// field index for each value in a record row. A field gets a sharedItems child only when
        /// it has entries or IsRowField is set, and items are listed there only when IsRemoved is
        /// set. Records refer to those fields' items by index and write the other fields' values
        /// inline. Optional fieldGroup and mpMap children and a raw trailer follow.
        /// </summary>
        private static void WriteCacheFields(XmlWriter writer, PivotCache2 cache)
        {
            writer.WriteStartElement("cacheFields");
            writer.WriteAttributeString("count", cache.Fields.Count.ToString(InvariantFormats.Culture));
            using (List<PivotField>.Enumerator enumerator = cache.Fields.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    PivotField current = enumerator.Current;
                    writer.WriteStartElement("cacheField");
                    if (current.Name != null)
                    {
                        writer.WriteAttributeString("name", current.Name);
                    }
                    if (current.Caption != null)
                    {
                        writer.WriteAttributeString("caption", current.Caption);
                    }
                    if (current.Formula != null)
                    {
                        writer.WriteAttributeString("formula", current.Formula);
                    }
                    // A negative GroupLevel means no number format id and leaves numFmtId out.
                    // Zero is written.
                    if (current.GroupLevel >= 0)
                    {
                        writer.WriteAttributeString("numFmtId", current.GroupLevel.ToString(InvariantFormats.Culture));
                    }
                    if (!current.IsVisible)
                    {
                        writer.WriteAttributeString("databaseField", "0");
                    }
                    // The three values below use zero as unset and are written only when positive.
                    if (current.ColumnIndex > 0u)
                    {
                        writer.WriteAttributeString("hierarchy", current.ColumnIndex.ToString(InvariantFormats.Culture));
                    }
                    if (current.RowIndex > 0u)
                    {
                        writer.WriteAttributeString("level", current.RowIndex.ToString(InvariantFormats.Culture));
                    }
                    if (current.StartIndex > 0u)
                    {
                        writer.WriteAttributeString("mappingCount", current.StartIndex.ToString(InvariantFormats.Culture));
                    }
                    if (current.IsHidden)
                    {
                        writer.WriteAttributeString("memberPropertyField", "1");
                    }
                    if (current.DisplayName != null)
                    {
                        writer.WriteAttributeString("propertyName", current.DisplayName);
                    }
                    if (current.IsDataField)
                    {
                        writer.WriteAttributeString("serverField", "1");
                    }
                    // sqlType needs a positive Position; zero and negative values are left out.
                    if (current.Position > 0)
                    {
                        writer.WriteAttributeString("sqlType", current.Position.ToString(InvariantFormats.Culture));
                    }
                    if (!current.ShowBlank)
                    {
                        writer.WriteAttributeString("uniqueList", "0");
                    }
                    // A field with IsRowField set but no entries still gets a sharedItems element,
                    // which then carries containsBlank="1".
                    if (current.Entries.Count > 0 || current.IsRowField)
                    {
                        writer.WriteStartElement("sharedItems");
                        if (!current.AllowDrillDown)
                        {
                            writer.WriteAttributeString("containsSemiMixedTypes", "0");
                        }
                        if (!current.ShowItems)
                        {
                            writer.WriteAttributeString("containsNonDate", "0");
                        }
                        // containsDate is set when a column field has more than one entry, or
                        // exactly one entry whose kind is not Multi. Example: a single Multi entry
                        // leaves it out, while a single Data entry, or any two entries, write it.
                        if (current.IsColumnField && (current.Entries.Count > 1 || (current.Entries.Count == 1 && current.Entries.First<PivotItem2>().kind != PivotAxisCode.Multi)))
                        {
                            writer.WriteAttributeString("containsDate", "1");
                        }
                        if (!current.ShowHeader)
                        {
                            writer.WriteAttributeString("containsString", "0");
                        }
                        if (current.IsRowField)
                        {
                            writer.WriteAttributeString("containsBlank", "1");
                        }
                        if (current.IsSubtotaled)
                        {
                            writer.WriteAttributeString("containsMixedTypes", "1");
                        }
                        // containsNumber and containsInteger are suppressed for column fields,
                        // which write their bounds as dates below instead of numbers.
                        if (current.IsFiltered && !current.IsColumnField)
                        {
                            writer.WriteAttributeString("containsNumber", "1");
                        }
                        if (current.IsPageField && !current.IsColumnField)
                        {
                            writer.WriteAttributeString("containsInteger", "1");
                        }
                        // longText="0" needs both IsRemoved and IsSorted.
                        if (current.IsRemoved && current.IsSorted)
                        {
                            writer.WriteAttributeString("longText", "0");
                        }
                        // Date bounds take precedence. A column field writes only the two date
                        // attributes, in the sortable "s" pattern yyyy-MM-ddTHH:mm:ss. The numeric
                        // pair is written only for non-column fields that are filtered or are page
                        // fields.
                        if (current.IsColumnField)
                        {
                            writer.WriteAttributeString("minDate", current.MaxDate.ToString("s"));
                            writer.WriteAttributeString("maxDate", current.MinDate.ToString("s"));
                        }
                        else if (current.IsFiltered || current.IsPageField)
                        {
                            writer.WriteAttributeString("minValue", current.MaxValue.ToString(InvariantFormats.Culture));
                            writer.WriteAttributeString("maxValue", current.MinValue.ToString(InvariantFormats.Culture));
                        }
                        // Items are listed only for IsRemoved fields, with count equal to
                        // Entries.Count. Other fields' sharedItems carry attributes only, and
                        // their values appear inline in the record rows instead.
                        if (current.IsRemoved)
                        {
                            writer.WriteAttributeString("count", current.Entries.Count.ToString(InvariantFormats.Culture));
                            using (List<PivotItem2>.Enumerator enumerator2 = current.Entries.GetEnumerator())
                            {
                                while (enumerator2.MoveNext())
                                {
                                    PivotItem2 current2 = enumerator2.Current;
                                    PivotXmlWriter.WriteSharedItem(writer, current2);
                                }
                            }
                        }
                        writer.WriteEndElement();
                    }
                    // fieldGroup is written whenever Grouping is non-null, even if every part
                    // inside it turns out empty.
                    if (current.Grouping != null)
                    {
                        writer.WriteStartElement("fieldGroup");
                        // par is left out for zero and base for any negative ParentIndex, so -1
                        // acts as "no base field".
                        if (current.Grouping.GroupCount > 0u)
                        {
                            writer.WriteAttributeString("par", current.Grouping.GroupCount.ToString(InvariantFormats.Culture));
                        }
                        if (current.Grouping.ParentIndex >= 0)
                        {
                            writer.WriteAttributeString("base", current.Grouping.ParentIndex.ToString(InvariantFormats.Culture));
                        }
                        // rangePr is written only when IsAuto is set. discretePr and groupItems
                        // below do not depend on it.
                        if (current.Grouping.IsAuto)
                        {
                            writer.WriteStartElement("rangePr");
                            if (!current.Grouping.IsStartIncluded)
                            {
                                writer.WriteAttributeString("autoStart", "0");
                            }
                            if (!current.Grouping.IsEndIncluded)
                            {
                                writer.WriteAttributeString("autoEnd", "0");
                            }
                            // groupBy is left out when Unit is the enum's zero member; otherwise
                            // the member name is camel-cased.
                            if (current.Grouping.Unit != 0)
                            {
                                writer.WriteAttributeString("groupBy", StringHelper.ToCamelCase(current.Grouping.Unit.ToString()));
                            }
                            // startNum and endNum are written only when greater than zero, so a
                            // bound of 0, or any negative bound, is left out.
                            if (current.Grouping.MinimumValue > 0.0)
                            {
                                writer.WriteAttributeString("startNum", current.Grouping.MinimumValue.ToString(InvariantFormats.Culture));
                            }
                            if (current.Grouping.MaximumValue > 0.0)
                            {
                                writer.WriteAttributeString("endNum", current.Grouping.MaximumValue.ToString(InvariantFormats.Culture));
                            }
                            // Both dates are written on every rangePr, including numeric grouping,
                            // in the sortable "s" pattern.
                            writer.WriteAttributeString("startDate", current.Grouping.StartDate.ToString("s"));
                            writer.WriteAttributeString("endDate", current.Grouping.EndDate.ToString("s"));
                            // A step of exactly 1.0 is left out. Any other step, for example 7, is
                            // written as groupInterval="7" using the invariant culture.
                            if (current.Grouping.Step != 1.0)
                            {
                                writer.WriteAttributeString("groupInterval", current.Grouping.Step.ToString(InvariantFormats.Culture));
                            }
                            writer.WriteEndElement();
                        }
                        // Writes one x element per Indices value, in list order, with the total
                        // number as count.
                        if (current.Grouping.Indices.Count > 0)
                        {
                            writer.WriteStartElement("discretePr");
                            writer.WriteAttributeString("count", current.Grouping.Indices.Count.ToString(InvariantFormats.Culture));
                            foreach (int value in current.Grouping.Indices)
                            {
                                writer.WriteStartElement("x");
                                writer.WriteAttributeString("v", value.ToString(InvariantFormats.Culture));
                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();
                        }
                        // Group items use the same element forms as shared items, through
                        // WriteSharedItem.
                        if (current.Grouping.Items.Count > 0)
                        {
                            writer.WriteStartElement("groupItems");
                            writer.WriteAttributeString("count", current.Grouping.Items.Count.ToString(InvariantFormats.Culture));
                            foreach (PivotItem2 groupItem in current.Grouping.Items)
                            {
                                PivotXmlWriter.WriteSharedItem(writer, groupItem);
                            }
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    // Each ItemOrder value becomes its own mpMap element directly under
                    // cacheField, with no wrapping element.
                    if (current.ItemOrder.Count > 0)
                    {
                        foreach (int value2 in current.ItemOrder)
                        {
                            writer.WriteStartElement("mpMap");
                            writer.WriteAttributeString("v", value2.ToString(InvariantFormats.Culture));
                            writer.WriteEndElement();
                        }
                    }
                    // SourceName is raw XML, appended unescaped as the last content of the
                    // cacheField, so it must be well-formed.
                    if (current.SourceName != null)
                    {
                        writer.WriteRaw(current.SourceName);
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes one cache item whose element name encodes its kind: b, d, e, m, n or s. The value
        /// goes in v, except for m, which has none. Used for shared items, group items, tuple cache
        /// entries and inline record values. Optional flag and number attributes follow, each
        /// written only when set or non-zero.
        /// </summary>
        private static void WriteSharedItem(XmlWriter writer, PivotItem2 item)
        {
            string text = null;
            switch (item.kind)
            {
                case PivotAxisCode.Blank:
                    writer.WriteStartElement("b");
                    // Booleans are written as '1' or '0'.
                    text = (item.BoolValue ? "1" : "0");
                    break;
                case PivotAxisCode.Data:
                    writer.WriteStartElement("d");
                    // Dates use the sortable "s" pattern, so the text does not depend on the
                    // culture.
                    text = item.DateValue.ToString("s");
                    break;
                case PivotAxisCode.Error:
                    writer.WriteStartElement("e");
                    // Error values become their display text through CalcErrorHelpers.
                    text = CalcErrorHelpers.ToDisplayText(item.ErrorValue);
                    break;
                // m gets no v attribute: text stays null, so the check below skips it.
                case PivotAxisCode.Multi:
                    writer.WriteStartElement("m");
                    break;
                case PivotAxisCode.None:
                    writer.WriteStartElement("n");
                    // "R" is the round-trip format. With the invariant culture, a double read back
                    // from the file equals the one written, so 0.1 stays 0.1 rather than a longer
                    // or rounded form.
                    text = item.NumberValue.ToString("R", InvariantFormats.Culture);
                    break;
                case PivotAxisCode.Sum:
                    writer.WriteStartElement("s");
                    // A null TextValue gives an s element with no v.
                    text = item.TextValue;
                    break;
            }
            if (text != null)
            {
                writer.WriteAttributeString("v", text);
            }
            if (item.Expression != null)
            {
                writer.WriteAttributeString("c", item.Expression);
            }
            // Numeric attributes use zero as unset: cp and in need a positive value, while bc and
            // fc accept any non-zero value.
            if (item.Rank > 0u)
            {
                writer.WriteAttributeString("cp", item.Rank.ToString(InvariantFormats.Culture));
            }
            if (item.IsSelected)
            {
                writer.WriteAttributeString("f", "1");
            }
            if (item.IsExpanded)
            {
                writer.WriteAttributeString("u", "1");
            }
            if (item.IsCollapsed)
            {
                writer.WriteAttributeString("b", "1");
            }
            if (item.SortIndex != 0)
            {
                writer.WriteAttributeString("bc", item.SortIndex.ToString(InvariantFormats.Culture));
            }
            if (item.Count != 0)
            {
                writer.WriteAttributeString("fc", item.Count.ToString(InvariantFormats.Culture));
            }
            if (item.IsDefault)
            {
                writer.WriteAttributeString("i", "1");
            }
            if (item.Order > 0)
            {
                writer.WriteAttributeString("in", item.Order.ToString(InvariantFormats.Culture));
            }
            if (item.IsMissing)
            {
                writer.WriteAttributeString("st", "1");
            }
            if (item.IsRepeated)
            {
                writer.WriteAttributeString("un", "1");
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes calculatedItems, one calculatedItem per CellFilter, called only when the list is
        /// non-empty. field is left out for a negative Order. formula takes its value from Text but
        /// is written only when escapedText is non-null. Tag is raw XML appended last, after the
        /// optional pivot area.
        /// </summary>
        private static void WriteCalculatedItems(XmlWriter writer, PivotCache2 cache)
        {
            writer.WriteStartElement("calculatedItems");
            writer.WriteAttributeString("count", cache.CalculatedItems.Count.ToString(InvariantFormats.Culture));
            foreach (CellFilter group in cache.CalculatedItems)
            {
                writer.WriteStartElement("calculatedItem");
                if (group.Order >= 0)
                {
                    writer.WriteAttributeString("field", group.Order.ToString(InvariantFormats.Culture));
                }
                if (group.escapedText != null)
                {
                    writer.WriteAttributeString("formula", group.Text);
                }
                if (group.Filter != null)
                {
                    // Passing false lets WritePivotArea leave out the axis attribute for
                    // AxisValues and Hidden kinds.
                    PivotXmlWriter.WritePivotArea(writer, group.Filter, false);
                }
                // Tag must stay after the pivot area, because raw content cannot be followed by
                // more attributes and the schema puts this trailing content last.
                if (group.Tag != null)
                {
                    writer.WriteRaw(group.Tag);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes cacheHierarchies from the Relations list, one cacheHierarchy per entry, called
        /// only when the list is non-empty. String attributes are left out when null. Integer
        /// attributes are dropped when negative or when not positive, depending on the attribute.
        /// unbalanced and unbalancedGroup are written only as '0'. fieldsUsage and groupLevels
        /// children come next, then raw trailing XML.
        /// </summary>
        private static void WriteCacheHierarchies(XmlWriter writer, PivotCache2 cache)
        {
            writer.WriteStartElement("cacheHierarchies");
            writer.WriteAttributeString("count", cache.Relations.Count.ToString(InvariantFormats.Culture));
            foreach (CellStyleSettings hierarchy in cache.Relations)
            {
                writer.WriteStartElement("cacheHierarchy");
                if (hierarchy.Name != null)
                {
                    writer.WriteAttributeString("uniqueName", hierarchy.Name);
                }
                if (hierarchy.Caption != null)
                {
                    writer.WriteAttributeString("caption", hierarchy.Caption);
                }
                if (hierarchy.IsHidden)
                {
                    writer.WriteAttributeString("measure", "1");
                }
                if (hierarchy.IsCollapsed)
                {
                    writer.WriteAttributeString("set", "1");
                }
                // parentSet accepts 0, so only negative positions are dropped.
                if (hierarchy.Position >= 0)
                {
                    writer.WriteAttributeString("parentSet", hierarchy.Position.ToString(InvariantFormats.Culture));
                }
                if (hierarchy.Level > 0)
                {
                    writer.WriteAttributeString("iconSet", hierarchy.Level.ToString(InvariantFormats.Culture));
                }
                if (hierarchy.IsDefault)
                {
                    writer.WriteAttributeString("attribute", "1");
                }
                if (hierarchy.IsSelected)
                {
                    writer.WriteAttributeString("time", "1");
                }
                if (hierarchy.IsVisible)
                {
                    writer.WriteAttributeString("keyAttribute", "1");
                }
                if (hierarchy.Format != null)
                {
                    writer.WriteAttributeString("defaultMemberUniqueName", hierarchy.Format);
                }
                if (hierarchy.Label != null)
                {
                    writer.WriteAttributeString("allUniqueName", hierarchy.Label);
                }
                if (hierarchy.Prefix != null)
                {
                    writer.WriteAttributeString("allCaption", hierarchy.Prefix);
                }
                if (hierarchy.Suffix != null)
                {
                    writer.WriteAttributeString("dimensionUniqueName", hierarchy.Suffix);
                }
                if (hierarchy.Unit != null)
                {
                    writer.WriteAttributeString("displayFolder", hierarchy.Unit);
                }
                if (hierarchy.Text != null)
                {
                    writer.WriteAttributeString("measureGroup", hierarchy.Text);
                }
                if (hierarchy.IsFixed)
                {
                    writer.WriteAttributeString("measures", "1");
                }
                // count is written for any non-negative Rank, zero included.
                if (hierarchy.Rank >= 0)
                {
                    writer.WriteAttributeString("count", hierarchy.Rank.ToString(InvariantFormats.Culture));
                }
                if (hierarchy.IsRequired)
                {
                    writer.WriteAttributeString("oneField", "1");
                }
                if (hierarchy.Index > 0)
                {
                    writer.WriteAttributeString("memberValueDatatype", hierarchy.Index.ToString(InvariantFormats.Culture));
                }
                if (!hierarchy.IsExpanded)
                {
                    writer.WriteAttributeString("unbalanced", "0");
                }
                if (!hierarchy.IsActive)
                {
                    writer.WriteAttributeString("unbalancedGroup", "0");
                }
                if (hierarchy.IsEnabled)
                {
                    writer.WriteAttributeString("hidden", "1");
                }
                // Writes one fieldUsage per index, with the value in x and the total as count.
                if (hierarchy.Indices.Count > 0)
                {
                    writer.WriteStartElement("fieldsUsage");
                    writer.WriteAttributeString("count", hierarchy.Indices.Count.ToString(InvariantFormats.Culture));
                    foreach (int value in hierarchy.Indices)
                    {
                        writer.WriteStartElement("fieldUsage");
                        writer.WriteAttributeString("x", value.ToString(InvariantFormats.Culture));
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                // Each group level, with its nested groups and members, is written by
                // WriteGroupLevel.
                if (hierarchy.Items.Count > 0)
                {
                    writer.WriteStartElement("groupLevels");
                    writer.WriteAttributeString("count", hierarchy.Items.Count.ToString(InvariantFormats.Culture));
                    foreach (ColumnDefinition groupLevel in hierarchy.Items)
                    {
                        PivotXmlWriter.WriteGroupLevel(writer, groupLevel);
                    }
                    writer.WriteEndElement();
                }
                // Description is raw XML and must come after the child elements above.
                if (hierarchy.Description != null)
                {
                    writer.WriteRaw(hierarchy.Description);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes one groupLevel, its optional groups, each group's optional groupMembers, and last
        /// the raw XML held in Caption. A group's id is written only when Level is positive. A
        /// member's uniqueName is left out when null, and group="1" is written when IsRequired is
        /// set. The groups and groupMembers elements carry their list counts.
        /// </summary>
        private static void WriteGroupLevel(XmlWriter writer, ColumnDefinition groupLevel)
        {
            writer.WriteStartElement("groupLevel");
            if (groupLevel.Name != null)
            {
                writer.WriteAttributeString("uniqueName", groupLevel.Name);
            }
            if (groupLevel.Title != null)
            {
                writer.WriteAttributeString("caption", groupLevel.Title);
            }
            if (groupLevel.IsHidden)
            {
                writer.WriteAttributeString("user", "1");
            }
            if (groupLevel.IsCollapsed)
            {
                writer.WriteAttributeString("customRollUp", "1");
            }
            if (groupLevel.Children.Count > 0)
            {
                writer.WriteStartElement("groups");
                writer.WriteAttributeString("count", groupLevel.Children.Count.ToString(InvariantFormats.Culture));
                foreach (ColumnPart part in groupLevel.Children)
                {
                    writer.WriteStartElement("group");
                    if (part.Key != null)
                    {
                        writer.WriteAttributeString("name", part.Key);
                    }
                    if (part.Label != null)
                    {
                        writer.WriteAttributeString("uniqueName", part.Label);
                    }
                    if (part.Value != null)
                    {
                        writer.WriteAttributeString("caption", part.Value);
                    }
                    if (part.Text != null)
                    {
                        writer.WriteAttributeString("uniqueParent", part.Text);
                    }
                    if (part.Level > 0)
                    {
                        writer.WriteAttributeString("id", part.Level.ToString(InvariantFormats.Culture));
                    }
                    if (part.Parts.Count > 0)
                    {
                        writer.WriteStartElement("groupMembers");
                        writer.WriteAttributeString("count", part.Parts.Count.ToString(InvariantFormats.Culture));
                        foreach (PartToken token in part.Parts)
                        {
                            writer.WriteStartElement("groupMember");
                            if (token.Token != null)
                            {
                                writer.WriteAttributeString("uniqueName", token.Token);
                            }
                            if (token.IsRequired)
                            {
                                writer.WriteAttributeString("group", "1");
                            }
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            if (groupLevel.Caption != null)
            {
                writer.WriteRaw(groupLevel.Caption);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes kpis from the Hierarchies list, one kpi per entry, called only when the list is
        /// non-empty. Each string attribute is written only when its source string is non-null, so
        /// a kpi with all strings null becomes an empty element.
        /// </summary>
        private static void WriteKpis(XmlWriter writer, PivotCache2 cache)
        {
            writer.WriteStartElement("kpis");
            writer.WriteAttributeString("count", cache.Hierarchies.Count.ToString(InvariantFormats.Culture));
            foreach (TextOptions kpi in cache.Hierarchies)
            {
                writer.WriteStartElement("kpi");
                if (kpi.Alias != null)
                {
                    writer.WriteAttributeString("uniqueName", kpi.Alias);
                }
                if (kpi.Formula != null)
                {
                    writer.WriteAttributeString("caption", kpi.Formula);
                }
                if (kpi.Prefix != null)
                {
                    writer.WriteAttributeString("displayFolder", kpi.Prefix);
                }
                if (kpi.Suffix != null)
                {
                    writer.WriteAttributeString("measureGroup", kpi.Suffix);
                }
                if (kpi.Separator != null)
                {
                    writer.WriteAttributeString("parent", kpi.Separator);
                }
                if (kpi.Pattern != null)
                {
                    writer.WriteAttributeString("value", kpi.Pattern);
                }
                if (kpi.Culture != null)
                {
                    writer.WriteAttributeString("goal", kpi.Culture);
                }
                if (kpi.Comment != null)
                {
                    writer.WriteAttributeString("status", kpi.Comment);
                }
                if (kpi.Reference != null)
                {
                    writer.WriteAttributeString("trend", kpi.Reference);
                }
                if (kpi.Source != null)
                {
                    writer.WriteAttributeString("weight", kpi.Source);
                }
                if (kpi.Target != null)
                {
                    writer.WriteAttributeString("time", kpi.Target);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes tupleCache from the cache's Layout. Its four children, entries, sets, queryCache
        /// and serverFormats, are each written only when their list is non-empty, in that fixed
        /// order, followed by raw XML from Title. A layout with every list empty still produces an
        /// empty tupleCache element.
        /// </summary>
        private static void WriteTupleCache(XmlWriter writer, SeriesSet tupleCache)
        {
            writer.WriteStartElement("tupleCache");
            if (tupleCache.Series.Count > 0)
            {
                writer.WriteStartElement("entries");
                writer.WriteAttributeString("count", tupleCache.Series.Count.ToString(InvariantFormats.Culture));
                // Tuple cache entries reuse the shared item element forms.
                foreach (PivotItem2 entry in tupleCache.Series)
                {
                    PivotXmlWriter.WriteSharedItem(writer, entry);
                }
                writer.WriteEndElement();
            }
            if (tupleCache.Groups.Count > 0)
            {
                writer.WriteStartElement("sets");
                writer.WriteAttributeString("count", tupleCache.Groups.Count.ToString(InvariantFormats.Culture));
                foreach (SortGroup set in tupleCache.Groups)
                {
                    PivotXmlWriter.WriteSet(writer, set);
                }
                writer.WriteEndElement();
            }
            // Each query writes mdx when it has a name, and a tpls element only when it has
            // tuples, with c holding their count.
            if (tupleCache.Sorts.Count > 0)
            {
                writer.WriteStartElement("queryCache");
                writer.WriteAttributeString("count", tupleCache.Sorts.Count.ToString(InvariantFormats.Culture));
                foreach (SortRule query in tupleCache.Sorts)
                {
                    writer.WriteStartElement("query");
                    if (query.Name != null)
                    {
                        writer.WriteAttributeString("mdx", query.Name);
                    }
                    // WriteTuples writes only the tpl children, so this element and its c count
                    // are supplied here.
                    if (query.Ranges.Count > 0)
                    {
                        writer.WriteStartElement("tpls");
                        writer.WriteAttributeString("c", query.Ranges.Count.ToString(InvariantFormats.Culture));
                        PivotXmlWriter.WriteTuples(writer, query.Ranges);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            // serverFormat writes culture and format only when each string is non-null.
            if (tupleCache.Filters.Count > 0)
            {
                writer.WriteStartElement("serverFormats");
                writer.WriteAttributeString("count", tupleCache.Filters.Count.ToString(InvariantFormats.Culture));
                foreach (FilterRule serverFormat in tupleCache.Filters)
                {
                    writer.WriteStartElement("serverFormat");
                    if (serverFormat.Key != null)
                    {
                        writer.WriteAttributeString("culture", serverFormat.Key);
                    }
                    if (serverFormat.Value != null)
                    {
                        writer.WriteAttributeString("format", serverFormat.Value);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            // Title is raw XML placed after every child above.
            if (tupleCache.Title != null)
            {
                writer.WriteRaw(tupleCache.Title);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes one set. maxRank is always written. count needs a positive Index, sortType is
        /// left out for the enum's zero member, and queryFailed="1" follows IsVisible. Each
        /// non-null, non-empty row list becomes a tpls element, and Items, if any, become
        /// sortByTuple. Example: rows holding two tuples, null, an empty list, then one tuple give
        /// two tpls elements, with c="2" and c="1".
        /// </summary>
        private static void WriteSet(XmlWriter writer, SortGroup set)
        {
            writer.WriteStartElement("set");
            // count is left out for zero or negative Index.
            if (set.Index > 0)
            {
                writer.WriteAttributeString("count", set.Index.ToString(InvariantFormats.Culture));
            }
            writer.WriteAttributeString("maxRank", set.Level.ToString(InvariantFormats.Culture));
            if (set.Name != null)
            {
                writer.WriteAttributeString("setDefinition", set.Name);
            }
            // sortType is left out when Range is the enum's zero member; otherwise the member name
            // is camel-cased.
            if (set.Range != 0)
            {
                writer.WriteAttributeString("sortType", StringHelper.ToCamelCase(set.Range.ToString()));
            }
            if (set.IsVisible)
            {
                writer.WriteAttributeString("queryFailed", "1");
            }
            // Null and empty lists are skipped silently, so the number of tpls elements can be
            // lower than the number of rows.
            foreach (List<SortRange> list in set.Rows)
            {
                if (list != null && list.Count > 0)
                {
                    writer.WriteStartElement("tpls");
                    writer.WriteAttributeString("c", list.Count.ToString(InvariantFormats.Culture));
                    PivotXmlWriter.WriteTuples(writer, list);
                    writer.WriteEndElement();
                }
            }
            // sortByTuple is written only when Items is non-empty, with its tuple count in c.
            if (set.Items.Count > 0)
            {
                writer.WriteStartElement("sortByTuple");
                writer.WriteAttributeString("c", set.Items.Count.ToString(InvariantFormats.Culture));
                PivotXmlWriter.WriteTuples(writer, set.Items);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes one tpl per tuple, in list order, with no wrapper; the caller supplies the
        /// enclosing element and its count. fld, hier and item each treat any negative value as
        /// absent. Example: a tuple with Start 0, End -1 and Step 5 becomes a tpl with fld="0" and
        /// item="5".
        /// </summary>
        private static void WriteTuples(XmlWriter writer, List<SortRange> tuples)
        {
            foreach (SortRange tuple in tuples)
            {
                writer.WriteStartElement("tpl");
                if (tuple.Start >= 0)
                {
                    writer.WriteAttributeString("fld", tuple.Start.ToString(InvariantFormats.Culture));
                }
                if (tuple.End >= 0)
                {
                    writer.WriteAttributeString("hier", tuple.End.ToString(InvariantFormats.Culture));
                }
                if (tuple.Step >= 0)
                {
                    writer.WriteAttributeString("item", tuple.Step.ToString(InvariantFormats.Culture));
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes calculatedMembers from the Filters list, one calculatedMember per entry, called
        /// only when the list is non-empty. String attributes are left out when null and solveOrder
        /// when not positive. Description is appended unescaped as the last content.
        /// </summary>
        private static void WriteCalculatedMembers(XmlWriter writer, PivotCache2 cache)
        {
            writer.WriteStartElement("calculatedMembers");
            writer.WriteAttributeString("count", cache.Filters.Count.ToString(InvariantFormats.Culture));
            foreach (ChartOptions member in cache.Filters)
            {
                writer.WriteStartElement("calculatedMember");
                if (member.Key != null)
                {
                    writer.WriteAttributeString("name", member.Key);
                }
                if (member.Name != null)
                {
                    writer.WriteAttributeString("mdx", member.Name);
                }
                if (member.Label != null)
                {
                    writer.WriteAttributeString("memberName", member.Label);
                }
                if (member.Format != null)
                {
                    writer.WriteAttributeString("hierarchy", member.Format);
                }
                if (member.Source != null)
                {
                    writer.WriteAttributeString("parent", member.Source);
                }
                // solveOrder of 0 is left out; only positive orders are written.
                if (member.Order > 0)
                {
                    writer.WriteAttributeString("solveOrder", member.Order.ToString(InvariantFormats.Culture));
                }
                if (member.IsVisible)
                {
                    writer.WriteAttributeString("set", "1");
                }
                if (member.Description != null)
                {
                    writer.WriteRaw(member.Description);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes dimensions from the Subtotals list, called only when the list is non-empty. Each
        /// dimension gets measure="1" when IsEnabled is set, then name, uniqueName and caption when
        /// their strings are non-null.
        /// </summary>
        private static void WriteDimensions(XmlWriter writer, PivotCache2 cache)
        {
            writer.WriteStartElement("dimensions");
            writer.WriteAttributeString("count", cache.Subtotals.Count.ToString(InvariantFormats.Culture));
            foreach (ValidationOptions group in cache.Subtotals)
            {
                writer.WriteStartElement("dimension");
                if (group.IsEnabled)
                {
                    writer.WriteAttributeString("measure", "1");
                }
                if (group.Name != null)
                {
                    writer.WriteAttributeString("name", group.Name);
                }
                if (group.Formula != null)
                {
                    writer.WriteAttributeString("uniqueName", group.Formula);
                }
                if (group.Comment != null)
                {
                    writer.WriteAttributeString("caption", group.Comment);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes measureGroups from the Formats key/value list, using the key as name and the
        /// value as caption, each only when non-null.
        /// </summary>
        private static void WriteMeasureGroups(XmlWriter writer, PivotCache2 cache)
        {
            writer.WriteStartElement("measureGroups");
            writer.WriteAttributeString("count", cache.Formats.Count.ToString(InvariantFormats.Culture));
            foreach (KeyValuePair2 measureGroup in cache.Formats)
            {
                writer.WriteStartElement("measureGroup");
                if (measureGroup.Key != null)
                {
                    writer.WriteAttributeString("name", measureGroup.Key);
                }
                if (measureGroup.Value != null)
                {
                    writer.WriteAttributeString("caption", measureGroup.Value);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes maps from ExtraSettings. Each map gives a measureGroup and a dimension index, and
        /// a negative index is left out.
        /// </summary>
        private static void WriteMaps(XmlWriter writer, PivotCache2 cache)
        {
            writer.WriteStartElement("maps");
            writer.WriteAttributeString("count", cache.ExtraSettings.Count.ToString(InvariantFormats.Culture));
            foreach (RangeBounds map in cache.ExtraSettings)
            {
                writer.WriteStartElement("map");
                if (map.Start >= 0)
                {
                    writer.WriteAttributeString("measureGroup", map.Start.ToString(InvariantFormats.Culture));
                }
                if (map.End >= 0)
                {
                    writer.WriteAttributeString("dimension", map.End.ToString(InvariantFormats.Culture));
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes one pivotArea: flag attributes, then an optional references child, then raw
        /// trailing XML from Name. field is left out for -1 and type for Normal mode. axis is
        /// normally left out for the AxisValues and Hidden kinds, but writeAxis forces it on;
        /// WriteFormats passes true. Flags default to off except dataOnly and outline, which are
        /// written only as '0'.
        /// </summary>
        private static void WritePivotArea(XmlWriter writer, FilterSettings area, bool writeAxis = false)
        {
            writer.WriteStartElement("pivotArea");
            if (area.Depth != -1)
            {
                writer.WriteAttributeString("field", area.Depth.ToString());
            }
            if (area.Mode != PivotViewMode.Normal)
            {
                writer.WriteAttributeString("type", StringHelper.ToCamelCase(area.Mode.ToString()));
            }
            if (!area.IsEnabled)
            {
                writer.WriteAttributeString("dataOnly", "0");
            }
            if (area.IsHidden)
            {
                writer.WriteAttributeString("labelOnly", "1");
            }
            if (area.IsCollapsed)
            {
                writer.WriteAttributeString("grandRow", "1");
            }
            if (area.IsTotal)
            {
                writer.WriteAttributeString("grandCol", "1");
            }
            if (area.IsSubtotal)
            {
                writer.WriteAttributeString("cacheIndex", "1");
            }
            if (!area.IsAutoSize)
            {
                writer.WriteAttributeString("outline", "0");
            }
            if (area.IsRepeated)
            {
                writer.WriteAttributeString("collapsedLevelsAreSubtotals", "1");
            }
            // Any kind other than AxisValues and Hidden is written as its camel-cased name. Those
            // two kinds are written only when writeAxis is true.
            if (writeAxis || (area.Kind != PivotFieldAxis.AxisValues && area.Kind != PivotFieldAxis.Hidden))
            {
                writer.WriteAttributeString("axis", StringHelper.ToCamelCase(area.Kind.ToString()));
            }
            // fieldPosition accepts 0, so only a negative Index is dropped.
            if (area.Index >= 0)
            {
                writer.WriteAttributeString("fieldPosition", area.Index.ToString(InvariantFormats.Culture));
            }
            if (area.Caption != null)
            {
                // offset takes its text from Caption verbatim.
                writer.WriteAttributeString("offset", area.Caption);
            }
            // references is written only when there are items, with one reference per item.
            if (area.Items.Count > 0)
            {
                writer.WriteStartElement("references");
                writer.WriteAttributeString("count", area.Items.Count.ToString(InvariantFormats.Culture));
                foreach (FilterItem reference in area.Items)
                {
                    writer.WriteStartElement("reference");
                    // Only -1 leaves out the reference's field attribute; other negative values
                    // are still written.
                    if (reference.Position != -1)
                    {
                        writer.WriteAttributeString("field", reference.Position.ToString(InvariantFormats.Culture));
                    }
                    // count is written even for an empty Values list, giving count="0" and no x
                    // children.
                    writer.WriteAttributeString("count", reference.Values.Count.ToString(InvariantFormats.Culture));
                    if (reference.IsExcluded)
                    {
                        writer.WriteAttributeString("avgSubtotal", "1");
                    }
                    if (reference.IsTop)
                    {
                        writer.WriteAttributeString("byPosition", "1");
                    }
                    if (reference.IsBottom)
                    {
                        writer.WriteAttributeString("countASubtotal", "1");
                    }
                    if (reference.IsFirst)
                    {
                        writer.WriteAttributeString("countSubtotal", "1");
                    }
                    if (reference.IsLast)
                    {
                        writer.WriteAttributeString("defaultSubtotal", "1");
                    }
                    if (reference.IsNullable)
                    {
                        writer.WriteAttributeString("maxSubtotal", "1");
                    }
                    if (reference.IsEmpty)
                    {
                        writer.WriteAttributeString("minSubtotal", "1");
                    }
                    if (reference.IsSelected)
                    {
                        writer.WriteAttributeString("productSubtotal", "1");
                    }
                    if (reference.IsRange)
                    {
                        writer.WriteAttributeString("relative", "1");
                    }
                    // selected is written only as '0'. The other reference flags are written only
                    // as '1'.
                    if (!reference.IsVisible)
                    {
                        writer.WriteAttributeString("selected", "0");
                    }
                    if (reference.IsLocked)
                    {
                        writer.WriteAttributeString("stdDevPSubtotal", "1");
                    }
                    if (reference.IsDefault)
                    {
                        writer.WriteAttributeString("stdDevSubtotal", "1");
                    }
                    if (reference.IsFixed)
                    {
                        writer.WriteAttributeString("sumSubtotal", "1");
                    }
                    if (reference.IsGrouped)
                    {
                        writer.WriteAttributeString("varPSubtotal", "1");
                    }
                    if (reference.IsExpanded)
                    {
                        writer.WriteAttributeString("varSubtotal", "1");
                    }
                    // One x element per value, in list order, each holding the index in v.
                    foreach (int value in reference.Values)
                    {
                        writer.WriteStartElement("x");
                        writer.WriteAttributeString("v", value.ToString(InvariantFormats.Culture));
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            // Name is raw XML and goes last, after references.
            if (area.Name != null)
            {
                writer.WriteRaw(area.Name);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes pivotCacheRecordsN.xml for each tracked cache, numbered as in
        /// WritePivotCacheDefinitions. Each row in ItemIndexTable.Groups is a list of per-field
        /// values in field order. For an IsRemoved field the value is an index into the sharedItems
        /// that WriteCacheFields listed. For other fields it selects an entry that is written
        /// inline as a full shared item. Example: row [2, 0], with field 0 removed and field 1
        /// holding three entries, gives an x element with v="2", then field 1's entry 0.
        /// </summary>
        public static void WritePivotCacheRecords(IPackageArchive archive, WorkbookDocument document)
        {
            int cacheIndex = 1;
            using (IEnumerator<PivotCache2> enumerator = ((TableRangeTracker)document.ObjectHelper).TrackedRanges.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    PivotCache2 current = enumerator.Current;
                    // Example: the third cache writes xl/pivotCache/pivotCacheRecords3.xml, the
                    // rId1 target in pivotCacheDefinition3.xml.rels.
                    string entryName = "xl/pivotCache/pivotCacheRecords" + cacheIndex.ToString() + ".xml";
                    IPackageEntry entry = archive.GetEntry(entryName);
                    XmlWriterSettings settings = new XmlWriterSettings
                    {
                        Encoding = new UTF8Encoding()
                    };
                    using (System.IO.Stream stream = entry.OpenStream())
                    {
                        using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
                        {
                            xmlWriter.WriteStartDocument(true);
                            xmlWriter.WriteStartElement("pivotCacheRecords", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
                            xmlWriter.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
                            // count equals the recordCount written on the matching definition.
                            xmlWriter.WriteAttributeString("count", current.ItemIndexTable.Groups.Count.ToString(InvariantFormats.Culture));
                            foreach (List<int> list in current.ItemIndexTable.Groups)
                            {
                                // One r element per row, in table order.
                                xmlWriter.WriteStartElement("r");
                                // A value's position in the row ties it to a field: the k-th value
                                // belongs to Fields[k].
                                int fieldIndex = 0;
                                foreach (int item in list)
                                {
                                    PivotField field = current.Fields[fieldIndex];
                                    // Removed fields point at their shared item by index. Other
                                    // fields write the entry inline. A value not below the entry
                                    // count writes nothing for that field, so that row then has
                                    // fewer children than there are fields.
                                    if (field.IsRemoved)
                                    {
                                        xmlWriter.WriteStartElement("x");
                                        xmlWriter.WriteAttributeString("v", item.ToString(InvariantFormats.Culture));
                                        xmlWriter.WriteEndElement();
                                    }
                                    else if (field.Entries.Count > item)
                                    {
                                        PivotXmlWriter.WriteSharedItem(xmlWriter, field.Entries[item]);
                                    }
                                    fieldIndex++;
                                }
                                xmlWriter.WriteEndElement();
                            }
                            xmlWriter.WriteEndElement();
                            xmlWriter.WriteEndDocument();
                        }
                    }
                    cacheIndex++;
                }
            }
        }
        /// <summary>
        /// Writes one relationships part per pivot table, numbering tables from 1 across all sheets
        /// in EnumerateSheets order. WritePivotTables uses the same order, so pivotTableN.xml.rels
        /// belongs to pivotTableN.xml. Each part holds a single rId1 relationship to the table's
        /// cache definition.
        /// </summary>
        public static void WritePivotTableRelationships(IPackageArchive archive, WorkbookDocument document)
        {
            // Counted across sheets and never reset per sheet. Example: two tables on the first
            // sheet and one on the second are numbered 1, 2 and 3.
            int tableIndex = 1;
            // false is passed to EnumerateSheets here as in WritePivotTables. Both must walk the
            // same sheets, or table numbers will not match.
            foreach (Worksheet3 worksheet in document.EnumerateSheets(false))
            {
                foreach (PivotTable2 pivotTable in ((PivotTableManager)worksheet.DataTables).Tables)
                {
                    string entryName = "xl/pivotTables/_rels/pivotTable" + tableIndex.ToString() + ".xml.rels";
                    IPackageEntry entry = archive.GetEntry(entryName);
                    XmlWriterSettings settings = new XmlWriterSettings
                    {
                        Encoding = new UTF8Encoding()
                    };
                    int relationshipId = 1;
                    using (System.IO.Stream stream = entry.OpenStream())
                    {
                        using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
                        {
                            xmlWriter.WriteStartDocument(true);
                            xmlWriter.WriteStartElement("Relationships", "http://schemas.openxmlformats.org/package/2006/relationships");
                            xmlWriter.WriteStartElement("Relationship");
                            xmlWriter.WriteAttributeString("Id", "rId" + relationshipId.ToString());
                            relationshipId++;
                            xmlWriter.WriteAttributeString("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotCacheDefinition");
                            int cacheIndex = 1;
                            // The target number is the cache's zero-based position in the tracked
                            // list plus one, matching WritePivotCacheDefinitions. Example: a table
                            // whose CacheDefinition sits at index 2 points to
                            // ../pivotCache/pivotCacheDefinition3.xml.
                            cacheIndex += ((TableRangeTracker)document.ObjectHelper).TrackedRanges.IndexOf(pivotTable.CacheDefinition);
                            xmlWriter.WriteAttributeString("Target", "../pivotCache/pivotCacheDefinition" + cacheIndex.ToString() + ".xml");
                            xmlWriter.WriteEndElement();
                            xmlWriter.WriteEndElement();
                            xmlWriter.WriteEndDocument();
                        }
                    }
                    tableIndex++;
                }
            }
        }
        /// <summary>
        /// Writes pivotTableN.xml for every pivot table on every sheet, numbered from 1 in the same
        /// order as WritePivotTableRelationships. When a table has an active snapshot, the snapshot
        /// supplies all content except the extension list, which comes from the live table. The
        /// snapshot flag is then cleared, so the next save writes the live table. Root attributes
        /// come first, then the children in pivotTableDefinition schema order.
        /// </summary>
        public static void WritePivotTables(IPackageArchive archive, WorkbookDocument document)
        {
            int tableIndex = 1;
            foreach (Worksheet3 worksheet in document.EnumerateSheets(false))
            {
                foreach (PivotTable2 pivotTable in ((PivotTableManager)worksheet.DataTables).Tables)
                {
                    PivotTable2 source = pivotTable;
                    // Only what gets serialized changes here; the pivotTable variable still refers
                    // to the live table for the extensions and the flag reset below.
                    if (pivotTable.IsSnapshotActive)
                    {
                        source = source.Snapshot;
                    }
                    string entryName = "xl/pivotTables/pivotTable" + tableIndex.ToString() + ".xml";
                    IPackageEntry entry = archive.GetEntry(entryName);
                    XmlWriterSettings settings = new XmlWriterSettings
                    {
                        Encoding = new UTF8Encoding()
                    };
                    using (System.IO.Stream stream = entry.OpenStream())
                    {
                        using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
                        {
                            xmlWriter.WriteStartDocument(true);
                            xmlWriter.WriteStartElement("pivotTableDefinition", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
                            // Root attributes must be written before WriteLocation adds the first
                            // child element.
                            PivotXmlWriter.WritePivotTableAttributes(xmlWriter, document, source);
                            PivotXmlWriter.WriteLocation(xmlWriter, source);
                            // Each call from here on writes one child, or nothing when its source
                            // list is empty. The order follows the schema sequence, so a moved
                            // call would produce elements out of order.
                            PivotXmlWriter.WritePivotFields(xmlWriter, source);
                            PivotXmlWriter.WriteRowFields(xmlWriter, source);
                            PivotXmlWriter.WriteRowItems(xmlWriter, source);
                            PivotXmlWriter.WriteColFields(xmlWriter, source);
                            PivotXmlWriter.WriteColItems(xmlWriter, source);
                            PivotXmlWriter.WritePageFields(xmlWriter, source);
                            PivotXmlWriter.WriteDataFields(xmlWriter, source);
                            PivotXmlWriter.WriteFormats(xmlWriter, source);
                            PivotXmlWriter.WriteConditionalFormats(xmlWriter, source);
                            PivotXmlWriter.WriteChartFormats(xmlWriter, source);
                            PivotXmlWriter.WritePivotHierarchies(xmlWriter, source);
                            PivotXmlWriter.WriteStyleInfo(xmlWriter, source);
                            PivotXmlWriter.WriteFilters(xmlWriter, source);
                            // Called twice: true writes the row usage list, then false writes the
                            // column list.
                            PivotXmlWriter.WriteHierarchiesUsage(xmlWriter, source, true);
                            PivotXmlWriter.WriteHierarchiesUsage(xmlWriter, source, false);
                            // Extensions read the live table, not the snapshot.
                            PivotXmlWriter.WritePivotTableExtensions(xmlWriter, pivotTable);
                            xmlWriter.WriteEndElement();
                            xmlWriter.WriteEndDocument();
                        }
                    }
                    tableIndex++;
                    // Cleared only after the part has been fully written, so an active snapshot is
                    // used for this save and not the next one.
                    if (pivotTable.IsSnapshotActive)
                    {
                        pivotTable.IsSnapshotActive = false;
                    }
                }
            }
        }
        /// <summary>
        /// Writes the table's extLst. The first ext block appears only when at least one of
        /// PrintTitles, PrintHeaders, PageOrderLabel or DataSourceName is set, and inside it each
        /// attribute follows its own condition, with empty strings counting as unset. The second
        /// ext block is always written, with SubtotalsOnTopDefault="0" only when EnableSort is
        /// false. Both prefixed children rely on the xmlns attribute written on their ext parent.
        /// </summary>
        private static void WritePivotTableExtensions(XmlWriter writer, PivotTable2 pivotTable)
        {
            writer.WriteStartElement("extLst");
            if (pivotTable.PrintTitles || pivotTable.PrintHeaders || !string.IsNullOrEmpty(pivotTable.PageOrderLabel) || !string.IsNullOrEmpty(pivotTable.DataSourceName))
            {
                writer.WriteStartElement("ext");
                // A fixed identifier for this extension kind, written verbatim, as is the uri of
                // the second block.
                writer.WriteAttributeString("uri", "{962EF5D1-5CA2-4c93-8EF4-DBF5C05439D2}");
                writer.WriteAttributeString("xmlns", "x14", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
                writer.WriteStartElement("x14", "pivotTableDefinition", null);
                if (pivotTable.PrintHeaders)
                {
                    writer.WriteAttributeString("fillDownLabelsDefault", "1");
                }
                if (pivotTable.PrintTitles)
                {
                    writer.WriteAttributeString("hideValuesRow", "1");
                }
                if (!string.IsNullOrEmpty(pivotTable.PageOrderLabel))
                {
                    writer.WriteAttributeString("altText", pivotTable.PageOrderLabel);
                }
                if (!string.IsNullOrEmpty(pivotTable.DataSourceName))
                {
                    writer.WriteAttributeString("altTextSummary", pivotTable.DataSourceName);
                }
                // Declares the xm prefix on the x14 element after its other attributes.
                writer.WriteAttributeString("xmlns", "xm", null, "http://schemas.microsoft.com/office/excel/2006/main");
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteStartElement("ext");
            writer.WriteAttributeString("uri", "{747A6164-185A-40DC-8AA5-F01512510D54}");
            writer.WriteAttributeString("xmlns", "xpdl", null, "http://schemas.microsoft.com/office/spreadsheetml/2016/pivotdefaultlayout");
            writer.WriteStartElement("xpdl", "pivotTableDefinition16", null);
            if (!pivotTable.EnableSort)
            {
                writer.WriteAttributeString("SubtotalsOnTopDefault", "0");
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            // Closes the extLst opened at the top. The two ends before it close
            // xpdl:pivotTableDefinition16 and its ext.
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes every attribute of pivotTableDefinition. cacheId and dataCaption are always
        /// written, and indent is always written by one branch or the other. All other attributes
        /// are conditional: each flag appears only for its non-default value, and each number only
        /// when it passes its range check.
        /// </summary>
        private static void WritePivotTableAttributes(XmlWriter writer, WorkbookDocument document, PivotTable2 pivotTable)
        {
            if (pivotTable.DataHeader != null)
            {
                writer.WriteAttributeString("name", pivotTable.DataHeader);
            }
            // cacheId comes from the table's CacheIndex, not from the part number computed from
            // the tracked list.
            writer.WriteAttributeString("cacheId", pivotTable.CacheIndex.ToString(InvariantFormats.Culture));
            if (!pivotTable.ShowColHeaders)
            {
                writer.WriteAttributeString("applyNumberFormats", "0");
            }
            if (!pivotTable.ShowGrandTotalsCol)
            {
                writer.WriteAttributeString("applyBorderFormats", "0");
            }
            if (!pivotTable.ShowRowHeaders)
            {
                writer.WriteAttributeString("applyFontFormats", "0");
            }
            if (!pivotTable.ShowFieldButtons)
            {
                writer.WriteAttributeString("applyPatternFormats", "0");
            }
            if (!pivotTable.ShowGrandTotalsRow)
            {
                writer.WriteAttributeString("applyAlignmentFormats", "0");
            }
            if (pivotTable.RepeatItemLabels)
            {
                writer.WriteAttributeString("applyWidthHeightFormats", "1");
            }
            writer.WriteAttributeString("dataCaption", pivotTable.ValuesCaption);
            // grandTotalCaption is left out only when the text equals "Grand Total" exactly, by
            // case-sensitive ordinal comparison. Any other text is written.
            if (!"Grand Total".Equals(pivotTable.NumberFormat))
            {
                writer.WriteAttributeString("grandTotalCaption", pivotTable.NumberFormat);
            }
            if (pivotTable.Comment != null)
            {
                writer.WriteAttributeString("errorCaption", pivotTable.Comment);
            }
            if (pivotTable.AutoResize)
            {
                writer.WriteAttributeString("showError", "1");
            }
            if (pivotTable.Separator != null)
            {
                writer.WriteAttributeString("missingCaption", pivotTable.Separator);
            }
            if (!pivotTable.ShowErrors)
            {
                writer.WriteAttributeString("showMissing", "0");
            }
            if (pivotTable.MaxItemCount > 0u)
            {
                writer.WriteAttributeString("updatedVersion", pivotTable.MaxItemCount.ToString(InvariantFormats.Culture));
            }
            // Same rule as on the cache definition: a positive value no greater than PageSize,
            // which is written as createdVersion. Example: PageSize 6 with IndentSpacing 6 is
            // written, while IndentSpacing 7 is not.
            if (pivotTable.IndentSpacing > 0u && pivotTable.IndentSpacing <= pivotTable.PageSize)
            {
                writer.WriteAttributeString("minRefreshableVersion", pivotTable.IndentSpacing.ToString(InvariantFormats.Culture));
            }
            if (pivotTable.IsTabular)
            {
                writer.WriteAttributeString("printDrill", "1");
            }
            if (!pivotTable.ShowRowGrandTotals)
            {
                writer.WriteAttributeString("showDrill", "0");
            }
            if (!pivotTable.ShowTotalColumn)
            {
                writer.WriteAttributeString("showDataTips", "0");
            }
            if (!pivotTable.ShowEmptyRows)
            {
                writer.WriteAttributeString("enableDrill", "0");
            }
            if (!pivotTable.ShowEmptyItems)
            {
                writer.WriteAttributeString("preserveFormatting", "0");
            }
            if (pivotTable.IsMultiSelect)
            {
                writer.WriteAttributeString("useAutoFormatting", "1");
            }
            if (pivotTable.Indent > 0u)
            {
                writer.WriteAttributeString("pageWrap", pivotTable.Indent.ToString(InvariantFormats.Culture));
            }
            if (pivotTable.CompactRows)
            {
                writer.WriteAttributeString("pageOverThenDown", "1");
            }
            if (!pivotTable.ShowSubtotalsAtTop)
            {
                writer.WriteAttributeString("rowGrandTotals", "0");
            }
            if (!pivotTable.ShowAxisData)
            {
                writer.WriteAttributeString("colGrandTotals", "0");
            }
            if (pivotTable.IsOutline)
            {
                writer.WriteAttributeString("itemPrintTitles", "1");
            }
            if (pivotTable.EnableHighlight)
            {
                writer.WriteAttributeString("fieldPrintTitles", "1");
            }
            if (pivotTable.ShowFieldNames)
            {
                writer.WriteAttributeString("mergeItem", "1");
            }
            // createdVersion is written only when positive.
            if (pivotTable.PageSize > 0u)
            {
                writer.WriteAttributeString("createdVersion", pivotTable.PageSize.ToString(InvariantFormats.Culture));
            }
            // indent is always written. A negative filterPageIndex becomes 127, and any other
            // value is written as it is. Example: -1 gives indent="127" and 0 gives indent="0".
            if (pivotTable.filterPageIndex < 0)
            {
                writer.WriteAttributeString("indent", "127");
            }
            else if (pivotTable.filterPageIndex >= 0)
            {
                writer.WriteAttributeString("indent", pivotTable.filterPageIndex.ToString(InvariantFormats.Culture));
            }
            if (pivotTable.AutoFormat)
            {
                writer.WriteAttributeString("asteriskTotals", "1");
            }
            if (pivotTable.DefaultIndex > 0)
            {
                writer.WriteAttributeString("autoFormatId", pivotTable.DefaultIndex.ToString(InvariantFormats.Culture));
            }
            if (pivotTable.DataCaption != null)
            {
                writer.WriteAttributeString("colHeaderCaption", pivotTable.DataCaption);
            }
            if (!pivotTable.SingleValueAxis)
            {
                writer.WriteAttributeString("compact", "0");
            }
            if (!pivotTable.DefaultExpand)
            {
                writer.WriteAttributeString("compactData", "0");
            }
            if (pivotTable.HasDataOnColumns)
            {
                writer.WriteAttributeString("dataOnRows", "1");
            }
            if (pivotTable.DataPosition > 0)
            {
                writer.WriteAttributeString("dataPosition", pivotTable.DataPosition.ToString(InvariantFormats.Culture));
            }
            if (pivotTable.UseCustomSort)
            {
                writer.WriteAttributeString("disableFieldList", "1");
            }
            if (pivotTable.RepeatRowLabels)
            {
                writer.WriteAttributeString("editData", "1");
            }
            if (!pivotTable.ShowEmptyCols)
            {
                writer.WriteAttributeString("enableFieldProperties", "0");
            }
            if (!pivotTable.FillBlankCells)
            {
                writer.WriteAttributeString("enableWizard", "0");
            }
            if (pivotTable.HasColumnHeaders)
            {
                writer.WriteAttributeString("gridDropZones", "1");
            }
            if (pivotTable.HasRowHeaders)
            {
                writer.WriteAttributeString("immersive", "1");
            }
            if (pivotTable.ShowButtonRow)
            {
                writer.WriteAttributeString("mdxSubqueries", "1");
            }
            if (!pivotTable.ShowDataCaption)
            {
                writer.WriteAttributeString("showHeaders", "0");
            }
            if (pivotTable.ShowDrillIndicators)
            {
                writer.WriteAttributeString("outline", "1");
            }
            if (pivotTable.MergeLabels)
            {
                writer.WriteAttributeString("outlineData", "1");
            }
            if (!pivotTable.AutoFit)
            {
                writer.WriteAttributeString("multipleFieldFilters", "0");
            }
            if (pivotTable.PageOrder > 0)
            {
                writer.WriteAttributeString("chartFormat", pivotTable.PageOrder.ToString(InvariantFormats.Culture));
            }
            if (pivotTable.EnableRefresh)
            {
                writer.WriteAttributeString("fieldListSortAscending", "1");
            }
            if (!pivotTable.AutoSort)
            {
                writer.WriteAttributeString("customListSort", "0");
            }
            if (pivotTable.PageFieldCaption != null)
            {
                writer.WriteAttributeString("pageStyle", pivotTable.PageFieldCaption);
            }
            if (pivotTable.ShowRepeatedLabels)
            {
                writer.WriteAttributeString("published", "1");
            }
            if (pivotTable.SubtotalCaption != null)
            {
                writer.WriteAttributeString("rowHeaderCaption", pivotTable.SubtotalCaption);
            }
            if (!pivotTable.AllowMultipleFilters)
            {
                writer.WriteAttributeString("showCalcMbrs", "0");
            }
            if (!pivotTable.ShowTotalRow)
            {
                writer.WriteAttributeString("showDataDropDown", "0");
            }
            if (!pivotTable.ShowColGrandTotals)
            {
                writer.WriteAttributeString("showDropZones", "0");
            }
            if (!pivotTable.ShowPageFieldList)
            {
                writer.WriteAttributeString("showEmptyCol", "0");
            }
            if (!pivotTable.ShowCaption)
            {
                writer.WriteAttributeString("showEmptyRow", "0");
            }
            if (!pivotTable.ShowTitle)
            {
                writer.WriteAttributeString("showItems", "0");
            }
            if (!pivotTable.ShowAltText)
            {
                writer.WriteAttributeString("showMemberPropertyTips", "0");
            }
            if (!pivotTable.ShowBlankRows)
            {
                writer.WriteAttributeString("showMultipleLabel", "0");
            }
            if (pivotTable.ShowBlankCols)
            {
                writer.WriteAttributeString("subtotalHiddenItems", "1");
            }
            if (pivotTable.DisplayName != null)
            {
                writer.WriteAttributeString("tag", pivotTable.DisplayName);
            }
            if (pivotTable.EmptyCellText != null)
            {
                writer.WriteAttributeString("vacatedStyle", pivotTable.EmptyCellText);
            }
            if (!pivotTable.ShowEmptyHeaders)
            {
                writer.WriteAttributeString("visualTotals", "0");
            }
        }
        /// <summary>
        /// Writes location with the table's range text as ref. firstHeaderRow, firstDataRow and
        /// firstDataCol are kept when not negative, and the two page counts only when positive.
        /// </summary>
        private static void WriteLocation(XmlWriter writer, PivotTable2 pivotTable)
        {
            writer.WriteStartElement("location");
            writer.WriteAttributeString("ref", pivotTable.Bounds.ToString());
            if (pivotTable.TopLeftWidth >= 0u)
            {
                writer.WriteAttributeString("firstHeaderRow", pivotTable.TopLeftWidth.ToString(InvariantFormats.Culture));
            }
            if (pivotTable.RowLabelWidth >= 0u)
            {
                writer.WriteAttributeString("firstDataRow", pivotTable.RowLabelWidth.ToString(InvariantFormats.Culture));
            }
            if (pivotTable.ColLabelHeight >= 0u)
            {
                writer.WriteAttributeString("firstDataCol", pivotTable.ColLabelHeight.ToString(InvariantFormats.Culture));
            }
            if (pivotTable.RowLevelCount > 0u)
            {
                writer.WriteAttributeString("rowPageCount", pivotTable.RowLevelCount.ToString(InvariantFormats.Culture));
            }
            if (pivotTable.ColLevelCount > 0u)
            {
                writer.WriteAttributeString("colPageCount", pivotTable.ColLevelCount.ToString(InvariantFormats.Culture));
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes pivotFields with one pivotField per entry of PivotFields, in order. Each field
        /// gets its attributes first. items follows unless the collection is empty or the field
        /// sits on the AxisValues axis, then an optional autoSortScope, then an x14 extension when
        /// ShowSubtotalsInline is set.
        /// </summary>
        private static void WritePivotFields(XmlWriter writer, PivotTable2 pivotTable)
        {
            writer.WriteStartElement("pivotFields");
            writer.WriteAttributeString("count", pivotTable.PivotFields.Count.ToString(InvariantFormats.Culture));
            foreach (PivotField2 field in pivotTable.PivotFields)
            {
                writer.WriteStartElement("pivotField");
                PivotXmlWriter.WritePivotFieldAttributes(writer, field);
                if (field.ItemCollection.Count > 0 && field.Axis != PivotFieldAxis.AxisValues)
                {
                    writer.WriteStartElement("items");
                    writer.WriteAttributeString("count", field.ItemCollection.Count.ToString(InvariantFormats.Culture));
                    foreach (PivotItem3 item in field.ItemCollection)
                    {
                        writer.WriteStartElement("item");
                        // d is checked only for hidden items, so a filtered item that is not
                        // hidden gets neither c nor d.
                        if (item.IsHidden)
                        {
                            writer.WriteAttributeString("c", "1");
                            if (item.IsFiltered)
                            {
                                writer.WriteAttributeString("d", "1");
                            }
                        }
                        // e is written only as '0'. The other item flags are written only as '1'.
                        if (!item.IsIncluded)
                        {
                            writer.WriteAttributeString("e", "0");
                        }
                        if (item.IsCellFlagged)
                        {
                            writer.WriteAttributeString("f", "1");
                        }
                        if (item.Selected)
                        {
                            writer.WriteAttributeString("h", "1");
                        }
                        if (item.IsManual)
                        {
                            writer.WriteAttributeString("m", "1");
                        }
                        if (item.Label != null)
                        {
                            writer.WriteAttributeString("n", item.Label);
                        }
                        if (item.IsDefault)
                        {
                            writer.WriteAttributeString("s", "1");
                        }
                        if (!item.Visible)
                        {
                            writer.WriteAttributeString("sd", "0");
                        }
                        // An item writes either t or x, never both. A non-Index type writes its
                        // camel-cased name as t, and an Index item writes its position as x.
                        if (item.Source != PivotSubtotalType.Index)
                        {
                            writer.WriteAttributeString("t", StringHelper.ToCamelCase(item.Source.ToString()));
                        }
                        else
                        {
                            writer.WriteAttributeString("x", item.Index.ToString(InvariantFormats.Culture));
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                // autoSortScope wraps a single pivotArea, written without forcing its axis
                // attribute.
                if (field.Layout != null)
                {
                    writer.WriteStartElement("autoSortScope");
                    PivotXmlWriter.WritePivotArea(writer, field.Layout, false);
                    writer.WriteEndElement();
                }
                // The extension carries fillDownLabels="1" and no other attribute. Its x14 prefix
                // is declared on ext before the child starts.
                if (field.ShowSubtotalsInline)
                {
                    writer.WriteStartElement("extLst");
                    writer.WriteStartElement("ext");
                    writer.WriteAttributeString("uri", "{2946ED86-A175-432a-8AC1-64E0C546D7DE}");
                    writer.WriteAttributeString("xmlns", "x14", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
                    writer.WriteStartElement("x14", "pivotField", null);
                    writer.WriteAttributeString("fillDownLabels", "1");
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes the pivotField attributes. name appears only when CustomName differs from
        /// SourceName, and axis follows the same rule as in WritePivotArea. numFmtId and rankBy
        /// treat negative values as unset, itemPageCount is left out at 10, and sortType at Manual.
        /// Flags that default to on are written only as '0', the rest only as '1'.
        /// </summary>
        private static void WritePivotFieldAttributes(XmlWriter writer, PivotField2 field)
        {
            if (!field.CustomName.Equals(field.SourceName))
            {
                writer.WriteAttributeString("name", field.CustomName);
            }
            // AxisValues and Hidden write no axis attribute. Any other kind is camel-cased.
            if (field.Axis != PivotFieldAxis.AxisValues && field.Axis != PivotFieldAxis.Hidden)
            {
                writer.WriteAttributeString("axis", StringHelper.ToCamelCase(field.Axis.ToString()));
            }
            if (field.IsCollapsed)
            {
                writer.WriteAttributeString("allDrilled", "1");
            }
            if (field.IsFiltered)
            {
                writer.WriteAttributeString("autoShow", "1");
            }
            if (field.IsDataField)
            {
                writer.WriteAttributeString("dataField", "1");
            }
            if (!field.ShowTotalsRow)
            {
                writer.WriteAttributeString("compact", "0");
            }
            // numFmtId accepts 0; only negative ids are left out.
            if (field.NumberFormatId >= 0)
            {
                writer.WriteAttributeString("numFmtId", field.NumberFormatId.ToString(InvariantFormats.Culture));
            }
            if (!field.ColumnTotalsEnabled)
            {
                writer.WriteAttributeString("outline", "0");
            }
            if (!field.AutoRefresh)
            {
                writer.WriteAttributeString("subtotalTop", "0");
            }
            if (field.IsStale)
            {
                writer.WriteAttributeString("multipleItemSelectionAllowed", "1");
            }
            if (!field.ShowRowGrandTotals)
            {
                writer.WriteAttributeString("showAll", "0");
            }
            if (field.ShowEmptyRows)
            {
                writer.WriteAttributeString("insertBlankRow", "1");
            }
            if (field.IsOutline)
            {
                writer.WriteAttributeString("insertPageBreak", "1");
            }
            if (field.RepeatLabels)
            {
                writer.WriteAttributeString("includeNewItemsInFilter", "1");
            }
            if (field.SumSubtotal)
            {
                writer.WriteAttributeString("sumSubtotal", "1");
            }
            if (field.CountSubtotal)
            {
                writer.WriteAttributeString("countASubtotal", "1");
            }
            if (field.AverageSubtotal)
            {
                writer.WriteAttributeString("avgSubtotal", "1");
            }
            if (field.MaxSubtotal)
            {
                writer.WriteAttributeString("maxSubtotal", "1");
            }
            if (field.MinSubtotal)
            {
                writer.WriteAttributeString("minSubtotal", "1");
            }
            if (field.ProductSubtotal)
            {
                writer.WriteAttributeString("productSubtotal", "1");
            }
            if (field.CountNumsSubtotal)
            {
                writer.WriteAttributeString("countSubtotal", "1");
            }
            if (field.StdDevSubtotal)
            {
                writer.WriteAttributeString("stdDevSubtotal", "1");
            }
            if (field.StdDevPSubtotal)
            {
                writer.WriteAttributeString("stdDevPSubtotal", "1");
            }
            if (field.IsSorted)
            {
                writer.WriteAttributeString("dataSourceSort", "1");
            }
            if (field.HasCustomSort)
            {
                writer.WriteAttributeString("defaultAttributeDrillState", "1");
            }
            if (!field.CanHide)
            {
                writer.WriteAttributeString("dragOff", "0");
            }
            if (!field.CanMoveToCols)
            {
                writer.WriteAttributeString("dragToCol", "0");
            }
            if (!field.CanMoveToValues)
            {
                writer.WriteAttributeString("dragToData", "0");
            }
            if (!field.CanMoveToPage)
            {
                writer.WriteAttributeString("dragToPage", "0");
            }
            if (!field.CanMoveToRows)
            {
                writer.WriteAttributeString("dragToRow", "0");
            }
            if (field.ShowAllItems)
            {
                writer.WriteAttributeString("hiddenLevel", "1");
            }
            if (field.ShowDetail)
            {
                writer.WriteAttributeString("hideNewItems", "1");
            }
            // Example: an ItemLimit of 10 writes nothing, while 20 writes itemPageCount="20".
            if (field.ItemLimit != 10)
            {
                writer.WriteAttributeString("itemPageCount", field.ItemLimit.ToString(InvariantFormats.Culture));
            }
            if (field.IsAutoSort)
            {
                writer.WriteAttributeString("measureFilter", "1");
            }
            if (field.HasNumberFormat)
            {
                writer.WriteAttributeString("nonAutoSortDefault", "1");
            }
            if (field.IsInsertedBlank)
            {
                writer.WriteAttributeString("serverField", "1");
            }
            if (!field.IsAutoSortEnabled)
            {
                writer.WriteAttributeString("showDropDowns", "0");
            }
            if (field.RepeatItemLabels)
            {
                writer.WriteAttributeString("showPropAsCaption", "1");
            }
            if (field.IsAutoFormat)
            {
                writer.WriteAttributeString("showPropCell", "1");
            }
            if (field.IsRetained)
            {
                writer.WriteAttributeString("showPropTip", "1");
            }
            // Manual is the one sort mode left out; any other is written as its camel-cased name.
            if (field.SortMode != PivotItemSortOrder.Manual)
            {
                writer.WriteAttributeString("sortType", StringHelper.ToCamelCase(field.SortMode.ToString()));
            }
            // rankBy accepts 0; negative values mean unset.
            if (field.GroupIndex >= 0)
            {
                writer.WriteAttributeString("rankBy", field.GroupIndex.ToString(InvariantFormats.Culture));
            }
            if (!field.IsAutomaticSubtotal)
            {
                writer.WriteAttributeString("defaultSubtotal", "0");
            }
            if (field.Caption != null)
            {
                writer.WriteAttributeString("subtotalCaption", field.Caption);
            }
            if (!field.IsVisibleFlag)
            {
                writer.WriteAttributeString("topAutoShow", "0");
            }
            if (field.Comment != null)
            {
                writer.WriteAttributeString("uniqueMemberProperty", field.Comment);
            }
            if (field.VarSubtotal)
            {
                writer.WriteAttributeString("varSubtotal", "1");
            }
            if (field.VarPSubtotal)
            {
                writer.WriteAttributeString("varPSubtotal", "1");
            }
        }
        /// <summary>
        /// Writes rowFields with one field element per index in the list. With no indexes nothing
        /// is written, not even an empty element.
        /// </summary>
        private static void WriteRowFields(XmlWriter writer, PivotTable2 pivotTable)
        {
            if (pivotTable.ColAxisFields.Count > 0)
            {
                writer.WriteStartElement("rowFields");
                writer.WriteAttributeString("count", pivotTable.ColAxisFields.Count.ToString(InvariantFormats.Culture));
                foreach (int value in pivotTable.ColAxisFields)
                {
                    writer.WriteStartElement("field");
                    writer.WriteAttributeString("x", value.ToString(InvariantFormats.Culture));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes rowItems, one i element per entry through WriteItem. A null or empty list writes
        /// nothing.
        /// </summary>
        private static void WriteRowItems(XmlWriter writer, PivotTable2 pivotTable)
        {
            List<PivotFieldSettings> rowItems = pivotTable.RowItems;
            if (rowItems != null && rowItems.Count > 0)
            {
                writer.WriteStartElement("rowItems");
                writer.WriteAttributeString("count", rowItems.Count.ToString(InvariantFormats.Culture));
                foreach (PivotFieldSettings item in rowItems)
                {
                    PivotXmlWriter.WriteItem(writer, item);
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes one i element: t unless Placement is Index, r when Position is positive, i when
        /// LevelIndex is positive, then one x child per item index. A zero index gives an x with no
        /// v, which the schema reads as 0. Example: indexes [0, 3] give an empty x followed by an x
        /// with v="3".
        /// </summary>
        private static void WriteItem(XmlWriter writer, PivotFieldSettings item)
        {
            writer.WriteStartElement("i");
            if (item.Placement != PivotSubtotalType.Index)
            {
                writer.WriteAttributeString("t", StringHelper.ToCamelCase(item.Placement.ToString()));
            }
            if (item.Position > 0u)
            {
                writer.WriteAttributeString("r", item.Position.ToString(InvariantFormats.Culture));
            }
            if (item.LevelIndex > 0)
            {
                writer.WriteAttributeString("i", item.LevelIndex.ToString(InvariantFormats.Culture));
            }
            if (item.ItemIndexes.Count > 0)
            {
                foreach (int value in item.ItemIndexes)
                {
                    writer.WriteStartElement("x");
                    if (value > 0)
                    {
                        writer.WriteAttributeString("v", value.ToString(InvariantFormats.Culture));
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes colFields with one field element per index in the list, and nothing when the list
        /// is empty.
        /// </summary>
        private static void WriteColFields(XmlWriter writer, PivotTable2 pivotTable)
        {
            if (pivotTable.RowAxisFields.Count > 0)
            {
                writer.WriteStartElement("colFields");
                writer.WriteAttributeString("count", pivotTable.RowAxisFields.Count.ToString(InvariantFormats.Culture));
                foreach (int value in pivotTable.RowAxisFields)
                {
                    writer.WriteStartElement("field");
                    writer.WriteAttributeString("x", value.ToString(InvariantFormats.Culture));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes colItems, one i element per entry through WriteItem, shared with rowItems. A null
        /// or empty list writes nothing.
        /// </summary>
        private static void WriteColItems(XmlWriter writer, PivotTable2 pivotTable)
        {
            List<PivotFieldSettings> colItems = pivotTable.ColItems;
            if (colItems != null && colItems.Count > 0)
            {
                writer.WriteStartElement("colItems");
                writer.WriteAttributeString("count", colItems.Count.ToString(InvariantFormats.Culture));
                foreach (PivotFieldSettings item in colItems)
                {
                    PivotXmlWriter.WriteItem(writer, item);
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes pageFields, one pageField per entry, and nothing when the list is empty. name and
        /// cap are left out when null. fld, item and hier accept 0 and are dropped only when
        /// negative.
        /// </summary>
        private static void WritePageFields(XmlWriter writer, PivotTable2 pivotTable)
        {
            if (pivotTable.PageFilters.Count > 0)
            {
                writer.WriteStartElement("pageFields");
                writer.WriteAttributeString("count", pivotTable.PageFilters.Count.ToString(InvariantFormats.Culture));
                foreach (CellLabel pageField in pivotTable.PageFilters)
                {
                    writer.WriteStartElement("pageField");
                    if (pageField.Title != null)
                    {
                        writer.WriteAttributeString("name", pageField.Title);
                    }
                    if (pageField.Primary >= 0)
                    {
                        writer.WriteAttributeString("fld", pageField.Primary.ToString(InvariantFormats.Culture));
                    }
                    if (pageField.Name != null)
                    {
                        writer.WriteAttributeString("cap", pageField.Name);
                    }
                    if (pageField.Tertiary >= 0)
                    {
                        writer.WriteAttributeString("item", pageField.Tertiary.ToString(InvariantFormats.Culture));
                    }
                    if (pageField.Secondary >= 0)
                    {
                        writer.WriteAttributeString("hier", pageField.Secondary.ToString(InvariantFormats.Culture));
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes dataFields, and nothing when the list is empty. subtotal is left out for Sum.
        /// fld, baseField, baseItem and numFmtId are left out when negative. showDataAs values fall
        /// into two groups: the first becomes a showDataAs attribute, the second an x14 extension
        /// child. NoAdditionalCalculation writes neither.
        /// </summary>
        private static void WriteDataFields(XmlWriter writer, PivotTable2 pivotTable)
        {
            if (pivotTable.DataFields.Count > 0)
            {
                writer.WriteStartElement("dataFields");
                writer.WriteAttributeString("count", pivotTable.DataFields.Count.ToString(InvariantFormats.Culture));
                foreach (DataFieldModel dataField in pivotTable.DataFields)
                {
                    writer.WriteStartElement("dataField");
                    if (dataField.Name != null)
                    {
                        writer.WriteAttributeString("name", dataField.Name);
                    }
                    if (dataField.FieldIndex >= 0)
                    {
                        writer.WriteAttributeString("fld", dataField.FieldIndex.ToString(InvariantFormats.Culture));
                    }
                    // Sum is the one function left out; any other is written as its camel-cased
                    // name.
                    if (dataField.Function != ConsolidationFunction.Sum)
                    {
                        writer.WriteAttributeString("subtotal", StringHelper.ToCamelCase(dataField.Function.ToString()));
                    }
                    if (dataField.BaseField >= 0)
                    {
                        writer.WriteAttributeString("baseField", dataField.BaseField.ToString(InvariantFormats.Culture));
                    }
                    if (dataField.BaseItem >= 0)
                    {
                        writer.WriteAttributeString("baseItem", dataField.BaseItem.ToString(InvariantFormats.Culture));
                    }
                    if (dataField.NumberFormatId >= 0)
                    {
                        writer.WriteAttributeString("numFmtId", dataField.NumberFormatId.ToString(InvariantFormats.Culture));
                    }
                    if (dataField.ShowDataAs != PivotFieldCalculation.NoAdditionalCalculation)
                    {
                        // The attribute group is written while the dataField start tag is still
                        // open. The extension group adds an extLst child, which is why this switch
                        // is the dataField's last content.
                        switch (dataField.ShowDataAs)
                        {
                            case PivotFieldCalculation.DifferenceFrom:
                            case PivotFieldCalculation.Index:
                            case PivotFieldCalculation.PercentDifferenceFrom:
                            case PivotFieldCalculation.PercentOf:
                            case PivotFieldCalculation.PercentOfColumn:
                            case PivotFieldCalculation.PercentOfRow:
                            case PivotFieldCalculation.PercentOfTotal:
                            case PivotFieldCalculation.RunningTotal:
                                writer.WriteAttributeString("showDataAs", DataFieldModel.ToShowDataAsText(dataField.ShowDataAs));
                                break;
                            // These calculations go to the extension instead of the attribute. A
                            // value in neither group writes nothing.
                            case PivotFieldCalculation.PercentOfParent:
                            case PivotFieldCalculation.PercentOfParentColumn:
                            case PivotFieldCalculation.PercentOfParentRow:
                            case PivotFieldCalculation.PercentRunningTotal:
                            case PivotFieldCalculation.RankAscending:
                            case PivotFieldCalculation.RankDecending:
                                PivotXmlWriter.WriteDataFieldExtension(writer, dataField.ShowDataAs);
                                break;
                        }
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes a dataField extLst whose x14:dataField carries pivotShowAs, with the text from
        /// DataFieldModel.ToShowDataAsText. The x14 prefix is declared on ext first, so the
        /// prefixed child resolves.
        /// </summary>
        private static void WriteDataFieldExtension(XmlWriter writer, PivotFieldCalculation calculation)
        {
            writer.WriteStartElement("extLst");
            writer.WriteStartElement("ext");
            writer.WriteAttributeString("uri", "{E15A36E0-9728-4e99-A89B-3F7291B0FE68}");
            writer.WriteAttributeString("xmlns", "x14", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
            writer.WriteStartElement("x14", "dataField", null);
            writer.WriteAttributeString("pivotShowAs", DataFieldModel.ToShowDataAsText(calculation));
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes pivotHierarchies from ValueFormats, and nothing when the list is empty. dragOff,
        /// dragToRow, dragToCol and dragToPage are written only as '0'; the other flags only as
        /// '1'. mps and members children follow when present, then the raw ExtensionXml last.
        /// </summary>
        private static void WritePivotHierarchies(XmlWriter writer, PivotTable2 pivotTable)
        {
            if (pivotTable.ValueFormats.Count > 0)
            {
                writer.WriteStartElement("pivotHierarchies");
                writer.WriteAttributeString("count", pivotTable.ValueFormats.Count.ToString(InvariantFormats.Culture));
                foreach (PivotHierarchy hierarchy in pivotTable.ValueFormats)
                {
                    writer.WriteStartElement("pivotHierarchy");
                    if (hierarchy.Caption != null)
                    {
                        writer.WriteAttributeString("caption", hierarchy.Caption);
                    }
                    if (!hierarchy.DragOff)
                    {
                        writer.WriteAttributeString("dragOff", "0");
                    }
                    if (!hierarchy.DragToRow)
                    {
                        writer.WriteAttributeString("dragToRow", "0");
                    }
                    if (!hierarchy.DragToCol)
                    {
                        writer.WriteAttributeString("dragToCol", "0");
                    }
                    if (!hierarchy.DragToPage)
                    {
                        writer.WriteAttributeString("dragToPage", "0");
                    }
                    if (hierarchy.DragToData)
                    {
                        writer.WriteAttributeString("dragToData", "1");
                    }
                    if (hierarchy.IncludeNewItemsInFilter)
                    {
                        writer.WriteAttributeString("includeNewItemsInFilter", "1");
                    }
                    if (hierarchy.MultipleItemSelectionAllowed)
                    {
                        writer.WriteAttributeString("multipleItemSelectionAllowed", "1");
                    }
                    if (hierarchy.Outline)
                    {
                        writer.WriteAttributeString("outline", "1");
                    }
                    if (hierarchy.ShowInFieldList)
                    {
                        writer.WriteAttributeString("showInFieldList", "1");
                    }
                    if (hierarchy.SubtotalTop)
                    {
                        writer.WriteAttributeString("subtotalTop", "1");
                    }
                    // Member properties come before members, matching the schema's child order for
                    // pivotHierarchy.
                    if (hierarchy.MemberProperties.Count > 0)
                    {
                        PivotXmlWriter.WriteMemberProperties(writer, hierarchy);
                    }
                    if (hierarchy.MemberSets.Count > 0)
                    {
                        PivotXmlWriter.WriteMembers(writer, hierarchy);
                    }
                    // ExtensionXml is appended unescaped and must be well-formed. It stays last
                    // because nothing can follow raw content as an attribute.
                    if (hierarchy.ExtensionXml != null)
                    {
                        writer.WriteRaw(hierarchy.ExtensionXml);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Always writes pivotTableStyleInfo. The name is left out when null, and each show flag is
        /// written only as '1'.
        /// </summary>
        private static void WriteStyleInfo(XmlWriter writer, PivotTable2 pivotTable)
        {
            writer.WriteStartElement("pivotTableStyleInfo");
            if (pivotTable.FilterLabel != null)
            {
                writer.WriteAttributeString("name", pivotTable.FilterLabel);
            }
            if (pivotTable.HasCustomSort)
            {
                writer.WriteAttributeString("showRowHeaders", "1");
            }
            if (pivotTable.IsHiddenLayout)
            {
                writer.WriteAttributeString("showColHeaders", "1");
            }
            if (pivotTable.KeepAlive)
            {
                writer.WriteAttributeString("showRowStripes", "1");
            }
            if (pivotTable.IsCompactLayout)
            {
                writer.WriteAttributeString("showColStripes", "1");
            }
            if (pivotTable.ShowPageBreaks)
            {
                writer.WriteAttributeString("showLastColumn", "1");
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes rowHierarchiesUsage when rows is true and colHierarchiesUsage when false. Each is
        /// written only for a non-empty list, with one usage element per value.
        /// </summary>
        private static void WriteHierarchiesUsage(XmlWriter writer, PivotTable2 pivotTable, bool rows)
        {
            if (rows)
            {
                if (pivotTable.HiddenRowItems.Count > 0)
                {
                    writer.WriteStartElement("rowHierarchiesUsage");
                    writer.WriteAttributeString("count", pivotTable.HiddenRowItems.Count.ToString(InvariantFormats.Culture));
                    foreach (int value in pivotTable.HiddenRowItems)
                    {
                        writer.WriteStartElement("rowHierarchyUsage");
                        writer.WriteAttributeString("hierarchyUsage", value.ToString(InvariantFormats.Culture));
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    // Returns after the row element; each call writes at most one element.
                    return;
                }
            }
            else if (pivotTable.HiddenColItems.Count > 0)
            {
                writer.WriteStartElement("colHierarchiesUsage");
                writer.WriteAttributeString("count", pivotTable.HiddenColItems.Count.ToString(InvariantFormats.Culture));
                foreach (int value2 in pivotTable.HiddenColItems)
                {
                    writer.WriteStartElement("colHierarchyUsage");
                    writer.WriteAttributeString("hierarchyUsage", value2.ToString(InvariantFormats.Culture));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes formats from ChangedCells, and nothing when the list is empty. action is left out
        /// for Formatting and dxfId for negative ids. The pivot area is written with writeAxis
        /// true, so axis is kept even for AxisValues and Hidden kinds. Raw ExtensionXml comes last.
        /// </summary>
        private static void WriteFormats(XmlWriter writer, PivotTable2 pivotTable)
        {
            if (pivotTable.ChangedCells.Count > 0)
            {
                writer.WriteStartElement("formats");
                writer.WriteAttributeString("count", pivotTable.ChangedCells.Count.ToString(InvariantFormats.Culture));
                foreach (PivotFormatModel format in pivotTable.ChangedCells)
                {
                    writer.WriteStartElement("format");
                    // Formatting is the one action left out; any other is camel-cased.
                    if (format.Action != PivotFormatType.Formatting)
                    {
                        writer.WriteAttributeString("action", StringHelper.ToCamelCase(format.Action.ToString()));
                    }
                    if (format.DxfId >= 0)
                    {
                        writer.WriteAttributeString("dxfId", format.DxfId.ToString(InvariantFormats.Culture));
                    }
                    if (format.PivotArea != null)
                    {
                        PivotXmlWriter.WritePivotArea(writer, format.PivotArea, true);
                    }
                    if (format.ExtensionXml != null)
                    {
                        writer.WriteRaw(format.ExtensionXml);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes conditionalFormats for the subtotal groups whose Rule is set and whose rule's
        /// owner is non-null. Other groups are skipped, and if none are left nothing is written.
        /// Each entry writes scope unless it is Selection and type unless it is None. priority is
        /// always written. Pivot areas and raw ExtensionXml follow.
        /// </summary>
        private static void WriteConditionalFormats(XmlWriter writer, PivotTable2 pivotTable)
        {
            IEnumerable<ConditionalFormat> enumerable = from _ in pivotTable.SubtotalGroups
                                                        where _.Rule != null && ((ConditionalFormatRule2)_.Rule).owner != null
                                                        select _;
            // The query is deferred, so Any, Count and the foreach each run the filter again over
            // SubtotalGroups. The list must not change between them, or count and the written
            // children would disagree.
            if (enumerable.Any<ConditionalFormat>())
            {
                writer.WriteStartElement("conditionalFormats");
                writer.WriteAttributeString("count", enumerable.Count<ConditionalFormat>().ToString(InvariantFormats.Culture));
                foreach (ConditionalFormat conditionalFormat in enumerable)
                {
                    writer.WriteStartElement("conditionalFormat");
                    if (conditionalFormat.Scope != PivotSelectionScope.Selection)
                    {
                        writer.WriteAttributeString("scope", StringHelper.ToCamelCase(conditionalFormat.Scope.ToString()));
                    }
                    if (conditionalFormat.Type != PivotFilterScope.None)
                    {
                        writer.WriteAttributeString("type", StringHelper.ToCamelCase(conditionalFormat.Type.ToString()));
                    }
                    // priority is read from the rule each time, not stored on the conditional
                    // format itself.
                    writer.WriteAttributeString("priority", ((ConditionalFormatRule2)conditionalFormat.Rule).Priority.ToString(InvariantFormats.Culture));
                    if (conditionalFormat.PivotAreas.Count > 0)
                    {
                        writer.WriteStartElement("pivotAreas");
                        writer.WriteAttributeString("count", conditionalFormat.PivotAreas.Count.ToString(InvariantFormats.Culture));
                        foreach (FilterSettings area in conditionalFormat.PivotAreas)
                        {
                            PivotXmlWriter.WritePivotArea(writer, area, false);
                        }
                        writer.WriteEndElement();
                    }
                    if (conditionalFormat.ExtensionXml != null)
                    {
                        writer.WriteRaw(conditionalFormat.ExtensionXml);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes chartFormats from FormatRules, and nothing when the list is empty. chart and
        /// format are left out when negative, series is written only when IsSeries is set, and the
        /// pivot area is written without forcing axis.
        /// </summary>
        private static void WriteChartFormats(XmlWriter writer, PivotTable2 pivotTable)
        {
            if (pivotTable.FormatRules.Count > 0)
            {
                writer.WriteStartElement("chartFormats");
                writer.WriteAttributeString("count", pivotTable.FormatRules.Count.ToString(InvariantFormats.Culture));
                foreach (PivotChartFormat chartFormat in pivotTable.FormatRules)
                {
                    writer.WriteStartElement("chartFormat");
                    if (chartFormat.ChartIndex >= 0)
                    {
                        writer.WriteAttributeString("chart", chartFormat.ChartIndex.ToString(InvariantFormats.Culture));
                    }
                    if (chartFormat.FormatIndex >= 0)
                    {
                        writer.WriteAttributeString("format", chartFormat.FormatIndex.ToString(InvariantFormats.Culture));
                    }
                    if (chartFormat.IsSeries)
                    {
                        writer.WriteAttributeString("series", "1");
                    }
                    if (chartFormat.PivotArea != null)
                    {
                        PivotXmlWriter.WritePivotArea(writer, chartFormat.PivotArea, false);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes mps with one mp per member property. nameLen, pLen and level need a positive
        /// value, while pPos and field accept 0. name is left out when null.
        /// </summary>
        private static void WriteMemberProperties(XmlWriter writer, PivotHierarchy hierarchy)
        {
            writer.WriteStartElement("mps");
            writer.WriteAttributeString("count", hierarchy.MemberProperties.Count.ToString(InvariantFormats.Culture));
            foreach (MemberProperty property in hierarchy.MemberProperties)
            {
                writer.WriteStartElement("mp");
                if (property.Name != null)
                {
                    writer.WriteAttributeString("name", property.Name);
                }
                if (property.ShowCell)
                {
                    writer.WriteAttributeString("showCell", "1");
                }
                if (property.ShowTip)
                {
                    writer.WriteAttributeString("showTip", "1");
                }
                if (property.ShowAsCaption)
                {
                    writer.WriteAttributeString("showAsCaption", "1");
                }
                if (property.NameLength > 0)
                {
                    writer.WriteAttributeString("nameLen", property.NameLength.ToString(InvariantFormats.Culture));
                }
                if (property.PropertyPosition >= 0)
                {
                    writer.WriteAttributeString("pPos", property.PropertyPosition.ToString(InvariantFormats.Culture));
                }
                if (property.PropertyLength > 0)
                {
                    writer.WriteAttributeString("pLen", property.PropertyLength.ToString(InvariantFormats.Culture));
                }
                if (property.Level > 0)
                {
                    writer.WriteAttributeString("level", property.Level.ToString(InvariantFormats.Culture));
                }
                if (property.FieldIndex >= 0)
                {
                    writer.WriteAttributeString("field", property.FieldIndex.ToString(InvariantFormats.Culture));
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes one members element per member set, directly under the pivotHierarchy with no
        /// wrapper. count is the set's member count, level appears only when positive, and a null
        /// member name gives an empty member element.
        /// </summary>
        private static void WriteMembers(XmlWriter writer, PivotHierarchy hierarchy)
        {
            foreach (MemberSet memberSet in hierarchy.MemberSets)
            {
                writer.WriteStartElement("members");
                writer.WriteAttributeString("count", memberSet.Members.Count.ToString(InvariantFormats.Culture));
                if (memberSet.Level > 0)
                {
                    writer.WriteAttributeString("level", memberSet.Level.ToString(InvariantFormats.Culture));
                }
                foreach (string text in memberSet.Members)
                {
                    writer.WriteStartElement("member");
                    if (text != null)
                    {
                        writer.WriteAttributeString("name", text);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes filters from the table's Tracker list, and nothing when it is empty. type is
        /// always written, from FilterMapper. Numeric attributes accept 0, except evalOrder, which
        /// needs a positive value. Strings are left out when null. An optional autoFilter is
        /// written by TableXmlWriter, then the useWholeDay extension when UseWholeDay is set.
        /// </summary>
        private static void WriteFilters(XmlWriter writer, PivotTable2 pivotTable)
        {
            if (pivotTable.Tracker.Count > 0)
            {
                writer.WriteStartElement("filters");
                writer.WriteAttributeString("count", pivotTable.Tracker.Count.ToString(InvariantFormats.Culture));
                foreach (PivotFilterData filter in pivotTable.Tracker)
                {
                    writer.WriteStartElement("filter");
                    if (filter.FieldIndex >= 0)
                    {
                        writer.WriteAttributeString("fld", filter.FieldIndex.ToString(InvariantFormats.Culture));
                    }
                    if (filter.MemberPropertyFieldIndex >= 0)
                    {
                        writer.WriteAttributeString("mpFld", filter.MemberPropertyFieldIndex.ToString(InvariantFormats.Culture));
                    }
                    writer.WriteAttributeString("type", FilterMapper.GetDisplayName(filter));
                    if (filter.EvaluationOrder > 0)
                    {
                        writer.WriteAttributeString("evalOrder", filter.EvaluationOrder.ToString(InvariantFormats.Culture));
                    }
                    if (filter.Id >= 0)
                    {
                        writer.WriteAttributeString("id", filter.Id.ToString(InvariantFormats.Culture));
                    }
                    if (filter.MeasureHierarchyIndex >= 0)
                    {
                        writer.WriteAttributeString("iMeasureHier", filter.MeasureHierarchyIndex.ToString(InvariantFormats.Culture));
                    }
                    if (filter.MeasureFieldIndex >= 0)
                    {
                        writer.WriteAttributeString("iMeasureFld", filter.MeasureFieldIndex.ToString(InvariantFormats.Culture));
                    }
                    if (filter.Name != null)
                    {
                        writer.WriteAttributeString("name", filter.Name);
                    }
                    if (filter.Description != null)
                    {
                        writer.WriteAttributeString("description", filter.Description);
                    }
                    if (filter.StringValue1 != null)
                    {
                        writer.WriteAttributeString("stringValue1", filter.StringValue1);
                    }
                    if (filter.StringValue2 != null)
                    {
                        writer.WriteAttributeString("stringValue2", filter.StringValue2);
                    }
                    // autoFilter is a child, so it comes after every attribute above and before
                    // the extension list.
                    if (filter.AutoFilter != null)
                    {
                        TableXmlWriter.WriteAutoFilter(writer, filter.AutoFilter);
                    }
                    if (filter.UseWholeDay)
                    {
                        PivotXmlWriter.WriteFilterExtension(writer);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes a filter extLst whose x15:pivotFilter carries useWholeDay="1". The x15 prefix is
        /// declared on ext before the child starts, so the null namespace resolves.
        /// </summary>
        private static void WriteFilterExtension(XmlWriter writer)
        {
            writer.WriteStartElement("extLst");
            writer.WriteStartElement("ext");
            writer.WriteAttributeString("uri", "{0605FD5F-26C8-4aeb-8148-2DB25E43C511}");
            writer.WriteAttributeString("xmlns", "x15", null, "http://schemas.microsoft.com/office/spreadsheetml/2010/11/main");
            writer.WriteStartElement("x15", "pivotFilter", null);
            writer.WriteAttributeString("useWholeDay", "1");
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        #endregion
    }
}
