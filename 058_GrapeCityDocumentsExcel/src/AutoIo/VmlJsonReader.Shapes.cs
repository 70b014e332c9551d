/*
 * Builds VML drawing objects from a Newtonsoft JSON token stream. Each Read...Element method
 * checks that the reader stands on a StartObject and records that token's depth. It then steps
 * onto the first key, lets a matching properties method fill a new instance, and requires the
 * reader to end back at the recorded depth, on the closing EndObject. The properties methods walk
 * the object key by key: JSON null clears a property, scalars are turned into text and passed
 * through the XmlEntityEscaper value converter, nested objects or arrays under a scalar key and
 * unknown keys go to the UnknownValueHandler, and the key "c_" is handed to a list reader. The
 * methods share only the reader's position and the context, so each step must stop on the last
 * token it consumed.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
  /// <summary>
  /// Reads VML drawing data from JSON.
  /// </summary>
  internal partial class VmlJsonReader
  {
    /// <summary>
    /// Populates the <see cref="GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart2"/> instance from JSON.
    /// </summary>
    ///  <param name="reader">
    /// The <see cref="T:Newtonsoft.Json.JsonReader"/> to read from.
    /// </param>
    ///  <param name="target">
    /// The instance to populate.
    /// </param>
    ///  <param name="context">
    /// The <see cref="T:GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler"/> being used.
    /// </param>
    private static void ReadFillChildren(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart2 target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler context)
    {
      // Starts with the reader already inside the object, on the first key or on EndObject. Each
      // pass handles one key and its value, and the while condition's Read moves on to the next
      // key. If the input runs out, the loop ends without reaching EndObject and the method
      // returns as if the object had closed.
      do
      {
        // At this level only two tokens are valid: a property name or the object's closing brace.
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            // A PropertyName token carries its key as a string in Value, so the cast holds. Keys
            // are matched by the string switch exactly and case-sensitively.
            string propertyName = (string)reader.Value;
            switch (propertyName)
            {
              // "c_" holds the list stored in ShapeItems. After stepping onto its value, null
              // clears the list and any other token is passed to ReadFormulaList, which has to
              // stop on the value's last token for the loop to stay in step.
              case "c_":
                // Every key first advances onto its value. A false Read here means the input
                // stopped between a key and its value, so the context builds an exception that is
                // thrown.
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                // The null test comes first, so a JSON null never reaches the list reader and
                // ShapeItems is set to null rather than to an empty list.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  target.ShapeItems = null;
                else
                  target.ShapeItems = VmlJsonReader.ReadFormulaList(reader, context);
                break;
              // "n_" is the scalar Identifier. For example, {"n_":7} gives the number 7, which
              // Convert.ToString turns into "7" before the escaper converter runs, and {"n_":true}
              // yields "True".
              case "n_":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  // An explicit JSON null clears Identifier. The break skips conversion, because
                  // Convert.ToString of the null Value would produce an empty string rather than
                  // null.
                  target.Identifier = null;
                  break;
                }
                // A container where a scalar is expected is not an error. The handler skips the
                // whole value under this type's label and the key name, and Identifier keeps
                // whatever it held before.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsJsonAnonymousType193", propertyName, reader);
                else
                  target.Identifier = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              default:
                // Unknown keys go to the handler with the key name. The handler must return with
                // the reader on the last token of the skipped value, so that the continue, which
                // jumps to the while condition, reads the next key.
                context.SkipUnknownProperty("SjsJsonAnonymousType193", propertyName, reader);
                continue;
            }
            // In a do-while, continue evaluates the loop condition, so this advances past the
            // value exactly as a break out of the outer switch would.
            continue;
          case Newtonsoft.Json.JsonToken.EndObject:
            // Returns with the reader still on EndObject. Moving past it is left to the caller.
            return;
          default:
            // Any other token, such as a comment or a stray value, means the stream is out of step
            // with the object layout, and reading stops with an exception.
            throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Deserializes <see cref="GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeProperties"/>.
    /// </summary>
    ///  <param name="reader">
    /// The <see cref="T:Newtonsoft.Json.JsonReader"/> to read from.
    /// </param>
    ///  <param name="context">
    /// The <see cref="T:GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler"/> being used.
    /// </param>
    private static GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeProperties ReadFillElement(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler context)
    {
      // A fresh reader has not produced a token yet, so one Read puts it on the first token. That
      // Read's result is not checked; an empty input simply fails the StartObject test below.
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
        reader.Read();
      // Anything other than an object, including null, a number or a string, is skipped by the
      // handler. The start-object marker stands in place of a property name, and no instance is
      // created.
      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        context.SkipUnknownValue("SjsEgShapeElements", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        // Returning null rather than an empty instance keeps a non-object value apart from an
        // empty object {}, which yields a ShapeProperties with default values.
        return null;
      }
      // Keys absent from the JSON leave their properties at whatever a new ShapeProperties starts
      // with.
      GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeProperties result = new GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeProperties();
      // This is the depth of the StartObject token. In Newtonsoft the matching EndObject reports
      // the same depth, which the final check relies on. For a root object both are 0, while its
      // keys and values are at 1.
      int depth = reader.Depth;
      // Steps inside the object. For {} this lands directly on EndObject, and the properties loop
      // returns on its first pass.
      if (!reader.Read())
        throw context.CreateException("Error reading from JsonReader. File was truncated.");
      // Trace for {"color":"red"} at the root. Depth 0 is recorded, and Read moves to the key
      // color at depth 1. The loop reads "red" into Text, its own Read reaches EndObject at depth
      // 0, and the loop returns, so the check below passes.
      VmlJsonReader.ReadFillElementProperties(reader, result, context);
      // A mismatch means the loop stopped somewhere other than this object's EndObject, for
      // example because the input ended inside it. The partly filled result is then abandoned by
      // throwing.
      if (reader.Depth != depth)
        throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      // The reader is left on this object's EndObject.
      return result;
    }

    /// <summary>
    /// Populates the <see cref="GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeProperties"/> instance from JSON.
    /// </summary>
    ///  <param name="reader">
    /// The <see cref="T:Newtonsoft.Json.JsonReader"/> to read from.
    /// </param>
    ///  <param name="target">
    /// The instance to populate.
    /// </param>
    ///  <param name="context">
    /// The <see cref="T:GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler"/> being used.
    /// </param>
    private static void ReadFillElementProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeProperties target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler context)
    {
      // Works like the ReadFillChildren loop but with a larger key table. Here every handled case
      // and the default end with break, which leaves the outer switch and lets the while condition
      // read the next token. A key that appears twice is processed twice, so the later value wins,
      // and a later null clears an earlier value.
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            // Matching is ordinal and case-sensitive, so "Color" would fall to the default branch
            // instead of the "color" case.
            string propertyName = (string)reader.Value;
            switch (propertyName)
            {
              // "gradientshapeok" is stored in FontName. Each scalar key below follows the same
              // pattern: null clears the property, an object or array is skipped and leaves it
              // unchanged, and any other value is converted to text and escaped.
              case "gradientshapeok":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  // Both breaks, this one and the one after the inner switch, carry control to the
                  // loop condition, whose Read moves to the next key.
                  target.FontName = null;
                  break;
                }
                // The container check must precede conversion. Value is null on StartObject or
                // StartArray, so converting would store an empty string and leave the nested
                // tokens unread, for this loop to take as keys of the outer object.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.FontName = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "o:connecttype" maps to FontStyle. The prefix and colon are part of the key and
              // must match exactly.
              case "o:connecttype":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.FontStyle = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.FontStyle = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "color2" maps to Left.
              case "color2":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Left = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Left = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "o:opacity2" maps to Top. A numeric opacity arrives as a JSON number and is kept
              // only as its text.
              case "o:opacity2":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Top = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Top = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "recolor" maps to Width.
              case "recolor":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Width = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Width = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "rotate" maps to Height, while the separate key "rotation" further down fills
              // Wrap. The two keys never share a property.
              case "rotate":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Height = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Height = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "angle" maps to Rotation. An integer angle is stored as its text, so 90 becomes
              // "90".
              case "angle":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Rotation = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Rotation = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "colors" maps to Visible. Only a plain value is accepted here, so an array under
              // this key is skipped by the handler rather than joined into one string.
              case "colors":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Visible = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Visible = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "method" maps to Locked.
              case "method":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Locked = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Locked = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "focusposition" maps to Printable.
              case "focusposition":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Printable = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Printable = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "focus" maps to ZIndex.
              case "focus":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.ZIndex = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.ZIndex = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "type" maps to AltText. The same key fills Author in ReadShapeElementProperties,
              // because each properties loop has its own table.
              case "type":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.AltText = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.AltText = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "weight" maps to Fill.
              case "weight":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Fill = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Fill = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "linestyle" maps to Stroke.
              case "linestyle":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Stroke = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Stroke = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "joinstyle" maps to Shadow.
              case "joinstyle":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Shadow = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Shadow = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "dashstyle" maps to Glow.
              case "dashstyle":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Glow = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Glow = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "obscured" maps to Anchor. A JSON boolean is stored as "True" or "False".
              case "obscured":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Anchor = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Anchor = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "v:ext" maps to Crop.
              case "v:ext":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Crop = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Crop = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "rotation" maps to Wrap.
              case "rotation":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Wrap = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Wrap = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "text" maps to Scroll.
              case "text":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Scroll = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Scroll = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "style" maps to Spin. The whole style string is kept as one escaped value and is
              // not split into parts.
              case "style":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Spin = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Spin = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "inset" maps to Dropdown.
              case "inset":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Dropdown = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Dropdown = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "ObjectType" maps to Placement. Matching is case-sensitive, so the capital letters
              // must appear exactly as written.
              case "ObjectType":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Placement = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Placement = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "color" maps to Text.
              case "color":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Text = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Text = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "c_" is the only key in this loop read as a structure. ReadValueList fills Items
              // and must stop on the last token of its value, so the loop's Read reaches the next
              // key.
              case "c_":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  target.Items = null;
                else
                  target.Items = VmlJsonReader.ReadValueList(reader, context);
                break;
              // "opacity" maps to Color.
              case "opacity":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Color = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Color = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "o:relid" maps to Mode.
              case "o:relid":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Mode = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Mode = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "o:title" maps to Source.
              case "o:title":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Source = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Source = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "n_" maps to Tag, through the same null, container and scalar handling as the
              // other text keys.
              case "n_":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Tag = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsEgShapeElements", propertyName, reader);
                else
                  target.Tag = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              default:
                // The default ends with break rather than the continue used in ReadFillChildren.
                // Both carry control to the while condition, so the effect on the loop is the
                // same.
                context.SkipUnknownProperty("SjsEgShapeElements", propertyName, reader);
                break;
            }
            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            // Reaching EndObject is the normal exit. The calling element reader then compares
            // depths.
            return;
          default:
            // Any token other than a key or EndObject breaks the expected layout, and reading
            // stops.
            throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Deserializes <see cref="GrapeCity.Documents.Excel.AutoIo.VmlDrawing.DocumentInfo"/>.
    /// </summary>
    ///  <param name="reader">
    /// The <see cref="T:Newtonsoft.Json.JsonReader"/> to read from.
    /// </param>
    ///  <param name="context">
    /// The <see cref="T:GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler"/> being used.
    /// </param>
    private static GrapeCity.Documents.Excel.AutoIo.VmlDrawing.DocumentInfo ReadShapeElement(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler context)
    {
      // Uses the same entry steps as ReadFillElement, but builds a DocumentInfo and labels skipped
      // values with "SjsCtShape".
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
        reader.Read();
      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        // A non-object value is skipped and null is returned, so the caller gets no DocumentInfo
        // for it.
        context.SkipUnknownValue("SjsCtShape", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.VmlDrawing.DocumentInfo result = new GrapeCity.Documents.Excel.AutoIo.VmlDrawing.DocumentInfo();
      // Depth is taken on the StartObject. The check after the properties loop then confirms that
      // the nested "c_" list and any skipped values consumed exactly their own tokens.
      int depth = reader.Depth;
      if (!reader.Read())
        throw context.CreateException("Error reading from JsonReader. File was truncated.");
      // Trace for {"id":"s1","c_":null}. Subtitle becomes the converted "s1", Pages is set to null
      // without calling the list reader, and the loop returns on EndObject at the recorded depth.
      VmlJsonReader.ReadShapeElementProperties(reader, result, context);
      // Throws rather than returning a partly filled DocumentInfo when the properties loop ended
      // at another depth.
      if (reader.Depth != depth)
        throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Populates the <see cref="GrapeCity.Documents.Excel.AutoIo.VmlDrawing.DocumentInfo"/> instance from JSON.
    /// </summary>
    ///  <param name="reader">
    /// The <see cref="T:Newtonsoft.Json.JsonReader"/> to read from.
    /// </param>
    ///  <param name="target">
    /// The instance to populate.
    /// </param>
    ///  <param name="context">
    /// The <see cref="T:GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler"/> being used.
    /// </param>
    private static void ReadShapeElementProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.VmlDrawing.DocumentInfo target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler context)
    {
      // Walks the keys of one object. Its "c_" value is the nested element list stored in Pages,
      // and every other handled key is a text property.
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string propertyName = (string)reader.Value;
            // Matching is exact and case-sensitive, and keys not listed fall to the default
            // branch.
            switch (propertyName)
            {
              // "n_" maps to Title.
              case "n_":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Title = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsCtShape", propertyName, reader);
                else
                  target.Title = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "id" maps to Subtitle. A numeric id is kept as its text, for example 5 becomes
              // "5".
              case "id":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Subtitle = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsCtShape", propertyName, reader);
                else
                  target.Subtitle = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "type" maps to Author.
              case "type":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Author = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsCtShape", propertyName, reader);
                else
                  target.Author = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "style" maps to Comments, stored as a single escaped string.
              case "style":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Comments = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsCtShape", propertyName, reader);
                else
                  target.Comments = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "fillcolor" maps to Keywords.
              case "fillcolor":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Keywords = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsCtShape", propertyName, reader);
                else
                  target.Keywords = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "filled" maps to Category. A JSON true is stored as "True".
              case "filled":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Category = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsCtShape", propertyName, reader);
                else
                  target.Category = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "strokecolor" maps to Company.
              case "strokecolor":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Company = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsCtShape", propertyName, reader);
                else
                  target.Company = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "strokeweight" maps to Manager.
              case "strokeweight":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Manager = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsCtShape", propertyName, reader);
                else
                  target.Manager = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "stroked" maps to Created.
              case "stroked":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Created = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsCtShape", propertyName, reader);
                else
                  target.Created = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "o:insetmode" maps to Modified.
              case "o:insetmode":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Modified = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsCtShape", propertyName, reader);
                else
                  target.Modified = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "o:spid" maps to Revision.
              case "o:spid":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                {
                  target.Revision = null;
                  break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                  context.SkipUnknownValue("SjsCtShape", propertyName, reader);
                else
                  target.Revision = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
              // "c_" fills Pages. Null clears it, and any other token, including a scalar, is
              // passed to ReadEgShapeElementList, which must stop on the value's last token.
              case "c_":
                if (!reader.Read())
                  throw context.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  target.Pages = null;
                else
                  target.Pages = VmlJsonReader.ReadEgShapeElementList(reader, context);
                break;
              default:
                // Keys with no case above are skipped under the "SjsCtShape" label. Properties
                // already read keep their values.
                context.SkipUnknownProperty("SjsCtShape", propertyName, reader);
                break;
            }
            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            // Only property names and EndObject may appear at this level, and anything else stops
            // reading.
            throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Deserializes <see cref="GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeOptions"/>.
    /// </summary>
    ///  <param name="reader">
    /// The <see cref="T:Newtonsoft.Json.JsonReader"/> to read from.
    /// </param>
    ///  <param name="context">
    /// The <see cref="T:GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler"/> being used.
    /// </param>
    private static GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeOptions ReadShapeTypeElement(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler context)
    {
      // Uses the same entry steps and depth check as the other element readers. Here the object
      // becomes a ShapeOptions filled by PopulateShape, and skipped values are labelled
      // "SjsJsonAnonymousType6".
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
        reader.Read();
      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        context.SkipUnknownValue("SjsJsonAnonymousType6", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        // Any non-object value yields null after being skipped.
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeOptions result = new GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeOptions();
      int depth = reader.Depth;
      if (!reader.Read())
        throw context.CreateException("Error reading from JsonReader. File was truncated.");
      // PopulateShape gets the reader on the first key or on EndObject. It must return on this
      // object's EndObject for the depth check to pass.
      VmlJsonReader.PopulateShape(reader, result, context);
      if (reader.Depth != depth)
        throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      // Returned with the reader on EndObject, so the caller's next Read moves past this object.
      return result;
    }
  }
}
