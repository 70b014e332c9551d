/*
 * Reads JSON objects that describe drawing effects into Drawing model objects, with one pair of
 * methods per JSON type name. Each outer Read method checks for a StartObject, records the reader
 * depth, steps onto the first property and hands the reader to its Body method, then confirms the
 * reader is back at the starting depth before returning the new object. Body methods walk the
 * property tokens, send known keys to nested Read helpers, turn JSON null into a null assignment,
 * and pass unknown keys to the UnknownValueHandler. Every method shares one JsonReader, so each
 * step relies on the previous one leaving the reader on the last token it consumed.
 */
using System;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
  internal partial class DrawingJsonReader
  {
    #region Load for SjsJsonAnonymousType527
    /// <summary>
    /// Reads an object whose only recognised key is relOff into a HyperlinkWrapper. It returns null
    /// for a non-object value and throws through loader.CreateException for truncation or a
    /// misplaced reader. On success the reader is left on the object's closing EndObject. Example:
    /// for a root value {"relOff": {...}}, the opening brace is at depth 0, the relOff key at depth
    /// 1, and the closing brace back at depth 0, so the depth check compares 0 with 0.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkWrapper ReadRelOffset(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      // A reader that has never been advanced reports None, and one Read moves it onto the first
      // token. The result of that Read is not checked: on empty input the token stays None, and
      // the next test sends it down the skip path.
      if (reader.TokenType == JsonToken.None)
        reader.Read();

      // Any value that is not an object, such as a number, string, array or the None of empty
      // input, goes to the loader with the StartObjectMarker reference marker. In that case the
      // method yields null, so callers must accept null even when the JSON value itself was not
      // null.
      if (reader.TokenType != JsonToken.StartObject)
      {
        loader.SkipUnknownValue("SjsJsonAnonymousType527", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      // The object is created before the body runs, so keys absent from the JSON leave whatever
      // state the constructor gives it.
      var o = new GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkWrapper();
      // Depth is captured while the reader is still on StartObject, because the matching EndObject
      // reports the same depth. Example: for an object nested at depth 2, its keys sit at depth 3
      // and its closing brace at depth 2.
      int startingDepth = reader.Depth;
      // This Read steps from StartObject onto the first PropertyName, or straight onto EndObject
      // for {}. A false result means the input stopped right after the opening brace.
      if (!reader.Read())
      {
        // Truncation right after the opening brace is an exception, not a null result as in the
        // non-object case above.
        throw loader.CreateException("Error reading from JsonReader. File was truncated.");
      }

      // After a normal finish the body leaves the reader on this object's EndObject. The enclosing
      // Body loop then moves past that token with its own Read after its switch.
      ReadRelOffsetBody(reader, o, loader);

      // This comparison catches a body that stopped somewhere other than the matching closing
      // brace, for example when its loop ended on a false Read.
      if (reader.Depth != startingDepth)
      {
        throw loader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return o;
    }
    /// <summary>
    /// At the top of each pass the reader must sit on a PropertyName or on the object's EndObject.
    /// A property case reads its value and leaves the reader on the value's last token, and the
    /// Read at the bottom moves on to the next key. EndObject returns with the reader still on it,
    /// and any other token throws. A repeated relOff key overwrites the earlier result, because
    /// each occurrence assigns again.
    /// </summary>
    private static void ReadRelOffsetBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkWrapper obj, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      while (true)
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            {
              // The PropertyName token's Value holds the key text. The C# string switch matches it
              // case-sensitively, so a key spelled "RelOff" falls to default.
              var propertyName = (string)reader.Value;
              switch (propertyName)
              {
                case "relOff":
                  // Moves from the key to its value. A false result means the key was the last
                  // token in the input.
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  // An explicit JSON null assigns null without calling the nested reader, so a
                  // later {"relOff": null} clears a value set by an earlier duplicate key.
                  if (reader.TokenType != JsonToken.Null)
                    obj.Hyperlink = ReadRelativeOffsetEffect(reader, loader);
                  else
                  {
                    obj.Hyperlink = null;
                  }
                  break;
                default:
                  // Unknown keys go to the loader together with the type name. The Read at the
                  // bottom of the loop expects the reader to be left on the last token of the
                  // skipped value.
                  loader.SkipUnknownProperty("SjsJsonAnonymousType527", propertyName, reader);
                  break;
              }
              break;
            }
          case JsonToken.EndObject:
            return;
          default:
            // This branch is reached for any token that is neither a key nor the closing brace,
            // including a Comment token or a bare value in key position.
            throw loader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }

        // A false Read ends the loop without seeing an EndObject, and the method then returns
        // normally. The caller's depth check is the only remaining test of whether the object was
        // complete.
        if (!reader.Read())
          break;
      }
    }
    #endregion
    #region Load for SjsJsonAnonymousType529
    /// <summary>
    /// Follows the same outer sequence as ReadRelOffset to produce an ImageWrapper2. Only the type
    /// name passed to the loader and the Body method it calls differ, so a non-object value again
    /// yields null after the skip call.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ImageWrapper2 ReadSoftEdge(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();

      if (reader.TokenType != JsonToken.StartObject)
      {
        loader.SkipUnknownValue("SjsJsonAnonymousType529", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var o = new GrapeCity.Documents.Excel.AutoIo.Drawing.ImageWrapper2();
      // Depth is recorded on the opening brace so that the check after ReadSoftEdgeBody can
      // confirm the reader ended on the matching closing brace.
      int startingDepth = reader.Depth;
      if (!reader.Read())
      {
        throw loader.CreateException("Error reading from JsonReader. File was truncated.");
      }

      ReadSoftEdgeBody(reader, o, loader);

      if (reader.Depth != startingDepth)
      {
        throw loader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return o;
    }
    /// <summary>
    /// The softEdge key is parsed by ReadSoftEdgesEffect into Image, and every other key is
    /// skipped. Example: {"softEdge": null, "x": 1} sets Image to null, skips x through the loader,
    /// and returns on the closing brace.
    /// </summary>
    private static void ReadSoftEdgeBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ImageWrapper2 obj, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      while (true)
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            {
              var propertyName = (string)reader.Value;
              switch (propertyName)
              {
                case "softEdge":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  // A null token never reaches ReadSoftEdgesEffect. Only non-null tokens are
                  // parsed, and a non-object value is left for that helper to deal with.
                  if (reader.TokenType != JsonToken.Null)
                    obj.Image = ReadSoftEdgesEffect(reader, loader);
                  else
                  {
                    obj.Image = null;
                  }
                  break;
                default:
                  loader.SkipUnknownProperty("SjsJsonAnonymousType529", propertyName, reader);
                  break;
              }
              break;
            }
          case JsonToken.EndObject:
            return;
          default:
            throw loader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }

        // Advances past the value just consumed. For a nested object that is its EndObject, and
        // for a skipped key it is whatever token the loader left the reader on.
        if (!reader.Read())
          break;
      }
    }
    #endregion
    #region Load for SjsJsonAnonymousType531
    /// <summary>
    /// Wraps one tint value in a ConnectorWrapper, following the same check, read, body and
    /// depth-check steps as the readers above. An empty object {} produces a ConnectorWrapper whose
    /// Connector is never assigned.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ConnectorWrapper ReadTint(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();

      if (reader.TokenType != JsonToken.StartObject)
      {
        loader.SkipUnknownValue("SjsJsonAnonymousType531", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var o = new GrapeCity.Documents.Excel.AutoIo.Drawing.ConnectorWrapper();
      int startingDepth = reader.Depth;
      // On {} this Read lands directly on EndObject, so ReadTintBody returns on its first pass and
      // the depth check sees the starting depth.
      if (!reader.Read())
      {
        throw loader.CreateException("Error reading from JsonReader. File was truncated.");
      }

      ReadTintBody(reader, o, loader);

      if (reader.Depth != startingDepth)
      {
        throw loader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return o;
    }
    /// <summary>
    /// Only the tint key is recognised, and it is parsed by ReadTintEffect into Connector. Keys can
    /// be in any order, and unknown keys before or after it are skipped without affecting the
    /// result.
    /// </summary>
    private static void ReadTintBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ConnectorWrapper obj, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      while (true)
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            {
              var propertyName = (string)reader.Value;
              switch (propertyName)
              {
                case "tint":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  // JSON null clears Connector. Any other token is handed to ReadTintEffect, which
                  // starts from the value token that the Read above moved onto.
                  if (reader.TokenType != JsonToken.Null)
                    obj.Connector = ReadTintEffect(reader, loader);
                  else
                  {
                    obj.Connector = null;
                  }
                  break;
                default:
                  loader.SkipUnknownProperty("SjsJsonAnonymousType531", propertyName, reader);
                  break;
              }
              break;
            }
          case JsonToken.EndObject:
            return;
          default:
            throw loader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }

        if (!reader.Read())
          break;
      }
    }
    #endregion
    #region Load for SjsJsonAnonymousType533
    /// <summary>
    /// Reads an object carrying an xfrm key into a GroupWrapper, using the same outer sequence and
    /// the same null result for non-object input as the other wrapper readers.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.GroupWrapper ReadTransform(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();

      if (reader.TokenType != JsonToken.StartObject)
      {
        loader.SkipUnknownValue("SjsJsonAnonymousType533", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var o = new GrapeCity.Documents.Excel.AutoIo.Drawing.GroupWrapper();
      int startingDepth = reader.Depth;
      if (!reader.Read())
      {
        throw loader.CreateException("Error reading from JsonReader. File was truncated.");
      }

      ReadTransformBody(reader, o, loader);

      if (reader.Depth != startingDepth)
      {
        throw loader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return o;
    }
    /// <summary>
    /// The xfrm key goes through ReadTransformEffect into Group, and anything else is skipped under
    /// the name SjsJsonAnonymousType533.
    /// </summary>
    private static void ReadTransformBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.GroupWrapper obj, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      while (true)
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            {
              var propertyName = (string)reader.Value;
              switch (propertyName)
              {
                case "xfrm":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  // Null assigns null explicitly, so the key's presence with a null value and its
                  // absence can leave Group in different states only if the constructor sets a
                  // non-null default.
                  if (reader.TokenType != JsonToken.Null)
                    obj.Group = ReadTransformEffect(reader, loader);
                  else
                  {
                    obj.Group = null;
                  }
                  break;
                default:
                  loader.SkipUnknownProperty("SjsJsonAnonymousType533", propertyName, reader);
                  break;
              }
              break;
            }
          case JsonToken.EndObject:
            return;
          default:
            throw loader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }

        if (!reader.Read())
          break;
      }
    }
    #endregion
    #region Load for SjsEgEffect
    /// <summary>
    /// Builds a ShapeContainer from an object that may hold any mix of effect keys, each stored in
    /// its own property. The relOff, softEdge, tint and xfrm keys are parsed here with the same
    /// helpers and into the same property names as in the single-key wrapper readers above. A
    /// non-object value yields null.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer ReadEffectContainer(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();

      if (reader.TokenType != JsonToken.StartObject)
      {
        loader.SkipUnknownValue("SjsEgEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var o = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer();
      int startingDepth = reader.Depth;
      if (!reader.Read())
      {
        throw loader.CreateException("Error reading from JsonReader. File was truncated.");
      }

      ReadEffectContainerBody(reader, o, loader);

      if (reader.Depth != startingDepth)
      {
        throw loader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return o;
    }
    /// <summary>
    /// Keys are optional and may appear in any order, and each recognised key writes exactly one
    /// property of obj. Example: {"blur": {...}, "tint": null, "zzz": 0} sets ErrorBars from
    /// ReadBlur2, sets Connector to null, skips zzz, and leaves every other property as
    /// constructed. A key given twice keeps the later value.
    /// </summary>
    private static void ReadEffectContainerBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer obj, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      while (true)
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            {
              var propertyName = (string)reader.Value;
              switch (propertyName)
              {
                case "cont":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  // cont is read through ReadEffectContainerChoice, which takes the value token as
                  // its starting point like every other helper here.
                  if (reader.TokenType != JsonToken.Null)
                    obj.Fill = ReadEffectContainerChoice(reader, loader);
                  else
                  {
                    obj.Fill = null;
                  }
                  break;
                case "effect":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  // effect goes to ReadEffectReference2 and is stored in Title.
                  if (reader.TokenType != JsonToken.Null)
                    obj.Title = ReadEffectReference2(reader, loader);
                  else
                  {
                    obj.Title = null;
                  }
                  break;
                case "alphaBiLevel":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  // alphaBiLevel, alphaCeiling, alphaFloor, alphaModFix, alphaOutset, alphaRepl,
                  // blur and clrChange are parsed by the reader methods further down this file.
                  // Each of those returns null for a non-object value.
                  if (reader.TokenType != JsonToken.Null)
                    obj.Axis = ReadAlphaBiLevel(reader, loader);
                  else
                  {
                    obj.Axis = null;
                  }
                  break;
                case "alphaCeiling":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Legend = ReadAlphaCeiling(reader, loader);
                  else
                  {
                    obj.Legend = null;
                  }
                  break;
                case "alphaFloor":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Plot = ReadAlphaFloor(reader, loader);
                  else
                  {
                    obj.Plot = null;
                  }
                  break;
                case "alphaInv":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  // alphaInv and clrRepl both use ReadColorChoice, but their results land in
                  // different properties: Series for alphaInv and DataPoint for clrRepl.
                  if (reader.TokenType != JsonToken.Null)
                    obj.Series = ReadColorChoice(reader, loader);
                  else
                  {
                    obj.Series = null;
                  }
                  break;
                case "alphaMod":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  // alphaMod is parsed by ReadAlphaModulateEffect, which is a separate helper from
                  // ReadAlphaModulateFixed used for alphaModFix below.
                  if (reader.TokenType != JsonToken.Null)
                    obj.Format = ReadAlphaModulateEffect(reader, loader);
                  else
                  {
                    obj.Format = null;
                  }
                  break;
                case "alphaModFix":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Border = ReadAlphaModulateFixed(reader, loader);
                  else
                  {
                    obj.Border = null;
                  }
                  break;
                case "alphaOutset":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Marker = ReadAlphaOutset2(reader, loader);
                  else
                  {
                    obj.Marker = null;
                  }
                  break;
                case "alphaRepl":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Label = ReadAlphaReplace2(reader, loader);
                  else
                  {
                    obj.Label = null;
                  }
                  break;
                case "biLevel":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Gridlines = ReadBiLevelEffect(reader, loader);
                  else
                  {
                    obj.Gridlines = null;
                  }
                  break;
                case "blend":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.TextBody = ReadBlendEffect(reader, loader);
                  else
                  {
                    obj.TextBody = null;
                  }
                  break;
                case "blur":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.ErrorBars = ReadBlur2(reader, loader);
                  else
                  {
                    obj.ErrorBars = null;
                  }
                  break;
                case "clrChange":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Trendline = ReadColorChange2(reader, loader);
                  else
                  {
                    obj.Trendline = null;
                  }
                  break;
                case "clrRepl":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.DataPoint = ReadColorChoice(reader, loader);
                  else
                  {
                    obj.DataPoint = null;
                  }
                  break;
                case "duotone":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  // duotone uses the plural ReadColorChoices, unlike the single ReadColorChoice
                  // used for alphaInv and clrRepl.
                  if (reader.TokenType != JsonToken.Null)
                    obj.DataPoints = ReadColorChoices(reader, loader);
                  else
                  {
                    obj.DataPoints = null;
                  }
                  break;
                case "fill":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  // fill is read with ReadFillProperties and stored in SeriesData.
                  if (reader.TokenType != JsonToken.Null)
                    obj.SeriesData = ReadFillProperties(reader, loader);
                  else
                  {
                    obj.SeriesData = null;
                  }
                  break;
                case "fillOverlay":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Ticks = ReadFillOverlayEffect(reader, loader);
                  else
                  {
                    obj.Ticks = null;
                  }
                  break;
                case "glow":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.DataLabels = ReadGlowEffect(reader, loader);
                  else
                  {
                    obj.DataLabels = null;
                  }
                  break;
                case "grayscl":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.ChartArea = ReadGrayscaleEffect(reader, loader);
                  else
                  {
                    obj.ChartArea = null;
                  }
                  break;
                case "hsl":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Layout = ReadHslEffect(reader, loader);
                  else
                  {
                    obj.Layout = null;
                  }
                  break;
                case "innerShdw":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Shape = ReadInnerShadow(reader, loader);
                  else
                  {
                    obj.Shape = null;
                  }
                  break;
                case "lum":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.View = ReadLuminanceEffect(reader, loader);
                  else
                  {
                    obj.View = null;
                  }
                  break;
                case "outerShdw":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Sheet = ReadOuterShadowEffect(reader, loader);
                  else
                  {
                    obj.Sheet = null;
                  }
                  break;
                case "prstShdw":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Workbook = ReadPresetShadowEffect(reader, loader);
                  else
                  {
                    obj.Workbook = null;
                  }
                  break;
                case "reflection":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Comment = ReadReflectionEffect(reader, loader);
                  else
                  {
                    obj.Comment = null;
                  }
                  break;
                case "relOff":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  // This case matches ReadRelOffsetBody, so relOff fills Hyperlink the same way
                  // whether it appears inside an effect container or in its own wrapper object.
                  if (reader.TokenType != JsonToken.Null)
                    obj.Hyperlink = ReadRelativeOffsetEffect(reader, loader);
                  else
                  {
                    obj.Hyperlink = null;
                  }
                  break;
                case "softEdge":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Image = ReadSoftEdgesEffect(reader, loader);
                  else
                  {
                    obj.Image = null;
                  }
                  break;
                case "tint":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Connector = ReadTintEffect(reader, loader);
                  else
                  {
                    obj.Connector = null;
                  }
                  break;
                case "xfrm":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Group = ReadTransformEffect(reader, loader);
                  else
                  {
                    obj.Group = null;
                  }
                  break;
                default:
                  // Unknown keys are reported under the SjsEgEffect type name, which distinguishes
                  // them from keys skipped inside the single-key wrappers.
                  loader.SkipUnknownProperty("SjsEgEffect", propertyName, reader);
                  break;
              }
              break;
            }
          case JsonToken.EndObject:
            return;
          default:
            throw loader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }

        if (!reader.Read())
          break;
      }
    }
    #endregion
    #region Load for SjsCtAlphaBiLevelEffect
    /// <summary>
    /// Reads an alphaBiLevel object into an AxisFormat. A non-object value yields null, and an
    /// early end of input or a mismatched depth throws.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.AxisFormat ReadAlphaBiLevel(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();

      if (reader.TokenType != JsonToken.StartObject)
      {
        loader.SkipUnknownValue("SjsCtAlphaBiLevelEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var o = new GrapeCity.Documents.Excel.AutoIo.Drawing.AxisFormat();
      int startingDepth = reader.Depth;
      if (!reader.Read())
      {
        throw loader.CreateException("Error reading from JsonReader. File was truncated.");
      }

      ReadAlphaBiLevelBody(reader, o, loader);

      if (reader.Depth != startingDepth)
      {
        throw loader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return o;
    }
    /// <summary>
    /// Only thresh is recognised, and it is parsed by ReadPercentageValue into Style.
    /// </summary>
    private static void ReadAlphaBiLevelBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.AxisFormat obj, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      while (true)
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            {
              var propertyName = (string)reader.Value;
              switch (propertyName)
              {
                case "thresh":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  // The value token is passed to ReadPercentageValue as it stands, so any
                  // scalar-versus-object handling for thresh belongs to that helper.
                  if (reader.TokenType != JsonToken.Null)
                    obj.Style = ReadPercentageValue(reader, loader);
                  else
                  {
                    obj.Style = null;
                  }
                  break;
                default:
                  loader.SkipUnknownProperty("SjsCtAlphaBiLevelEffect", propertyName, reader);
                  break;
              }
              break;
            }
          case JsonToken.EndObject:
            return;
          default:
            throw loader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }

        if (!reader.Read())
          break;
      }
    }
    #endregion
    #region Load for SjsCtAlphaCeilingEffect
    /// <summary>
    /// Reads an alphaCeiling object into a LegendFormat. The object is still created and returned
    /// when the JSON object has no keys at all.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.LegendFormat ReadAlphaCeiling(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();

      if (reader.TokenType != JsonToken.StartObject)
      {
        loader.SkipUnknownValue("SjsCtAlphaCeilingEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var o = new GrapeCity.Documents.Excel.AutoIo.Drawing.LegendFormat();
      int startingDepth = reader.Depth;
      if (!reader.Read())
      {
        throw loader.CreateException("Error reading from JsonReader. File was truncated.");
      }

      ReadAlphaCeilingBody(reader, o, loader);

      if (reader.Depth != startingDepth)
      {
        throw loader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return o;
    }
    /// <summary>
    /// No key is recognised because the switch has only a default case. Every property is skipped,
    /// and the returned LegendFormat holds only its constructor state. Example: {} returns on the
    /// first pass; {"a": 1} skips a, reads onto the closing brace, and returns.
    /// </summary>
    private static void ReadAlphaCeilingBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.LegendFormat obj, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      while (true)
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            {
              var propertyName = (string)reader.Value;
              switch (propertyName)
              {
                default:
                  loader.SkipUnknownProperty("SjsCtAlphaCeilingEffect", propertyName, reader);
                  break;
              }
              break;
            }
          case JsonToken.EndObject:
            return;
          default:
            throw loader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }

        if (!reader.Read())
          break;
      }
    }
    #endregion
    #region Load for SjsCtAlphaFloorEffect
    /// <summary>
    /// Reads an alphaFloor object into a PlotFormat with the same outer checks as the other
    /// readers.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.PlotFormat ReadAlphaFloor(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();

      if (reader.TokenType != JsonToken.StartObject)
      {
        loader.SkipUnknownValue("SjsCtAlphaFloorEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var o = new GrapeCity.Documents.Excel.AutoIo.Drawing.PlotFormat();
      int startingDepth = reader.Depth;
      if (!reader.Read())
      {
        throw loader.CreateException("Error reading from JsonReader. File was truncated.");
      }

      ReadAlphaFloorBody(reader, o, loader);

      if (reader.Depth != startingDepth)
      {
        throw loader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return o;
    }
    /// <summary>
    /// Like the ceiling body, every key falls to default. The loop still enforces structure,
    /// though: a non-key token inside the object throws instead of being ignored.
    /// </summary>
    private static void ReadAlphaFloorBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.PlotFormat obj, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      while (true)
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            {
              var propertyName = (string)reader.Value;
              switch (propertyName)
              {
                default:
                  loader.SkipUnknownProperty("SjsCtAlphaFloorEffect", propertyName, reader);
                  break;
              }
              break;
            }
          case JsonToken.EndObject:
            return;
          default:
            throw loader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }

        if (!reader.Read())
          break;
      }
    }
    #endregion
    #region Load for SjsCtAlphaModulateFixedEffect
    /// <summary>
    /// Reads an alphaModFix object into a BorderFormat.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.BorderFormat ReadAlphaModulateFixed(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();

      if (reader.TokenType != JsonToken.StartObject)
      {
        loader.SkipUnknownValue("SjsCtAlphaModulateFixedEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var o = new GrapeCity.Documents.Excel.AutoIo.Drawing.BorderFormat();
      int startingDepth = reader.Depth;
      if (!reader.Read())
      {
        throw loader.CreateException("Error reading from JsonReader. File was truncated.");
      }

      ReadAlphaModulateFixedBody(reader, o, loader);

      if (reader.Depth != startingDepth)
      {
        throw loader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return o;
    }
    /// <summary>
    /// amt is the only recognised key, and it is parsed by ReadPercentageValue into Stroke.
    /// </summary>
    private static void ReadAlphaModulateFixedBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.BorderFormat obj, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      while (true)
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            {
              var propertyName = (string)reader.Value;
              switch (propertyName)
              {
                case "amt":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Stroke = ReadPercentageValue(reader, loader);
                  else
                  {
                    obj.Stroke = null;
                  }
                  break;
                default:
                  loader.SkipUnknownProperty("SjsCtAlphaModulateFixedEffect", propertyName, reader);
                  break;
              }
              break;
            }
          case JsonToken.EndObject:
            return;
          default:
            throw loader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }

        if (!reader.Read())
          break;
      }
    }
    #endregion
    #region Load for SjsCtAlphaOutsetEffect
    /// <summary>
    /// Reads an alphaOutset object into a MarkerFormat. Its body method is ReadAlphaOutsetBody,
    /// whose name has no numeric suffix.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.MarkerFormat ReadAlphaOutset2(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();

      if (reader.TokenType != JsonToken.StartObject)
      {
        loader.SkipUnknownValue("SjsCtAlphaOutsetEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var o = new GrapeCity.Documents.Excel.AutoIo.Drawing.MarkerFormat();
      int startingDepth = reader.Depth;
      if (!reader.Read())
      {
        throw loader.CreateException("Error reading from JsonReader. File was truncated.");
      }

      ReadAlphaOutsetBody(reader, o, loader);

      if (reader.Depth != startingDepth)
      {
        throw loader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return o;
    }
    /// <summary>
    /// rad is read with ReadIntegerValue and stored in Fill. Other keys are skipped under
    /// SjsCtAlphaOutsetEffect.
    /// </summary>
    private static void ReadAlphaOutsetBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.MarkerFormat obj, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      while (true)
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            {
              var propertyName = (string)reader.Value;
              switch (propertyName)
              {
                case "rad":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Fill = ReadIntegerValue(reader, loader);
                  else
                  {
                    obj.Fill = null;
                  }
                  break;
                default:
                  loader.SkipUnknownProperty("SjsCtAlphaOutsetEffect", propertyName, reader);
                  break;
              }
              break;
            }
          case JsonToken.EndObject:
            return;
          default:
            throw loader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }

        if (!reader.Read())
          break;
      }
    }
    #endregion
    #region Load for SjsCtAlphaReplaceEffect
    /// <summary>
    /// Reads an alphaRepl object into a LabelFormat.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.LabelFormat ReadAlphaReplace2(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();

      if (reader.TokenType != JsonToken.StartObject)
      {
        loader.SkipUnknownValue("SjsCtAlphaReplaceEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var o = new GrapeCity.Documents.Excel.AutoIo.Drawing.LabelFormat();
      int startingDepth = reader.Depth;
      if (!reader.Read())
      {
        throw loader.CreateException("Error reading from JsonReader. File was truncated.");
      }

      ReadAlphaReplaceBody(reader, o, loader);

      if (reader.Depth != startingDepth)
      {
        throw loader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return o;
    }
    /// <summary>
    /// The single-letter key a is matched exactly and parsed by ReadPercentageValue into Font. Any
    /// other key, including an uppercase A, is skipped.
    /// </summary>
    private static void ReadAlphaReplaceBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.LabelFormat obj, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      while (true)
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            {
              var propertyName = (string)reader.Value;
              switch (propertyName)
              {
                case "a":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Font = ReadPercentageValue(reader, loader);
                  else
                  {
                    obj.Font = null;
                  }
                  break;
                default:
                  loader.SkipUnknownProperty("SjsCtAlphaReplaceEffect", propertyName, reader);
                  break;
              }
              break;
            }
          case JsonToken.EndObject:
            return;
          default:
            throw loader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }

        if (!reader.Read())
          break;
      }
    }
    #endregion
    #region Load for SjsCtBlurEffect
    /// <summary>
    /// Reads a blur object into an ErrorBarFormat, following the usual outer sequence.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ErrorBarFormat ReadBlur2(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();

      if (reader.TokenType != JsonToken.StartObject)
      {
        loader.SkipUnknownValue("SjsCtBlurEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var o = new GrapeCity.Documents.Excel.AutoIo.Drawing.ErrorBarFormat();
      int startingDepth = reader.Depth;
      if (!reader.Read())
      {
        throw loader.CreateException("Error reading from JsonReader. File was truncated.");
      }

      ReadBlurBody(reader, o, loader);

      if (reader.Depth != startingDepth)
      {
        throw loader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return o;
    }
    /// <summary>
    /// Two keys are recognised. rad goes through ReadIntegerValue into Color, and grow is read here
    /// directly as a scalar into Caption, without a nested helper.
    /// </summary>
    private static void ReadBlurBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ErrorBarFormat obj, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      while (true)
      {
        switch (reader.TokenType)
        {
          case JsonToken.PropertyName:
            {
              var propertyName = (string)reader.Value;
              switch (propertyName)
              {
                case "rad":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  if (reader.TokenType != JsonToken.Null)
                    obj.Color = ReadIntegerValue(reader, loader);
                  else
                  {
                    obj.Color = null;
                  }
                  break;
                case "grow":
                  if (!reader.Read())
                    throw loader.CreateException("Error reading from JsonReader. File was truncated.");
                  // grow has three outcomes: JSON null clears Caption, an object or array is
                  // skipped, and any other scalar is converted to a string.
                  if (reader.TokenType == JsonToken.Null)
                  {
                    obj.Caption = null;
                  }
                  else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                  {
                    loader.SkipUnknownValue("SjsCtBlurEffect", propertyName, reader);
                  }
                  else
                  {
                    // The scalar's raw Value is turned into text by Convert.ToString and then
                    // passed through the XmlEntityEscaper converter. Example: a JSON string "1"
                    // stays "1" before the converter, and a JSON true arrives as a Boolean and
                    // becomes "True".
                    obj.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                  }
                  break;
                default:
                  loader.SkipUnknownProperty("SjsCtBlurEffect", propertyName, reader);
                  break;
              }
              break;
            }
          case JsonToken.EndObject:
            return;
          default:
            throw loader.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }

        if (!reader.Read())
          break;
      }
    }
    #endregion
    #region Load for SjsCtColorChangeEffect
    /// <summary>
    /// Reads a clrChange object into a TrendlineFormat. Unlike the other outer readers, it hands
    /// the property loop to ReadColorChangeEffect, which receives the reader, the already-created
    /// TrendlineFormat and the loader. That method must leave the reader on the closing EndObject
    /// for the depth check below to pass.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.TrendlineFormat ReadColorChange2(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler loader)
    {
      if (reader.TokenType == JsonToken.None)
        reader.Read();

      if (reader.TokenType != JsonToken.StartObject)
      {
        loader.SkipUnknownValue("SjsCtColorChangeEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
        return null;
      }

      var o = new GrapeCity.Documents.Excel.AutoIo.Drawing.TrendlineFormat();
      int startingDepth = reader.Depth;
      if (!reader.Read())
      {
        throw loader.CreateException("Error reading from JsonReader. File was truncated.");
      }

      ReadColorChangeEffect(reader, o, loader);

      // The depth check is the only way this method confirms that ReadColorChangeEffect stopped on
      // the matching closing brace.
      if (reader.Depth != startingDepth)
      {
        throw loader.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }

      return o;
    }
    #endregion
  }
}
