/*
 * Reads JSON-encoded blip effects into drawing wrapper objects using a Newtonsoft.Json streaming
 * reader, one object at a time. Each Read method checks that the reader sits on a StartObject and
 * records its depth. It then steps onto the first member and hands off to a matching Fill method.
 * The Fill method loops over the object's members, recognises one property name, and returns when
 * it meets the closing EndObject; the Read method then requires the depth at that EndObject to
 * equal the depth it recorded. Unrecognised names and non-object values go to the
 * UnknownValueHandler, which also builds every exception thrown here.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
  partial class DrawingJsonReader2
  {
    /// <summary>
    /// Expects the reader to be already past the object's StartObject, on its first member or on
    /// EndObject, and returns with the reader on EndObject. Only the "alphaRepl" member is read,
    /// into target.Label. For the members {"alphaRepl": null, "x": 1}, Label becomes null and "x"
    /// is handed to the handler.
    /// </summary>
    private static void FillAlphaReplaceEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.LabelWrapper target, UnknownValueHandler handler)
    {
      // A do-while is used because the current token must be processed before any further Read:
      // the caller has already advanced onto the first member, and a plain while loop would skip
      // it.
      do
      {
        switch (reader.TokenType)
        {
          // A member name. In the recognised branch the reader is advanced once onto the value
          // before that value is read; in the other branch the reader is still on the name when
          // the handler gets it.
          case Newtonsoft.Json.JsonToken.PropertyName:
            var propertyName = (System.String)reader.Value;
            // Matching uses C# string equality, which is ordinal and case-sensitive, so
            // "AlphaRepl" or "alpharepl" falls through to the unknown-property branch.
            if (propertyName == @"alphaRepl")
            {
              // Moves from the name to its value. A false return means the input ended between a
              // name and its value, as in {"alphaRepl": cut off after the colon, and this is
              // reported as truncation.
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              // An explicit JSON null clears Label instead of being passed to the nested reader.
              // If the member appears twice, the later occurrence wins, because each one assigns
              // again.
              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
              {
                target.Label = null;
              }
              else
              {
                // Any non-null token, whether an object or not, goes to ReadAlphaReplaceEffect2,
                // which receives the reader positioned on the value's first token.
                target.Label = ReadAlphaReplaceEffect2(reader, handler);
              }
            }
            else
            {
              // The string passed here is the label for this object kind. The same label is used
              // by the matching Read method, so both sides of one object report under one name.
              handler.SkipUnknownProperty("SjsJsonAnonymousType493", propertyName, reader);
            }

            break;
          // The closing brace ends the object. Returning without another Read leaves the reader on
          // EndObject, at the same depth as the StartObject the caller recorded.
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            // Any other token is malformed at this point and aborts the whole load, for example a
            // bare value where a name belongs, or a stray array start.
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Returns a GridWrapper built from an object with a "biLevel" member, or null when the current
    /// value is not an object. Trace for {"biLevel": {...}}: the reader goes StartObject, then
    /// PropertyName, FillBiLevelEffect stores the nested result in Gridlines and stops on
    /// EndObject, and the depth check passes.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.GridWrapper ReadBiLevelEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      // None means the reader has produced no token yet, as at the start of a fresh stream, so one
      // Read brings it to the first token. That Read's result is not checked; an empty input then
      // fails the StartObject test below.
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        // A number, string, array or other non-object is handed to the handler with the
        // StartObject marker as the expected token, and the method yields null instead of
        // throwing.
        handler.SkipUnknownValue("SjsJsonAnonymousType495", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.GridWrapper();
      // Depth is taken while the reader is on StartObject. Json.NET reports the matching EndObject
      // at the same depth, and the check after the fill relies on this.
      var depth = reader.Depth;
      // Steps past the opening brace so the fill loop starts on the first member. For {} it lands
      // directly on EndObject, and the result is a GridWrapper that this code never assigns to.
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillBiLevelEffect(reader, result, handler);
      // A mismatch means the fill stopped somewhere other than this object's own closing brace,
      // for instance on an EndObject inside a nested value.
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      // The reader is left on this object's EndObject. A caller's Fill loop moves past it with its
      // own Read.
      return result;
    }

    /// <summary>
    /// Same member loop as FillAlphaReplaceEffect, but it recognises only "biLevel" and stores it
    /// in target.Gridlines through ReadBiLevel. It relies on ReadBiLevelEffect having already
    /// consumed the opening brace.
    /// </summary>
    private static void FillBiLevelEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.GridWrapper target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            var propertyName = (System.String)reader.Value;
            if (propertyName == @"biLevel")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
              {
                // {"biLevel": null} produces a GridWrapper whose Gridlines is null. An object with
                // no "biLevel" member leaves Gridlines untouched by this loop.
                target.Gridlines = null;
              }
              else
              {
                target.Gridlines = ReadBiLevel(reader, handler);
              }
            }
            else
            {
              // Unknown members, such as a "y" placed beside "biLevel", do not stop the loop.
              // Afterwards the next Read continues to the following member or the closing brace.
              handler.SkipUnknownProperty("SjsJsonAnonymousType495", propertyName, reader);
            }

            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            // Reached for tokens such as a comment or a value with no preceding name; the partly
            // filled GridWrapper is discarded with the exception.
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Builds a TextBodyWrapper from an object whose "blend" member is read by ReadBlendEffect2
    /// into TextBody. The entry checks, the depth bookkeeping and the null return on non-objects
    /// work as in ReadBiLevelEffect.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.TextBodyWrapper ReadBlendEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        // If the effect itself arrives as, say, true or [] instead of an object, the caller
        // receives null rather than an empty TextBodyWrapper.
        handler.SkipUnknownValue("SjsJsonAnonymousType497", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextBodyWrapper();
      var depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillBlendEffect(reader, result, handler);
      // Guards the invariant that FillBlendEffect returned on this object's own EndObject, so the
      // enclosing reader resumes at the right place.
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Recognises only "blend". With {"blend": null, "blend": {...}} the second occurrence
    /// overwrites the null, so TextBody ends up holding the parsed object.
    /// </summary>
    private static void FillBlendEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TextBodyWrapper target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            var propertyName = (System.String)reader.Value;
            if (propertyName == @"blend")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
              {
                target.TextBody = null;
              }
              else
              {
                // The reader is on the value's first token here, normally a StartObject, and
                // ReadBlendEffect2 decides what to do with it.
                target.TextBody = ReadBlendEffect2(reader, handler);
              }
            }
            else
            {
              handler.SkipUnknownProperty("SjsJsonAnonymousType497", propertyName, reader);
            }

            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Returns an ErrorBarWrapper whose ErrorBars comes from the "blur" member via ReadBlurEffect2,
    /// or null when the current token is not an object.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ErrorBarWrapper ReadBlurEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType499", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ErrorBarWrapper();
      var depth = reader.Depth;
      // If the input is cut short right after the opening brace, this throws instead of returning
      // a partly built wrapper.
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillBlurEffect(reader, result, handler);
      if (reader.Depth != depth)
      {
        // Thrown when the depth at the point FillBlurEffect returned differs from the depth
        // recorded on the opening brace.
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Member loop for the blur object. It writes only target.ErrorBars, and returns on EndObject
    /// without advancing.
    /// </summary>
    private static void FillBlurEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ErrorBarWrapper target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            var propertyName = (System.String)reader.Value;
            if (propertyName == @"blur")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
              {
                // A JSON null here clears ErrorBars without calling ReadBlurEffect2.
                target.ErrorBars = null;
              }
              else
              {
                target.ErrorBars = ReadBlurEffect2(reader, handler);
              }
            }
            else
            {
              // Every name other than "blur" ends up here, with the reader still on that name.
              handler.SkipUnknownProperty("SjsJsonAnonymousType499", propertyName, reader);
            }

            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Returns a TrendlineWrapper whose Trendline is read from the "clrChange" member by
    /// ReadColorChangeEffect2. Non-object input yields null after the handler has seen it.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.TrendlineWrapper ReadColorChangeEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType501", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      // The wrapper is created only after the StartObject check passes, so a null return always
      // means the value was not an object.
      var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TrendlineWrapper();
      var depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      // On return the reader must sit on the EndObject that matches the StartObject recorded just
      // above; the check below enforces this.
      FillColorChangeEffect(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Member loop for the colour-change object. It recognises only "clrChange" and writes
    /// target.Trendline.
    /// </summary>
    private static void FillColorChangeEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TrendlineWrapper target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            var propertyName = (System.String)reader.Value;
            // The name is compared exactly, so a spelled-out "colorChange" is not recognised and
            // goes to the handler.
            if (propertyName == @"clrChange")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
              {
                // {"clrChange": null} leaves a TrendlineWrapper with a null Trendline rather than
                // making the whole effect null.
                target.Trendline = null;
              }
              else
              {
                target.Trendline = ReadColorChangeEffect2(reader, handler);
              }
            }
            else
            {
              // Unknown names are reported under the same label that ReadColorChangeEffect uses
              // for a non-object value.
              handler.SkipUnknownProperty("SjsJsonAnonymousType501", propertyName, reader);
            }

            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Returns a DataPointWrapper whose DataPoint holds the colour read from the "clrRepl" member.
    /// The entry and depth checks work as in the other Read methods here.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.DataPointWrapper ReadColorReplaceEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType503", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.DataPointWrapper();
      var depth = reader.Depth;
      // For an empty object {} this Read lands on EndObject; FillColorReplaceEffect returns at
      // once, and the result has no DataPoint assigned by this code.
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillColorReplaceEffect(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Member loop for the colour-replace object; only "clrRepl" is read, into target.DataPoint.
    /// </summary>
    private static void FillColorReplaceEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.DataPointWrapper target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            var propertyName = (System.String)reader.Value;
            if (propertyName == @"clrRepl")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
              {
                target.DataPoint = null;
              }
              else
              {
                // This value is parsed by ReadColorChoice on the separate DrawingJsonReader class,
                // not by a method of this partial class as the other members in this file are.
                target.DataPoint = DrawingJsonReader.ReadColorChoice(reader, handler);
              }
            }
            else
            {
              handler.SkipUnknownProperty("SjsJsonAnonymousType503", propertyName, reader);
            }

            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Returns a DataPointList built from an object whose "duotone" member is read by
    /// ReadColorChoices. A non-object value yields null.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.DataPointList ReadDuotoneEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType505", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      // The target here is a DataPointList rather than a wrapper type, but it is created and
      // filled in the same order: create, record depth, step in, fill, check depth.
      var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.DataPointList();
      var depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillDuotoneEffect(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Member loop for the duotone object; only "duotone" is recognised, and it is stored in
    /// target.DataPoints.
    /// </summary>
    private static void FillDuotoneEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.DataPointList target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            var propertyName = (System.String)reader.Value;
            if (propertyName == @"duotone")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
              {
                target.DataPoints = null;
              }
              else
              {
                // ReadColorChoices receives the reader positioned on the value's first token; what
                // it accepts there is decided inside that method.
                target.DataPoints = ReadColorChoices(reader, handler);
              }
            }
            else
            {
              handler.SkipUnknownProperty("SjsJsonAnonymousType505", propertyName, reader);
            }

            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Returns a SeriesDataWrapper whose SeriesData comes from the "fill" member via
    /// ReadFillProperties, or null for non-object input.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesDataWrapper ReadFillEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType507", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesDataWrapper();
      var depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      // The effect object is filled through FillFillEffect; the depth check below then confirms
      // that the loop ended on this object's EndObject.
      FillFillEffect(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Member loop for the fill object. Only the exact name "fill" is read; a "fillOverlay" member
    /// here is treated as unknown.
    /// </summary>
    private static void FillFillEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesDataWrapper target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            var propertyName = (System.String)reader.Value;
            if (propertyName == @"fill")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
              {
                // An explicit null sets SeriesData to null, the same outcome as a nested read that
                // produces nothing.
                target.SeriesData = null;
              }
              else
              {
                target.SeriesData = ReadFillProperties(reader, handler);
              }
            }
            else
            {
              handler.SkipUnknownProperty("SjsJsonAnonymousType507", propertyName, reader);
            }

            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Returns a TickWrapper whose Ticks comes from the "fillOverlay" member via
    /// ReadFillOverlayEffect2. Like every Read method here, it returns null after handing a
    /// non-object to the handler.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.TickWrapper ReadFillOverlayEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType509", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TickWrapper();
      var depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      // The reader is on the first member, or on EndObject for {}, when FillFillOverlayEffect is
      // entered.
      FillFillOverlayEffect(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    private static void FillFillOverlayEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TickWrapper target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            var propertyName = (System.String)reader.Value;
            // Only "fillOverlay" matches; a bare "fill" inside this object is passed to the
            // handler.
            if (propertyName == @"fillOverlay")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
              {
                // {"fillOverlay": null} gives a TickWrapper whose Ticks is null.
                target.Ticks = null;
              }
              else
              {
                target.Ticks = ReadFillOverlayEffect2(reader, handler);
              }
            }
            else
            {
              handler.SkipUnknownProperty("SjsJsonAnonymousType509", propertyName, reader);
            }

            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Returns a DataLabelsWrapper whose DataLabels comes from the "glow" member via
    /// ReadGlowEffect2, or null when the value is not an object.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabelsWrapper ReadGlowEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType511", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabelsWrapper();
      var depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      // Depth was recorded on the opening brace, before this call; the fill must return on the
      // brace that closes it.
      FillGlowEffect(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Member loop for the glow object; only "glow" is recognised, and it is written to
    /// target.DataLabels.
    /// </summary>
    private static void FillGlowEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabelsWrapper target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            var propertyName = (System.String)reader.Value;
            if (propertyName == @"glow")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
              {
                target.DataLabels = null;
              }
              else
              {
                target.DataLabels = ReadGlowEffect2(reader, handler);
              }
            }
            else
            {
              // Any member besides "glow" is given to the handler together with the reader, and
              // the loop carries on after it.
              handler.SkipUnknownProperty("SjsJsonAnonymousType511", propertyName, reader);
            }

            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Returns a ChartAreaWrapper whose ChartArea is read from the "grayscl" member by
    /// ReadGrayscale. Non-object input yields null.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ChartAreaWrapper ReadGrayscaleEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType513", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ChartAreaWrapper();
      var depth = reader.Depth;
      // If the input ends right after the opening brace, this throws, so no ChartAreaWrapper is
      // returned for a truncated object.
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillGrayscaleEffect(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Member loop for the grayscale object; it writes only target.ChartArea.
    /// </summary>
    private static void FillGrayscaleEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ChartAreaWrapper target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            var propertyName = (System.String)reader.Value;
            // The match is exact, so a spelled-out "grayscale" does not match and is treated as an
            // unknown member.
            if (propertyName == @"grayscl")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
              {
                target.ChartArea = null;
              }
              else
              {
                target.ChartArea = ReadGrayscale(reader, handler);
              }
            }
            else
            {
              handler.SkipUnknownProperty("SjsJsonAnonymousType513", propertyName, reader);
            }

            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Returns a LayoutWrapper whose Layout comes from the "hsl" member via ReadHslEffect2, with
    /// the same entry, null-return and depth rules as the other Read methods.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutWrapper ReadHslEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType515", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutWrapper();
      var depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillHslEffect(reader, result, handler);
      if (reader.Depth != depth)
      {
        // Reached when FillHslEffect returns on a closing brace at a different depth from the one
        // recorded on entry.
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Member loop for the hsl object; only "hsl" is read, into target.Layout.
    /// </summary>
    private static void FillHslEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutWrapper target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            var propertyName = (System.String)reader.Value;
            if (propertyName == @"hsl")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
              {
                // An explicit null clears Layout; if "hsl" appears more than once, the last
                // occurrence decides the value.
                target.Layout = null;
              }
              else
              {
                target.Layout = ReadHslEffect2(reader, handler);
              }
            }
            else
            {
              handler.SkipUnknownProperty("SjsJsonAnonymousType515", propertyName, reader);
            }

            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Returns a ShapeWrapper filled from an object with an "innerShdw" member. Here the outer
    /// method carries the suffix 2, and the nested value is read by ReadInnerShadowEffect, the
    /// reverse of the naming used by the other pairs in this file.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeWrapper ReadInnerShadowEffect2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType517", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeWrapper();
      var depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      // The fill step leaves the reader on this object's EndObject; the check below compares its
      // depth with the one recorded at the start.
      FillInnerShadowEffect(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Member loop for the inner-shadow object; it recognises only "innerShdw" and writes
    /// target.Shape.
    /// </summary>
    private static void FillInnerShadowEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeWrapper target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            var propertyName = (System.String)reader.Value;
            if (propertyName == @"innerShdw")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
              {
                target.Shape = null;
              }
              else
              {
                // ReadInnerShadowEffect is called with the reader on the value's first token.
                // Calling ReadInnerShadowEffect2 here instead would read the wrong object shape.
                target.Shape = ReadInnerShadowEffect(reader, handler);
              }
            }
            else
            {
              handler.SkipUnknownProperty("SjsJsonAnonymousType517", propertyName, reader);
            }

            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Returns a ViewWrapper whose View is read from the "lum" member by ReadLuminance, or null for
    /// non-object input.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ViewWrapper ReadLuminanceEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType519", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ViewWrapper();
      var depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      // Entered with the reader on the first member. For {"lum": {...}} this is the PropertyName
      // token for "lum".
      FillLuminanceEffect(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Member loop for the luminance object; only "lum" is recognised, and it is stored in
    /// target.View.
    /// </summary>
    private static void FillLuminanceEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ViewWrapper target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            var propertyName = (System.String)reader.Value;
            if (propertyName == @"lum")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
              {
                target.View = null;
              }
              else
              {
                target.View = ReadLuminance(reader, handler);
              }
            }
            else
            {
              // Longer names such as "luminance" do not match "lum" and are handed to the handler.
              handler.SkipUnknownProperty("SjsJsonAnonymousType519", propertyName, reader);
            }

            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Returns a SheetWrapper whose Sheet comes from the "outerShdw" member via
    /// ReadOuterShadowEffect2. The entry, null-return and depth rules are the same as in the other
    /// Read methods.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.SheetWrapper ReadOuterShadowEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType521", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.SheetWrapper();
      var depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillOuterShadowEffect(reader, result, handler);
      // Guards against the fill returning on a closing brace that is not this object's own.
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Member loop for the outer-shadow object; only "outerShdw" is read, into target.Sheet.
    /// </summary>
    private static void FillOuterShadowEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.SheetWrapper target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            var propertyName = (System.String)reader.Value;
            if (propertyName == @"outerShdw")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
              {
                // {"outerShdw": null} yields a SheetWrapper with Sheet set to null, not a null
                // SheetWrapper.
                target.Sheet = null;
              }
              else
              {
                target.Sheet = ReadOuterShadowEffect2(reader, handler);
              }
            }
            else
            {
              handler.SkipUnknownProperty("SjsJsonAnonymousType521", propertyName, reader);
            }

            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Returns a WorkbookWrapper whose Workbook comes from the "prstShdw" member via
    /// ReadPresetShadowEffect2, or null when the value is not an object.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.WorkbookWrapper ReadPresetShadowEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType523", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.WorkbookWrapper();
      var depth = reader.Depth;
      // Moves past the opening brace; a false return here means the stream ended inside the
      // object.
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillPresetShadowEffect(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Member loop for the preset-shadow object; it writes only target.Workbook.
    /// </summary>
    private static void FillPresetShadowEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.WorkbookWrapper target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            var propertyName = (System.String)reader.Value;
            // Matching is exact, so "prstShdw" and "innerShdw" are never confused, even though
            // both end in the same letters.
            if (propertyName == @"prstShdw")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
              {
                target.Workbook = null;
              }
              else
              {
                target.Workbook = ReadPresetShadowEffect2(reader, handler);
              }
            }
            else
            {
              handler.SkipUnknownProperty("SjsJsonAnonymousType523", propertyName, reader);
            }

            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Returns a CommentWrapper whose Comment comes from the "reflection" member via
    /// ReadReflectionEffect2, with the same entry and depth rules as the other Read methods.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.CommentWrapper ReadReflectionEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        // A value such as "reflection" given as a string instead of an object is reported to the
        // handler, and the caller gets null.
        handler.SkipUnknownValue("SjsJsonAnonymousType525", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.CommentWrapper();
      var depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      FillReflectionEffect(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Member loop for the reflection object; only "reflection" is read, into target.Comment.
    /// </summary>
    private static void FillReflectionEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.CommentWrapper target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            var propertyName = (System.String)reader.Value;
            if (propertyName == @"reflection")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
              {
                target.Comment = null;
              }
              else
              {
                // Receives the reader on the value's first token, after the null case has been
                // excluded.
                target.Comment = ReadReflectionEffect2(reader, handler);
              }
            }
            else
            {
              handler.SkipUnknownProperty("SjsJsonAnonymousType525", propertyName, reader);
            }

            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Returns a HyperlinkWrapper whose Hyperlink comes from the "relOff" member via
    /// ReadRelativeOffsetEffect2, or null for non-object input.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkWrapper ReadRelativeOffsetEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        handler.SkipUnknownValue("SjsJsonAnonymousType527", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkWrapper();
      var depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      // For {"relOff": null}, the fill sets Hyperlink to null and stops on EndObject, and the
      // depth check then passes.
      FillRelativeOffsetEffect(reader, result, handler);
      if (reader.Depth != depth)
      {
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return result;
    }

    /// <summary>
    /// Member loop for the relative-offset object; it recognises only "relOff" and writes
    /// target.Hyperlink.
    /// </summary>
    private static void FillRelativeOffsetEffect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkWrapper target, UnknownValueHandler handler)
    {
      do
      {
        switch (reader.TokenType)
        {
          case Newtonsoft.Json.JsonToken.PropertyName:
            var propertyName = (System.String)reader.Value;
            if (propertyName == @"relOff")
            {
              if (!reader.Read())
              {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
              }

              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
              {
                target.Hyperlink = null;
              }
              else
              {
                target.Hyperlink = ReadRelativeOffsetEffect2(reader, handler);
              }
            }
            else
            {
              // Unknown members are reported under the same label that ReadRelativeOffsetEffect
              // uses for a non-object value.
              handler.SkipUnknownProperty("SjsJsonAnonymousType527", propertyName, reader);
            }

            break;
          case Newtonsoft.Json.JsonToken.EndObject:
            return;
          default:
            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      } while (reader.Read());
    }

    /// <summary>
    /// Returns an ImageWrapper2 for a soft-edge effect object, or null when the current value is
    /// not an object. Unlike the other Read methods here, it fills the result through
    /// PopulateSoftEdgeHolder rather than a Fill method of this file.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ImageWrapper2 ReadSoftEdgeEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
      if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
      {
        reader.Read();
      }

      if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
      {
        // As in the other Read methods, a non-object is handed to the handler and no ImageWrapper2
        // is created.
        handler.SkipUnknownValue("SjsJsonAnonymousType529", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ImageWrapper2();
      var depth = reader.Depth;
      if (!reader.Read())
      {
        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }

      // PopulateSoftEdgeHolder is entered past the opening brace and must return on this object's
      // EndObject for the depth check below to pass.
      PopulateSoftEdgeHolder(reader, result, handler);
      if (reader.Depth != depth)
      {
        // The same depth rule applies here as to the Fill methods: returning on any closing brace
        // other than this object's own is rejected.
        throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      // The reader stays on this object's EndObject, ready for the enclosing loop's next Read.
      return result;
    }

  }
}
