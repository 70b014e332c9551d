/*
 * Builds the part tree for a pivot cache definition and its records, then writes it. Each writer
 * adds its child writers in its constructor, so the whole tree is fixed once
 * PivotCacheDefinitionWriter is built. It reads PivotCache2 and PivotField flags in
 * WriteAttributes and emits an attribute only when the flag is set or the value differs from its
 * default. PivotWriterHelper holds the shared-item and pivot-area writing used by several writers.
 * Removed fields keep their item list in sharedItems, and PivotCacheRecordsWriter writes index
 * references for those fields while writing other fields' items inline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel;






namespace GrapeCity.Documents.Excel
{
    internal class PivotCacheDefinitionWriter : XmlPart
    {
        /// <summary>
        /// Cache being written. Every child writer built in the constructor gets the same cache or
        /// one of its fields.
        /// </summary>
        readonly PivotCache2 cache;
        /// <summary>
        /// Position of this cache. It forms the records part name in WriteRelationshipEntries.
        /// </summary>
        readonly int index;
        /// <summary>
        /// Children are added in a fixed order: cacheSource, cacheFields, calculatedItems only when
        /// the cache has any, then the extension list.
        /// </summary>
        public PivotCacheDefinitionWriter(PivotCache2 dp, int index, WriteContext wf)
            :base("pivotCacheDefinition", wf)
        {
            cache = dp;
            this.index = index;
            Children.Add(new CacheSourceWriter(dp, wf));
            Children.Add(new CacheFieldsWriter(dp, wf));
            if (cache.CalculatedItems.Count > 0)
                Children.Add(new CalculatedItemsWriter(cache, wf));
            // The extension part gets the cache as its source object and WriteExtensionAttributes
            // as its handler.
            ExtensionList extLstC = new ExtensionList(new XmlPart[]{
                new ExtensionPart(new int[]{ 0x35, 1 }, new ObjectEventHandler(WriteExtensionAttributes), cache)});
            Children.Add(extLstC);
        }

        /// <summary>
        /// cacheId is written only when positive. The four Lookup values treat -1 as unset and
        /// write any other value, including 0. All numbers use the invariant format provider.
        /// </summary>
        static void WriteExtensionAttributes(XmlWriterBase writer, object source)
        {
            PivotCache2 dp = source as PivotCache2;
            writer.WriteAttribute(XmlNames.NumberPrefix, "pivotCacheDefinition");
            if (dp.cacheId > 0)
                writer.WriteAttribute("pivotCacheId", dp.cacheId.ToString(InvariantFormats.Provider));
            if (dp.Lookup.SupportSubqueryNonVisual != -1)
                writer.WriteAttribute("supportSubqueryNonVisual", dp.Lookup.SupportSubqueryNonVisual.ToString(InvariantFormats.Provider));
            if (dp.Lookup.SupportSubqueryCalcMem != -1)
                writer.WriteAttribute("supportSubqueryCalcMem", dp.Lookup.SupportSubqueryCalcMem.ToString(InvariantFormats.Provider));
            if (dp.Lookup.SupportAddCalcMems != -1)
                writer.WriteAttribute("supportAddCalcMems", dp.Lookup.SupportAddCalcMems.ToString(InvariantFormats.Provider));
            if (dp.Lookup.SlicerData != -1)
                writer.WriteAttribute("slicerData", dp.Lookup.SlicerData.ToString(InvariantFormats.Provider));
        }

        /// <summary>
        /// The fixed r:id rId1 matches the first relationship written by WriteRelationshipEntries.
        /// The other attributes depend on cache flags, and most are written only when they differ
        /// from a default.
        /// </summary>
        public override void WriteAttributes(XmlWriterBase o)
        {
            o.WriteStartPart(PivotTableConstants.RelationIdPrefix);
            o.WriteArray(PivotTableConstants.PivotTableDefinitionIds);

            o.WriteAttribute("r:id", "rId1");

            if (!cache.IsCompact) o.WriteAttribute("saveData", "0");
            o.WriteAttribute("refreshedBy", cache.description);
            o.WriteAttribute("refreshedDate", cache.LastRefreshTime.ToString(InvariantFormats.Provider));
            if (cache.saveData) o.WriteAttribute("backgroundQuery", "1");
            o.WriteAttribute("createdVersion", cache.DefaultPageSize.ToString(InvariantFormats.Provider));
            o.WriteAttribute("refreshedVersion", cache.DefaultColumnLimit.ToString(InvariantFormats.Provider));
            if (!cache.CanRefresh)
                o.WriteAttribute("enableRefresh", "0");
            if (cache.refreshOnLoad) o.WriteAttribute("invalid", "1");
            // Written only when MinimumRowCount is between 1 and DefaultPageSize inclusive.
            // Example: DefaultPageSize 6 with MinimumRowCount 3 writes 3, but 0 or 7 writes
            // nothing.
            if (cache.MinimumRowCount > 0 && cache.MinimumRowCount <= cache.DefaultPageSize)
                    o.WriteAttribute("minRefreshableVersion", cache.MinimumRowCount.ToString(InvariantFormats.Provider));
            if (cache.version > 0) o.WriteAttribute("missingItemsLimit", cache.version.ToString(InvariantFormats.Provider));
            if (cache.isRefreshable) o.WriteAttribute("optimizeMemory", "1");
            // Counts ItemIndexTable.Groups, the same collection PivotCacheRecordsWriter writes one
            // record for per group.
            o.WriteAttribute("recordCount", cache.ItemIndexTable.Groups.Count.ToString(InvariantFormats.Provider));
            if (cache.isSharedCache) o.WriteAttribute("refreshOnLoad", "1");
            if (cache.autoRefresh) o.WriteAttribute("supportSubquery", "1");
            if (cache.showDrillIndicators) o.WriteAttribute("supportAdvancedDrill", "1");
            if (cache.saveSourceData) o.WriteAttribute("tupleCache", "1");
            if (cache.isEnabled) o.WriteAttribute("upgradeOnRefresh", "1");
        }

        public override bool HasRelationships => true;//for r:id in CT_PivotCacheDefinition

        /// <summary>
        /// Numbering starts at 1, so the records part is always rId1 and external links follow in
        /// Names order. Example: index 2 with two names gives pivotCacheRecords2.xml as rId1 and
        /// the names as rId2 and rId3.
        /// </summary>
        public override void WriteRelationshipEntries(XmlWriterBase o)
        {
            int g = 1;
            RelationshipWriter.WriteRelationship(o, "rId" + g++, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotCacheRecords", "pivotCacheRecords" + index + ".xml", null);
            foreach (string rr in cache.Names)
            {
                RelationshipWriter.WriteRelationship(o, "rId" + g++, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLinkPath", rr, "External");
            }
        }
    }

    internal class CacheSourceWriter : XmlPart
    {
        readonly PivotCache2 cache;
        public CacheSourceWriter(PivotCache2 c, WriteContext wf)
            :base("cacheSource", wf)
        {
            cache = c;
            // Only a worksheet source gets a child element. Any other source type writes just the
            // type attribute.
            switch (cache.cacheState)
            {
                case PivotSourceType.Worksheet:
                    this.Children.Add(new WorksheetSourceWriter(c, wf));
                    break;
            }
        }

        public override void WriteAttributes(XmlWriterBase writer)
        {
            // The type value is the enum member name camel-cased.
            writer.WriteAttribute("type", StringHelper.ToCamelCase(cache.cacheState.ToString()));
        }
    }

    internal class WorksheetSourceWriter : XmlPart
    {
        readonly PivotCache2 cache;
        public WorksheetSourceWriter(PivotCache2 c, WriteContext wf)
            : base("worksheetSource", wf)
        {
            cache = c;
        }

        public override void WriteAttributes(XmlWriterBase writer)
        {
            // A table name takes precedence. ref and sheet are written only when tableName is
            // null, and ref is also skipped when the range is empty.
            if (cache.tableName != null)
                writer.WriteAttribute("name", cache.tableName);
            else
            {
                if (!cache.Range.IsEmpty)
                    writer.WriteAttribute("ref", cache.Range.ToString());
                if (cache.SheetName != null)
                    writer.WriteAttribute("sheet", cache.SheetName);
            }
            // r:id depends only on displayName, whichever branch ran above.
            if(cache.displayName != null)
                writer.WriteAttribute("r:id", cache.displayName);
        }
    }

    internal class CacheFieldsWriter : XmlPart
    {
        readonly PivotCache2 cache;
        public CacheFieldsWriter(PivotCache2 c, WriteContext wf)
            : base("cacheFields", wf)
        {
            cache = c;
            // Adds one cacheField child per field, in Fields order, which is also the position
            // order that PivotCacheRecordsWriter relies on.
            foreach (PivotField field in c.Fields)
                this.Children.Add(new CacheFieldWriter(field, wf));
        }

        public override void WriteAttributes(XmlWriterBase writer)
        {
            writer.WriteAttribute(PivotTableConstants.CountAttribute, cache.Fields.Count.ToString());
        }
    }

    internal class CacheFieldWriter : XmlPart
    {
        readonly PivotField field;
        public CacheFieldWriter(PivotField d, WriteContext wf)
            : base("cacheField", wf)
        {
            field = d;
            // sharedItems is added only for a non-empty entry list, and fieldGroup only when
            // grouping exists. A field can have both, one or neither.
            if (field.Entries != null && field.Entries.Count > 0)
            {
                this.Children.Add(new SharedItemsWriter(d, wf));
            }

            if (d.Grouping != null)
            {
                this.Children.Add(new FieldGroupWriter(d, wf));
            }
        }

        public override void WriteAttributes(XmlWriterBase writer)
        {
            if (field.Name != null)
                writer.WriteAttribute("name", field.Name);
            if (field.Caption != null)
                writer.WriteAttribute("caption", field.Caption);
            if (field.Formula != null)
                writer.WriteAttribute("formula", field.Formula);
            int formatId;
            // numFmtId is written only for a positive GroupLevel found in Link.Extras.ColorMap,
            // and the mapped value is written, not GroupLevel itself. A missing key writes
            // nothing.
            if (field.GroupLevel > 0 && Link.Extras.ColorMap.TryGetValue(field.GroupLevel, out formatId))
                writer.WriteProperty("numFmtId", formatId);
            if (!field.IsVisible)
                writer.WriteAttribute("databaseField", "0");
            // hierarchy, level, mappingCount and sqlType are each skipped when 0 or negative.
            if (field.ColumnIndex > 0)
                writer.WriteProperty("hierarchy", field.ColumnIndex);
            if (field.RowIndex > 0)
                writer.WriteProperty("level", field.RowIndex);
            if (field.StartIndex > 0)
                writer.WriteProperty("mappingCount", field.StartIndex);
            if (field.IsHidden)
                writer.WriteAttribute("memberPropertyField", "1");
            if (field.DisplayName != null)
                writer.WriteAttribute("propertyName", field.DisplayName);
            if (field.IsDataField)
                writer.WriteAttribute("serverField", "1");
            if (field.Position > 0)
                writer.WriteProperty("sqlType", field.Position);
            if (!field.ShowBlank) writer.WriteAttribute("uniqueList", "0");
        }
    }

	//informal names: CT_SharedItems
	internal class SharedItemsWriter : XmlPart
	{
        readonly PivotField field;
		public SharedItemsWriter(PivotField e, WriteContext wf)
			:base("sharedItems", wf)
		{
            field = e;
        }

        /// <summary>
        /// The attributes here are driven by field flags. The item list itself is written only for
        /// removed fields, whose records then refer to these items by position.
        /// </summary>
        public override void WriteAttributes(XmlWriterBase writer)
        {
            if(field.IsRemoved)
                writer.WriteProperty(PivotTableConstants.CountAttribute, field.Entries.Count);
            if (!field.ShowItems) writer.WriteAttribute("containsNonDate", "0");
            // containsDate needs a column field with more than one entry, or with exactly one
            // entry that is not Multi. Example: a single Multi entry writes nothing.
            if (field.IsColumnField && (field.Entries.Count > 1 || (field.Entries.Count == 1 && field.Entries.First().kind != PivotAxisCode.Multi)))
                writer.WriteAttribute("containsDate", "1");
            if (!field.ShowHeader) writer.WriteAttribute("containsString", "0");
            if(field.IsRowField) writer.WriteAttribute("containsBlank", "1");
            if(field.IsSubtotaled) writer.WriteAttribute("containsMixedTypes", "1");
            if (field.IsFiltered && !field.IsColumnField) writer.WriteAttribute("containsNumber", "1");
            if (field.IsPageField && !field.IsColumnField) writer.WriteAttribute("containsInteger", "1");
            if (field.IsRemoved && field.IsSorted) writer.WriteAttribute("longText", "0");
            // Column fields write the date pair in the sortable s format. Otherwise filtered or
            // page fields write the numeric pair, and other fields write neither.
            if (field.IsColumnField)
            {
                writer.WriteAttribute("minDate", field.MaxDate.ToString("s"));
                writer.WriteAttribute("maxDate", field.MinDate.ToString("s"));
            }
            else if (field.IsFiltered || field.IsPageField)
            {
                writer.WriteProperty("minValue", field.MaxValue);
                writer.WriteProperty("maxValue", field.MinValue);
            }
            if(!field.AllowDrillDown) writer.WriteAttribute("containsSemiMixedTypes", "0");

            // Removed fields get their items here, which matches the x index references written
            // for them in each record.
            if (field.IsRemoved)
            {
                writer.WriteProperty(PivotTableConstants.CountAttribute, field.Entries.Count);
                PivotWriterHelper.WriteSharedItems(writer, field.Entries);
            }
        }
    }

    /// <summary>
    /// Adds rangePr for automatic grouping, discretePr when there are indices, and groupItems when
    /// there are items, in that order. Each is independent of the others.
    /// </summary>
    internal class FieldGroupWriter : XmlPart
    {
        readonly PivotField field;

        public FieldGroupWriter(PivotField d, WriteContext wf)
        :base("fieldGroup", wf)
        {
            field = d;
            if (d.Grouping.IsAuto)
            {
                this.Children.Add(new RangePrWriter(d, wf));
            }

            if (d.Grouping.Indices.Count > 0)
            {
                this.Children.Add(new DiscretePrWriter(d, wf));
            }

            if (d.Grouping.Items.Count > 0)
            {
                this.Children.Add(new GroupItemsWriter(d, wf));
            }
        }

        public override void WriteAttributes(XmlWriterBase writer)
        {
            // A GroupCount (par) of 0 or less writes no par, while ParentIndex (base) writes from 0
            // upward, so base 0 is kept.
            if (field.Grouping.GroupCount > 0)
                writer.WriteProperty("par", field.Grouping.GroupCount);
            if (field.Grouping.ParentIndex >= 0)
                writer.WriteProperty("base", field.Grouping.ParentIndex);
        }
    }

    internal class RangePrWriter : XmlPart
    {
        readonly PivotField field;

        public RangePrWriter(PivotField d, WriteContext wf)
        :base("rangePr", wf)
        {
            field = d;
        }

        /// <summary>
        /// groupBy is skipped when Unit is 0. startNum and endNum are skipped when 0 or negative.
        /// Both dates are always written in the s format. autoStart and autoEnd are written only as
        /// 0. groupInterval is skipped for a step of 1. Example: a step of 2.5 is written as 2.5
        /// with the invariant provider.
        /// </summary>
        public override void WriteAttributes(XmlWriterBase writer)
        {
            if(field.Grouping.Unit != 0)
                writer.WriteAttribute("groupBy", StringHelper.ToCamelCase(field.Grouping.Unit.ToString()));
            if(field.Grouping.MinimumValue > 0)
                writer.WriteAttribute("startNum", field.Grouping.MinimumValue.ToString(InvariantFormats.Provider));
            if (field.Grouping.MaximumValue > 0)
                writer.WriteAttribute("endNum", field.Grouping.MaximumValue.ToString(InvariantFormats.Provider));
            writer.WriteAttribute("startDate", field.Grouping.StartDate.ToString("s"));
            writer.WriteAttribute("endDate", field.Grouping.EndDate.ToString("s"));
            if(!field.Grouping.IsStartIncluded)
                writer.WriteAttribute("autoStart", "0");
            if (!field.Grouping.IsEndIncluded)
                writer.WriteAttribute("autoEnd", "0");
            if (field.Grouping.Step != 1)
                writer.WriteAttribute("groupInterval", field.Grouping.Step.ToString(InvariantFormats.Provider));
        }
    }

    internal class DiscretePrWriter : XmlPart
    {
        readonly PivotField field;

        public DiscretePrWriter(PivotField d, WriteContext wf)
        :base("discretePr", wf)
        {
            field = d;
        }

        /// <summary>
        /// The count attribute comes first, then the child part with one x element per index in
        /// list order.
        /// </summary>
        public override void WriteAttributes(XmlWriterBase writer)
        {
            writer.WriteAttribute(PivotTableConstants.CountAttribute, field.Grouping.Indices.Count.ToString(InvariantFormats.Provider));
            //xml will be like this <discretePr count="2"><x v="0"/><x v="1"/></discretePr>
            writer.WriteStartPart(XmlNames.ColorPrefix);
            writer.WriteStartChildren();
            foreach (int e in field.Grouping.Indices)
            {
                writer.WriteStartElement();
                writer.WriteAttribute(XmlNames.NumberPrefix, "x");
                writer.WriteAttribute("v", e.ToString(InvariantFormats.Provider));
                writer.WriteEndElement();
            }
            writer.WriteEndChildren();
        }
    }

    internal class GroupItemsWriter : XmlPart
    {
        readonly PivotField field;

        public GroupItemsWriter(PivotField d, WriteContext wf)
        :base("groupItems", wf)
        {
            field = d;
        }

        /// <summary>
        /// The count is written before the items, and the items go through the same shared-item
        /// writer used for sharedItems.
        /// </summary>
        public override void WriteAttributes(XmlWriterBase writer)
        {
            writer.WriteProperty(PivotTableConstants.CountAttribute, field.Grouping.Items.Count);
            PivotWriterHelper.WriteSharedItems(writer, field.Grouping.Items);
        }
    }

    internal class CalculatedItemsWriter : XmlPart
    {
        readonly PivotCache2 cache;
        public CalculatedItemsWriter(PivotCache2 pd, WriteContext wf)
            : base("calculatedItems", wf)
        {
            cache = pd;
            // Adds one calculatedItem child per entry, in list order, so their number matches the
            // count written below.
            foreach (CellFilter ci in pd.CalculatedItems)
                this.Children.Add(new CalculatedItemWriter(ci, wf));
        }

        public override void WriteAttributes(XmlWriterBase o)
        {
            o.WriteAttribute(PivotTableConstants.CountAttribute, cache.CalculatedItems.Count.ToString(InvariantFormats.Provider));
        }
    }

    internal class CalculatedItemWriter : XmlPart
    {
        readonly CellFilter item;

        public CalculatedItemWriter(CellFilter c, WriteContext wf)
            :base("calculatedItem", wf)
        {
            this.item = c; 
        }

        public override void WriteAttributes(XmlWriterBase o)
        {
            // field is skipped when Order is negative, so an Order of 0 is still written.
            if(item.Order >= 0)
                o.WriteAttribute("field", item.Order.ToString(InvariantFormats.Provider));
            if(item.escapedText != null)
                o.WriteAttribute("formula", item.Text);
            // The pivot area is nested in a child part only when a filter exists.
            if (item.Filter != null)
            {
                o.WriteStartPart(XmlNames.ColorPrefix);
                o.WriteStartChildren();
                PivotWriterHelper.WritePivotArea(item.Filter, o);
                o.WriteEndChildren();
            }
        }
    }

    internal class PivotCacheRecordsWriter : XmlPart
    {
        readonly PivotCache2 cache;
        public PivotCacheRecordsWriter(PivotCache2 prc, WriteContext wf) 
            : base("pivotCacheRecords", wf)
        {
            cache = prc;
        }
        /// <summary>
        /// The count equals the number of groups, matching recordCount on the definition.
        /// </summary>
        public override void WriteAttributes(XmlWriterBase w)
        {
            w.WriteStartPart(PivotTableConstants.RelationIdPrefix);
            w.WriteArray(PivotTableConstants.PivotTableDefinitionIds);
            w.WriteProperty(PivotTableConstants.CountAttribute, cache.ItemIndexTable.Groups.Count);
        }

        //CT_PivotCacheRecord
        public override void WriteChildren(XmlWriterBase w)
        {
            w.WriteStartPart(XmlNames.ColorPrefix);
            w.WriteStartChildren();
            // Each group is one record, and its values line up by position with cache.Fields
            // through the counter i. Removed fields write an x index, while others write the
            // shared item inline. Example: record [2, 0], where field 0 is removed and field 1 has
            // three entries, writes x v=2 and then field 1's entry 0.
            foreach (var record in cache.ItemIndexTable.Groups)
            {
                //CT_PivotCacheRecord
                w.WriteStartElement();
                w.WriteAttribute(XmlNames.NumberPrefix, PivotTableConstants.RowAttribute);
                w.WriteStartPart(XmlNames.ColorPrefix);
                w.WriteStartChildren();
                int i = 0;
                foreach (int k in record)
                {
                    PivotField s = cache.Fields[i];

                    if (s.IsRemoved)
                    {
                        w.WriteStartElement();
                        w.WriteAttribute(XmlNames.NumberPrefix, "x");
                        w.WriteProperty("v", k);
                        w.WriteEndElement();
                    }
                    else if(s.Entries.Count > k)
                    {
                        PivotWriterHelper.WriteSharedItem(w, s.Entries[k]);
                    }

                    i++;
                }
                w.WriteEndChildren();
                w.WriteEndElement();
            }
            w.WriteEndChildren();
        }
    }

	//informal name: CT_PivotArea
	internal class PivotAreaWriter : XmlPart
	{
        readonly FilterSettings area;
        public PivotAreaWriter(FilterSettings pa, WriteContext wf)
            : base("", wf)
        {
            area = pa;
        }

        /// <summary>
        /// Replaces the whole element output with WritePivotArea. The empty base name is never used
        /// for an element of its own.
        /// </summary>
        public override void WriteXml(XmlWriterBase writer)
        {
            PivotWriterHelper.WritePivotArea(area, writer);
        }
    }

    internal class PivotWriterHelper
    {
        public static void WriteSharedItems(XmlWriterBase writer, List<PivotItem2> items)
        {
            writer.WriteStartPart(XmlNames.ColorPrefix);
            writer.WriteStartChildren();
            foreach (PivotItem2 i in items)
            {
                WriteSharedItem(writer, i);
            }
            writer.WriteEndChildren();
        }

        /// <summary>
        /// Maps the item kind to a one-letter tag and a value. Multi writes a tag with no value. A
        /// kind not listed here leaves both null. Dates use the s format, numbers use the invariant
        /// provider, and errors use their display text.
        /// </summary>
        public static void WriteSharedItem(XmlWriterBase writer, PivotItem2 item)
        {
            writer.WriteStartElement();
            string v = null, t = null;
            switch (item.kind)
            {
                case PivotAxisCode.Blank:
                    v = "b";
                    t = item.BoolValue ? "1" : "0";
                    break;
                case PivotAxisCode.Data:
                    v = "d";
                    t = item.DateValue.ToString("s");
                    break;
                case PivotAxisCode.Error:
                    v = "e";
                    t = CalcErrorHelpers.ToDisplayText(item.ErrorValue);
                    break;
                case PivotAxisCode.Multi:
                    v = "m";
                    break;
                case PivotAxisCode.None:
                    v = "n";
                    t = item.NumberValue.ToString(InvariantFormats.Provider);
                    break;
                case PivotAxisCode.Sum:
                    v = "s";
                    t = item.TextValue;
                    break;
            }

            writer.WriteAttribute(XmlNames.NumberPrefix, v);
            if (t != null)
                writer.WriteAttribute(PivotTableConstants.ValueTag, t);
            // The formula tag is written only as 1 for selected items.
            if (item.IsSelected)
                writer.WriteAttribute(PivotTableConstants.FormulaTag, "1");
            writer.WriteEndElement();
        }

        /// <summary>
        /// dataOnly is always written. field is skipped when Depth is -1 and fieldPosition when
        /// Index is negative. axis is written when writeAxis forces it or when the kind is neither
        /// AxisValues nor Hidden. References are added only for a non-empty item list.
        /// </summary>
        internal static void WritePivotArea(FilterSettings area, XmlWriterBase writer, bool writeAxis = false)
        {
            writer.WriteStartElement();
            writer.WriteAttribute(XmlNames.NumberPrefix, "pivotArea");
            if(area.Depth != -1)
                writer.WriteProperty("field", area.Depth);
            if (area.Mode != PivotViewMode.Normal)
                writer.WriteAttribute("type", StringHelper.ToCamelCase(area.Mode.ToString()));
            writer.WriteAttribute("dataOnly", Convert.ToInt32(area.IsEnabled).ToString());//always has this attribute
            if (area.IsHidden)
                writer.WriteAttribute("labelOnly", "1");
            if (area.IsCollapsed)
                writer.WriteProperty("grandRow", true);
            if (area.IsTotal)
                writer.WriteProperty("grandCol", true);
            if (area.IsSubtotal)
                writer.WriteProperty("cacheIndex", true);
            if (!area.IsAutoSize)
                writer.WriteAttribute("outline", "0");
            if (area.IsRepeated)
                writer.WriteProperty("collapsedLevelsAreSubtotals", true);
            if (writeAxis || (area.Kind != PivotFieldAxis.AxisValues && area.Kind != PivotFieldAxis.Hidden))
                writer.WriteAttribute("axis", StringHelper.ToCamelCase(area.Kind.ToString()));
            if (area.Index >= 0)
                writer.WriteProperty("fieldPosition", area.Index);
            if (area.Caption != null)
                writer.WriteAttribute("offset", area.Caption);
            if (area.Items.Count > 0)
                {
                    writer.WriteStartPart(XmlNames.ColorPrefix);
                    writer.WriteStartChildren();
                    WriteReferences(area.Items, writer);
                    writer.WriteEndChildren();
                }

            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes one references element with its count. Each item then gets an element whose flags
        /// are written only when they differ from their defaults, followed by its values as x
        /// children.
        /// </summary>
        static void WriteReferences(List<FilterItem> items, XmlWriterBase writer)
        {
            writer.WriteStartElement();
            writer.WriteAttribute(XmlNames.NumberPrefix, "references");
            writer.WriteProperty(PivotTableConstants.CountAttribute, items.Count);

            writer.WriteStartPart(XmlNames.ColorPrefix);
            writer.WriteStartChildren();

            foreach (FilterItem i in items)
            {
                writer.WriteStartElement();
                // The uint cast selects the long overload of WriteProperty, because there is no
                // uint overload. The value is skipped only when Position is -1.
                if (i.Position != -1)
                    writer.WriteProperty("field", (uint)i.Position);
                if (i.IsExcluded)
                    writer.WriteProperty("avgSubtotal", true);
                if (i.IsTop)
                    writer.WriteProperty("byPosition", true);
                if (i.IsBottom)
                    writer.WriteProperty("countASubtotal", true);
                if (i.IsFirst)
                    writer.WriteProperty("countSubtotal", true);
                if (i.IsLast)
                    writer.WriteProperty("defaultSubtotal", true);
                if (i.IsNullable)
                    writer.WriteProperty("maxSubtotal", true);
                if (i.IsEmpty)
                    writer.WriteProperty("minSubtotal", true);
                if (i.IsSelected)
                    writer.WriteProperty("productSubtotal", true);
                if (i.IsRange)
                    writer.WriteProperty("relative", true);
                // selected is written only as false, for hidden items. Visible items omit it.
                if (!i.IsVisible)
                    writer.WriteProperty("selected", false);
                if (i.IsLocked)
                    writer.WriteProperty("stdDevPSubtotal", true);
                if (i.IsDefault)
                    writer.WriteProperty("stdDevSubtotal", true);
                if (i.IsFixed)
                    writer.WriteProperty("sumSubtotal", true);
                if (i.IsGrouped)
                    writer.WriteProperty("varPSubtotal", true);
                if (i.IsExpanded)
                    writer.WriteProperty("varSubtotal", true);
                // Values are written in list order, each as an x element with the value converted
                // to text. An item with no values gets no child part.
                if (i.Values.Count > 0)
                {
                    writer.WriteStartPart(XmlNames.ColorPrefix);
                    writer.WriteStartChildren();
                    foreach (int j in i.Values)
                    {
                        writer.WriteStartElement();
                        writer.WriteAttribute(XmlNames.NumberPrefix, "x");
                        writer.WriteAttribute(PivotTableConstants.ValueTag, Convert.ToString(j));
                        writer.WriteEndElement();
                    }
                    writer.WriteEndChildren();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndChildren();

            writer.WriteEndElement();
        }
    }
}
