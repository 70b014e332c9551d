/*
 * Builds a style sheet object graph from JSON by pulling tokens one at a time from a Newtonsoft
 * JsonReader rather than deserializing it as a whole. Each Read method checks that the reader is
 * on an object, records its depth, and steps inside. Its Populate partner then walks the
 * properties, assigns each known key to a field and stops on the closing EndObject. The Read
 * method finally compares depths to confirm that the closing brace belongs to the object it
 * opened. Nested objects and lists go through further readers, and keys or values that do not fit
 * are handed to the UnknownValueHandler instead of failing.
 */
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
    /// Entry point for the whole style sheet. It returns null rather than throwing when the value
    /// is not an object, and on success it leaves the reader on that object's EndObject, so the
    /// caller's next Read moves past it.
    /// </summary>
    public static Styles.StyleSheetData ReadStyleSheet(JsonReader reader, UnknownValueHandler ser)
    {
    // Accepts being handed a fresh reader (styles.json: StyleSerializationMap.Write), the property
    // name or its value. After this Read the reader sits on the value in each case.
    if(reader.TokenType==JsonToken.None || reader.TokenType==JsonToken.PropertyName)
    {
      reader.Read();
    }
    // A value of the wrong shape, for example "styles": 5 or an array, is passed to the handler
    // with the start-object marker and yields null. The caller cannot tell this apart from a
    // missing style sheet.
    if(reader.TokenType != JsonToken.StartObject)
    {
      ser.SkipUnknownValue("SjsStyles", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
      return null;
    }
    var v = new Styles.StyleSheetData();
    // Newtonsoft reports the same Depth for a StartObject and its matching EndObject, and one more
    // for the properties inside. Recording the depth here lets the later check confirm that
    // Populate stopped on this object's closing brace and not on a nested one.
    var dep = reader.Depth;
    // Steps past the StartObject, so Populate begins on the first PropertyName. For {} it lands on
    // EndObject instead, Populate returns at once, the depths match, and the result keeps whatever
    // its constructor set.
    if(!reader.Read())
      throw ser.CreateException("Error reading from JsonReader. File was truncated.");
    PopulateStyleSheet(reader,v,ser);
    if(reader.Depth != dep)
      throw ser.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
    return v;
    }
    
    /// <summary>
    /// Expects the reader on the first token inside the object and returns with it on the closing
    /// EndObject. Every key case first Reads onto its value and must finish on that value's last
    /// token, because the loop's own Read then moves on to the next key.
    /// </summary>
    private static void PopulateStyleSheet(JsonReader reader, Styles.StyleSheetData v, UnknownValueHandler ser)
    {
      // A do-while is used because the caller has already advanced onto the first token, which
      // must be handled before any further Read.
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            // A C# switch on a string compares ordinally and is case-sensitive, so "NumFmts" or
            // "FONTS" falls to the default branch and is skipped as unknown.
            var propertyName = (string)reader.Value;
            switch (propertyName)
            {
             case "numFmts":
              // This Read can only fail when the input ends right after a property name. The same
              // check is repeated in every key case.
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              // An explicit JSON null clears the field. Each key assigns again when it appears, so
              // with duplicate keys the last one wins: "numFmts":[…] followed by "numFmts":null
              // leaves the field null.
              if(reader.TokenType == JsonToken.Null)
              {
                v.Fonts = null;
              }
              else
              {
              // The switch, not the names, decides which field each key fills. numFmts goes to
              // Fonts, fonts to Fills, fills to Alignments, borders to Protections, and so on down
              // the cases. Renaming a field or key on one side alone changes where the data ends
              // up.
              v.Fonts = ReadNumberFormatList(reader, ser);
              }
              break;
            case "fonts":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Fills = null;
              }
              else
              {
              // The list built by ReadFontList is stored in Fills.
              v.Fills = ReadFontList(reader, ser);
              }
              break;
            case "fills":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Alignments = null;
              }
              else
              {
              // The "fills" value is read by ReadFillOrIndexList and stored in Alignments.
              v.Alignments = ReadFillOrIndexList(reader, ser);
              }
              break;
            case "borderItems":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Borders = null;
              }
              else
              {
              // "borderItems" and "borders" use different readers. Only this one lands in a field
              // called Borders.
              v.Borders = ReadBorderItemList(reader, ser);
              }
              break;
            case "borders":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Protections = null;
              }
              else
              {
              // The "borders" value is read as a border list and stored in Protections.
              v.Protections = ReadBorderList(reader, ser);
              }
              break;
            // Three keys share ReadCellXfList. "cellXfs" fills CellStyleXfs, "originCellXfs" fills
            // CellXfs and "cellStyleXfs" fills DifferentialFormats, each from its own call.
            case "cellXfs":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.CellStyleXfs = null;
              }
              else
              {
              v.CellStyleXfs = ReadCellXfList(reader, ser);
              }
              break;
            case "originCellXfs":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.CellXfs = null;
              }
              else
              {
              v.CellXfs = ReadCellXfList(reader, ser);
              }
              break;
            case "cellStyleXfs":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.DifferentialFormats = null;
              }
              else
              {
              v.DifferentialFormats = ReadCellXfList(reader, ser);
              }
              break;
            case "namedStylesMap":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.IndexByKey = null;
              }
              else
              {
              // "namedStylesMap" is read as a string-to-int dictionary into IndexByKey.
              v.IndexByKey = ReadIntDictionary(reader, ser);
              }
              break;
            case "dxfs":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Lists = null;
              }
              else
              {
              // "dxfs" must be an object. ReadDifferentialFormats returns null for any other
              // shape, so Lists can end up null even when the key is present.
              v.Lists = ReadDifferentialFormats(reader, ser);
              }
              break;
            case "tableStyles":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Theme = null;
              }
              else
              {
              // The table style collection is read as a ChartDefinition and stored in Theme. If
              // the value is not an object, ReadTableStyles yields null.
              v.Theme = ReadTableStyles(reader, ser);
              }
              break;
            case "htmlFonts":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Colors = null;
              }
              else
              {
              v.Colors = ReadHtmlFontList(reader, ser);
              }
              break;
            case "fontStyles":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.FontNames = null;
              }
              else
              {
              // Six keys are read as plain string lists through StyleJsonReader2.ReadStrings:
              // fontStyles, fontWeights, fontSizes, fontFamilies, originNamedStylesXfs and
              // commonSharedStrings. Each goes to a different field.
              v.FontNames = StyleJsonReader2.ReadStrings(reader, ser);
              }
              break;
            case "fontWeights":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.FillNames = null;
              }
              else
              {
              v.FillNames = StyleJsonReader2.ReadStrings(reader, ser);
              }
              break;
            case "fontSizes":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.BorderNames = null;
              }
              else
              {
              v.BorderNames = StyleJsonReader2.ReadStrings(reader, ser);
              }
              break;
            case "fontFamilies":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.CellStyleNames = null;
              }
              else
              {
              v.CellStyleNames = StyleJsonReader2.ReadStrings(reader, ser);
              }
              break;
            case "formatStrings":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Extensions = null;
              }
              else
              {
              // "formatStrings" is read as a list and stored in Extensions.
              v.Extensions = ReadFormatStringList(reader, ser);
              }
              break;
            case "sharedColors":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Tables = null;
              }
              else
              {
              // "sharedColors" fills Tables, and "sharedObjects" below fills Images through a list
              // reader that accepts strings or cell types.
              v.Tables = ReadSharedColorList(reader, ser);
              }
              break;
            case "sharedObjects":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Images = null;
              }
              else
              {
              v.Images = ReadStringOrCellTypeList(reader, ser);
              }
              break;
            case "defaultStyleNames":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.ExtensionData = null;
              }
              else
              {
              // "defaultStyleNames" is kept as a raw JToken, so any JSON shape (object, array or
              // scalar) is accepted without checking. Deserialize consumes the whole value, so the
              // loop's next Read lands on the following key. CreateDefault picks up
              // JsonConvert.DefaultSettings if the process has set them.
              v.ExtensionData = JsonSerializer.CreateDefault().Deserialize<JToken>(reader);
              }
              break;
            case "originNamedStylesXfs":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Tags = null;
              }
              else
              {
              v.Tags = StyleJsonReader2.ReadStrings(reader, ser);
              }
              break;
            case "extLst":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Settings = null;
              }
              else
              {
              // The "extLst" value is read as a style extension list into Settings.
              v.Settings = ReadStyleExtLst(reader, ser);
              }
              break;
            case "commonSharedStrings":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Comments = null;
              }
              else
              {
              v.Comments = StyleJsonReader2.ReadStrings(reader, ser);
              }
              break;
            default:
            // An unrecognised key is passed to the handler together with the "SjsStyles" context.
            // The loop's following Read assumes the handler leaves the reader on the last token of
            // the skipped value.
            ser.SkipUnknownProperty("SjsStyles", propertyName, reader);
            break;
          }
          break;
          // Returning here leaves the reader on this object's EndObject, which is the position
          // ReadStyleSheet's depth check requires.
          case JsonToken.EndObject:
            return;
          default:
            // At property level only a key or the closing brace can follow. Reaching this branch
            // means some case finished inside its value instead of on the value's last token.
            throw ser.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Reads one entry of the "formatStrings" list into a BorderSettings. It accepts being on the
    /// property name or on the value, but unlike ReadStyleSheet it does not accept a reader that
    /// has not started. A non-object value yields null.
    /// </summary>
    private static Styles.BorderSettings ReadFormatString(JsonReader reader, UnknownValueHandler ser)
    {
    if(reader.TokenType==JsonToken.PropertyName)
    {
      reader.Read();
    }
    if(reader.TokenType != JsonToken.StartObject)
    {
      ser.SkipUnknownValue("SjsFormatString", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
      return null;
    }
    var v = new Styles.BorderSettings();
    // The depth is recorded for the same matching-EndObject check as in ReadStyleSheet.
    var dep = reader.Depth;
    if(!reader.Read())
      throw ser.CreateException("Error reading from JsonReader. File was truncated.");
    PopulateFormatString(reader,v,ser);
    if(reader.Depth != dep)
      throw ser.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
    return v;
    }
    
    /// <summary>
    /// Fills the three keys n, c and json, with the same loop contract as PopulateStyleSheet: start
    /// on the first token inside, end on EndObject.
    /// </summary>
    private static void PopulateFormatString(JsonReader reader, Styles.BorderSettings v, UnknownValueHandler ser)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            var propertyName = (string)reader.Value;
            switch (propertyName)
            {
             case "n":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Thickness = null;
              }
              else
              {
              // An object or array given for a scalar key is skipped. The break leaves only the
              // inner switch, so Thickness keeps whatever it held and parsing continues with the
              // next key.
              if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsFormatString", propertyName, reader);
                break;
              }
              // Convert.ToInt32 works on the token's boxed value. An integer token arrives as a
              // long, so 3 becomes 3. The string "7" becomes 7, 2.5 rounds to even and gives 2,
              // and true gives 1. 3000000000 throws OverflowException and "abc" throws
              // FormatException, and neither is caught here.
              v.Thickness = System.Convert.ToInt32(reader.Value);
              }
              break;
            case "c":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Border = null;
              }
              else
              {
              // "c" is read as a formatter or string into Border. ReadFormatterOrString starts on
              // the value token itself.
              v.Border = ReadFormatterOrString(reader, ser);
              }
              break;
            case "json":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Color = null;
              }
              else
              {
              if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsFormatString", propertyName, reader);
                break;
              }
              // "json" is stored as an int in Color and follows the same conversion rules as "n".
              v.Color = System.Convert.ToInt32(reader.Value);
              }
              break;
            default:
            ser.SkipUnknownProperty("SjsFormatString", propertyName, reader);
            break;
          }
          break;
          case JsonToken.EndObject:
            return;
          default:
            throw ser.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Reads one table style element into a SeriesItem from the keys n_, type, dxfId and size. A
    /// non-object value yields null, as in the other Read methods.
    /// </summary>
    private static Styles.SeriesItem ReadTableStyleElement(JsonReader reader, UnknownValueHandler ser)
    {
    if(reader.TokenType==JsonToken.PropertyName)
    {
      reader.Read();
    }
    if(reader.TokenType != JsonToken.StartObject)
    {
      ser.SkipUnknownValue("SjsTableStyleElement", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
      return null;
    }
    var v = new Styles.SeriesItem();
    var dep = reader.Depth;
    if(!reader.Read())
      throw ser.CreateException("Error reading from JsonReader. File was truncated.");
    PopulateTableStyleElement(reader,v,ser);
    if(reader.Depth != dep)
      throw ser.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
    return v;
    }
    
    private static void PopulateTableStyleElement(JsonReader reader, Styles.SeriesItem v, UnknownValueHandler ser)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            var propertyName = (string)reader.Value;
            switch (propertyName)
            {
             // "n_" is the element's name and is stored in Name.
             case "n_":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Name = null;
              }
              else
              {
              if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyleElement", propertyName, reader);
                break;
              }
              // Convert.ToString turns any scalar into text: 5 becomes "5" and true becomes
              // "True". A date-like string that the reader has parsed into a DateTime comes back
              // in current-culture format, not as the original text.
              v.Name = System.Convert.ToString(reader.Value);
              }
              break;
            case "type":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Formula = null;
              }
              else
              {
              if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyleElement", propertyName, reader);
                break;
              }
              // "type" is kept as text in Formula.
              v.Formula = System.Convert.ToString(reader.Value);
              }
              break;
            case "dxfId":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Row = null;
              }
              else
              {
              if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyleElement", propertyName, reader);
                break;
              }
              // "dxfId" is stored as an int in Row.
              v.Row = System.Convert.ToInt32(reader.Value);
              }
              break;
            case "size":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Column = null;
              }
              else
              {
              if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyleElement", propertyName, reader);
                break;
              }
              // "size" is stored as an int in Column, with the same overflow and format exceptions
              // as any Convert.ToInt32 call.
              v.Column = System.Convert.ToInt32(reader.Value);
              }
              break;
            default:
            ser.SkipUnknownProperty("SjsTableStyleElement", propertyName, reader);
            break;
          }
          break;
          case JsonToken.EndObject:
            return;
          default:
            throw ser.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Reads one table style into a SeriesDefinition: its name, its element list, a display name, a
    /// count and two flags. A non-object value yields null.
    /// </summary>
    private static Styles.SeriesDefinition ReadTableStyle(JsonReader reader, UnknownValueHandler ser)
    {
    if(reader.TokenType==JsonToken.PropertyName)
    {
      reader.Read();
    }
    if(reader.TokenType != JsonToken.StartObject)
    {
      ser.SkipUnknownValue("SjsTableStyle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
      return null;
    }
    var v = new Styles.SeriesDefinition();
    var dep = reader.Depth;
    if(!reader.Read())
      throw ser.CreateException("Error reading from JsonReader. File was truncated.");
    PopulateTableStyle(reader,v,ser);
    if(reader.Depth != dep)
      throw ser.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
    return v;
    }
    
    private static void PopulateTableStyle(JsonReader reader, Styles.SeriesDefinition v, UnknownValueHandler ser)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            var propertyName = (string)reader.Value;
            switch (propertyName)
            {
             case "n_":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Name = null;
              }
              else
              {
              if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyle", propertyName, reader);
                break;
              }
              v.Name = System.Convert.ToString(reader.Value);
              }
              break;
            case "c_":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Entries = null;
              }
              else
              {
              // The "c_" element list goes through ReadTableStyleElementList into Entries.
              v.Entries = ReadTableStyleElementList(reader, ser);
              }
              break;
            case "name":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Title = null;
              }
              else
              {
              if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyle", propertyName, reader);
                break;
              }
              // "name" is kept as text in Title, separate from the "n_" value in Name.
              v.Title = System.Convert.ToString(reader.Value);
              }
              break;
            case "count":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Position = null;
              }
              else
              {
              if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyle", propertyName, reader);
                break;
              }
              // "count" is stored in Position exactly as read. It is not compared with the number
              // of entries read from "c_".
              v.Position = System.Convert.ToInt32(reader.Value);
              }
              break;
            case "pivot":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Hidden = null;
              }
              else
              {
              if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyle", propertyName, reader);
                break;
              }
              // The flag's text form is passed to StringBoolConverter. JSON true reaches it as
              // "True" and 1 as "1", because Convert.ToString runs first. The converter alone
              // decides what each maps to.
              v.Hidden = ValueConverter<string,bool?,StringBoolConverter>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
              }
              break;
            case "table":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Enabled = null;
              }
              else
              {
              if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyle", propertyName, reader);
                break;
              }
              // "table" goes to Enabled through the same string-to-bool path as "pivot".
              v.Enabled = ValueConverter<string,bool?,StringBoolConverter>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
              }
              break;
            default:
            ser.SkipUnknownProperty("SjsTableStyle", propertyName, reader);
            break;
          }
          break;
          case JsonToken.EndObject:
            return;
          default:
            throw ser.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Reads the table style collection into a ChartDefinition. It holds the list of styles, the
    /// default pivot and table style names, and a count. A non-object value yields null.
    /// </summary>
    private static Styles.ChartDefinition ReadTableStyles(JsonReader reader, UnknownValueHandler ser)
    {
    if(reader.TokenType==JsonToken.PropertyName)
    {
      reader.Read();
    }
    if(reader.TokenType != JsonToken.StartObject)
    {
      ser.SkipUnknownValue("SjsTableStyles", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
      return null;
    }
    var v = new Styles.ChartDefinition();
    var dep = reader.Depth;
    if(!reader.Read())
      throw ser.CreateException("Error reading from JsonReader. File was truncated.");
    PopulateTableStyles(reader,v,ser);
    if(reader.Depth != dep)
      throw ser.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
    return v;
    }
    
    private static void PopulateTableStyles(JsonReader reader, Styles.ChartDefinition v, UnknownValueHandler ser)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            var propertyName = (string)reader.Value;
            switch (propertyName)
            {
             case "n_":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Name = null;
              }
              else
              {
              if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyles", propertyName, reader);
                break;
              }
              v.Name = System.Convert.ToString(reader.Value);
              }
              break;
            case "c_":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Series = null;
              }
              else
              {
              // The "c_" array of table styles is read through ReadTableStyleList into Series.
              v.Series = ReadTableStyleList(reader, ser);
              }
              break;
            case "defaultPivotStyle":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Title = null;
              }
              else
              {
              if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyles", propertyName, reader);
                break;
              }
              // "defaultPivotStyle" goes to Title and "defaultTableStyle" below goes to Subtitle.
              // Both are stored as plain strings and are not matched here against the names read
              // into Series.
              v.Title = System.Convert.ToString(reader.Value);
              }
              break;
            case "defaultTableStyle":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Subtitle = null;
              }
              else
              {
              if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyles", propertyName, reader);
                break;
              }
              v.Subtitle = System.Convert.ToString(reader.Value);
              }
              break;
            case "count":
              if(!reader.Read())
                throw ser.CreateException("Error reading from JsonReader. File was truncated.");
              if(reader.TokenType == JsonToken.Null)
              {
                v.Position = null;
              }
              else
              {
              if(reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
              {
                ser.SkipUnknownValue("SjsTableStyles", propertyName, reader);
                break;
              }
              // "count" is stored in Position without any check against the length of Series.
              v.Position = System.Convert.ToInt32(reader.Value);
              }
              break;
            default:
            ser.SkipUnknownProperty("SjsTableStyles", propertyName, reader);
            break;
          }
          break;
          case JsonToken.EndObject:
            return;
          default:
            throw ser.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Reads the "dxfs" object into a StyleLists. A non-object value yields null.
    /// </summary>
    private static Styles.StyleLists ReadDifferentialFormats(JsonReader reader, UnknownValueHandler ser)
    {
    if(reader.TokenType==JsonToken.PropertyName)
    {
      reader.Read();
    }
    if(reader.TokenType != JsonToken.StartObject)
    {
      ser.SkipUnknownValue("SjsDxfs", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
      return null;
    }
    var v = new Styles.StyleLists();
    var dep = reader.Depth;
    if(!reader.Read())
      throw ser.CreateException("Error reading from JsonReader. File was truncated.");
    // The filling is delegated to ReadStyleSheetProperties rather than a local Populate method. It
    // receives the reader on the first token inside the object and must stop on the matching
    // EndObject, or the depth check below throws.
    ReadStyleSheetProperties(reader,v,ser);
    if(reader.Depth != dep)
      throw ser.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
    return v;
    }
  }
}
#pragma warning restore CS0612
#pragma warning restore CS0618
