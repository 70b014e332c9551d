/*
 * Writes a SlicerData tree as JSON through a Newtonsoft JsonWriter, using the keys
 * SlicerJsonReader reads: a root object with "slicers", which wraps a "slicer" array of definition
 * objects. Each writer leaves out null properties and writes JSON null only when handed null
 * itself, which occurs for a null root and for null array elements. Strings pass through the
 * converter's ConvertBack, the counterpart of the ConvertTo the reader applies.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo {
  internal class SlicerJsonWriter {
    public static void WriteSlicerRoot(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerData value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if (value.Data!=(GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerItemList)null) {
        writer.WritePropertyName("slicers");
        SlicerJsonWriter.WriteItemList(writer, value.Data);
      }
      writer.WriteEndObject();
    }

    private static void WriteItemList(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerItemList value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if (value.Items!=(System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerDefinition>)null) {
        writer.WritePropertyName("slicer");
        WriteDefinitionList(writer, value.Items);
      }
      writer.WriteEndObject();
    }

    /// <summary>
    /// This uses the same key-to-property pairs as ReadDefinitionProperties, such as Caption under
    /// "cache" and SortOrder under "columnCount", so a written definition reads back into the same
    /// properties. Only columnCount and rowHeight go through WriteInteger, and lossless is written
    /// as a nested object.
    /// </summary>
    private static void WriteDefinition(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerDefinition value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if (value.Name!=null) {
        writer.WritePropertyName("name");
        writer.WriteValue(ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
      }
      if (value.Caption!=null) {
        writer.WritePropertyName("cache");
        writer.WriteValue(ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
      }
      if (value.Key!=null) {
        writer.WritePropertyName("caption");
        writer.WriteValue(ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertBack(value.Key));
      }
      if (value.SortOrder!=(GrapeCity.Documents.Excel.AutoIo.IntegerValue)null) {
        writer.WritePropertyName("columnCount");
        WriteInteger(writer, value.SortOrder);
      }
      if (value.Formula!=null) {
        writer.WritePropertyName("showCaption");
        writer.WriteValue(ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertBack(value.Formula));
      }
      if (value.Source!=null) {
        writer.WritePropertyName("style");
        writer.WriteValue(ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertBack(value.Source));
      }
      if (value.Comment!=null) {
        writer.WritePropertyName("lockedPosition");
        writer.WriteValue(ValueConverter<System.String, System.String, XmlEntityEscaper>.Instance.ConvertBack(value.Comment));
      }
      if (value.Extension!=(GrapeCity.Documents.Excel.AutoIo.IntegerValue)null) {
        writer.WritePropertyName("rowHeight");
        WriteInteger(writer, value.Extension);
      }
      if (value.Filter!=(GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerFilterFlag)null) {
        writer.WritePropertyName("lossless");
        WriteFilterFlag(writer, value.Filter);
      }
      writer.WriteEndObject();
    }

    private static void WriteFilterFlag(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerFilterFlag value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      // Enabled is written as a JSON boolean only when it has a value. A flag with Enabled unset
      // gives {}.
      if (value.Enabled!=(bool?)null) {
        writer.WritePropertyName("multiSelect");
        writer.WriteValue(value.Enabled);
      }
      writer.WriteEndObject();
    }

    /// <summary>
    /// A null element is written as null, and the reader keeps null entries in place, so the list's
    /// length and order survive a round trip. An empty list gives [].
    /// </summary>
    private static void WriteDefinitionList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerDefinition> value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartArray();
      foreach (GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerDefinition item in value) {
        WriteDefinition(writer, item);
      }
      writer.WriteEndArray();
    }

    /// <summary>
    /// LongValue takes precedence over TextValue when both are set. When neither is set, null is
    /// written, because the property name has already been emitted and must be followed by a value.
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
      writer.WriteNull();
    }
  }
}
