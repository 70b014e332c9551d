/*
 * Serializes a slicer cache object tree to JSON through a Newtonsoft JsonWriter by recursive
 * descent. WriteSlicerCache opens the root object, and each private writer emits one nested type,
 * calling the writer for each child object and one of four list writers for each collection. Every
 * object writer leaves out properties whose value is null, so only set members reach the output. A
 * writer emits JSON null only when it is handed null itself, which here happens for a null root
 * and for null list elements. String fields pass through the escaper converter's ConvertBack, and
 * integer-like fields go through WriteInteger. The JSON keys are fixed strings in each call and do
 * not follow the C# property names; for example, Caption is written as "sourceName".
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo {
  internal class SlicerCacheJsonWriter {
    /// <summary>
    /// The whole tree becomes one JSON object whose only possible key is "slicerCacheDefinition". A
    /// root with a null Cache therefore becomes {}, and a null root becomes the literal null.
    /// </summary>
    public static void WriteSlicerCache(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheRoot value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if (value.Cache!=(GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDefinition)null) {
        writer.WritePropertyName("slicerCacheDefinition");
        SlicerCacheJsonWriter.WriteDefinition(writer, value.Cache);
      }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Keys are written in this fixed order: name, sourceName, pivotTables, data, extLst.
    /// Reordering the statements changes the output text but not the set of keys. A definition with
    /// every member null is written as {}.
    /// </summary>
    private static void WriteDefinition(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDefinition value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      // The null test comes before WritePropertyName, so an unset field produces no key at all
      // rather than a key with a null value.
      if (value.Name!=null) {
        writer.WritePropertyName("name");
        writer.WriteValue(ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
      }
      if (value.Caption!=null) {
        writer.WritePropertyName("sourceName");
        writer.WriteValue(ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
      }
      // Levels is a wrapper object whose list sits one level deeper under "pivotTable", giving the
      // shape {"pivotTables":{"pivotTable":[...]}}.
      if (value.Levels!=(GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevels)null) {
        writer.WritePropertyName("pivotTables");
        WriteLevels(writer, value.Levels);
      }
      if (value.Data!=(GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDataHost)null) {
        writer.WritePropertyName("data");
        WriteDataHost(writer, value.Data);
      }
      // Selection is written under "extLst". WriteDetails uses the same key for the unrelated Sort
      // wrapper, so the key alone does not tell which type produced the object.
      if (value.Selection!=(GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelection)null) {
        writer.WritePropertyName("extLst");
        WriteSelection(writer, value.Selection);
      }
      writer.WriteEndObject();
    }

    private static void WriteLevels(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevels value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if (value.Levels!=(System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevel>)null) {
        writer.WritePropertyName("pivotTable");
        WriteLevelList(writer, value.Levels);
      }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Each level becomes {"tabId":…, "name":…}. Source is an IntegerValue, so tabId may come out
    /// as a number, a string or null, depending on which part of it is set (see WriteInteger).
    /// </summary>
    private static void WriteLevel(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevel value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if (value.Source!=(GrapeCity.Documents.Excel.AutoIo.IntegerValue)null) {
        writer.WritePropertyName("tabId");
        WriteInteger(writer, value.Source);
      }
      if (value.Text!=null) {
        writer.WritePropertyName("name");
        writer.WriteValue(ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
      }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Wraps the details object under "tabular". A host with no Data writes {}.
    /// </summary>
    private static void WriteDataHost(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDataHost value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if (value.Data!=(GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDetails)null) {
        writer.WritePropertyName("tabular");
        WriteDetails(writer, value.Data);
      }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Details fields are written in the order pivotCacheId, sortOrder, customListSort,
    /// showMissing, crossFilter, items, extLst. Only Reference is integer-typed. The four text
    /// fields are string properties, so they are always written as JSON strings whatever their
    /// content.
    /// </summary>
    private static void WriteDetails(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDetails value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if (value.Reference!=(GrapeCity.Documents.Excel.AutoIo.IntegerValue)null) {
        writer.WritePropertyName("pivotCacheId");
        WriteInteger(writer, value.Reference);
      }
      if (value.Caption!=null) {
        writer.WritePropertyName("sortOrder");
        writer.WriteValue(ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
      }
      if (value.SourceName!=null) {
        writer.WritePropertyName("customListSort");
        writer.WriteValue(ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertBack(value.SourceName));
      }
      if (value.Key!=null) {
        writer.WritePropertyName("showMissing");
        writer.WriteValue(ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertBack(value.Key));
      }
      if (value.FilterText!=null) {
        writer.WritePropertyName("crossFilter");
        writer.WriteValue(ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertBack(value.FilterText));
      }
      if (value.Criteria!=(GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheCriteria)null) {
        writer.WritePropertyName("items");
        WriteCriteria(writer, value.Criteria);
      }
      if (value.Sort!=(GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortOrder)null) {
        writer.WritePropertyName("extLst");
        WriteSortOrder(writer, value.Sort);
      }
      writer.WriteEndObject();
    }

    /// <summary>
    /// count is taken from Owner as stored and is not computed from Entries. A Criteria whose Owner
    /// holds 3 while Entries holds two items is written with "count":3 and two elements in "i".
    /// </summary>
    private static void WriteCriteria(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheCriteria value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if (value.Owner!=(GrapeCity.Documents.Excel.AutoIo.IntegerValue)null) {
        writer.WritePropertyName("count");
        WriteInteger(writer, value.Owner);
      }
      if (value.Entries!=(System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheEntry>)null) {
        writer.WritePropertyName("i");
        WriteEntryList(writer, value.Entries);
      }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Entries use the short keys x, s and nd. An entry with all three members null becomes {}.
    /// </summary>
    private static void WriteEntry(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheEntry value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if (value.Source!=(GrapeCity.Documents.Excel.AutoIo.IntegerValue)null) {
        writer.WritePropertyName("x");
        WriteInteger(writer, value.Source);
      }
      if (value.Name!=null) {
        writer.WritePropertyName("s");
        writer.WriteValue(ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
      }
      if (value.Value!=null) {
        writer.WritePropertyName("nd");
        writer.WriteValue(ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
      }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Sort keys sit in an "ext" array inside this wrapper, mirroring the shape WriteSelection
    /// gives selection entries.
    /// </summary>
    private static void WriteSortOrder(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortOrder value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if (value.Keys!=(System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortKey>)null) {
        writer.WritePropertyName("ext");
        WriteSortKeyList(writer, value.Keys);
      }
      writer.WriteEndObject();
    }

    /// <summary>
    /// A sort key carries only its Name, written as "uri", so each element of the "ext" array is
    /// either {"uri":…} or {}.
    /// </summary>
    private static void WriteSortKey(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortKey value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if (value.Name!=null) {
        writer.WritePropertyName("uri");
        writer.WriteValue(ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
      }
      writer.WriteEndObject();
    }

    private static void WriteSelection(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelection value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if (value.Selections!=(System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelectionEntry>)null) {
        writer.WritePropertyName("ext");
        WriteSelectionEntryList(writer, value.Selections);
      }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Range and Marker are independent, so an entry may write either key, both or neither.
    /// </summary>
    private static void WriteSelectionEntry(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelectionEntry value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if (value.Range!=(GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheRange)null) {
        writer.WritePropertyName("tableSlicerCache");
        WriteRange(writer, value.Range);
      }
      if (value.Marker!=(GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheMarker)null) {
        writer.WritePropertyName("slicerCacheHideItemsWithNoData");
        WriteMarker(writer, value.Marker);
      }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Start and End go through WriteInteger, while StartText and EndText are plain strings. The
    /// keys tableId, column, sortOrder and crossFilter are written in that order.
    /// </summary>
    private static void WriteRange(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheRange value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if (value.Start!=(GrapeCity.Documents.Excel.AutoIo.IntegerValue)null) {
        writer.WritePropertyName("tableId");
        WriteInteger(writer, value.Start);
      }
      if (value.End!=(GrapeCity.Documents.Excel.AutoIo.IntegerValue)null) {
        writer.WritePropertyName("column");
        WriteInteger(writer, value.End);
      }
      if (value.StartText!=null) {
        writer.WritePropertyName("sortOrder");
        writer.WriteValue(ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertBack(value.StartText));
      }
      if (value.EndText!=null) {
        writer.WritePropertyName("crossFilter");
        writer.WriteValue(ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertBack(value.EndText));
      }
      writer.WriteEndObject();
    }

    /// <summary>
    /// No members of the marker are serialized, so a non-null marker always becomes {} and only its
    /// presence carries information.
    /// </summary>
    private static void WriteMarker(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheMarker value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      writer.WriteEndObject();
    }

    /// <summary>
    /// List writers keep element order and count. Each element is written in turn, and a null
    /// element becomes null inside the array because WriteLevel writes null for it, so [a, null, b]
    /// stays three entries. An empty list gives [].
    /// </summary>
    private static void WriteLevelList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevel> value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartArray();
      foreach (GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevel item in value) {
        WriteLevel(writer, item);
      }
      writer.WriteEndArray();
    }

    private static void WriteEntryList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheEntry> value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartArray();
      foreach (GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheEntry item in value) {
        WriteEntry(writer, item);
      }
      writer.WriteEndArray();
    }

    private static void WriteSortKeyList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortKey> value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartArray();
      foreach (GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortKey item in value) {
        WriteSortKey(writer, item);
      }
      writer.WriteEndArray();
    }

    /// <summary>
    /// Selection entries follow the same list contract: one array slot per element, with null
    /// elements written as null.
    /// </summary>
    private static void WriteSelectionEntryList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelectionEntry> value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartArray();
      foreach (GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelectionEntry item in value) {
        WriteSelectionEntry(writer, item);
      }
      writer.WriteEndArray();
    }

    /// <summary>
    /// Exactly one representation is chosen: LongValue if it has a value, otherwise TextValue as a
    /// string, otherwise null. With LongValue 7 and TextValue "x", only 7 is written.
    /// </summary>
    private static void WriteInteger(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.IntegerValue value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      if (value.LongValue!=(System.Int64?)null) {
        writer.WriteValue(value.LongValue);
        return;
      }
      if (value.TextValue!=null) {
        writer.WriteValue(ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
        return;
      }
      // A value must still follow here, because the caller has already written the property name
      // before calling.
      writer.WriteNull();
    }
  }
}
