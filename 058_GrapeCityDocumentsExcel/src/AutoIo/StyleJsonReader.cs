using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#pragma warning disable CS0612
#pragma warning disable CS0618
namespace GrapeCity.Documents.Excel.AutoIo
{
  internal partial class StyleJsonReader
  {
    /// <summary>
    /// Reads one "SjsStyles" object and leaves the reader on its closing EndObject, so the caller's
    /// next Read moves past it. Any token other than StartObject is skipped and gives null; callers
    /// in this file handle a JSON null themselves before calling.
    /// </summary>
    public static Styles.StyleSheetData ReadStyleSheet(JsonReader r, UnknownValueHandler ser)
    {
    // Accepts being handed a fresh reader (styles.json: StyleSerializationMap.Write), the property
    // name or its value. After this Read the reader sits on the value in each case.
    if(r.TokenType==JsonToken.None || r.TokenType==JsonToken.PropertyName)
    {
      r.Read();
    }
    if(r.TokenType != JsonToken.StartObject)
    {
      // The marker tells the handler that an object was expected here. The caller gets null rather
      // than an empty StyleSheetData.
      ser.SkipUnknownValue("SjsStyles", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, r);
      return null;
    }
    var v = new Styles.StyleSheetData();
    // Json.NET gives an EndObject the same depth as its StartObject. Recording the depth here lets
    // the check after population confirm that the reader stopped on the matching closing brace.
    var dep = r.Depth;
    // Moves onto the first property name, or straight onto EndObject for "{}". In that case every
    // field keeps its constructor default.
    if(!r.Read())
      throw ser.CreateException("Error reading from JsonReader. File was truncated.");
    PopulateStyleSheet(r,v,ser);
    // Population also stops when Read returns false at end of input. The depth then still points
    // inside the object, so truncated input is reported instead of returning a half-filled object.
    if(r.Depth != dep)
      throw ser.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
    return v;
    }
    
