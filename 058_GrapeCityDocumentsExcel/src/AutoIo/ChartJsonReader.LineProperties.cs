/*
 * Reads the line-related parts of a chart's JSON form from a Newtonsoft.Json JsonReader into
 * drawing model objects: line fill, dash, join, line ends, full line properties, preset geometry
 * and geometry guides. Each Read method takes the reader on an object's StartObject, creates an
 * empty model object, steps one token and calls its Populate partner. The Populate method walks
 * the members until the matching EndObject, and the Read method then checks that the depth is back
 * where it started. Known keys recurse into other Read methods here or in DrawingJsonReader, and
 * all of them share one forward-only reader position. Unexpected shapes go to the
 * UnknownValueHandler, which either skips them under the type label passed in or builds the
 * exception that is thrown.
 */
using System;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
  internal partial class ChartJsonReader
  {
    /// <summary>
    /// Returns a LayoutContent filled from a line-fill object, or null when the current value is
    /// not an object. On the object path the reader is left on the object's own closing EndObject.
    /// The caller's loop must call Read to move past it, and every Populate loop in this file does
    /// that in its while condition.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutContent ReadLineFill(
      JsonReader reader,
      UnknownValueHandler handler)
    {
      // A None token means nothing has been read yet, as at the very start of a stream, so one
      // Read moves onto the first real token. The method can therefore be called on a fresh reader
      // or from a parent whose value token is already current.
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }
      // Any value other than an object, such as a string, number, boolean or array, goes to the
      // handler under this type's label and null is returned. The parent property then ends up
      // null, the same as for an explicit JSON null.
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsEgLineFillProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutContent result = new GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutContent();
      // Depth of the StartObject. Json.NET gives the matching EndObject the same depth as its
      // StartObject, while the member names inside sit one level deeper. For example, an object at
      // depth 2 has its keys at depth 3 and closes at depth 2.
      int depth = reader.Depth;
      // Moves from StartObject onto the first member name, or straight onto EndObject for an empty
      // {}. Populate expects that token to be current when it starts. Running out of input here
      // means the object was opened but never closed.
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      // Populate returns with the reader on this object's EndObject after it has consumed every
      // member. Nested objects are consumed too, because each nested reader leaves the reader on
      // its own closing token.
      ChartJsonReader.PopulateLineFill(reader, result, handler);
      // If a nested reader stopped early or read too far, the depth differs from the recorded one.
      // For example, stopping at depth 3 inside the object instead of on the closing token at
      // depth 2 raises this error, so the parent never misreads the following tokens.
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// Fills target from the members of a line-fill object, starting with the reader on the first
    /// token inside it. Each of the four fill keys writes its own property, so when the JSON
    /// carries more than one fill key, all of them are kept. A repeated key overwrites the earlier
    /// value.
    /// </summary>
    private static void PopulateLineFill(
      JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutContent target,
      UnknownValueHandler handler)
    {
      // A do-while because the caller already read the first token. The while condition advances
      // past each finished value to the next key or the closing brace. If Read returns false
      // first, the loop ends and the method returns normally without raising an error of its own.
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            // For a PropertyName token Json.NET stores the key text in Value as a string, so this
            // cast holds on this branch.
            string propertyName = (string) reader.Value;
            switch (propertyName)
            {
              case "noFill":
                // Steps from the key onto its value. A false return means the input ended between
                // a key and its value.
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // An explicit JSON null clears the property instead of leaving an earlier value.
                // Any other token, object or not, goes to the nested reader, which itself skips
                // non-objects and returns null.
                if (reader.TokenType == JsonToken.Null)
                  target.Marker = null;
                else
                  target.Marker = DrawingJsonReader.ReadNoFillProperties(reader, handler);
                break;
              // solidFill is read by DrawingJsonReader.ReadColorChoice and stored in Parts.
              case "solidFill":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Parts = null;
                else
                  target.Parts = DrawingJsonReader.ReadColorChoice(reader, handler);
                break;
              // gradFill is read by DrawingJsonReader.ReadGradientFillProperties and stored in
              // Series.
              case "gradFill":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Series = null;
                else
                  target.Series = DrawingJsonReader.ReadGradientFillProperties(reader, handler);
                break;
              // pattFill is read by DrawingJsonReader.ReadPatternFillProperties and stored in
              // Sides.
              case "pattFill":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Sides = null;
                else
                  target.Sides = DrawingJsonReader.ReadPatternFillProperties(reader, handler);
                break;
              // Keys not listed above go to the handler with this type's label and the key. The
              // loop's next Read then moves on to the following key, so the handler must leave the
              // reader on the last token of the skipped value.
              default:
                handler.SkipUnknownProperty("SjsEgLineFillProperties", propertyName, reader);
                break;
            }
            break;
          // Returns without reading further, so the calling Read method finds the reader on this
          // EndObject for its depth comparison.
          case JsonToken.EndObject:
            return;
          // Any other token where a key or closing brace belongs, such as a bare value or
          // StartArray, is an error rather than something to skip.
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads a dash object into a DualLayout by the same steps as ReadLineFill: it starts on the
    /// StartObject, ends on the matching EndObject, and returns null for any non-object value.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.DualLayout ReadLineDash(
      JsonReader reader,
      UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsEgLineDashProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.DualLayout result = new GrapeCity.Documents.Excel.AutoIo.Drawing.DualLayout();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      ChartJsonReader.PopulateLineDash(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// Fills a DualLayout from the two dash keys. They write separate properties, so if both are
    /// present, both are kept.
    /// </summary>
    private static void PopulateLineDash(
      JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Drawing.DualLayout target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string) reader.Value;
            switch (propertyName)
            {
              // prstDash is an object, read by ReadPresetLineDash in this file into a ShapeName
              // whose Value holds the text of its val member.
              case "prstDash":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Primary = null;
                else
                  target.Primary = ChartJsonReader.ReadPresetLineDash(reader, handler);
                break;
              // custDash is a dash-stop list object, read by ReadDashStopList in this file into a
              // SeriesList.
              case "custDash":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Secondary = null;
                else
                  target.Secondary = ChartJsonReader.ReadDashStopList(reader, handler);
                break;
              default:
                handler.SkipUnknownProperty("SjsEgLineDashProperties", propertyName, reader);
                break;
            }
            break;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads a line-join object into a ShapeFormat3 by the same steps as ReadLineFill, returning
    /// null for a non-object value.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat3 ReadLineJoin(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsEgLineJoinProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat3 result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat3();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      ChartJsonReader.PopulateLineJoin(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// Fills a ShapeFormat3 from round, bevel and miter, storing them in Fill, Line and Effect.
    /// Each value must be an object. The round and bevel objects keep no members, while the miter
    /// object keeps lim.
    /// </summary>
    private static void PopulateLineJoin(
      JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat3 target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string) reader.Value;
            switch (propertyName)
            {
              // round is read into an empty FillData2. A non-null Fill only records that an object
              // was present under this key.
              case "round":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Fill = null;
                else
                  target.Fill = ChartJsonReader.ReadLineJoinRound(reader, handler);
                break;
              // bevel is read into an empty LineData2 and stored in Line. As with round, only its
              // presence is recorded.
              case "bevel":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Line = null;
                else
                  target.Line = ChartJsonReader.ReadLineJoinBevel(reader, handler);
                break;
              // miter is read by ReadLineJoinMiter, which keeps its lim member as a percentage
              // value.
              case "miter":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Effect = null;
                else
                  target.Effect = ChartJsonReader.ReadLineJoinMiter(reader, handler);
                break;
              default:
                handler.SkipUnknownProperty("SjsEgLineJoinProperties", propertyName, reader);
                break;
            }
            break;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads a full line property object into a ShapeProperties3 by the same steps as ReadLineFill.
    /// It returns null for a non-object value and ends on the matching EndObject.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties3 ReadCtLineProperties(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtLineProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties3 result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties3();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      ChartJsonReader.PopulateCtLineProperties(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// Fills a ShapeProperties3 from width, cap, compound, alignment, line ends, fill, dash, join
    /// and extension keys, all at one level. The fill, dash and join keys call the same nested
    /// readers as PopulateLineFill, PopulateLineDash and PopulateLineJoin, but store into the
    /// properties of ShapeProperties3. A repeated key overwrites its earlier value.
    /// </summary>
    private static void PopulateCtLineProperties(
      JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties3 target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string) reader.Value;
            switch (propertyName)
            {
              // w is read by ReadIntegerValue, a member of this class, and stored in Color. A null
              // clears it.
              case "w":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Color = null;
                else
                  target.Color = ChartJsonReader.ReadIntegerValue(reader, handler);
                break;
              // cap is a scalar. Its token value is turned into text by Convert.ToString and then
              // passed through the XmlEntityEscaper value converter. A number token 5 becomes "5"
              // and a boolean true becomes "True" before conversion.
              case "cap":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // A three-way choice: null clears Title. An object or array cannot be a scalar, so
                // the handler skips it under this key and Title keeps whatever it held. Any other
                // token is converted to text.
                if (reader.TokenType == JsonToken.Null)
                  target.Title = null;
                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                  handler.SkipUnknownValue("SjsCtLineProperties", propertyName, reader);
                else
                  target.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                break;
              // cmpd follows the same scalar path as cap and is stored in Description.
              case "cmpd":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Description = null;
                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                  handler.SkipUnknownValue("SjsCtLineProperties", propertyName, reader);
                else
                  target.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                break;
              // algn follows the same scalar path and is stored in Alias.
              case "algn":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Alias = null;
                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                  handler.SkipUnknownValue("SjsCtLineProperties", propertyName, reader);
                else
                  target.Alias = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                break;
              // headEnd and tailEnd share ReadLineEnd and are stored in PrimaryText and
              // SecondaryText. Each end keeps its own type, w and len text.
              case "headEnd":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.PrimaryText = null;
                else
                  target.PrimaryText = ChartJsonReader.ReadLineEnd(reader, handler);
                break;
              case "tailEnd":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.SecondaryText = null;
                else
                  target.SecondaryText = ChartJsonReader.ReadLineEnd(reader, handler);
                break;
              // noFill is read by DrawingJsonReader.ReadNoFillProperties and stored in PathStyle.
              case "noFill":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.PathStyle = null;
                else
                  target.PathStyle = DrawingJsonReader.ReadNoFillProperties(reader, handler);
                break;
              // extLst is read by ReadOfficeArtExtensionList, a member of this class, and stored
              // in Nodes.
              case "extLst":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Nodes = null;
                else
                  target.Nodes = ChartJsonReader.ReadOfficeArtExtensionList(reader, handler);
                break;
              // solidFill, gradFill and pattFill use the same DrawingJsonReader methods as
              // PopulateLineFill. Here they land in FontStyle, MarkerStyle and TextBody.
              case "solidFill":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.FontStyle = null;
                else
                  target.FontStyle = DrawingJsonReader.ReadColorChoice(reader, handler);
                break;
              case "gradFill":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.MarkerStyle = null;
                else
                  target.MarkerStyle = DrawingJsonReader.ReadGradientFillProperties(reader, handler);
                break;
              case "pattFill":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.TextBody = null;
                else
                  target.TextBody = DrawingJsonReader.ReadPatternFillProperties(reader, handler);
                break;
              // prstDash and custDash use the same readers as PopulateLineDash, storing a
              // ShapeName in ShapeName and a SeriesList in SeriesList.
              case "prstDash":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.ShapeName = null;
                else
                  target.ShapeName = ChartJsonReader.ReadPresetLineDash(reader, handler);
                break;
              case "custDash":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.SeriesList = null;
                else
                  target.SeriesList = ChartJsonReader.ReadDashStopList(reader, handler);
                break;
              // round, bevel and miter use the same join readers as PopulateLineJoin and fill
              // Fill, Line and Effect.
              case "round":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Fill = null;
                else
                  target.Fill = ChartJsonReader.ReadLineJoinRound(reader, handler);
                break;
              case "bevel":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Line = null;
                else
                  target.Line = ChartJsonReader.ReadLineJoinBevel(reader, handler);
                break;
              case "miter":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Effect = null;
                else
                  target.Effect = ChartJsonReader.ReadLineJoinMiter(reader, handler);
                break;
              // Keys outside this list, including any group wrapper object, are skipped under the
              // SjsCtLineProperties label.
              default:
                handler.SkipUnknownProperty("SjsCtLineProperties", propertyName, reader);
                break;
            }
            break;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads a preset dash object into a ShapeName by the same steps as ReadLineFill, returning
    /// null for a non-object value.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeName ReadPresetLineDash(
      JsonReader reader,
      UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtPresetLineDashProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeName result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeName();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      ChartJsonReader.PopulatePresetLineDash(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// Fills a ShapeName from a preset dash object, in which only val is kept.
    /// </summary>
    private static void PopulatePresetLineDash(
      JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeName target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string) reader.Value;
            switch (propertyName)
            {
              // val is a scalar: null clears Value, an object or array is skipped and leaves Value
              // unchanged, and any other token is passed through Convert.ToString and the
              // XmlEntityEscaper converter. A string token passes through Convert.ToString
              // unchanged before the converter.
              case "val":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Value = null;
                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                  handler.SkipUnknownValue("SjsCtPresetLineDashProperties", propertyName, reader);
                else
                  target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                break;
              default:
                handler.SkipUnknownProperty("SjsCtPresetLineDashProperties", propertyName, reader);
                break;
            }
            break;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads one dash stop object into a DataRange by the same steps as ReadLineFill, returning
    /// null for a non-object value.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.DataRange ReadDashStop(
      JsonReader reader,
      UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtDashStop", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.DataRange result = new GrapeCity.Documents.Excel.AutoIo.Drawing.DataRange();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      ChartJsonReader.PopulateDashStop(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// Fills a DataRange from a dash stop's d and sp members. Both are percentage values.
    /// </summary>
    private static void PopulateDashStop(
      JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Drawing.DataRange target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string) reader.Value;
            switch (propertyName)
            {
              // d is read by ReadPercentageValue, a member of this class, into Minimum. A null
              // clears it.
              case "d":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Minimum = null;
                else
                  target.Minimum = ChartJsonReader.ReadPercentageValue(reader, handler);
                break;
              // sp is read the same way into Maximum. If only one of d and sp is present, the
              // other stays at the DataRange's initial value.
              case "sp":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Maximum = null;
                else
                  target.Maximum = ChartJsonReader.ReadPercentageValue(reader, handler);
                break;
              default:
                handler.SkipUnknownProperty("SjsCtDashStop", propertyName, reader);
                break;
            }
            break;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads a dash-stop list object into a SeriesList by the same steps as ReadLineFill. The stops
    /// sit in an array inside the object rather than being the value itself.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesList ReadDashStopList(
      JsonReader reader,
      UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtDashStopList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesList result = new GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesList();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      ChartJsonReader.PopulateDashStopList(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// Fills a SeriesList starting with the reader on the first token inside the list object, and
    /// stops on its EndObject.
    /// </summary>
    private static void PopulateDashStopList(
      JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesList target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string) reader.Value;
            switch (propertyName)
            {
              // The list object knows only "ds". Its array value is read by DrawingJsonReader.ReadDashStops, and
              // any other key is skipped.
              case "ds":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Items = null;
                else
                  target.Items = DrawingJsonReader.ReadDashStops(reader, handler);
                break;
              default:
                handler.SkipUnknownProperty("SjsCtDashStopList", propertyName, reader);
                break;
            }
            break;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads a round-join object into a FillData2 by the same steps as ReadLineFill. The result
    /// carries no member values, so a non-null return only shows that an object was present.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.FillData2 ReadLineJoinRound(
      JsonReader reader,
      UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtLineJoinRound", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.FillData2 result = new GrapeCity.Documents.Excel.AutoIo.Drawing.FillData2();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      ChartJsonReader.PopulateLineJoinRound(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// No key is kept here. Every member goes to the handler, so this method only consumes the
    /// object's tokens up to its EndObject and rejects tokens that cannot appear between members.
    /// </summary>
    private static void PopulateLineJoinRound(
      JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Drawing.FillData2 target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            // The key is taken from Value directly and passed on. The handler must leave the
            // reader on the end of the member's value for the loop's Read to find the next key.
            handler.SkipUnknownProperty("SjsCtLineJoinRound", (string) reader.Value, reader);
            break;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads a bevel-join object into a LineData2 by the same steps as ReadLineFill. As with round,
    /// the result carries no member values.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.LineData2 ReadLineJoinBevel(JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtLineJoinBevel", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.LineData2 result = new GrapeCity.Documents.Excel.AutoIo.Drawing.LineData2();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      ChartJsonReader.PopulateLineJoinBevel(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// Like PopulateLineJoinRound, this method keeps no key. It hands every member to the handler
    /// under the SjsCtLineJoinBevel label.
    /// </summary>
    private static void PopulateLineJoinBevel(
      JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Drawing.LineData2 target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            handler.SkipUnknownProperty("SjsCtLineJoinBevel", (string) reader.Value, reader);
            break;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads a miter-join object into an EffectData by the same steps as ReadLineFill, returning
    /// null for a non-object value.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.EffectData ReadLineJoinMiter(
      JsonReader reader,
      UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtLineJoinMiterProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.EffectData result = new GrapeCity.Documents.Excel.AutoIo.Drawing.EffectData();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      ChartJsonReader.PopulateLineJoinMiter(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// Fills an EffectData from a miter object. Only lim is kept, and other keys are skipped.
    /// </summary>
    private static void PopulateLineJoinMiter(
      JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Drawing.EffectData target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string) reader.Value;
            switch (propertyName)
            {
              // lim is read by ReadPercentageValue and stored in Color. A null clears it.
              case "lim":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Color = null;
                else
                  target.Color = ChartJsonReader.ReadPercentageValue(reader, handler);
                break;
              default:
                handler.SkipUnknownProperty("SjsCtLineJoinMiterProperties", propertyName, reader);
                break;
            }
            break;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads a line end object into a TextStyle3 by the same steps as ReadLineFill.
    /// PopulateCtLineProperties uses it for both headEnd and tailEnd.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle3 ReadLineEnd(
      JsonReader reader,
      UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtLineEndProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle3 result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle3();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      ChartJsonReader.PopulateLineEnd(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// Fills a TextStyle3 from the type, w and len members, keeping each as converted text in
    /// FontName, FontSize and FontColor.
    /// </summary>
    private static void PopulateLineEnd(
      JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle3 target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string) reader.Value;
            switch (propertyName)
            {
              // type is a scalar: null clears FontName, an object or array is skipped and leaves
              // it unchanged, and any other token is converted to text.
              case "type":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.FontName = null;
                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                  handler.SkipUnknownValue("SjsCtLineEndProperties", propertyName, reader);
                else
                  target.FontName = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                break;
              // Here w is kept as text, unlike the w of PopulateCtLineProperties, which goes
              // through ReadIntegerValue. A number token 3 is stored as "3".
              case "w":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.FontSize = null;
                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                  handler.SkipUnknownValue("SjsCtLineEndProperties", propertyName, reader);
                else
                  target.FontSize = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                break;
              // len follows the same scalar path and is stored in FontColor.
              case "len":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.FontColor = null;
                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                  handler.SkipUnknownValue("SjsCtLineEndProperties", propertyName, reader);
                else
                  target.FontColor = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                break;
              default:
                handler.SkipUnknownProperty("SjsCtLineEndProperties", propertyName, reader);
                break;
            }
            break;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads a preset geometry object into a LegendEntry by the same steps as ReadLineFill,
    /// returning null for a non-object value.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.LegendEntry ReadPresetGeometry2d(
      JsonReader reader,
      UnknownValueHandler handler)
    {
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtPresetGeometry2d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.LegendEntry result = new GrapeCity.Documents.Excel.AutoIo.Drawing.LegendEntry();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      ChartJsonReader.PopulatePresetGeometry2d(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }

    /// <summary>
    /// Fills a LegendEntry from a preset geometry object: its shape name text and its list of
    /// guides.
    /// </summary>
    private static void PopulatePresetGeometry2d(
      JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Drawing.LegendEntry target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            string propertyName = (string) reader.Value;
            switch (propertyName)
            {
              // prst is a scalar converted to text and stored in Caption. An object or array value
              // is skipped and leaves Caption unchanged.
              case "prst":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Caption = null;
                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                  handler.SkipUnknownValue("SjsCtPresetGeometry2d", propertyName, reader);
                else
                  target.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                break;
              // avLst is read by DrawingJsonReader.ReadGeomGuideList and stored in Items. A null
              // clears Items.
              case "avLst":
                if (!reader.Read())
                  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                if (reader.TokenType == JsonToken.Null)
                  target.Items = null;
                else
                  target.Items = DrawingJsonReader.ReadGeomGuideList(reader, handler);
                break;
              default:
                handler.SkipUnknownProperty("SjsCtPresetGeometry2d", propertyName, reader);
                break;
            }
            break;
          case JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Reads one geometry guide object into a ValueTag by the same steps as ReadLineFill, returning
    /// null for a non-object value.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag ReadGeomGuide(
      JsonReader reader,
      UnknownValueHandler handler)
    {
      // As in the other Read methods, a reader that has not started is first moved onto its first
      // token.
      if (reader.TokenType == JsonToken.None)
      {
        reader.Read();
      }
      if (reader.TokenType != JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtGeomGuide", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag();
      int depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      // The body is filled by DrawingJsonReader.PopulateGeomGuide, not by a method of this file. It
      // must still stop on the EndObject at the recorded depth, or the check below throws.
      DrawingJsonReader.PopulateGeomGuide(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
    }
  }
}
