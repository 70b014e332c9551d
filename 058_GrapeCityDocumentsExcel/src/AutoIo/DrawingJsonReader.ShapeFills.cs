/*
 * Reads drawing-related JSON objects from a Newtonsoft JsonReader, one token at a time, into
 * Drawing model objects. Each Read method has the same contract. It checks for an object start,
 * creates the target, steps inside and calls its Populate partner. It then confirms that the
 * reader came back to the depth where the object started. Each Populate method switches on
 * property names and does one of four things: clears the member on an explicit null, recurses into
 * another Read method for nested objects, turns scalars into escaped text, or passes unknown names
 * and unusable values to the UnknownValueHandler with a type tag. The only shared state is the
 * reader's position, so every step must leave the reader on the last token it consumed.
 */
using System ;
using System.Linq ;
using System.IO ;
using Newtonsoft.Json ;
using Newtonsoft.Json.Linq ;
namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class DrawingJsonReader
    {
     /// <summary>
     /// Returns a new Padding filled from the object at the reader, or null when the current token
     /// is not StartObject. For example, {"dx":1,"dy":2,"dz":3} yields Left 1, Top 2 and Right 3,
     /// and the other Padding members are not touched. On success the reader is left on the
     /// object's EndObject, so the caller's next Read moves to whatever follows this value.
     /// </summary>
     private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.Padding ReadVector3d(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
     {
      // A reader that has read nothing yet reports None, and one Read moves it onto the first
      // token, so this method also works on a fresh reader. The result of that Read is ignored: on
      // empty input the token stays None, and the StartObject test below takes the skip path.
      if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
      {
       reader.Read();
      }
      // Any value other than an object reaching here, such as a number, string, array or null from
      // a top-level call, goes to the handler with the type tag and the object marker, and no
      // Padding is built.
      if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
      {
       handler.SkipUnknownValue("SjsCtVector3d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
       // Callers assign this result straight to their member, so a value of the wrong shape leaves
       // that member null, just as an explicit JSON null does.
       return null;
      }
      var result = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.Padding();
      // Depth of the StartObject token. Property names and their scalar values inside are one
      // deeper, and the matching EndObject returns to this depth. For example, an object at depth
      // 2 has its names at 3 and its EndObject at 2.
      var depth = reader.Depth;
      // Steps past StartObject so that Populate begins on the first PropertyName, or directly on
      // EndObject for an empty {}. A false Read here means the input stopped right after the
      // opening brace.
      if (!reader.Read())
      {
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateVector3d(reader, result, handler);
      // Populate returns early only on EndObject. If its loop ended because Read returned false,
      // for example on input cut off after "{"dx":1" where the last token is at depth 1 against 0,
      // the depths differ and an exception is thrown instead of returning a half-filled object.
      if (reader.Depth != depth)
      {
       throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
     }
     /// <summary>
     /// Walks the object's tokens, starting just after StartObject and stopping on its EndObject.
     /// Each pass through the switch must end on the last token of the value it consumed, so that
     /// the while's Read lands on the next PropertyName or on EndObject. A value token where a name
     /// belongs falls to the default branch and throws.
     /// </summary>
     private static void PopulateVector3d(global::Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.Padding target, UnknownValueHandler handler)
     {
      do
      {
       switch (reader.TokenType)
       {
        case global::Newtonsoft.Json.JsonToken.PropertyName:
         // For a PropertyName token, Newtonsoft stores the name as a string in Value. The match
         // below is case-sensitive, so "DX" is treated as an unknown property.
         var name = (string)reader.Value;
         switch (name)
         {
          // dx, dy and dz fill Left, Top and Right respectively. A key that appears twice simply
          // overwrites the earlier value, so the last occurrence wins.
          case "dx":
           // Moves from the property name onto its value. A name with nothing after it means the
           // stream was truncated.
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           // An explicit JSON null clears Left without calling ReadIntegerValue, so
           // {"dx":5,"dx":null} ends with Left null.
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Left = null;
           }
           else
           {
            // ReadIntegerValue is called with the reader already on the value token, which the
            // Read above arranged.
            target.Left = ReadIntegerValue(reader, handler);
           }
           break;
          case "dy":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Top = null;
           }
           else
           {
            target.Top = ReadIntegerValue(reader, handler);
           }
           break;
          case "dz":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Right = null;
           }
           else
           {
            target.Right = ReadIntegerValue(reader, handler);
           }
           break;
          // Unrecognised names go to the handler together with the type tag. The loop's following
          // Read depends on the reader ending at the close of that property's value.
          default:
           handler.SkipUnknownProperty("SjsCtVector3d", name, reader);
           break;
         }
         break;
        // Returning here leaves the reader on EndObject, which is the position that ReadVector3d's
        // depth check expects.
        case global::Newtonsoft.Json.JsonToken.EndObject:
         return;
        // At this level only property names and the closing brace are valid. Any other token means
        // the reader is out of step with the object's structure.
        default:
         throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
       }
      } while ( reader.Read ( ) ) ;
     }
     /// <summary>
     /// Same wrapper contract as ReadVector3d, producing a ShadowFormat. A non-object value yields
     /// null after the handler has seen it. An object yields an instance whose members are set only
     /// for the keys present in the JSON.
     /// </summary>
     private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowFormat ReadBackdrop(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
     {
      if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
      {
       reader.Read();
      }
      if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
      {
       handler.SkipUnknownValue("SjsCtBackdrop", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
       return null;
      }
      var result = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowFormat();
      // The StartObject depth is recorded before stepping inside, so that it can be compared after
      // PopulateBackdrop returns.
      var depth = reader.Depth;
      if (!reader.Read())
      {
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateBackdrop(reader, result, handler);
      // Confirms that PopulateBackdrop stopped on this object's own EndObject rather than on a
      // nested one or partway through.
      if (reader.Depth != depth)
      {
       throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
     }
     /// <summary>
     /// Maps anchor to Corners through ReadPoint3d, norm and up to Inner and Outer through
     /// ReadVector3d, and extLst to Frame through ReadOfficeArtExtensionList. Each nested call
     /// starts with the reader on the value's first token, after the Read in its case.
     /// </summary>
     private static void PopulateBackdrop(global::Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowFormat target, UnknownValueHandler handler)
     {
      do
      {
       switch (reader.TokenType)
       {
        case global::Newtonsoft.Json.JsonToken.PropertyName:
         var name = (string)reader.Value;
         switch (name)
         {
          // ReadPoint3d takes the anchor value as it stands; only an explicit null is intercepted
          // here.
          case "anchor":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Corners = null;
           }
           else
           {
            target.Corners = ReadPoint3d(reader, handler);
           }
           break;
          // norm and up both use ReadVector3d, so each gets its own Padding. A value of the wrong
          // shape, such as "norm":5, makes ReadVector3d pass it to the handler and return null, so
          // Inner becomes null and no exception is thrown.
          case "norm":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Inner = null;
           }
           else
           {
            target.Inner = ReadVector3d(reader, handler);
           }
           break;
          // Same handling as norm, with the result stored in Outer.
          case "up":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Outer = null;
           }
           else
           {
            target.Outer = ReadVector3d(reader, handler);
           }
           break;
          // The extension list is read into Frame. A null clears Frame, and any key after this one
          // in the switch order falls to the default branch.
          case "extLst":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Frame = null;
           }
           else
           {
            target.Frame = ReadOfficeArtExtensionList(reader, handler);
           }
           break;
          default:
           handler.SkipUnknownProperty("SjsCtBackdrop", name, reader);
           break;
         }
         break;
        case global::Newtonsoft.Json.JsonToken.EndObject:
         return;
        default:
         throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
       }
      } while ( reader.Read ( ) ) ;
     }
     /// <summary>
     /// Builds an AxisLabel from a line-properties object by delegating to PopulateLineProperties.
     /// It returns null when the current token is not an object, after passing that value to the
     /// handler.
     /// </summary>
     private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.AxisLabel ReadLineProperties2(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
     {
      if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
      {
       reader.Read();
      }
      if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
      {
       handler.SkipUnknownValue("SjsJsonAnonymousType270", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
       return null;
      }
      var result = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.AxisLabel();
      var depth = reader.Depth;
      if (!reader.Read())
      {
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      // PopulateLineProperties is entered on the first token inside the braces and must return on
      // the matching EndObject for the depth check below to pass.
      PopulateLineProperties(reader, result, handler);
      if (reader.Depth != depth)
      {
       throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
     }
     /// <summary>
     /// Handles three kinds of members. w is an integer stored in Anchor; cap, cmpd and algn are
     /// strings stored in Label, Format and Unit; headEnd and tailEnd are nested objects read into
     /// Start and End by ReadLineEndProperties.
     /// </summary>
     private static void PopulateLineProperties(global::Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.AxisLabel target, UnknownValueHandler handler)
     {
      do
      {
       switch (reader.TokenType)
       {
        case global::Newtonsoft.Json.JsonToken.PropertyName:
         var name = (string)reader.Value;
         switch (name)
         {
          // w is the only numeric member of this object and goes through ReadIntegerValue into
          // Anchor.
          case "w":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Anchor = null;
           }
           else
           {
            target.Anchor = ReadIntegerValue(reader, handler);
           }
           break;
          // String members accept any scalar token. Convert.ToString turns a string, number or
          // boolean into text before the XmlEntityEscaper converter runs, so "cap":true becomes
          // "True" first. Convert.ToString(object) formats numbers with the current culture.
          case "cap":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Label = null;
           }
           else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
           {
            handler.SkipUnknownValue("SjsJsonAnonymousType270", name, reader);
           }
           else
           {
            // reader.Value holds the scalar as Newtonsoft parsed it, for example a string, long,
            // double or bool. A long 3 gives "3" before escaping.
            target.Label = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
           }
           break;
          // cmpd follows the same three-way rule as cap: null clears Format, an object or array
          // goes to the handler, and any scalar becomes escaped text.
          case "cmpd":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Format = null;
           }
           else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
           {
            handler.SkipUnknownValue("SjsJsonAnonymousType270", name, reader);
           }
           else
           {
            target.Format = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
           }
           break;
          // algn follows the same rule, and its text is stored in Unit.
          case "algn":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Unit = null;
           }
           else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
           {
            handler.SkipUnknownValue("SjsJsonAnonymousType270", name, reader);
           }
           else
           {
            target.Unit = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
           }
           break;
          // headEnd and tailEnd are read by the same method into separate Start and End instances.
          // A JSON null clears the member instead of reaching ReadLineEndProperties.
          case "headEnd":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Start = null;
           }
           else
           {
            target.Start = ReadLineEndProperties(reader, handler);
           }
           break;
          case "tailEnd":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.End = null;
           }
           else
           {
            target.End = ReadLineEndProperties(reader, handler);
           }
           break;
          // The type tag passed here matches the one used in ReadLineProperties2, so the handler
          // sees one name for the whole object.
          default:
           handler.SkipUnknownProperty("SjsJsonAnonymousType270", name, reader);
           break;
         }
         break;
        case global::Newtonsoft.Json.JsonToken.EndObject:
         return;
        default:
         throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
       }
      } while ( reader.Read ( ) ) ;
     }
     /// <summary>
     /// Produces a SeriesEntry from a gradient-fill object through PopulateGradientFillProperties.
     /// It has the same null-on-non-object behaviour and depth check as the other readers here.
     /// </summary>
     private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesEntry ReadGradientFillProperties2(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
     {
      if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
      {
       reader.Read();
      }
      if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
      {
       handler.SkipUnknownValue("SjsJsonAnonymousType353", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
       return null;
      }
      var result = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesEntry();
      var depth = reader.Depth;
      if (!reader.Read())
      {
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      // The reader is on the first property name, or on EndObject for {}, when
      // PopulateGradientFillProperties starts.
      PopulateGradientFillProperties(reader, result, handler);
      if (reader.Depth != depth)
      {
       throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
     }
     /// <summary>
     /// flip and rotWithShape are stored as escaped strings in Name and Path. gsLst goes to Marker
     /// through ReadGradientStopList, and tileRect goes to Offset through ReadRelativeRect.
     /// </summary>
     private static void PopulateGradientFillProperties(global::Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesEntry target, UnknownValueHandler handler)
     {
      do
      {
       switch (reader.TokenType)
       {
        case global::Newtonsoft.Json.JsonToken.PropertyName:
         var name = (string)reader.Value;
         switch (name)
         {
          // flip is kept as text, so a numeric or boolean value is stored in its Convert.ToString
          // form rather than being rejected.
          case "flip":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Name = null;
           }
           else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
           {
            handler.SkipUnknownValue("SjsJsonAnonymousType353", name, reader);
           }
           else
           {
            target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
           }
           break;
          // rotWithShape is kept as text and not parsed as a boolean. Convert.ToString gives
          // "True" for JSON true and "1" for the string "1" before escaping, so Path keeps
          // whatever scalar form the input used.
          case "rotWithShape":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Path = null;
           }
           else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
           {
            handler.SkipUnknownValue("SjsJsonAnonymousType353", name, reader);
           }
           else
           {
            target.Path = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
           }
           break;
          // A null clears Marker. Anything else, including an array, is passed to
          // ReadGradientStopList exactly as found, with the reader on its first token.
          case "gsLst":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Marker = null;
           }
           else
           {
            target.Marker = ReadGradientStopList(reader, handler);
           }
           break;
          // tileRect uses the same ReadRelativeRect as srcRect in PopulateBlipFill, and the result
          // is stored in Offset.
          case "tileRect":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Offset = null;
           }
           else
           {
            target.Offset = ReadRelativeRect(reader, handler);
           }
           break;
          default:
           handler.SkipUnknownProperty("SjsJsonAnonymousType353", name, reader);
           break;
         }
         break;
        case global::Newtonsoft.Json.JsonToken.EndObject:
         return;
        default:
         throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
       }
      } while ( reader.Read ( ) ) ;
     }
     /// <summary>
     /// Reads a wrapper object whose one recognised key, lin, holds linear shade settings. The
     /// result is a DataHolder carrying them in Data.
     /// </summary>
     private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.DataHolder ReadLinearShade(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
     {
      if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
      {
       reader.Read();
      }
      if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
      {
       handler.SkipUnknownValue("SjsJsonAnonymousType365", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
       return null;
      }
      var result = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.DataHolder();
      var depth = reader.Depth;
      if (!reader.Read())
      {
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      // PopulateLinearShade consumes every key in the wrapper, so the depth check below also
      // covers skipped unknown keys.
      PopulateLinearShade(reader, result, handler);
      if (reader.Depth != depth)
      {
       throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
     }
     /// <summary>
     /// Any key other than lin goes to the handler, so {"lin":{…},"x":1} still sets Data. An empty
     /// {} returns a DataHolder whose Data was never assigned.
     /// </summary>
     private static void PopulateLinearShade(global::Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.DataHolder target, UnknownValueHandler handler)
     {
      do
      {
       switch (reader.TokenType)
       {
        case global::Newtonsoft.Json.JsonToken.PropertyName:
         var name = (string)reader.Value;
         switch (name)
         {
          // The same ReadLinearShadeProperties call handles the lin key in
          // PopulateShadeProperties, so both paths produce the same kind of value.
          case "lin":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Data = null;
           }
           else
           {
            target.Data = ReadLinearShadeProperties(reader, handler);
           }
           break;
          default:
           handler.SkipUnknownProperty("SjsJsonAnonymousType365", name, reader);
           break;
         }
         break;
        case global::Newtonsoft.Json.JsonToken.EndObject:
         return;
        default:
         throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
       }
      } while ( reader.Read ( ) ) ;
     }
     /// <summary>
     /// Counterpart of ReadLinearShade for the path key. It produces a ValuesHolder whose Values
     /// carries the result of ReadPathShadeProperties.
     /// </summary>
     private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.ValuesHolder ReadPathShade(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
     {
      if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
      {
       reader.Read();
      }
      if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
      {
       handler.SkipUnknownValue("SjsCtPath", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
       return null;
      }
      var result = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.ValuesHolder();
      var depth = reader.Depth;
      if (!reader.Read())
      {
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulatePathShade(reader, result, handler);
      if (reader.Depth != depth)
      {
       throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
     }
     /// <summary>
     /// Only path is recognised here. Every other name is passed to the handler with this object's
     /// type tag.
     /// </summary>
     private static void PopulatePathShade(global::Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.ValuesHolder target, UnknownValueHandler handler)
     {
      do
      {
       switch (reader.TokenType)
       {
        case global::Newtonsoft.Json.JsonToken.PropertyName:
         var name = (string)reader.Value;
         switch (name)
         {
          // A null clears Values. Otherwise ReadPathShadeProperties starts on the value token, the
          // same call used for path in PopulateShadeProperties.
          case "path":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Values = null;
           }
           else
           {
            target.Values = ReadPathShadeProperties(reader, handler);
           }
           break;
          default:
           handler.SkipUnknownProperty("SjsCtPath", name, reader);
           break;
         }
         break;
        case global::Newtonsoft.Json.JsonToken.EndObject:
         return;
        default:
         throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
       }
      } while ( reader.Read ( ) ) ;
     }
     /// <summary>
     /// Reads an object with a single pos key into the Color member of a ColorHolder2 through
     /// ReadPercentageValue. It returns null for a non-object value.
     /// </summary>
     private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.ColorHolder2 ReadFillToRect(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
     {
      if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
      {
       reader.Read();
      }
      if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
      {
       handler.SkipUnknownValue("SjsJsonAnonymousType361", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
       return null;
      }
      var result = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.ColorHolder2();
      var depth = reader.Depth;
      if (!reader.Read())
      {
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateFillToRect(reader, result, handler);
      if (reader.Depth != depth)
      {
       throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
     }
     /// <summary>
     /// Any key other than pos is treated as unknown, so for {} the result is returned with Color
     /// never assigned.
     /// </summary>
     private static void PopulateFillToRect(global::Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.ColorHolder2 target, UnknownValueHandler handler)
     {
      do
      {
       switch (reader.TokenType)
       {
        case global::Newtonsoft.Json.JsonToken.PropertyName:
         var name = (string)reader.Value;
         switch (name)
         {
          // pos is parsed by ReadPercentageValue, starting on the value token. An explicit null
          // clears Color instead.
          case "pos":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Color = null;
           }
           else
           {
            target.Color = ReadPercentageValue(reader, handler);
           }
           break;
          default:
           handler.SkipUnknownProperty("SjsJsonAnonymousType361", name, reader);
           break;
         }
         break;
        case global::Newtonsoft.Json.JsonToken.EndObject:
         return;
        default:
         throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
       }
      } while ( reader.Read ( ) ) ;
     }
     /// <summary>
     /// Produces a ContentFormats from an object that may contain lin and path. A non-object value
     /// yields null after the handler has seen it.
     /// </summary>
     private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.ContentFormats ReadShadeProperties(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
     {
      if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
      {
       reader.Read();
      }
      if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
      {
       handler.SkipUnknownValue("SjsEgShadeProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
       return null;
      }
      var result = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.ContentFormats();
      var depth = reader.Depth;
      if (!reader.Read())
      {
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateShadeProperties(reader, result, handler);
      if (reader.Depth != depth)
      {
       throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
     }
     /// <summary>
     /// Unlike ReadLinearShade and ReadPathShade, this accepts both lin and path in one object,
     /// storing them in Content and Image. If both appear, both are set; nothing here requires
     /// exactly one.
     /// </summary>
     private static void PopulateShadeProperties(global::Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.ContentFormats target, UnknownValueHandler handler)
     {
      do
      {
       switch (reader.TokenType)
       {
        case global::Newtonsoft.Json.JsonToken.PropertyName:
         var name = (string)reader.Value;
         switch (name)
         {
          // lin is read by ReadLinearShadeProperties into Content, and a null clears Content.
          case "lin":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Content = null;
           }
           else
           {
            target.Content = ReadLinearShadeProperties(reader, handler);
           }
           break;
          // path is read by ReadPathShadeProperties into Image, and a null clears Image.
          case "path":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Image = null;
           }
           else
           {
            target.Image = ReadPathShadeProperties(reader, handler);
           }
           break;
          default:
           handler.SkipUnknownProperty("SjsEgShadeProperties", name, reader);
           break;
         }
         break;
        case global::Newtonsoft.Json.JsonToken.EndObject:
         return;
        default:
         throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
       }
      } while ( reader.Read ( ) ) ;
     }
     /// <summary>
     /// Builds a ChartTitle from a blip-fill object, with dpi, rotWithShape, blip and srcRect going
     /// to Brush, Text, Layout and Effects.
     /// </summary>
     private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.ChartTitle ReadBlipFill(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
     {
      if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
      {
       reader.Read();
      }
      if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
      {
       handler.SkipUnknownValue("SjsJsonAnonymousType387", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
       return null;
      }
      var result = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.ChartTitle();
      var depth = reader.Depth;
      if (!reader.Read())
      {
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateBlipFill(reader, result, handler);
      if (reader.Depth != depth)
      {
       throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
     }
     /// <summary>
     /// Mixes one integer, one string and two nested objects. Each kind keeps the same null-clears
     /// rule, and unknown keys are passed to the handler under this object's type tag.
     /// </summary>
     private static void PopulateBlipFill(global::Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.ChartTitle target, UnknownValueHandler handler)
     {
      do
      {
       switch (reader.TokenType)
       {
        case global::Newtonsoft.Json.JsonToken.PropertyName:
         var name = (string)reader.Value;
         switch (name)
         {
          // dpi is the integer member and is read by ReadIntegerValue into Brush.
          case "dpi":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Brush = null;
           }
           else
           {
            target.Brush = ReadIntegerValue(reader, handler);
           }
           break;
          // As in PopulateGradientFillProperties, rotWithShape is kept as escaped text; here it is
          // stored in Text.
          case "rotWithShape":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Text = null;
           }
           else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
           {
            handler.SkipUnknownValue("SjsJsonAnonymousType387", name, reader);
           }
           else
           {
            target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
           }
           break;
          // blip is passed to ReadBlip with the reader on its first token, and the result is
          // stored in Layout.
          case "blip":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Layout = null;
           }
           else
           {
            target.Layout = ReadBlip(reader, handler);
           }
           break;
          // srcRect uses the same ReadRelativeRect as tileRect above, with the result stored in
          // Effects.
          case "srcRect":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Effects = null;
           }
           else
           {
            target.Effects = ReadRelativeRect(reader, handler);
           }
           break;
          default:
           handler.SkipUnknownProperty("SjsJsonAnonymousType387", name, reader);
           break;
         }
         break;
        case global::Newtonsoft.Json.JsonToken.EndObject:
         return;
        default:
         throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
       }
      } while ( reader.Read ( ) ) ;
     }
     /// <summary>
     /// Reads tile and stretch members into a ShapeLayout. It returns null for a non-object value
     /// after handing that value to the handler.
     /// </summary>
     private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeLayout ReadFillModeProperties(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
     {
      if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
      {
       reader.Read();
      }
      if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
      {
       handler.SkipUnknownValue("SjsEgFillModeProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
       return null;
      }
      var result = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeLayout();
      var depth = reader.Depth;
      if (!reader.Read())
      {
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateFillModeProperties(reader, result, handler);
      if (reader.Depth != depth)
      {
       throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
     }
     /// <summary>
     /// tile is read by ChartJsonReader.ReadTileInfoProperties, a reader in another class, so any
     /// change to that method's position contract affects this loop too. stretch is read by
     /// ReadStretchInfoProperties.
     /// </summary>
     private static void PopulateFillModeProperties(global::Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeLayout target, UnknownValueHandler handler)
     {
      do
      {
       switch (reader.TokenType)
       {
        case global::Newtonsoft.Json.JsonToken.PropertyName:
         var name = (string)reader.Value;
         switch (name)
         {
          // The tile value goes to Shape, and a null clears Shape.
          case "tile":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Shape = null;
           }
           else
           {
            target.Shape = ChartJsonReader.ReadTileInfoProperties(reader, handler);
           }
           break;
          // The stretch value goes to Layout, and a null clears Layout.
          case "stretch":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Layout = null;
           }
           else
           {
            target.Layout = ReadStretchInfoProperties(reader, handler);
           }
           break;
          default:
           handler.SkipUnknownProperty("SjsEgFillModeProperties", name, reader);
           break;
         }
         break;
        case global::Newtonsoft.Json.JsonToken.EndObject:
         return;
        default:
         throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
       }
      } while ( reader.Read ( ) ) ;
     }
     /// <summary>
     /// Produces a PlotArea from a 3-D shape object with the usual wrapper contract of null on a
     /// non-object value and a depth check after populating.
     /// </summary>
     private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.PlotArea ReadShape3d(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
     {
      if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
      {
       reader.Read();
      }
      if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
      {
       handler.SkipUnknownValue("SjsCtShape3d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
       return null;
      }
      var result = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.PlotArea();
      var depth = reader.Depth;
      if (!reader.Read())
      {
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      // PopulateShape3d recurses into ReadBevel and ReadColorChoice, so nested objects must also
      // leave the reader on their own closing token for this depth check to pass.
      PopulateShape3d(reader, result, handler);
      if (reader.Depth != depth)
      {
       throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
     }
     /// <summary>
     /// Recognises three integers (z, extrusionH and contourW into Top, Bottom and Right), one
     /// string (prstMaterial into Name), two bevels, two colour choices and an extension list.
     /// </summary>
     private static void PopulateShape3d(global::Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.Drawing.PlotArea target, UnknownValueHandler handler)
     {
      do
      {
       switch (reader.TokenType)
       {
        case global::Newtonsoft.Json.JsonToken.PropertyName:
         var name = (string)reader.Value;
         switch (name)
         {
          // z is read into Top. Both extrusionH and contourW below also use ReadIntegerValue.
          case "z":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Top = null;
           }
           else
           {
            target.Top = ReadIntegerValue(reader, handler);
           }
           break;
          case "extrusionH":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Bottom = null;
           }
           else
           {
            target.Bottom = ReadIntegerValue(reader, handler);
           }
           break;
          case "contourW":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Right = null;
           }
           else
           {
            target.Right = ReadIntegerValue(reader, handler);
           }
           break;
          // prstMaterial uses the string rule: null clears Name, an object or array goes to the
          // handler, and a scalar becomes escaped text.
          case "prstMaterial":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Name = null;
           }
           else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
           {
            handler.SkipUnknownValue("SjsCtShape3d", name, reader);
           }
           else
           {
            target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
           }
           break;
          // bevelT and bevelB both go through ReadBevel, each into its own Segment, stored in
          // Series and Secondary respectively.
          case "bevelT":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Series = null;
           }
           else
           {
            target.Series = ReadBevel(reader, handler);
           }
           break;
          case "bevelB":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Secondary = null;
           }
           else
           {
            target.Secondary = ReadBevel(reader, handler);
           }
           break;
          // extrusionClr and contourClr both go through ReadColorChoice, with results stored in
          // Primary and Labels respectively.
          case "extrusionClr":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Primary = null;
           }
           else
           {
            target.Primary = ReadColorChoice(reader, handler);
           }
           break;
          case "contourClr":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Labels = null;
           }
           else
           {
            target.Labels = ReadColorChoice(reader, handler);
           }
           break;
          // The extension list is read by ReadOfficeArtExtensionList into Layout, as extLst is
          // read into Frame in PopulateBackdrop.
          case "extLst":
           if (!reader.Read())
           {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
           }
           if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
           {
            target.Layout = null;
           }
           else
           {
            target.Layout = ReadOfficeArtExtensionList(reader, handler);
           }
           break;
          default:
           handler.SkipUnknownProperty("SjsCtShape3d", name, reader);
           break;
         }
         break;
        case global::Newtonsoft.Json.JsonToken.EndObject:
         return;
        default:
         throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
       }
      } while ( reader.Read ( ) ) ;
     }
     /// <summary>
     /// Wrapper for bevel objects that returns a Segment. PopulateBevel does the property mapping
     /// after this method steps past StartObject, and its end position is checked against the
     /// StartObject depth.
     /// </summary>
     private static global::GrapeCity.Documents.Excel.AutoIo.Drawing.Segment ReadBevel(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
     {
      if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
      {
       reader.Read();
      }
      if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
      {
       handler.SkipUnknownValue("SjsCtBevel", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
       return null;
      }
      var result = new global::GrapeCity.Documents.Excel.AutoIo.Drawing.Segment();
      var depth = reader.Depth;
      if (!reader.Read())
      {
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      // The reader is on the first property name, or on EndObject for {}, when PopulateBevel is
      // called.
      PopulateBevel(reader, result, handler);
      if (reader.Depth != depth)
      {
       throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return result;
     }
    }
}
