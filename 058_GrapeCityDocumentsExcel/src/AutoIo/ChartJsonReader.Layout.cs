/*
 * Reads chart and drawing JSON from a Json.NET reader into model objects: Office Art extension
 * entries and lists, a text font, a plot layout with its manual layout and layout targets, wrapped
 * numbers, shape properties and line style. Most object types come as a pair. The entry method
 * checks that the reader is on a StartObject, creates the result, steps inside, calls its body
 * method, and then checks that the reader ended at the object's own depth. The body method walks
 * the properties until the EndObject. Every call shares one reader, so each body relies on a
 * nested call leaving the reader on the last token of the value it read; the next Read then lands
 * on the following property. Unknown names and unexpected value shapes go to the
 * UnknownValueHandler together with a type label, and that handler also creates the exceptions for
 * truncation and stray tokens.
 */
#nullable disable
using System;

namespace GrapeCity.Documents.Excel.AutoIo
{
  internal partial class ChartJsonReader
  {
    /// <summary>
    /// Fills an OptionItem from one extension object. "uri" is stored as text in Name, "cameraTool"
    /// in Value through ReadCameraToolExtension, and "compatExt" in Detail through
    /// ReadCompatExtension. The caller must already have moved past the StartObject, so the reader
    /// sits on the first property name, or on the EndObject if the object is empty.
    /// </summary>
    private static void ReadOfficeArtExtensionBody(
      Newtonsoft.Json.JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Drawing.OptionItem target,
      UnknownValueHandler handler)
    {
      // A do-while is used so the first pass examines the token the caller left current, with no
      // extra Read. Every continue below jumps to the while condition, which reads the next token.
      // If Read returns false the loop ends quietly without reaching an EndObject.
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            // On a PropertyName token, Json.NET puts the name in Value, so this cast gives the key
            // to dispatch on.
            string str1 = (string) reader.Value;
            switch (str1)
            {
              case "uri":
                // This moves from the name to its value. A false result means the stream ended
                // right after the name, so control falls through to the truncation exception.
                if (reader.Read())
                {
                  // An explicit JSON null clears the property. If a name repeats, each assignment
                  // replaces the earlier one, so the last occurrence wins, including a trailing
                  // null.
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Name = null;
                    continue;
                  }
                  // An array or object where a scalar is expected is not converted. It is passed
                  // to the handler with this type label and the property name instead.
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                  {
                    handler.SkipUnknownValue("SjsCtOfficeArtExtension", str1, reader);
                    continue;
                  }
                  // Any other scalar is turned into text and then run through the converter. For
                  // example, integer 3 becomes "3" and boolean true becomes "True" before
                  // ConvertTo is applied.
                  target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "cameraTool":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Value = null;
                    continue;
                  }
                  // The nested reader starts on the value token itself, which it expects to be a
                  // StartObject. When it returns normally, it has checked that it stopped on that
                  // object's EndObject, so the loop's Read moves on to the next sibling property.
                  target.Value = ReadCameraToolExtension(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "compatExt":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Detail = null;
                    continue;
                  }
                  target.Detail = ReadCompatExtension(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              default:
                // Names not matched above are passed to the handler with the reader still on the
                // property name and its value not yet read.
                handler.SkipUnknownProperty("SjsCtOfficeArtExtension", str1, reader);
                continue;
            }
          // The closing brace of this object ends the body. The depth check belongs to the caller,
          // not to this method.
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            // Any other token where a property name should be, such as a bare value or StartArray,
            // means the reader is out of step with the object structure, so reading stops with an
            // exception.
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Entry point for an extension list object. It returns a new OptionGroup, or null when the
    /// current value is not an object.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.OptionGroup ReadOfficeArtExtensionList(
      Newtonsoft.Json.JsonReader reader,
      UnknownValueHandler handler)
    {
      // TokenType None means nothing has been read yet, as on a fresh reader. One Read moves to
      // the first token so the object test below sees real input.
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
        reader.Read();
      // A value that is not an object, such as a string, number or array, is given to the handler
      // with the start-object marker and yields null. The caller then stores null just as it would
      // for JSON null.
      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsEgOfficeArtExtensionList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.OptionGroup result = new GrapeCity.Documents.Excel.AutoIo.Drawing.OptionGroup();
      // Json.NET gives a StartObject and its matching EndObject the same Depth. For example, an
      // object at depth 2 has properties at depth 3 and closes at depth 2. Saving the depth here
      // lets the check after the body prove that the body stopped on this object's own closing
      // brace.
      int depth = reader.Depth;
      // This steps from the StartObject to the first property, or straight to the EndObject for
      // {}. In the {} case the body returns on its first pass and the result stays empty.
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.ReadOfficeArtExtensionListBody(reader, result, handler);
      // The body's loop can also end because Read returned false. Comparing depths turns a stop at
      // any other depth into a position error instead of returning a half-filled result.
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Walks an extension list object in which only "ext" is recognized. Its value is read by
    /// ReadOfficeArtExtensionValue and stored in List. Every other name goes to the handler under
    /// the "SjsEgOfficeArtExtensionList" label.
    /// </summary>
    private static void ReadOfficeArtExtensionListBody(
      Newtonsoft.Json.JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Drawing.OptionGroup target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string str = (string) reader.Value;
            if (str != "ext")
            {
              handler.SkipUnknownProperty("SjsEgOfficeArtExtensionList", str, reader);
              continue;
            }
            // A stream that ends between "ext" and its value is reported as truncated instead of
            // leaving List unchanged.
            if (!reader.Read())
              throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
              target.List = null;
              continue;
            }
            // A repeated "ext" replaces List each time, so only the value read last is kept.
            target.List = ReadOfficeArtExtensionValue(reader, handler);
            continue;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Entry point for a text font object. It follows the same None, StartObject, depth-check
    /// sequence as the other entry methods and returns a LabelText2, or null for a non-object
    /// value.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.LabelText2 ReadTextFont(
      Newtonsoft.Json.JsonReader reader,
      UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
        reader.Read();
      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtTextFont", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.LabelText2 result = new GrapeCity.Documents.Excel.AutoIo.Drawing.LabelText2();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.ReadTextFontBody(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Walks a text font object in which only "typeface" is recognized. It is stored as converted
    /// text in Text; an array or object value goes to the handler, and so does every other name.
    /// </summary>
    private static void ReadTextFontBody(
      Newtonsoft.Json.JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Drawing.LabelText2 target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string str = (string) reader.Value;
            if (str != "typeface")
            {
              handler.SkipUnknownProperty("SjsCtTextFont", str, reader);
              continue;
            }
            if (!reader.Read())
              throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
              target.Text = null;
              continue;
            }
            // A typeface given as an array or object is not an error here. The handler receives it
            // under "SjsCtTextFont", and Text keeps whatever it held before.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
            {
              handler.SkipUnknownValue("SjsCtTextFont", str, reader);
              continue;
            }
            target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
            continue;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Entry point for a plot layout object, read into a TrendLineGroup. A non-object value is
    /// passed to the handler under "SjsCtLayout" and gives null.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Chart.TrendLineGroup ReadPlotLayout(
      Newtonsoft.Json.JsonReader reader,
      UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
        reader.Read();
      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtLayout", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Chart.TrendLineGroup result = new GrapeCity.Documents.Excel.AutoIo.Chart.TrendLineGroup();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.ReadPlotLayoutBody(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Walks the layout object. "manualLayout" is read by ReadManualLayout into TrendLine, "extLst"
    /// is read by ReadExtensionEntryList into Extensions, and any other name goes to the handler.
    /// </summary>
    private static void ReadPlotLayoutBody(
      Newtonsoft.Json.JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Chart.TrendLineGroup target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string str = (string) reader.Value;
            switch (str)
            {
              case "manualLayout":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.TrendLine = null;
                    continue;
                  }
                  // The nested manual layout returns on its own EndObject, so after this
                  // assignment the loop continues with the layout's next property.
                  target.TrendLine = ReadManualLayout(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "extLst":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Extensions = null;
                    continue;
                  }
                  // This extension list is read by ReadExtensionEntryList, not by the
                  // ReadOfficeArtExtensionList defined here.
                  target.Extensions = ChartJsonReader.ReadExtensionEntryList(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              default:
                handler.SkipUnknownProperty("SjsCtLayout", str, reader);
                continue;
            }
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Entry point for a manual layout object, read into a TrendLineSettings. It returns null when
    /// the value is not an object.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Chart.TrendLineSettings ReadManualLayout(
      Newtonsoft.Json.JsonReader reader,
      UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
        reader.Read();
      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtManualLayout", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Chart.TrendLineSettings result = new GrapeCity.Documents.Excel.AutoIo.Chart.TrendLineSettings();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.ReadManualLayoutBody(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Walks the manual layout. "layoutTarget" goes to Formula. The four mode names go to Name,
    /// Caption, Unit and Note through ReadLayoutMode. The four numbers "x", "y", "w" and "h" go to
    /// MarkerStart, MarkerEnd, MarkerMid and MarkerTail through ReadDoubleValue. "extLst" goes to
    /// Extensions.
    /// </summary>
    private static void ReadManualLayoutBody(
      Newtonsoft.Json.JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Chart.TrendLineSettings target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string str = (string) reader.Value;
            switch (str)
            {
              case "layoutTarget":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Formula = null;
                    continue;
                  }
                  target.Formula = ReadLayoutTarget(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              // All four mode properties share ReadLayoutMode, and each call builds its own
              // ValueText, so the four fields never share one object.
              case "xMode":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Name = null;
                    continue;
                  }
                  target.Name = ReadLayoutMode(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "yMode":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Caption = null;
                    continue;
                  }
                  target.Caption = ReadLayoutMode(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "wMode":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Unit = null;
                    continue;
                  }
                  target.Unit = ReadLayoutMode(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "hMode":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Note = null;
                    continue;
                  }
                  target.Note = ReadLayoutMode(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              // Each coordinate is expected as an object wrapping "val". For example, "x": {"val":
              // 0.25} yields a MarkerHolder whose Symbol comes from ReadNumberValue. A bare "x":
              // 0.25 is not an object, so ReadDoubleValue hands it to the handler and MarkerStart
              // becomes null.
              case "x":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.MarkerStart = null;
                    continue;
                  }
                  target.MarkerStart = ReadDoubleValue(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "y":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.MarkerEnd = null;
                    continue;
                  }
                  target.MarkerEnd = ReadDoubleValue(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "w":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.MarkerMid = null;
                    continue;
                  }
                  target.MarkerMid = ReadDoubleValue(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "h":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.MarkerTail = null;
                    continue;
                  }
                  target.MarkerTail = ReadDoubleValue(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              // As in the plot layout, the manual layout's extension list is read by
              // ReadExtensionEntryList into Extensions.
              case "extLst":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Extensions = null;
                    continue;
                  }
                  target.Extensions = ChartJsonReader.ReadExtensionEntryList(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              // Names not listed above, including any in a different letter case such as "X", do
              // not match this case-sensitive switch and go to the handler.
              default:
                handler.SkipUnknownProperty("SjsCtManualLayout", str, reader);
                continue;
            }
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Entry point for a layout target object, read into a FormulaText. It follows the same
    /// sequence of steps as the other entry methods.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Chart.FormulaText ReadLayoutTarget(
      Newtonsoft.Json.JsonReader reader,
      UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
        reader.Read();
      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtLayoutTarget", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Chart.FormulaText result = new GrapeCity.Documents.Excel.AutoIo.Chart.FormulaText();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.ReadLayoutTargetBody(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Walks a layout target in which only "val" is recognized. It is stored as converted text in
    /// Text, with null clearing Text and arrays or objects going to the handler.
    /// </summary>
    private static void ReadLayoutTargetBody(
      Newtonsoft.Json.JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Chart.FormulaText target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string str = (string) reader.Value;
            if (str != "val")
            {
              handler.SkipUnknownProperty("SjsCtLayoutTarget", str, reader);
              continue;
            }
            if (!reader.Read())
              throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
              target.Text = null;
              continue;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
            {
              handler.SkipUnknownValue("SjsCtLayoutTarget", str, reader);
              continue;
            }
            // For example, {"val": "inner"} sets Text to the converter's output for "inner". A
            // number such as 1 would first become "1".
            target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
            continue;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Entry point for a layout mode object, read into a ValueText. The manual layout calls it once
    /// for each of its four mode properties.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Chart.ValueText ReadLayoutMode(
      Newtonsoft.Json.JsonReader reader,
      UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
        reader.Read();
      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtLayoutMode", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Chart.ValueText result = new GrapeCity.Documents.Excel.AutoIo.Chart.ValueText();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.ReadLayoutModeBody(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Walks a layout mode object in which only "val" is recognized. It is stored as converted text
    /// in Value, following the same null and array-or-object rules as the other scalar properties
    /// here.
    /// </summary>
    private static void ReadLayoutModeBody(
      Newtonsoft.Json.JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Chart.ValueText target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string str = (string) reader.Value;
            if (str != "val")
            {
              handler.SkipUnknownProperty("SjsCtLayoutMode", str, reader);
              continue;
            }
            if (!reader.Read())
              throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
              target.Value = null;
              continue;
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
            {
              handler.SkipUnknownValue("SjsCtLayoutMode", str, reader);
              continue;
            }
            target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
            continue;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Entry point for an object that wraps a number. It returns a MarkerHolder, or null when the
    /// value is not an object; a bare number is one such case.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Chart.MarkerHolder ReadDoubleValue(
      Newtonsoft.Json.JsonReader reader,
      UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
        reader.Read();
      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtDouble", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Chart.MarkerHolder result = new GrapeCity.Documents.Excel.AutoIo.Chart.MarkerHolder();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.ReadDoubleValueBody(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Walks the number wrapper in which only "val" is recognized. Unlike the text-valued bodies,
    /// this one does not screen out arrays or objects itself; every non-null value token goes
    /// straight to ReadNumberValue, which decides how to handle it.
    /// </summary>
    private static void ReadDoubleValueBody(
      Newtonsoft.Json.JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Chart.MarkerHolder target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string str = (string) reader.Value;
            if (str != "val")
            {
              handler.SkipUnknownProperty("SjsCtDouble", str, reader);
              continue;
            }
            if (!reader.Read())
              throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
              target.Symbol = null;
              continue;
            }
            // Symbol receives whatever ReadNumberValue returns. The body relies on that call
            // leaving the reader on the value's last token, so the loop's Read lands on the next
            // property or the EndObject.
            target.Symbol = ReadNumberValue(reader, handler);
            continue;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Entry point for a reduced shape-properties object labelled "SjsSpPrPart1". It is read into a
    /// ChartPartSet and returns null for a non-object value.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Chart.ChartPartSet ReadShapePropertiesPart(
      Newtonsoft.Json.JsonReader reader,
      UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
        reader.Read();
      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsSpPrPart1", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Chart.ChartPartSet result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartPartSet();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.ReadShapePropertiesPartBody(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Walks the reduced shape properties, where only "xfrm", "prstGeom" and "ln" are recognized.
    /// They go to Primary, Secondary and Tertiary. Any other name, including "extLst" or a fill,
    /// goes to the handler under "SjsSpPrPart1".
    /// </summary>
    private static void ReadShapePropertiesPartBody(
      Newtonsoft.Json.JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Chart.ChartPartSet target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string str = (string) reader.Value;
            switch (str)
            {
              case "xfrm":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Primary = null;
                    continue;
                  }
                  // The transform is read by DrawingJsonReader, so this class depends on that
                  // reader leaving the shared reader positioned at the end of the transform
                  // object.
                  target.Primary = DrawingJsonReader.ReadTransform2d(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "prstGeom":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Secondary = null;
                    continue;
                  }
                  target.Secondary = ChartJsonReader.ReadPresetGeometry2d(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "ln":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Tertiary = null;
                    continue;
                  }
                  // Line properties are read by ReadCtLineProperties, and the resulting object is
                  // stored in Tertiary.
                  target.Tertiary = ReadCtLineProperties(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              default:
                handler.SkipUnknownProperty("SjsSpPrPart1", str, reader);
                continue;
            }
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Entry point for a full shape-properties object, read into a ShapeStyleSet. It returns null
    /// when the value is not an object.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet ReadShapeProperties(
      Newtonsoft.Json.JsonReader reader,
      UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
        reader.Read();
      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsCtShapeProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.ReadShapePropertiesBody(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Walks the full shape properties, with one case for each recognized name. Each fill kind has
    /// its own target property: "noFill" goes to LineStyle, "solidFill" to LineDash, "gradFill" to
    /// TextSpacing, "blipFill" to TextBody, "pattFill" to TextBorder and "grpFill" to TextShadow.
    /// Nothing here stops several fills from appearing together, so each one present is stored.
    /// </summary>
    private static void ReadShapePropertiesBody(
      Newtonsoft.Json.JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string str = (string) reader.Value;
            switch (str)
            {
              // "xfrm", "prstGeom" and "ln" use the same readers as the reduced shape properties,
              // but here the results are stored in Fill, Font and Border.
              case "xfrm":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Fill = null;
                    continue;
                  }
                  target.Fill = DrawingJsonReader.ReadTransform2d(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "prstGeom":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Font = null;
                    continue;
                  }
                  target.Font = ChartJsonReader.ReadPresetGeometry2d(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "ln":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Border = null;
                    continue;
                  }
                  target.Border = ReadCtLineProperties(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "extLst":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Gradient = null;
                    continue;
                  }
                  // Here the extension list goes through ReadOfficeArtExtensionList into Gradient,
                  // whereas the layout bodies use ReadExtensionEntryList.
                  target.Gradient = ChartJsonReader.ReadOfficeArtExtensionList(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "noFill":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.LineStyle = null;
                    continue;
                  }
                  target.LineStyle = DrawingJsonReader.ReadNoFillProperties(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "solidFill":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.LineDash = null;
                    continue;
                  }
                  // A solid fill is read as a color choice by DrawingJsonReader, and that result
                  // is stored in LineDash.
                  target.LineDash = DrawingJsonReader.ReadColorChoice(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "gradFill":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.TextSpacing = null;
                    continue;
                  }
                  target.TextSpacing = DrawingJsonReader.ReadGradientFillProperties(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "blipFill":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.TextBody = null;
                    continue;
                  }
                  target.TextBody = ChartJsonReader.ReadBlipFillProperties(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "pattFill":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.TextBorder = null;
                    continue;
                  }
                  target.TextBorder = DrawingJsonReader.ReadPatternFillProperties(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "grpFill":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.TextShadow = null;
                    continue;
                  }
                  target.TextShadow = ChartJsonReader.ReadGroupFillProperties(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              // "bwMode" is the only plain text property in this object. It is stored in Name
              // after conversion, with arrays or objects going to the handler under
              // "SjsCtShapeProperties".
              case "bwMode":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Name = null;
                    continue;
                  }
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                  {
                    handler.SkipUnknownValue("SjsCtShapeProperties", str, reader);
                    continue;
                  }
                  target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "scene3d":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.CellFormat = null;
                    continue;
                  }
                  // The 3D scene and 3D shape objects are read by this class's ReadScene3d and
                  // ReadShape3dObject, and the results are stored in CellFormat and CellBorder.
                  target.CellFormat = ChartJsonReader.ReadScene3d(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "sp3d":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.CellBorder = null;
                    continue;
                  }
                  target.CellBorder = ChartJsonReader.ReadShape3dObject(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "effectLst":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Alignment = null;
                    continue;
                  }
                  // "effectLst" and "effectDag" are read by separate readers and stored in
                  // Alignment and Lock. If both appear, both are kept.
                  target.Alignment = ChartJsonReader.ReadEffectListObject(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "effectDag":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Lock = null;
                    continue;
                  }
                  target.Lock = ChartJsonReader.ReadEffectContainerValue(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "custGeom":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Hyperlink = null;
                    continue;
                  }
                  // A custom geometry goes to Hyperlink, separate from the preset geometry stored
                  // in Font, so an object carrying both fills both fields.
                  target.Hyperlink = DrawingJsonReader.ReadCustomGeometry(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              // Names not matched above are passed to the handler under "SjsCtShapeProperties",
              // and the reader is still on the property name at that point.
              default:
                handler.SkipUnknownProperty("SjsCtShapeProperties", str, reader);
                continue;
            }
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }

    /// <summary>
    /// Entry point for a line-style object labelled "SjsJsonAnonymousType210", read into a
    /// ChartSeriesData. It returns null when the value is not an object.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesData ReadLineStyle(
      Newtonsoft.Json.JsonReader reader,
      UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
        reader.Read();
      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType210", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }
      GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesData result = new GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesData();
      int depth = reader.Depth;
      if (!reader.Read())
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      ChartJsonReader.ReadLineStyleBody(reader, result, handler);
      if (reader.Depth != depth)
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return result;
    }

    /// <summary>
    /// Walks the line-style object. "w" goes to Source through ReadIntegerValue. "cap", "cmpd" and
    /// "algn" are converted text stored in Title, Subtitle and Caption. "headEnd" and "tailEnd" go
    /// to LeadingBounds and TrailingBounds through ReadLineEnd.
    /// </summary>
    private static void ReadLineStyleBody(
      Newtonsoft.Json.JsonReader reader,
      GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesData target,
      UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            string str = (string) reader.Value;
            switch (str)
            {
              case "w":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Source = null;
                    continue;
                  }
                  // Unlike the three text properties below, "w" is not screened for arrays or
                  // objects here. Every non-null value token is handed to ReadIntegerValue.
                  target.Source = ChartJsonReader.ReadIntegerValue(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "cap":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Title = null;
                    continue;
                  }
                  // For each text property, an array or object value goes to the handler and
                  // leaves that property as it was. A string or other scalar is converted; for
                  // example, "cap": "rnd" sets Title from "rnd".
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                  {
                    handler.SkipUnknownValue("SjsJsonAnonymousType210", str, reader);
                    continue;
                  }
                  target.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "cmpd":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Subtitle = null;
                    continue;
                  }
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                  {
                    handler.SkipUnknownValue("SjsJsonAnonymousType210", str, reader);
                    continue;
                  }
                  target.Subtitle = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "algn":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.Caption = null;
                    continue;
                  }
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray || reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                  {
                    handler.SkipUnknownValue("SjsJsonAnonymousType210", str, reader);
                    continue;
                  }
                  target.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "headEnd":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.LeadingBounds = null;
                    continue;
                  }
                  // "headEnd" and "tailEnd" share ReadLineEnd, and each call builds its own
                  // object, so the two ends never share one instance.
                  target.LeadingBounds = ChartJsonReader.ReadLineEnd(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              case "tailEnd":
                if (reader.Read())
                {
                  if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                  {
                    target.TrailingBounds = null;
                    continue;
                  }
                  target.TrailingBounds = ChartJsonReader.ReadLineEnd(reader, handler);
                  continue;
                }
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              // Unrecognized line-style names are passed to the handler under the same
              // "SjsJsonAnonymousType210" label the entry method uses.
              default:
                handler.SkipUnknownProperty("SjsJsonAnonymousType210", str, reader);
                continue;
            }
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            // A token other than a property name or this object's EndObject at this level stops
            // the whole read with an exception, rather than being skipped.
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (reader.Read());
    }
  }
}