    /// <summary>
    /// Expects the reader on the first token inside the object. Each property is consumed whole,
    /// value included, so the loop's Read lands on the next name or on the closing brace. A
    /// property that appears twice is read twice, and the later value wins.
    /// </summary>
    private static void PopulateStyleSheet(JsonReader r, Styles.StyleSheetData v, UnknownValueHandler ser)
    {
      // This is a do-while because the first token was already read by the caller; a plain while
      // loop would step over the first property.
      do
      {
        switch (r.TokenType)
        {
          case JsonToken.PropertyName:
            // On a PropertyName token, Value holds the name as a string, so this cast does not
            // fail.
            var propertyName = (string)r.Value;
            switch (propertyName)
            {
             case "numFmts":
              // Advances from the name to its value. A name with nothing after it means the input
              // ended in the middle of a property.
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              // An explicit null clears the field. An absent property leaves the field as it was.
              if(r.TokenType == JsonToken.Null)
              {
                v.Fonts = null;
              }
              else
              {
              v.Fonts = ReadNumberFormatList(r, ser);
              }
              break;
            case "fonts":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Fills = null;
              }
              else
              {
              v.Fills = ReadFontList(r, ser);
              }
              break;
            case "fills":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Alignments = null;
              }
              else
              {
              v.Alignments = ReadFillOrIndexList(r, ser);
              }
              break;
            case "borderItems":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Borders = null;
              }
              else
              {
              v.Borders = ReadBorderItemList(r, ser);
              }
              break;
            case "borders":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Protections = null;
              }
              else
              {
              v.Protections = ReadBorderList(r, ser);
              }
              break;
            case "cellXfs":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.CellStyleXfs = null;
              }
              else
              {
              v.CellStyleXfs = ReadCellXfList(r, ser);
              }
              break;
            case "originCellXfs":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.CellXfs = null;
              }
              else
              {
              v.CellXfs = ReadCellXfList(r, ser);
              }
              break;
            case "cellStyleXfs":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.DifferentialFormats = null;
              }
              else
              {
              v.DifferentialFormats = ReadCellXfList(r, ser);
              }
              break;
            case "namedStylesMap":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.IndexByKey = null;
              }
              else
              {
              v.IndexByKey = ReadIntDictionary(r, ser);
              }
              break;
            case "dxfs":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Lists = null;
              }
              else
              {
              v.Lists = ReadDifferentialFormats(r, ser);
              }
              break;
            case "tableStyles":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Theme = null;
              }
              else
              {
              v.Theme = ReadTableStyles(r, ser);
              }
              break;
            case "htmlFonts":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Colors = null;
              }
              else
              {
              v.Colors = ReadHtmlFontList(r, ser);
              }
              break;
            case "fontStyles":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.FontNames = null;
              }
              else
              {
              v.FontNames = StyleJsonReader2.ReadStrings(r, ser);
              }
              break;
            case "fontWeights":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.FillNames = null;
              }
              else
              {
              v.FillNames = StyleJsonReader2.ReadStrings(r, ser);
              }
              break;
            case "fontSizes":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.BorderNames = null;
              }
              else
              {
              v.BorderNames = StyleJsonReader2.ReadStrings(r, ser);
              }
              break;
            case "fontFamilies":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.CellStyleNames = null;
              }
              else
              {
              v.CellStyleNames = StyleJsonReader2.ReadStrings(r, ser);
              }
              break;
            case "formatStrings":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Extensions = null;
              }
              else
              {
              v.Extensions = ReadFormatStringList(r, ser);
              }
              break;
            case "sharedColors":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Tables = null;
              }
              else
              {
              v.Tables = ReadSharedColorList(r, ser);
              }
              break;
            case "sharedObjects":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Images = null;
              }
              else
              {
              v.Images = ReadStringOrCellTypeList(r, ser);
              }
              break;
            case "defaultStyleNames":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.ExtensionData = null;
              }
              else
              {
              // Keeps the whole value as an untyped JToken tree, whatever its shape, nested
              // objects and arrays included. CreateDefault applies any global
              // JsonConvert.DefaultSettings.
              v.ExtensionData = JsonSerializer.CreateDefault().Deserialize<JToken>(r);
              }
              break;
            case "originNamedStylesXfs":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Tags = null;
              }
              else
              {
              v.Tags = StyleJsonReader2.ReadStrings(r, ser);
              }
              break;
            case "extLst":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Settings = null;
              }
              else
              {
              v.Settings = ReadStyleExtLst(r, ser);
              }
              break;
            case "commonSharedStrings":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Comments = null;
              }
              else
              {
              v.Comments = StyleJsonReader2.ReadStrings(r, ser);
              }
              break;
            // Unrecognised names go to the handler under the "SjsStyles" tag, and the handler has
            // to consume the value. If it did not, the loop's next Read would land on that value
            // and hit the unexpected-token throw.
            default:
            ser.SkipUnknownProperty("SjsStyles", propertyName, r);
            break;
          }
          break;
          // This is the normal exit. The reader is left on this EndObject for the caller's depth
          // check.
          case JsonToken.EndObject:
            return;
          // Inside an object, only a name or the closing brace can appear at this level. Any other
          // token means the reader is out of step with the structure.
          default:
            throw ser.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (r.Read());
    }

    /// <summary>
    /// Same read pattern as ReadStyleSheet, for one "SjsFormatString" object.
    /// </summary>
    private static Styles.BorderSettings ReadFormatString(JsonReader r, UnknownValueHandler ser)
    {
    if(r.TokenType==JsonToken.PropertyName)
    {
      r.Read();
    }
    if(r.TokenType != JsonToken.StartObject)
    {
      ser.SkipUnknownValue("SjsFormatString", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, r);
      return null;
    }
    var v = new Styles.BorderSettings();
    var dep = r.Depth;
    if(!r.Read())
      throw ser.CreateException("Error reading from JsonReader. File was truncated.");
    PopulateFormatString(r,v,ser);
    if(r.Depth != dep)
      throw ser.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
    return v;
    }
    
    private static void PopulateFormatString(JsonReader r, Styles.BorderSettings v, UnknownValueHandler ser)
    {
      do
      {
        switch (r.TokenType)
        {
          case JsonToken.PropertyName:
            var propertyName = (string)r.Value;
            switch (propertyName)
            {
             case "n":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Thickness = null;
              }
              else
              {
              // A scalar is required here. An object or array is passed to the handler, and the
              // break leaves only the name switch. The field keeps its earlier value, and the loop
              // continues with the next property.
              if(r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsFormatString", propertyName, r);
                break;
              }
              // Convert.ToInt32 accepts the long, double, string or bool that Json.NET stores in
              // Value. Doubles are rounded to even, so 2.5 gives 2 and 3.5 gives 4. Strings are
              // parsed with the current culture, and true gives 1. Numbers outside the Int32 range
              // throw OverflowException rather than being skipped.
              v.Thickness = System.Convert.ToInt32(r.Value);
              }
              break;
            case "c":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Border = null;
              }
              else
              {
              v.Border = ReadFormatterOrString(r, ser);
              }
              break;
            case "json":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Color = null;
              }
              else
              {
              if(r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsFormatString", propertyName, r);
                break;
              }
              v.Color = System.Convert.ToInt32(r.Value);
              }
              break;
            default:
            ser.SkipUnknownProperty("SjsFormatString", propertyName, r);
            break;
          }
          break;
          case JsonToken.EndObject:
            return;
          default:
            throw ser.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (r.Read());
    }

    /// <summary>
    /// Same read pattern, for one "SjsTableStyleElement" object.
    /// </summary>
    private static Styles.SeriesItem ReadTableStyleElement(JsonReader r, UnknownValueHandler ser)
    {
    if(r.TokenType==JsonToken.PropertyName)
    {
      r.Read();
    }
    if(r.TokenType != JsonToken.StartObject)
    {
      ser.SkipUnknownValue("SjsTableStyleElement", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, r);
      return null;
    }
    var v = new Styles.SeriesItem();
    var dep = r.Depth;
    if(!r.Read())
      throw ser.CreateException("Error reading from JsonReader. File was truncated.");
    PopulateTableStyleElement(r,v,ser);
    if(r.Depth != dep)
      throw ser.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
    return v;
    }
    
    /// <summary>
    /// Fills one element from its properties. Objects or arrays given where a scalar belongs are
    /// skipped, and the field keeps its previous value.
    /// </summary>
    private static void PopulateTableStyleElement(JsonReader r, Styles.SeriesItem v, UnknownValueHandler ser)
    {
      do
      {
        switch (r.TokenType)
        {
          case JsonToken.PropertyName:
            var propertyName = (string)r.Value;
            switch (propertyName)
            {
             case "n_":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Name = null;
              }
              else
              {
              if(r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyleElement", propertyName, r);
                break;
              }
              // Convert.ToString also turns numbers and booleans into text. For example, 5 becomes
              // "5" and true becomes "True". A fractional number is formatted with the current
              // culture.
              v.Name = System.Convert.ToString(r.Value);
              }
              break;
            case "type":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Formula = null;
              }
              else
              {
              if(r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyleElement", propertyName, r);
                break;
              }
              v.Formula = System.Convert.ToString(r.Value);
              }
              break;
            case "dxfId":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Row = null;
              }
              else
              {
              if(r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyleElement", propertyName, r);
                break;
              }
              // Same Int32 conversion rules as the other integer fields: doubles round to even,
              // and out-of-range values throw.
              v.Row = System.Convert.ToInt32(r.Value);
              }
              break;
            case "size":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Column = null;
              }
              else
              {
              if(r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyleElement", propertyName, r);
                break;
              }
              v.Column = System.Convert.ToInt32(r.Value);
              }
              break;
            default:
            ser.SkipUnknownProperty("SjsTableStyleElement", propertyName, r);
            break;
          }
          break;
          case JsonToken.EndObject:
            return;
          default:
            throw ser.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (r.Read());
    }

    /// <summary>
    /// Same read pattern, for one "SjsTableStyle" object.
    /// </summary>
    private static Styles.SeriesDefinition ReadTableStyle(JsonReader r, UnknownValueHandler ser)
    {
    if(r.TokenType==JsonToken.PropertyName)
    {
      r.Read();
    }
    if(r.TokenType != JsonToken.StartObject)
    {
      ser.SkipUnknownValue("SjsTableStyle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, r);
      return null;
    }
    var v = new Styles.SeriesDefinition();
    var dep = r.Depth;
    if(!r.Read())
      throw ser.CreateException("Error reading from JsonReader. File was truncated.");
    PopulateTableStyle(r,v,ser);
    if(r.Depth != dep)
      throw ser.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
    return v;
    }
    
    /// <summary>
    /// Fills one table style. "c_" holds the nested element list, and the other properties are
    /// scalars.
    /// </summary>
    private static void PopulateTableStyle(JsonReader r, Styles.SeriesDefinition v, UnknownValueHandler ser)
    {
      do
      {
        switch (r.TokenType)
        {
          case JsonToken.PropertyName:
            var propertyName = (string)r.Value;
            switch (propertyName)
            {
             case "n_":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Name = null;
              }
              else
              {
              if(r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyle", propertyName, r);
                break;
              }
              v.Name = System.Convert.ToString(r.Value);
              }
              break;
            case "c_":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Entries = null;
              }
              else
              {
              v.Entries = ReadTableStyleElementList(r, ser);
              }
              break;
            case "name":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Title = null;
              }
              else
              {
              if(r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyle", propertyName, r);
                break;
              }
              v.Title = System.Convert.ToString(r.Value);
              }
              break;
            case "count":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Position = null;
              }
              else
              {
              if(r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyle", propertyName, r);
                break;
              }
              v.Position = System.Convert.ToInt32(r.Value);
              }
              break;
            case "pivot":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Hidden = null;
              }
              else
              {
              if(r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyle", propertyName, r);
                break;
              }
              // The value is first turned into text, so StringBoolConverter receives "True" or
              // "False" for a JSON boolean. For a JSON string it receives the literal text.
              v.Hidden = ValueConverter<string,bool?,StringBoolConverter>.Instance.ConvertTo(System.Convert.ToString(r.Value));
              }
              break;
            case "table":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Enabled = null;
              }
              else
              {
              if(r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyle", propertyName, r);
                break;
              }
              // Follows the same text-then-converter route as "pivot".
              v.Enabled = ValueConverter<string,bool?,StringBoolConverter>.Instance.ConvertTo(System.Convert.ToString(r.Value));
              }
              break;
            default:
            ser.SkipUnknownProperty("SjsTableStyle", propertyName, r);
            break;
          }
          break;
          case JsonToken.EndObject:
            return;
          default:
            throw ser.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (r.Read());
    }

    /// <summary>
    /// Same read pattern, for the "SjsTableStyles" object that holds the collection of table
    /// styles.
    /// </summary>
    private static Styles.ChartDefinition ReadTableStyles(JsonReader r, UnknownValueHandler ser)
    {
    if(r.TokenType==JsonToken.PropertyName)
    {
      r.Read();
    }
    if(r.TokenType != JsonToken.StartObject)
    {
      ser.SkipUnknownValue("SjsTableStyles", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, r);
      return null;
    }
    var v = new Styles.ChartDefinition();
    var dep = r.Depth;
    if(!r.Read())
      throw ser.CreateException("Error reading from JsonReader. File was truncated.");
    PopulateTableStyles(r,v,ser);
    if(r.Depth != dep)
      throw ser.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
    return v;
    }
    
    /// <summary>
    /// "c_" holds the list of table styles. The two default names are kept as plain text and are
    /// not looked up against that list here.
    /// </summary>
    private static void PopulateTableStyles(JsonReader r, Styles.ChartDefinition v, UnknownValueHandler ser)
    {
      do
      {
        switch (r.TokenType)
        {
          case JsonToken.PropertyName:
            var propertyName = (string)r.Value;
            switch (propertyName)
            {
             case "n_":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Name = null;
              }
              else
              {
              if(r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyles", propertyName, r);
                break;
              }
              v.Name = System.Convert.ToString(r.Value);
              }
              break;
            case "c_":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Series = null;
              }
              else
              {
              v.Series = ReadTableStyleList(r, ser);
              }
              break;
            case "defaultPivotStyle":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Title = null;
              }
              else
              {
              if(r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyles", propertyName, r);
                break;
              }
              v.Title = System.Convert.ToString(r.Value);
              }
              break;
            case "defaultTableStyle":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Subtitle = null;
              }
              else
              {
              if(r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyles", propertyName, r);
                break;
              }
              v.Subtitle = System.Convert.ToString(r.Value);
              }
              break;
            case "count":
              if(!r.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(r.TokenType == JsonToken.Null)
              {
                v.Position = null;
              }
              else
              {
              if(r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyles", propertyName, r);
                break;
              }
              // Out-of-range or fractional counts follow the Int32 conversion rules: rounding to
              // even, or OverflowException.
              v.Position = System.Convert.ToInt32(r.Value);
              }
              break;
            default:
            ser.SkipUnknownProperty("SjsTableStyles", propertyName, r);
            break;
          }
          break;
          case JsonToken.EndObject:
            return;
          default:
            throw ser.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (r.Read());
    }

    /// <summary>
    /// Reads the "dxfs" object with the same truncation and depth checks as the other readers. Its
    /// properties are filled by ReadStyleSheetProperties.
    /// </summary>
    private static Styles.StyleLists ReadDifferentialFormats(JsonReader r, UnknownValueHandler ser)
    {
    if(r.TokenType==JsonToken.PropertyName)
    {
      r.Read();
    }
    if(r.TokenType != JsonToken.StartObject)
    {
      ser.SkipUnknownValue("SjsDxfs", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, r);
      return null;
    }
    var v = new Styles.StyleLists();
    var dep = r.Depth;
    if(!r.Read())
      throw ser.CreateException("Error reading from JsonReader. File was truncated.");
    // This call must leave the reader on the object's EndObject, or the depth check below throws.
    ReadStyleSheetProperties(r,v,ser);
    if(r.Depth != dep)
      throw ser.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
    return v;
    }
  }
}
#pragma warning restore CS0612
#pragma warning restore CS0618
