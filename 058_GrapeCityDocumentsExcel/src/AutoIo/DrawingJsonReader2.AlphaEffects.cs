/*
 * Reads the effect-related parts of drawing JSON into in-memory objects by pulling tokens from a
 * Newtonsoft JsonReader one at a time. Each Read method checks that the reader is on an object and
 * creates the result. It then steps onto the first property and hands off to a matching Fill
 * method, which walks the properties until the object's EndObject. Every nested value is parsed by
 * calling another Read method, which leaves the reader on that value's last token so the caller's
 * loop can advance to the next property. Names with no case here, and values that are not objects,
 * go to the UnknownValueHandler; structural errors become exceptions created by that same handler.
 */
using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.AutoIo;
using System;

#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo {
  internal partial class DrawingJsonReader2 {
    /// <summary>
    /// Fills aOut from the properties of an effect list object; the reader must already be past the
    /// StartObject, on the first property or on EndObject. Each known key is stored in its own
    /// member of aOut, so the order of keys does not matter. A key that appears twice keeps the
    /// value read last.
    /// </summary>
    private static void ReadEffectList(JsonReader aIn, ChartFormat2 aOut, UnknownValueHandler aParams) {
      // A do-while is used because the caller has already advanced to the first token inside the
      // object, so that token must be handled before the next Read.
      do {
        switch (aIn.TokenType) {
          case JsonToken.PropertyName: {
            // In Json.NET a PropertyName token carries the key text in Value, so this cast only
            // runs on PropertyName tokens.
            string num = (string) aIn.Value;
            switch (num) {
              case "blur": {
                // Moves from the key to its value; a false return means the input ended between a
                // key and its value.
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                // An explicit JSON null clears the member instead of calling the nested reader,
                // which expects an object.
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.Format = null;
                  break;
                }
                // The nested reader consumes the whole value and stops on its last token, so the
                // Read in the loop condition lands on the next key or on this object's EndObject.
                aOut.Format = DrawingJsonReader2.ReadBlurEffect2(aIn, aParams);
                break;
              }
              case "fillOverlay": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.Data = null;
                  break;
                }
                aOut.Data = DrawingJsonReader2.ReadFillOverlayEffect2(aIn, aParams);
                break;
              }
              case "glow": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.Options = null;
                  break;
                }
                aOut.Options = DrawingJsonReader2.ReadGlowEffect2(aIn, aParams);
                break;
              }
              case "innerShdw": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.Axis = null;
                  break;
                }
                aOut.Axis = DrawingJsonReader2.ReadInnerShadowEffect(aIn, aParams);
                break;
              }
              case "outerShdw": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.Grid = null;
                  break;
                }
                aOut.Grid = DrawingJsonReader2.ReadOuterShadowEffect2(aIn, aParams);
                break;
              }
              case "prstShdw": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.Legend = null;
                  break;
                }
                aOut.Legend = DrawingJsonReader2.ReadPresetShadowEffect2(aIn, aParams);
                break;
              }
              case "reflection": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.Marker = null;
                  break;
                }
                aOut.Marker = DrawingJsonReader2.ReadReflectionEffect2(aIn, aParams);
                break;
              }
              case "softEdge": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.Title = null;
                  break;
                }
                aOut.Title = DrawingJsonReader2.ReadSoftEdgesEffect(aIn, aParams);
                break;
              }
              default:
                // Keys with no case here are passed, along with the reader, to the handler under
                // this object's tag, so that it can deal with the value before the loop reads on.
                aParams.SkipUnknownProperty("SjsCtEffectList", num, aIn);
                break;
            }
            break;
          }
          // Returning here leaves the reader on this object's own EndObject, which is the position
          // the calling Read method's depth check expects.
          case JsonToken.EndObject:
            return;
          // Only keys and the closing brace are allowed at this level; any other token means the
          // reader got out of step with the object structure.
          default:
            throw aParams.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (aIn.Read());
    }

    /// <summary>
    /// Parses one blur/offset object into a new TriColor, or returns null when the current value is
    /// not an object.
    /// </summary>
    private static TriColor ReadBlurOffsetEffect(JsonReader aIn, UnknownValueHandler aParams) {
      // A reader that has not been read yet reports None, so one Read moves it onto the first
      // token and lets this method start on a new reader.
      if (aIn.TokenType == JsonToken.None)
        aIn.Read();
      // For a non-object value such as a number or array, the value is handed to the handler with
      // the StartObject marker and no TriColor is created. For example, a value of 5 here yields
      // null.
      if (aIn.TokenType != JsonToken.StartObject) {
        aParams.SkipUnknownValue("SjsJsonAnonymousType449", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, aIn);
        return null;
      }
      TriColor aOut = new TriColor();
      // Saves the StartObject depth. In Json.NET the matching EndObject has the same depth, so
      // this is compared once Fill returns.
      int depth = aIn.Depth;
      // Steps past the StartObject. For an empty object the next token is already EndObject, so
      // Fill returns at once and a TriColor with no members set is returned.
      if (!aIn.Read())
        throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
      DrawingJsonReader2.FillBlurOffsetEffect(aIn, aOut, aParams);
      // Fill can also stop because the reader ran out of tokens. Comparing depths catches any stop
      // other than this object's EndObject. For example, with {"x":{"dist":1}} the inner
      // StartObject and its EndObject are both at depth 1, while "dist" is at depth 2.
      if (aIn.Depth != depth)
        throw aParams.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return aOut;
    }

    /// <summary>
    /// Maps blurRad to Start, dist to Middle and dir to End. For example,
    /// {"blurRad":4,"dist":null,"dir":90} sets Start from the 4 token, clears Middle, and sets End
    /// from the 90 token.
    /// </summary>
    private static void FillBlurOffsetEffect(JsonReader aIn, TriColor aOut, UnknownValueHandler aParams) {
      do {
        switch (aIn.TokenType) {
          case JsonToken.PropertyName: {
            string num = (string) aIn.Value;
            switch (num) {
              // blurRad only reads its value and breaks out of the inner switch, so it is finished
              // by the shared code after the switch.
              case "blurRad":
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                break;
              case "dist":
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.Middle = null;
                  // In a do-while, continue jumps to the while condition, so these cases skip the
                  // shared blurRad code after the switch and go straight to reading the next
                  // token.
                  continue;
                }
                aOut.Middle = DrawingJsonReader2.ReadIntegerValue(aIn, aParams);
                continue;
              case "dir":
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.End = null;
                  continue;
                }
                aOut.End = DrawingJsonReader2.ReadIntegerValue(aIn, aParams);
                continue;
              default:
                aParams.SkipUnknownProperty("SjsJsonAnonymousType449", num, aIn);
                // Unknown keys also use continue, so after the handler has been called the shared
                // Start assignment below is never reached for them.
                continue;
            }
            // Only the blurRad case reaches this point; the reader is on its value token, which is
            // either null or an integer for ReadIntegerValue.
            if (aIn.TokenType == JsonToken.Null) {
              aOut.Start = null;
              break;
            }
            aOut.Start = DrawingJsonReader2.ReadIntegerValue(aIn, aParams);
            break;
          }
          case JsonToken.EndObject:
            return;
          default:
            throw aParams.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (aIn.Read());
    }

    /// <summary>
    /// Parses an inner shadow object into a new ShapeFormat5 using the same entry checks, depth
    /// bookkeeping and null return for non-objects as the other Read methods.
    /// </summary>
    private static ShapeFormat5 ReadInnerShadowEffect(JsonReader aIn, UnknownValueHandler aParams) {
      if (aIn.TokenType == JsonToken.None)
        aIn.Read();
      if (aIn.TokenType != JsonToken.StartObject) {
        aParams.SkipUnknownValue("SjsCtInnerShadowEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, aIn);
        return null;
      }
      ShapeFormat5 aOut = new ShapeFormat5();
      int depth = aIn.Depth;
      if (!aIn.Read())
        throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
      DrawingJsonReader2.FillInnerShadowEffect(aIn, aOut, aParams);
      if (aIn.Depth != depth)
        throw aParams.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return aOut;
    }

    /// <summary>
    /// Three numeric keys (blurRad, dist, dir) and six colour keys each fill a different
    /// ShapeFormat5 member. If more than one colour key is present, each is kept in its own member,
    /// and nothing here limits them to one.
    /// </summary>
    private static void FillInnerShadowEffect(JsonReader aIn, ShapeFormat5 aOut, UnknownValueHandler aParams) {
      do {
        switch (aIn.TokenType) {
          case JsonToken.PropertyName: {
            string num = (string) aIn.Value;
            switch (num) {
              // The numeric shadow settings go through ReadIntegerValue, with null clearing the
              // member. blurRad goes to LineColor, dist to FillColor and dir to ShadowColor.
              case "blurRad": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.LineColor = null;
                  break;
                }
                aOut.LineColor = DrawingJsonReader2.ReadIntegerValue(aIn, aParams);
                break;
              }
              case "dist": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.FillColor = null;
                  break;
                }
                aOut.FillColor = DrawingJsonReader2.ReadIntegerValue(aIn, aParams);
                break;
              }
              case "dir": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.ShadowColor = null;
                  break;
                }
                aOut.ShadowColor = DrawingJsonReader2.ReadIntegerValue(aIn, aParams);
                break;
              }
              // Each colour key has its own reader method: scRGB to Position, sRGB to Size, HSL to
              // Rotation, system to Flip, scheme to Anchor and preset to Margin.
              case "scrgbClr": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.Position = null;
                  break;
                }
                aOut.Position = DrawingJsonReader2.ReadScRgbColor(aIn, aParams);
                break;
              }
              case "srgbClr": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.Size = null;
                  break;
                }
                aOut.Size = DrawingJsonReader2.ReadSrgbColor(aIn, aParams);
                break;
              }
              case "hslClr": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.Rotation = null;
                  break;
                }
                aOut.Rotation = DrawingJsonReader2.ReadHslColor2(aIn, aParams);
                break;
              }
              case "sysClr": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.Flip = null;
                  break;
                }
                aOut.Flip = DrawingJsonReader2.ReadSystemColor(aIn, aParams);
                break;
              }
              case "schemeClr": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.Anchor = null;
                  break;
                }
                aOut.Anchor = DrawingJsonReader2.ReadSchemeColor2(aIn, aParams);
                break;
              }
              case "prstClr": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.Margin = null;
                  break;
                }
                aOut.Margin = DrawingJsonReader2.ReadPresetColor(aIn, aParams);
                break;
              }
              default:
                // Unknown keys are passed to the handler under the inner-shadow tag so that it can
                // deal with their values before the loop reads on.
                aParams.SkipUnknownProperty("SjsCtInnerShadowEffect", num, aIn);
                break;
            }
            break;
          }
          case JsonToken.EndObject:
            return;
          default:
            throw aParams.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (aIn.Read());
    }

    /// <summary>
    /// Parses an effect-properties object into a new TextStyle5, or returns null when the value is
    /// not an object.
    /// </summary>
    private static TextStyle5 ReadEffectProperties(JsonReader aIn, UnknownValueHandler aParams) {
      if (aIn.TokenType == JsonToken.None)
        aIn.Read();
      if (aIn.TokenType != JsonToken.StartObject) {
        aParams.SkipUnknownValue("SjsEgEffectProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, aIn);
        return null;
      }
      // The TextStyle5 is created only after the object check, so a non-object value never yields
      // an empty instance.
      TextStyle5 aOut = new TextStyle5();
      int depth = aIn.Depth;
      if (!aIn.Read())
        throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
      DrawingJsonReader2.FillEffectProperties(aIn, aOut, aParams);
      if (aIn.Depth != depth)
        throw aParams.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return aOut;
    }

    /// <summary>
    /// Reads the two forms of effect data: effectLst into Font and effectDag into Effects. Nothing
    /// here stops both being present; each is stored independently.
    /// </summary>
    private static void FillEffectProperties(JsonReader aIn, TextStyle5 aOut, UnknownValueHandler aParams) {
      do {
        switch (aIn.TokenType) {
          case JsonToken.PropertyName: {
            string num = (string) aIn.Value;
            switch (num) {
              case "effectLst": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.Font = null;
                  break;
                }
                // This two-argument call is an overload that returns a value, unlike the void
                // ReadEffectList above that fills a ChartFormat2 passed in.
                aOut.Font = DrawingJsonReader2.ReadEffectList(aIn, aParams);
                break;
              }
              case "effectDag": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.Effects = null;
                  break;
                }
                // effectDag is parsed by the same container reader that the alpha-modulate cont
                // key uses.
                aOut.Effects = DrawingJsonReader2.ReadEffectContainer4(aIn, aParams);
                break;
              }
              default:
                aParams.SkipUnknownProperty("SjsEgEffectProperties", num, aIn);
                break;
            }
            break;
          }
          case JsonToken.EndObject:
            return;
          default:
            throw aParams.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (aIn.Read());
    }

    /// <summary>
    /// Parses one extension entry object into a new KeyValueEntry with Name and Value text, or
    /// returns null for a non-object.
    /// </summary>
    private static KeyValueEntry ReadExtensionEntry(JsonReader aIn, UnknownValueHandler aParams) {
      if (aIn.TokenType == JsonToken.None)
        aIn.Read();
      if (aIn.TokenType != JsonToken.StartObject) {
        aParams.SkipUnknownValue("SjsJsonAnonymousType459", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, aIn);
        return null;
      }
      KeyValueEntry aOut = new KeyValueEntry();
      int depth = aIn.Depth;
      if (!aIn.Read())
        throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
      DrawingJsonReader2.FillExtensionEntry(aIn, aOut, aParams);
      if (aIn.Depth != depth)
        throw aParams.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return aOut;
    }

    /// <summary>
    /// The JSON key type fills Name and the JSON key name fills Value, so the two member names do
    /// not match their keys.
    /// </summary>
    private static void FillExtensionEntry(JsonReader aIn, KeyValueEntry aOut, UnknownValueHandler aParams) {
      do {
        switch (aIn.TokenType) {
          case JsonToken.PropertyName: {
            string num = (string) aIn.Value;
            switch (num) {
              case "type": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.Name = null;
                  break;
                }
                // Both members must be scalars. An array or object under either key is passed to
                // the handler with the key name and leaves the member unchanged.
                if (aIn.TokenType == JsonToken.StartArray || aIn.TokenType == JsonToken.StartObject) {
                  aParams.SkipUnknownValue("SjsJsonAnonymousType459", num, aIn);
                  break;
                }
                // Any scalar is first turned into text by Convert.ToString, so a number 5 becomes
                // "5", then passed through the XmlEntityEscaper converter before being stored.
                aOut.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(aIn.Value));
                break;
              }
              case "name": {
                if (!aIn.Read())
                  throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
                if (aIn.TokenType == JsonToken.Null) {
                  aOut.Value = null;
                  break;
                }
                if (aIn.TokenType == JsonToken.StartArray || aIn.TokenType == JsonToken.StartObject) {
                  aParams.SkipUnknownValue("SjsJsonAnonymousType459", num, aIn);
                  break;
                }
                // Same conversion as for type; a later duplicate name key overwrites the earlier
                // value.
                aOut.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(aIn.Value));
                break;
              }
              default:
                aParams.SkipUnknownProperty("SjsJsonAnonymousType459", num, aIn);
                break;
            }
            break;
          }
          case JsonToken.EndObject:
            return;
          default:
            throw aParams.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (aIn.Read());
    }

    /// <summary>
    /// Parses an alpha-modulate effect object into a new FillWrapper, or returns null for a
    /// non-object.
    /// </summary>
    private static FillWrapper ReadAlphaModulateEffect(JsonReader aIn, UnknownValueHandler aParams) {
      if (aIn.TokenType == JsonToken.None)
        aIn.Read();
      if (aIn.TokenType != JsonToken.StartObject) {
        aParams.SkipUnknownValue("SjsCtAlphaModulateEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, aIn);
        return null;
      }
      FillWrapper aOut = new FillWrapper();
      int depth = aIn.Depth;
      if (!aIn.Read())
        throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
      DrawingJsonReader2.FillAlphaModulateEffect(aIn, aOut, aParams);
      if (aIn.Depth != depth)
        throw aParams.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return aOut;
    }

    /// <summary>
    /// Only the cont key is recognised; any other key is passed to the handler under the
    /// alpha-modulate tag.
    /// </summary>
    private static void FillAlphaModulateEffect(JsonReader aIn, FillWrapper aOut, UnknownValueHandler aParams) {
      do {
        switch (aIn.TokenType) {
          case JsonToken.PropertyName: {
            string num = (string) aIn.Value;
            // Checking the one known key first lets the unknown-key path break out early, keeping
            // the single-case body flat.
            if (!(num == "cont")) {
              aParams.SkipUnknownProperty("SjsCtAlphaModulateEffect", num, aIn);
              break;
            }
            if (!aIn.Read())
              throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
            if (aIn.TokenType == JsonToken.Null) {
              aOut.Fill = null;
              break;
            }
            // The container reader fully consumes the cont object, so the loop's Read moves to the
            // next key or to EndObject.
            aOut.Fill = DrawingJsonReader2.ReadEffectContainer4(aIn, aParams);
            break;
          }
          case JsonToken.EndObject:
            return;
          default:
            throw aParams.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (aIn.Read());
    }

    /// <summary>
    /// Parses a one-key wrapper whose effect value becomes the Title of a new TitleWrapper.
    /// </summary>
    private static TitleWrapper ReadEffectContainer(JsonReader aIn, UnknownValueHandler aParams) {
      if (aIn.TokenType == JsonToken.None)
        aIn.Read();
      if (aIn.TokenType != JsonToken.StartObject) {
        aParams.SkipUnknownValue("SjsJsonAnonymousType477", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, aIn);
        return null;
      }
      TitleWrapper aOut = new TitleWrapper();
      int depth = aIn.Depth;
      if (!aIn.Read())
        throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
      DrawingJsonReader2.FillEffectContainer(aIn, aOut, aParams);
      if (aIn.Depth != depth)
        throw aParams.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return aOut;
    }

    /// <summary>
    /// The effect key is read with ReadEffectReference. JSON null clears Title, and other keys are
    /// passed to the handler.
    /// </summary>
    private static void FillEffectContainer(JsonReader aIn, TitleWrapper aOut, UnknownValueHandler aParams) {
      do {
        switch (aIn.TokenType) {
          case JsonToken.PropertyName: {
            string num = (string) aIn.Value;
            if (!(num == "effect")) {
              aParams.SkipUnknownProperty("SjsJsonAnonymousType477", num, aIn);
              break;
            }
            if (!aIn.Read())
              throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
            if (aIn.TokenType == JsonToken.Null) {
              aOut.Title = null;
              break;
            }
            aOut.Title = DrawingJsonReader2.ReadEffectReference(aIn, aParams);
            break;
          }
          case JsonToken.EndObject:
            return;
          default:
            throw aParams.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (aIn.Read());
    }

    /// <summary>
    /// Parses a one-key wrapper holding an alpha bi-level effect into a new AxisWrapper.
    /// </summary>
    private static AxisWrapper ReadAlphaBiLevelEffect(JsonReader aIn, UnknownValueHandler aParams) {
      if (aIn.TokenType == JsonToken.None)
        aIn.Read();
      if (aIn.TokenType != JsonToken.StartObject) {
        aParams.SkipUnknownValue("SjsJsonAnonymousType479", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, aIn);
        return null;
      }
      AxisWrapper aOut = new AxisWrapper();
      int depth = aIn.Depth;
      if (!aIn.Read())
        throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
      DrawingJsonReader2.FillAlphaBiLevelEffect(aIn, aOut, aParams);
      if (aIn.Depth != depth)
        throw aParams.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return aOut;
    }

    /// <summary>
    /// Only alphaBiLevel is recognised; its object is parsed by ReadAlphaBiLevelEffect2 and stored
    /// in Axis.
    /// </summary>
    private static void FillAlphaBiLevelEffect(JsonReader aIn, AxisWrapper aOut, UnknownValueHandler aParams) {
      do {
        switch (aIn.TokenType) {
          case JsonToken.PropertyName: {
            string num = (string) aIn.Value;
            if (!(num == "alphaBiLevel")) {
              aParams.SkipUnknownProperty("SjsJsonAnonymousType479", num, aIn);
              break;
            }
            if (!aIn.Read())
              throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
            if (aIn.TokenType == JsonToken.Null) {
              aOut.Axis = null;
              break;
            }
            // The returned value from the inner reader replaces any earlier Axis, so a repeated
            // key keeps the last one.
            aOut.Axis = DrawingJsonReader2.ReadAlphaBiLevelEffect2(aIn, aParams);
            break;
          }
          case JsonToken.EndObject:
            return;
          default:
            throw aParams.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (aIn.Read());
    }

    /// <summary>
    /// Parses a one-key wrapper holding an alpha ceiling effect into a new LegendWrapper.
    /// </summary>
    private static LegendWrapper ReadAlphaCeilingEffect(JsonReader aIn, UnknownValueHandler aParams) {
      if (aIn.TokenType == JsonToken.None)
        aIn.Read();
      if (aIn.TokenType != JsonToken.StartObject) {
        aParams.SkipUnknownValue("SjsJsonAnonymousType481", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, aIn);
        return null;
      }
      LegendWrapper aOut = new LegendWrapper();
      int depth = aIn.Depth;
      if (!aIn.Read())
        throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
      DrawingJsonReader2.FillAlphaCeilingEffect(aIn, aOut, aParams);
      if (aIn.Depth != depth)
        throw aParams.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return aOut;
    }

    /// <summary>
    /// Only alphaCeiling is recognised; its value goes to Legend, and null clears it.
    /// </summary>
    private static void FillAlphaCeilingEffect(JsonReader aIn, LegendWrapper aOut, UnknownValueHandler aParams) {
      do {
        switch (aIn.TokenType) {
          case JsonToken.PropertyName: {
            string num = (string) aIn.Value;
            if (!(num == "alphaCeiling")) {
              aParams.SkipUnknownProperty("SjsJsonAnonymousType481", num, aIn);
              break;
            }
            if (!aIn.Read())
              throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
            if (aIn.TokenType == JsonToken.Null) {
              aOut.Legend = null;
              break;
            }
            aOut.Legend = DrawingJsonReader2.ReadAlphaCeilingEffect2(aIn, aParams);
            break;
          }
          case JsonToken.EndObject:
            return;
          default:
            throw aParams.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (aIn.Read());
    }

    /// <summary>
    /// Parses a one-key wrapper holding an alpha floor effect into a new PlotWrapper.
    /// </summary>
    private static PlotWrapper ReadAlphaFloorEffect(JsonReader aIn, UnknownValueHandler aParams) {
      if (aIn.TokenType == JsonToken.None)
        aIn.Read();
      if (aIn.TokenType != JsonToken.StartObject) {
        aParams.SkipUnknownValue("SjsJsonAnonymousType483", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, aIn);
        return null;
      }
      PlotWrapper aOut = new PlotWrapper();
      int depth = aIn.Depth;
      if (!aIn.Read())
        throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
      DrawingJsonReader2.FillAlphaFloorEffect(aIn, aOut, aParams);
      if (aIn.Depth != depth)
        throw aParams.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return aOut;
    }

    /// <summary>
    /// Only alphaFloor is recognised; its object is parsed by ReadAlphaFloorEffect2 and stored in
    /// Plot.
    /// </summary>
    private static void FillAlphaFloorEffect(JsonReader aIn, PlotWrapper aOut, UnknownValueHandler aParams) {
      do {
        switch (aIn.TokenType) {
          case JsonToken.PropertyName: {
            string num = (string) aIn.Value;
            if (!(num == "alphaFloor")) {
              aParams.SkipUnknownProperty("SjsJsonAnonymousType483", num, aIn);
              break;
            }
            if (!aIn.Read())
              throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
            if (aIn.TokenType == JsonToken.Null) {
              aOut.Plot = null;
              break;
            }
            aOut.Plot = DrawingJsonReader2.ReadAlphaFloorEffect2(aIn, aParams);
            break;
          }
          case JsonToken.EndObject:
            return;
          default:
            throw aParams.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (aIn.Read());
    }

    /// <summary>
    /// Parses a one-key wrapper holding an alpha inverse effect into a new SeriesWrapper.
    /// </summary>
    private static SeriesWrapper ReadAlphaInverseEffect(JsonReader aIn, UnknownValueHandler aParams) {
      if (aIn.TokenType == JsonToken.None)
        aIn.Read();
      if (aIn.TokenType != JsonToken.StartObject) {
        aParams.SkipUnknownValue("SjsJsonAnonymousType485", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, aIn);
        return null;
      }
      SeriesWrapper aOut = new SeriesWrapper();
      int depth = aIn.Depth;
      if (!aIn.Read())
        throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
      DrawingJsonReader2.FillAlphaInverseEffect(aIn, aOut, aParams);
      if (aIn.Depth != depth)
        throw aParams.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return aOut;
    }

    /// <summary>
    /// Only alphaInv is recognised. Its value is stored in Series.
    /// </summary>
    private static void FillAlphaInverseEffect(JsonReader aIn, SeriesWrapper aOut, UnknownValueHandler aParams) {
      do {
        switch (aIn.TokenType) {
          case JsonToken.PropertyName: {
            string num = (string) aIn.Value;
            if (!(num == "alphaInv")) {
              aParams.SkipUnknownProperty("SjsJsonAnonymousType485", num, aIn);
              break;
            }
            if (!aIn.Read())
              throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
            if (aIn.TokenType == JsonToken.Null) {
              aOut.Series = null;
              break;
            }
            // The value is read as a colour choice by the reader on DrawingJsonReader rather than
            // DrawingJsonReader2, so its expected JSON shape is set there.
            aOut.Series = DrawingJsonReader.ReadColorChoice(aIn, aParams);
            break;
          }
          case JsonToken.EndObject:
            return;
          default:
            throw aParams.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (aIn.Read());
    }

    /// <summary>
    /// Parses a one-key wrapper holding an alpha-modulate effect into a new FormatWrapper.
    /// </summary>
    private static FormatWrapper ReadAlphaModulateHolder(JsonReader aIn, UnknownValueHandler aParams) {
      if (aIn.TokenType == JsonToken.None)
        aIn.Read();
      if (aIn.TokenType != JsonToken.StartObject) {
        aParams.SkipUnknownValue("SjsJsonAnonymousType487", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, aIn);
        return null;
      }
      FormatWrapper aOut = new FormatWrapper();
      int depth = aIn.Depth;
      if (!aIn.Read())
        throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
      DrawingJsonReader2.FillAlphaModulateHolder(aIn, aOut, aParams);
      if (aIn.Depth != depth)
        throw aParams.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return aOut;
    }

    /// <summary>
    /// Only alphaMod is recognised, giving a two-level chain: this wrapper, then
    /// ReadAlphaModulateEffect for the inner object, whose cont key is read by the container
    /// reader.
    /// </summary>
    private static void FillAlphaModulateHolder(JsonReader aIn, FormatWrapper aOut, UnknownValueHandler aParams) {
      do {
        switch (aIn.TokenType) {
          case JsonToken.PropertyName: {
            string num = (string) aIn.Value;
            if (!(num == "alphaMod")) {
              aParams.SkipUnknownProperty("SjsJsonAnonymousType487", num, aIn);
              break;
            }
            if (!aIn.Read())
              throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
            if (aIn.TokenType == JsonToken.Null) {
              aOut.Format = null;
              break;
            }
            // Non-object values under alphaMod come back as null from ReadAlphaModulateEffect, so
            // Format can end up null even when the key is present.
            aOut.Format = DrawingJsonReader2.ReadAlphaModulateEffect(aIn, aParams);
            break;
          }
          case JsonToken.EndObject:
            return;
          default:
            throw aParams.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (aIn.Read());
    }

    /// <summary>
    /// Parses a one-key wrapper holding a fixed alpha-modulate effect into a new BorderWrapper.
    /// </summary>
    private static BorderWrapper ReadAlphaModFixEffect(JsonReader aIn, UnknownValueHandler aParams) {
      if (aIn.TokenType == JsonToken.None)
        aIn.Read();
      if (aIn.TokenType != JsonToken.StartObject) {
        aParams.SkipUnknownValue("SjsJsonAnonymousType489", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, aIn);
        return null;
      }
      BorderWrapper aOut = new BorderWrapper();
      int depth = aIn.Depth;
      if (!aIn.Read())
        throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
      DrawingJsonReader2.FillAlphaModFixEffect(aIn, aOut, aParams);
      if (aIn.Depth != depth)
        throw aParams.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return aOut;
    }

    /// <summary>
    /// Only alphaModFix is recognised; its object is parsed by ReadAlphaModulateFixedEffect and
    /// stored in Border.
    /// </summary>
    private static void FillAlphaModFixEffect(JsonReader aIn, BorderWrapper aOut, UnknownValueHandler aParams) {
      do {
        switch (aIn.TokenType) {
          case JsonToken.PropertyName: {
            string num = (string) aIn.Value;
            if (!(num == "alphaModFix")) {
              aParams.SkipUnknownProperty("SjsJsonAnonymousType489", num, aIn);
              break;
            }
            if (!aIn.Read())
              throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
            if (aIn.TokenType == JsonToken.Null) {
              aOut.Border = null;
              break;
            }
            aOut.Border = DrawingJsonReader2.ReadAlphaModulateFixedEffect(aIn, aParams);
            break;
          }
          case JsonToken.EndObject:
            return;
          default:
            throw aParams.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (aIn.Read());
    }

    /// <summary>
    /// Parses a one-key wrapper holding an alpha outset effect into a new MarkerWrapper.
    /// </summary>
    private static MarkerWrapper ReadAlphaOutsetEffect(JsonReader aIn, UnknownValueHandler aParams) {
      if (aIn.TokenType == JsonToken.None)
        aIn.Read();
      if (aIn.TokenType != JsonToken.StartObject) {
        aParams.SkipUnknownValue("SjsJsonAnonymousType491", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, aIn);
        return null;
      }
      MarkerWrapper aOut = new MarkerWrapper();
      int depth = aIn.Depth;
      if (!aIn.Read())
        throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
      DrawingJsonReader2.FillAlphaOutsetEffect(aIn, aOut, aParams);
      if (aIn.Depth != depth)
        throw aParams.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return aOut;
    }

    /// <summary>
    /// Only alphaOutset is recognised; its value goes to Marker, and null clears it.
    /// </summary>
    private static void FillAlphaOutsetEffect(JsonReader aIn, MarkerWrapper aOut, UnknownValueHandler aParams) {
      do {
        switch (aIn.TokenType) {
          case JsonToken.PropertyName: {
            string num = (string) aIn.Value;
            if (!(num == "alphaOutset")) {
              aParams.SkipUnknownProperty("SjsJsonAnonymousType491", num, aIn);
              break;
            }
            if (!aIn.Read())
              throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
            if (aIn.TokenType == JsonToken.Null) {
              aOut.Marker = null;
              break;
            }
            aOut.Marker = DrawingJsonReader2.ReadAlphaOutsetEffect2(aIn, aParams);
            break;
          }
          case JsonToken.EndObject:
            return;
          default:
            throw aParams.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (aIn.Read());
    }

    /// <summary>
    /// Parses an alpha replace wrapper into a new LabelWrapper with the same entry checks, depth
    /// comparison and null return for non-objects as the other Read methods.
    /// </summary>
    private static LabelWrapper ReadAlphaReplaceEffect(JsonReader aIn, UnknownValueHandler aParams) {
      if (aIn.TokenType == JsonToken.None)
        aIn.Read();
      if (aIn.TokenType != JsonToken.StartObject) {
        aParams.SkipUnknownValue("SjsJsonAnonymousType493", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, aIn);
        return null;
      }
      LabelWrapper aOut = new LabelWrapper();
      int depth = aIn.Depth;
      if (!aIn.Read())
        throw aParams.CreateException("Error reading from JsonReader. File was truncated.");
      // The Fill call must leave the reader on this object's EndObject, or the depth check that
      // follows throws.
      DrawingJsonReader2.FillAlphaReplaceEffect(aIn, aOut, aParams);
      if (aIn.Depth != depth)
        throw aParams.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      return aOut;
    }
  }
}
