/*
 * Writes slicer cache definition parts (xl/slicerCaches/slicerCacheN.xml) and slicer parts
 * (xl/slicers/slicerN.xml). WriteSlicerCaches writes one cache part per entry of
 * workbook.DrawingObjects.Shapes, each with its pivot-table sources, a tabular or olap data
 * element and, when needed, an extension list. WriteSlicers walks the sheets and splits each
 * sheet's slicers by the kind of cache they name. It writes each non-empty group as its own part,
 * and a counter passed by ref keeps part numbers running across all sheets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel;

#nullable disable
internal static class SlicerWriter
{
  public static void WriteSlicerCaches(IPackageArchive archive, WorkbookDocument workbook)
  {
    // The loop index is 1-based, so part N is built from Shapes[N-1].
    for (int index = 1; index <= workbook.DrawingObjects.Shapes.Count; ++index)
    {
      string str = "xl/slicerCaches/slicerCache" + index.ToString() + ".xml";
      XmlWriterSettings settings = new XmlWriterSettings()
      {
        Encoding = new System.Text.UTF8Encoding()
      };
      using (Stream stream = archive.GetEntry(str).OpenStream())
      using (XmlWriter w = XmlWriter.Create(stream, settings))
      {
        // Every shape is expected to be a SlicerCache3. The as cast yields null for anything else,
        // and the member reads below would then throw.
        SlicerCache3 slicerCache = ((IList<ShapeItem>) workbook.DrawingObjects.Shapes)[index - 1] as SlicerCache3;
        w.WriteStartDocument(true);
        w.WriteStartElement("slicerCacheDefinition", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
        // The mc:Ignorable="x" attribute marks the x namespace, declared next, as ignorable under
        // Markup Compatibility. That lets consumers that do not understand the extension elements
        // skip them.
        w.WriteAttributeString("xmlns", "mc", null, "http://schemas.openxmlformats.org/markup-compatibility/2006");
        w.WriteAttributeString("mc", "Ignorable", null, "x");
        w.WriteAttributeString("xmlns", "x", null, "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
        if (slicerCache.Name != null)
          w.WriteAttributeString("name", slicerCache.Name);
        if (slicerCache.SourceName != null)
          w.WriteAttributeString("sourceName", slicerCache.SourceName);
        if (slicerCache.Sources != null && slicerCache.Sources.Count > 0)
        {
          w.WriteStartElement("pivotTables");
          foreach (SlicerSourceRef source in slicerCache.Sources)
          {
            w.WriteStartElement("pivotTable");
            // A negative SheetIndex means no tabId attribute, and a null TableName means no name.
            if (source.SheetIndex >= 0)
              w.WriteAttributeString("tabId", source.SheetIndex.ToString(InvariantFormats.Provider));
            if (source.TableName != null)
              w.WriteAttributeString("name", source.TableName);
            w.WriteEndElement();
          }
          w.WriteEndElement();
        }
        // Tabular data is written only when there are item states. Olap data is written when
        // filters exist and no tabular data was written, so only one data element appears.
        if (slicerCache.sortState != null && slicerCache.sortState.ItemStates.Count > 0)
        {
          w.WriteStartElement("data");
          SlicerWriter.WriteTabularData(slicerCache.sortState, w);
          w.WriteEndElement();
        }
        else if (slicerCache.pivotFilters != null)
        {
          w.WriteStartElement("data");
          SlicerWriter.WriteOlapData(slicerCache.pivotFilters, w);
          w.WriteEndElement();
        }
        // extLst is written only when there is table state or the customized flag is set, so it
        // never appears empty.
        if (slicerCache.tableState != null || slicerCache.isCustomized)
          SlicerWriter.WriteExtensionList(slicerCache, w);
        w.WriteEndElement();
        w.WriteEndDocument();
      }
    }
  }

  public static void WriteExtensionList(SlicerCache3 slicerCache, XmlWriter writer)
  {
    writer.WriteStartElement("extLst");
    // The table-slicer extension always comes before the hide-items extension inside the single
    // extLst.
    if (slicerCache.tableState != null)
      SlicerWriter.WriteTableSlicerCache(slicerCache, writer);
    if (slicerCache.isCustomized)
    {
      // With a null namespace, XmlWriter resolves the x prefix to the namespace declared on the
      // root element.
      writer.WriteStartElement("x", "ext", null);
      writer.WriteAttributeString("uri", "{470722E0-AACD-4C17-9CDC-17EF765DBC7E}");
      // x15 is declared on each ext element itself, so its child is in that namespace.
      writer.WriteAttributeString("xmlns", "x15", null, "http://schemas.microsoft.com/office/spreadsheetml/2010/11/main");
      writer.WriteStartElement("x15", "slicerCacheHideItemsWithNoData", null);
      writer.WriteEndElement();
      writer.WriteEndElement();
    }
    writer.WriteEndElement();
  }

  private static void WriteTableSlicerCache(SlicerCache3 slicerCache, XmlWriter writer)
  {
    writer.WriteStartElement("x", "ext", null);
    writer.WriteAttributeString("uri", "{2F2917AC-EB37-4324-AD4E-5DD8C200BD13}");
    writer.WriteAttributeString("xmlns", "x15", null, "http://schemas.microsoft.com/office/spreadsheetml/2010/11/main");
    writer.WriteStartElement("x15", "tableSlicerCache", null);
    // A value of -1 marks TableId or ColumnIndex as absent, so the attribute is left out.
    if (slicerCache.tableState.TableId != -1)
      writer.WriteAttributeString("tableId", slicerCache.tableState.TableId.ToString(InvariantFormats.Provider));
    if (slicerCache.tableState.ColumnIndex != -1)
      writer.WriteAttributeString("column", slicerCache.tableState.ColumnIndex.ToString(InvariantFormats.Provider));
    if (slicerCache.tableState.Filter != null)
      writer.WriteAttributeString("crossFilter", slicerCache.tableState.Filter);
    // Ascending is left out and other sort orders are written camel-cased. A non-null Caption is
    // written verbatim as customListSort.
    if (slicerCache.tableState.SortOrder != SlicerSortOrder.Ascending)
      writer.WriteAttributeString("sortOrder", StringHelper.ToCamelCase(slicerCache.tableState.SortOrder.ToString()));
    if (slicerCache.tableState.Caption != null)
      writer.WriteAttributeString("customListSort", slicerCache.tableState.Caption);
    writer.WriteEndElement();
    writer.WriteEndElement();
  }

  private static void WriteTabularData(SlicerSortState state, XmlWriter writer)
  {
    writer.WriteStartElement("tabular");
    if (state.CacheId >= 0)
      writer.WriteAttributeString("pivotCacheId", state.CacheId.ToString(InvariantFormats.Provider));
    if (state.SortOrder != SlicerSortOrder.Ascending)
      writer.WriteAttributeString("sortOrder", StringHelper.ToCamelCase(state.SortOrder.ToString()));
    // These flags only produce attributes when false, each writing "0": ShowAllItems maps to
    // customListSort and ShowSelectedOnly to showMissing.
    if (!state.ShowAllItems)
      writer.WriteAttributeString("customListSort", "0");
    if (!state.ShowSelectedOnly)
      writer.WriteAttributeString("showMissing", "0");
    if (state.NoDataMode != PivotEmptyItemMode.None)
      writer.WriteAttributeString("crossFilter", StringHelper.ToCamelCase(state.NoDataMode.ToString()));
    if (state.ItemStates.Count > 0)
    {
      writer.WriteStartElement("items");
      writer.WriteAttributeString("count", state.ItemStates.Count.ToString(InvariantFormats.Provider));
      foreach (SlicerItemState item in state.ItemStates)
      {
        writer.WriteStartElement("i");
        if (item.ItemIndex >= 0)
          writer.WriteAttributeString("x", item.ItemIndex.ToString(InvariantFormats.Provider));
        if (item.Selected)
          writer.WriteAttributeString("s", "1");
        if (item.HasNoData)
          writer.WriteAttributeString("nd", "1");
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }
    // WriteRaw writes ExtensionXml unescaped, so it has to be well-formed markup that fits inside
    // tabular.
    if (state.ExtensionXml != null)
      writer.WriteRaw(state.ExtensionXml);
    writer.WriteEndElement();
  }

  private static void WriteOlapData(SlicerPivotFilters filters, XmlWriter writer)
  {
    writer.WriteStartElement("olap");
    // FieldIndex supplies pivotCacheId and is left out when negative. Groups and its Levels, like
    // RangeFilters below, must be non-null.
    if (filters.FieldIndex >= 0)
      writer.WriteAttributeString("pivotCacheId", filters.FieldIndex.ToString(InvariantFormats.Provider));
    if (filters.Groups.Levels.Count > 0)
    {
      writer.WriteStartElement("levels");
      XmlWriter xmlWriter = writer;
      int num = filters.Groups.Levels.Count;
      string str1 = num.ToString(InvariantFormats.Provider);
      xmlWriter.WriteAttributeString("count", str1);
      foreach (SlicerFilterColumn level in filters.Groups.Levels)
      {
        writer.WriteStartElement("level");
        if (level.FieldName != null)
          writer.WriteAttributeString("uniqueName", level.FieldName);
        if (level.Caption != null)
          writer.WriteAttributeString("sourceCaption", level.Caption);
        // The level's Operator goes into the count attribute when non-negative. Ascending sort and
        // the None cross-filter are left out.
        if (level.Operator >= 0)
          writer.WriteAttributeString("count", level.Operator.ToString(InvariantFormats.Provider));
        if (level.Condition != PivotSortOrder.Ascending)
          writer.WriteAttributeString("sortOrder", StringHelper.ToCamelCase(level.Condition.ToString()));
        if (level.Mode != PivotEmptyItemMode.None)
          writer.WriteAttributeString("crossFilter", StringHelper.ToCamelCase(level.Mode.ToString()));
        if (level.Items.Count > 0)
        {
          writer.WriteStartElement("ranges");
          foreach (SlicerFilterItem range in level.Items)
          {
            writer.WriteStartElement("range");
            // Each range takes its GroupIndex as startItem. Each value becomes an i element with
            // its Tags as p children.
            if (range.GroupIndex >= 0)
              writer.WriteAttributeString("startItem", range.GroupIndex.ToString(InvariantFormats.Provider));
            foreach (SlicerFilterValue value in range.Groups)
            {
              writer.WriteStartElement("i");
              if (value.ValueKey != null)
                writer.WriteAttributeString("n", value.ValueKey);
              if (value.Display != null)
                writer.WriteAttributeString("c", value.Display);
              if (value.Hidden)
                writer.WriteAttributeString("nd", "1");
              foreach (string str2 in value.Tags)
              {
                writer.WriteStartElement("p");
                writer.WriteAttributeString("n", str2);
                writer.WriteEndElement();
              }
              writer.WriteEndElement();
            }
            writer.WriteEndElement();
          }
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }
    // Each selection writes its Text as n, followed by one p child per value.
    if (filters.RangeFilters.Count > 0)
    {
      writer.WriteStartElement("selections");
      XmlWriter xmlWriter = writer;
      int num = filters.RangeFilters.Count;
      string str3 = num.ToString(InvariantFormats.Provider);
      xmlWriter.WriteAttributeString("count", str3);
      foreach (SlicerRangeFilter selection in filters.RangeFilters)
      {
        writer.WriteStartElement("selection");
        if (selection.Text != null)
          writer.WriteAttributeString("n", selection.Text);
        foreach (string str4 in selection.Values)
        {
          writer.WriteStartElement("p");
          writer.WriteAttributeString("n", str4);
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }
    // filters.Name is written raw after levels and selections, so it has to be well-formed markup.
    if (filters.Name != null)
      writer.WriteRaw(filters.Name);
    writer.WriteEndElement();
  }

  public static void WriteSlicers(IPackageArchive archive, WorkbookDocument workbook)
  {
    int num = 1;
    foreach (Worksheet3 worksheet in workbook.EnumerateSheets(false))
    {
      // Sheets without slicers produce no part and do not use up a part number.
      if (worksheet.SlicerCache.SlicerList.Count > 0)
      {
        List<SlicerCache4> sourceSlicers = new List<SlicerCache4>();
        List<SlicerCache4> linkedSlicers = new List<SlicerCache4>();
        foreach (SlicerCache4 slicerRef in worksheet.SlicerCache.SlicerList)
        {
          // Each slicer's cache is looked up by name. A slicer whose cache is missing, or has
          // neither a linked table nor source tables, is dropped. A linked table takes precedence
          // over source tables.
          SlicerCache3 slicerCacheInternal = workbook.DrawingObjects.Shapes[slicerRef.CacheName] as SlicerCache3;
          if (slicerCacheInternal != null)
          {
            if (slicerCacheInternal.LinkedTable != null)
              linkedSlicers.Add(slicerRef);
            else if (slicerCacheInternal.SourceTables != null && slicerCacheInternal.SourceTables.Count > 0)
              sourceSlicers.Add(slicerRef);
          }
        }
        // Per sheet, the source group is written before the linked group. For example, a sheet
        // with both groups gives slicer1 and slicer2, and a later sheet with only linked slicers
        // gives slicer3.
        if (sourceSlicers.Count > 0)
          SlicerWriter.WriteSlicerPart(archive, sourceSlicers, ref num);
        if (linkedSlicers.Count > 0)
          SlicerWriter.WriteSlicerPart(archive, linkedSlicers, ref num);
      }
    }
  }

  private static void WriteSlicerPart(IPackageArchive archive, List<SlicerCache4> slicers, ref int partIndex)
  {
    XmlWriterSettings settings = new XmlWriterSettings()
    {
      Encoding = new System.Text.UTF8Encoding()
    };
    // The post-increment uses the current number for this part and then advances the caller's
    // counter through the ref.
    string str = "xl/slicers/slicer" + partIndex++.ToString() + ".xml";
    using (Stream stream = archive.GetEntry(str).OpenStream())
    using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
    {
      xmlWriter.WriteStartDocument(true);
      xmlWriter.WriteStartElement("slicers", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
      xmlWriter.WriteAttributeString("xmlns", "mc", null, "http://schemas.openxmlformats.org/markup-compatibility/2006");
      xmlWriter.WriteAttributeString("mc", "Ignorable", null, "x");
      xmlWriter.WriteAttributeString("xmlns", "x", null, "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
      foreach (SlicerCache4 slicer in slicers)
      {
        xmlWriter.WriteStartElement("slicer");
        if (slicer.Name != null)
          xmlWriter.WriteAttributeString("name", slicer.Name.Replace("\n", "_x000a_"));
        if (slicer.CacheName != null)
          xmlWriter.WriteAttributeString("cache", slicer.CacheName);
        if (slicer.Caption != null)
          xmlWriter.WriteAttributeString("caption", slicer.Caption);
        // Attributes are written only for non-default values: startItem above 0, columnCount above
        // 1, showCaption="0" when not enabled, and level above 0. A set StyleName is written as
        // style, lockedPosition="1" when hidden, and rowHeight from a non-negative Id.
        if (slicer.Index > 0)
          xmlWriter.WriteAttributeString("startItem", slicer.Index.ToString(InvariantFormats.Provider));
        if (slicer.Scale > 1)
          xmlWriter.WriteAttributeString("columnCount", slicer.Scale.ToString(InvariantFormats.Provider));
        if (!slicer.IsEnabled)
          xmlWriter.WriteAttributeString("showCaption", "0");
        if (slicer.Version > 0)
          xmlWriter.WriteAttributeString("level", slicer.Version.ToString(InvariantFormats.Provider));
        if (slicer.StyleName != null)
          xmlWriter.WriteAttributeString("style", slicer.StyleName);
        if (slicer.IsHidden)
          xmlWriter.WriteAttributeString("lockedPosition", "1");
        if (slicer.Id >= 0L)
          xmlWriter.WriteAttributeString("rowHeight", slicer.Id.ToString(InvariantFormats.Provider));
        // Description is written raw inside the slicer element, so it has to be well-formed
        // markup.
        if (slicer.Description != null)
          xmlWriter.WriteRaw(slicer.Description);
        xmlWriter.WriteEndElement();
      }
      xmlWriter.WriteEndElement();
      xmlWriter.WriteEndDocument();
    }
  }
}
