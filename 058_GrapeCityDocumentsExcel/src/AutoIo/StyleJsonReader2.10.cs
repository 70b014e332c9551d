/*
 * Reads JSON values that can take one of several shapes, and picks a result member by the token
 * type the reader is on. Every method follows the same pattern. It advances once if the reader has
 * not started, records the depth and fills at most one member of a new result object; a JSON null
 * leaves all members unset. Any other token goes to the handler's SkipUnknownValue with a type
 * label, and the method then compares depths. Objects and arrays are handed to other readers of
 * this class or loaded into a JArray, and these must stop on the closing token of the value they
 * consumed.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using System.Linq;
    using GrapeCity.Documents.Excel.AutoIo.Styles;
    using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
  internal partial class StyleJsonReader2
  {
    /// <summary>
    /// An integer token becomes Mode through the nullable enum converter, and a string becomes
    /// Text. For example, 2 sets only Mode and leaves Text at its default.
    /// </summary>
    private static TextAlignmentSettings ReadBrushSubType(JsonReader reader, UnknownValueHandler handler)
    {
      // A new reader that has read nothing reports TokenType None, so one Read moves it onto the
      // first token. Otherwise the current token is the value to decode, so the caller must
      // position the reader on the value itself.
      if (reader.TokenType == JsonToken.None) { reader.Read(); }
      // Depth is taken after that optional Read so that it belongs to the value's own token.
      // Newtonsoft gives a closing EndObject or EndArray the same depth as its opening token.
      int depth = reader.Depth;
      var result = new TextAlignmentSettings();
      switch (reader.TokenType)
      {
        case JsonToken.Integer:
          // Newtonsoft returns integer tokens as long, so Convert.ToInt32 throws OverflowException
          // for values outside the int range instead of truncating them.
          result.Mode = ValueConverter<int?, BrushPattern?, NullableEnumConverter<BrushPattern>>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
          break;
        case JsonToken.String:
          result.Text = Convert.ToString(reader.Value);
          break;
        case JsonToken.Null:
          break;
        default:
          // The label names the expected union so the handler can report or skip the value. The
          // result object is not passed to the handler, so its members stay at their defaults.
          handler.SkipUnknownValue("SjsBrushSubType", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
          break;
      }

      // Reading a scalar never moves the reader, and a nested read that ends on its closing token
      // leaves the depth equal. A different depth means a nested reader went too far or stopped
      // early. The caller would then misread the next property, so the exception built by the
      // handler is thrown instead.
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// Integer and float tokens both go to DoubleValue, so 5 and 5.0 both give 5.0. A string is
    /// kept unchanged in TextValue.
    /// </summary>
    private static DoubleOrTextValue ReadNumber(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None) { reader.Read(); }
      int depth = reader.Depth;
      var result = new DoubleOrTextValue();
      switch (reader.TokenType)
      {
        case JsonToken.Float:
        case JsonToken.Integer:
          result.DoubleValue = Convert.ToDouble(reader.Value);
          break;
        case JsonToken.String:
          result.TextValue = Convert.ToString(reader.Value);
          break;
        case JsonToken.Null:
          break;
        default:
          handler.SkipUnknownValue("SjsNumber", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
          break;
      }

      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// A string fills Name, and an object is read as a full option and stored in Style.
    /// </summary>
    private static StyleKey2 ReadStringOrCellTypeItemOption(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None) { reader.Read(); }
      int depth = reader.Depth;
      var result = new StyleKey2();
      switch (reader.TokenType)
      {
        case JsonToken.String:
          result.Name = Convert.ToString(reader.Value);
          break;
        case JsonToken.StartObject:
          // The nested reader starts on StartObject and must end on the matching EndObject for the
          // depth check below to pass.
          result.Style = ReadCellTypeItemOption(reader, handler);
          break;
        case JsonToken.Null:
          break;
        default:
          handler.SkipUnknownValue("SjsStringOrCellTypeItemOption", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
          break;
      }

      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// An array is stored as Rows, and a string as Caption.
    /// </summary>
    private static JsonTableData ReadStringOrAnyArray(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None) { reader.Read(); }
      int depth = reader.Depth;
      var result = new JsonTableData();
      switch (reader.TokenType)
      {
        case JsonToken.StartArray:
          // The serializer reads the whole array into a JArray tree without interpreting its
          // elements, and leaves the reader on EndArray at the starting depth. CreateDefault
          // applies JsonConvert.DefaultSettings if they are set.
          result.Rows = JsonSerializer.CreateDefault().Deserialize<JArray>(reader);
          break;
        case JsonToken.String:
          result.Caption = Convert.ToString(reader.Value);
          break;
        case JsonToken.Null:
          break;
        default:
          handler.SkipUnknownValue("SjsStringOrAnyArray", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
          break;
      }

      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// Accepts the same shapes as ReadStringOrCellTypeItemOption, but fills a StyleItem2.
    /// </summary>
    private static StyleItem2 ReadCheckBoxListItem(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None) { reader.Read(); }
      int depth = reader.Depth;
      var result = new StyleItem2();
      switch (reader.TokenType)
      {
        case JsonToken.StartObject:
          result.Style = ReadCellTypeItemOption(reader, handler);
          break;
        case JsonToken.String:
          result.Name = Convert.ToString(reader.Value);
          break;
        case JsonToken.Null:
          break;
        default:
          handler.SkipUnknownValue("SjsCheckBoxListItem", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
          break;
      }

      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// Widest union here: a string, object, array, boolean or number each fills a different member,
    /// so a caller can tell which shape arrived by which member is set.
    /// </summary>
    private static ConditionalSpec ReadAnyCellTypeItemChoice(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None) { reader.Read(); }
      int depth = reader.Depth;
      var result = new ConditionalSpec();
      switch (reader.TokenType)
      {
        case JsonToken.String:
          result.Name = Convert.ToString(reader.Value);
          break;
        case JsonToken.StartObject:
          result.Rule = ReadCellTypeItemOption2(reader, handler);
          break;
        case JsonToken.StartArray:
          // The array is passed to ReadEmptyObjects, which must also stop on the array's EndArray.
          result.Ranges = ReadEmptyObjects(reader, handler);
          break;
        case JsonToken.Boolean:
          result.Flag = Convert.ToBoolean(reader.Value);
          break;
        case JsonToken.Float:
        case JsonToken.Integer:
          // Integers are widened to double as well, so 1 and 1.0 both set Threshold to 1.0.
          result.Threshold = Convert.ToDouble(reader.Value);
          break;
        case JsonToken.Null:
          break;
        default:
          handler.SkipUnknownValue("SjsAnyCellTypeItemChoice", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
          break;
      }

      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// A number fills Width, and an object is read as a time picker value into Margin. Strings and
    /// booleans are not accepted and go to the handler.
    /// </summary>
    private static StyleSize ReadDoubleOrTimePickerValue(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None) { reader.Read(); }
      int depth = reader.Depth;
      var result = new StyleSize();
      switch (reader.TokenType)
      {
        case JsonToken.StartObject:
          result.Margin = ReadTimePickerValue(reader, handler);
          break;
        case JsonToken.Float:
        case JsonToken.Integer:
          result.Width = Convert.ToDouble(reader.Value);
          break;
        case JsonToken.Null:
          break;
        default:
          handler.SkipUnknownValue("SjsDoubleOrTimePickerValue", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
          break;
      }

      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// A string fills Name, an array is kept unparsed as Values, and an object is parsed into
    /// RuleSet.
    /// </summary>
    private static StyleValueSet ReadMultiColumnOptionDataSource(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None) { reader.Read(); }
      int depth = reader.Depth;
      var result = new StyleValueSet();
      switch (reader.TokenType)
      {
        case JsonToken.String:
          result.Name = Convert.ToString(reader.Value);
          break;
        case JsonToken.StartArray:
          result.Values = JsonSerializer.CreateDefault().Deserialize<JArray>(reader);
          break;
        case JsonToken.StartObject:
          result.RuleSet = ReadMultiColumnDataSource(reader, handler);
          break;
        case JsonToken.Null:
          break;
        default:
          handler.SkipUnknownValue("SjsMultiColumnOptionDataSource", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
          break;
      }

      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// Only an array or null is accepted. A bare string is not wrapped into a one-item list but
    /// handed to the handler.
    /// </summary>
    private static StringCollectionData ReadStringArray(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None) { reader.Read(); }
      int depth = reader.Depth;
      var result = new StringCollectionData();
      switch (reader.TokenType)
      {
        case JsonToken.StartArray:
          // ReadStrings receives the reader on StartArray and must return it on the matching
          // EndArray.
          result.Items = ReadStrings(reader, handler);
          break;
        case JsonToken.Null:
          break;
        default:
          handler.SkipUnknownValue("StringArray", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
          break;
      }

      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// Follows the same array-or-null rule as ReadStringArray. The elements are read by
    /// ReadCellStyleLists and stored in Entries.
    /// </summary>
    private static ItemCollection ReadListOfCellStyleList(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None) { reader.Read(); }
      int depth = reader.Depth;
      var result = new ItemCollection();
      switch (reader.TokenType)
      {
        case JsonToken.StartArray:
          result.Entries = ReadCellStyleLists(reader, handler);
          break;
        case JsonToken.Null:
          break;
        default:
          handler.SkipUnknownValue("SjsListOfSjsCellStyleList", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
          break;
      }

      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }
  }
}
