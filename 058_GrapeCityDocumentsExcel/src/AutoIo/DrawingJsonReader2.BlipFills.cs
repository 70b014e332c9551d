/*
 * Reads drawing fill settings from JSON into model objects with a forward-only Newtonsoft
 * JsonReader. The settings covered are linear and path shades, relative rectangles, fill modes,
 * blip fills with their blip effects, and tile and stretch info. Each Read* method checks that the
 * reader is on a StartObject, creates the target object, steps onto the first inner token and
 * passes the reader to a matching Fill* loop. That loop dispatches on property names and calls
 * other Read* methods for nested objects. Every Fill* loop returns with the reader on the object's
 * own EndObject, so the caller can compare depths and let its own loop advance past it. Unknown
 * properties and unexpected value shapes go to the UnknownValueHandler that every call passes
 * along, and truncated input raises the handler's exception.
 */
using Newtonsoft.Json;
using System;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class DrawingJsonReader2
    {
        /// <summary>
        /// Fills an existing ContentBlock from the properties of a linear shade object. The reader
        /// must already be past the StartObject, on the first property name or on an EndObject for
        /// an empty object. It returns with the reader on the closing EndObject and does not
        /// advance past it. The caller supplies the block, so properties that are absent keep
        /// whatever values the block already held.
        /// </summary>
        private static void FillLinearShade(JsonReader reader, ContentBlock b, UnknownValueHandler handler)
        {
            // In a do-while, each `continue` below jumps to the `while (reader.Read())` condition.
            // That is how the loop moves from one property's value to the next property name. If
            // the input ends there, the loop stops without an exception.
            do
            {
                switch (reader.TokenType)
                {
                    // Every property case first reads forward onto the value token and then
                    // handles that value. The reader is left on the value's last token, so the
                    // loop condition's Read lands on the next property name or on the EndObject.
                    case JsonToken.PropertyName:
                        string str = (string)reader.Value;
                        switch (str)
                        {
                            // The "ang" value is stored in Color through ReadIntegerValue. A JSON
                            // null clears Color instead of leaving its previous value in place.
                            case "ang":
                                // A property name with nothing after it means the input was cut
                                // off, so this raises through the handler instead of reading a
                                // stale token.
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // An explicit null overwrites the field. If the key appears twice,
                                // the last occurrence wins.
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    b.Color = null;
                                    continue;
                                }
                                else
                                {
                                    // Any non-null token is handed to ReadIntegerValue without a
                                    // shape check here. Arrays, objects and strings are left for
                                    // that reader to accept or reject.
                                    b.Color = ReadIntegerValue(reader, handler);
                                }
                                continue;
                            // The "scaled" value becomes a string in Text. Scalars of any JSON
                            // type are accepted and turned into text.
                            case "scaled":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    b.Text = null;
                                    continue;
                                }
                                // A container where a string is expected is skipped as a whole,
                                // and Text keeps its previous value. Without the skip,
                                // Convert.ToString would run on a structural token and the loop
                                // would then resume inside the container.
                                if ((reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject))
                                {
                                    handler.SkipUnknownValue("SjsCtLinearShadeProperties", str, reader);
                                    continue;
                                }
                                // Convert.ToString turns numbers and booleans into text first, so
                                // a JSON true is stored as "True". That text then passes through
                                // the XmlEntityEscaper converter before it is assigned.
                                b.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                continue;
                            // Unrecognised keys are handed to the handler under the
                            // "SjsCtLinearShadeProperties" type name so that their values are
                            // consumed. The loop then continues with the following property.
                            default:
                                handler.SkipUnknownProperty("SjsCtLinearShadeProperties", str, reader);
                                continue;
                        }
                    // Returns while still on the EndObject. The caller checks the depth on this
                    // token, and the caller's own loop reads past it.
                    case JsonToken.EndObject:
                        return;
                    // A token that is neither a property name nor an EndObject means the reader is
                    // out of step with the object structure, so parsing stops with an exception.
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a path shade object into a new ImageData, or returns null when the current value
        /// is not an object. This is the same entry pattern that every Read* method in this file
        /// follows.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ImageData ReadPathShade(JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has not been read yet is on None. One Read brings it to the first
            // token, so this method also works on a fresh reader. If the input is empty, the token
            // is still not StartObject, and the method goes on to the skip-and-null path below.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            // A value that is not an object, such as a string or array, is skipped through the
            // handler using the StartObject marker. The method then returns null, so a malformed
            // value never produces a half-filled object.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPathShadeProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            GrapeCity.Documents.Excel.AutoIo.Drawing.ImageData r = new GrapeCity.Documents.Excel.AutoIo.Drawing.ImageData();
            // Json.NET gives a StartObject and its matching EndObject the same Depth. Recording it
            // here lets the method confirm afterwards that the fill loop stopped on this object's
            // own closing brace.
            var initialDepth = reader.Depth;
            // Steps onto the first property name, or onto EndObject for `{}`. Input that ends
            // right after the brace is reported as truncated.
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillPathShade(reader, r, handler);
            // A different depth means the fill loop returned somewhere other than the matching
            // EndObject, for example because the input ran out mid-object. This is treated as an
            // error rather than returning a partial object.
            if (reader.Depth != initialDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        /// <summary>
        /// Fills an ImageData from a path shade object. "path" becomes Source as text, and
        /// "fillToRect" becomes Options through ReadRelativeRect. It follows the same loop contract
        /// as FillLinearShade: it starts after the StartObject and ends on the EndObject.
        /// </summary>
        private static void FillPathShade(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ImageData b, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string str = (string)reader.Value;
                        switch (str)
                        {
                            // Handled exactly like the string fields in FillLinearShade. Null
                            // clears Source, containers are skipped and keep the old value, and
                            // scalars are converted to text and escaped.
                            case "path":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    b.Source = null;
                                    continue;
                                }
                                if ((reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject))
                                {
                                    handler.SkipUnknownValue("SjsCtPathShadeProperties", str, reader);
                                    continue;
                                }
                                b.Source = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                continue;
                            // "fillToRect" is a nested object. ReadRelativeRect leaves the reader
                            // on that object's EndObject, so the `continue` moves on to the next
                            // sibling property.
                            case "fillToRect":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    b.Options = null;
                                    continue;
                                }
                                // ReadRelativeRect returns null for a non-object value after
                                // skipping it. Options can therefore end up null even when the
                                // JSON value itself was not null.
                                b.Options = ReadRelativeRect(reader, handler);
                                continue;
                            default:
                                handler.SkipUnknownProperty("SjsCtPathShadeProperties", str, reader);
                                continue;
                        }
                    // Only the EndObject that closes this object can reach here. Nested objects
                    // are consumed whole by ReadRelativeRect and by the handler's skip calls.
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a relative rectangle into a new FormatOptions. Both fillToRect in path shades and
        /// srcRect in blip fills use it, so any change here affects both.
        /// </summary>
        private static FormatOptions ReadRelativeRect(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            // A rectangle given as a scalar or array is skipped, and null is returned.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtRelativeRect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            FormatOptions r = new FormatOptions();
            var initialDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillRelativeRect(reader, r, handler);
            if (reader.Depth != initialDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        /// <summary>
        /// Maps the four rectangle keys onto FormatOptions. "l" goes to Body, "t" to Outline, "r"
        /// to Effects and "b" to Background, each read through ReadPercentageValue. For example,
        /// for `{"l":…, "b":null}` Body gets the parsed value and Background is set to null, while
        /// Outline and Effects keep whatever the new FormatOptions started with.
        /// </summary>
        private static void FillRelativeRect(JsonReader reader, FormatOptions b, UnknownValueHandler handler)
        {
            // The loop reads the current token, handles it, then advances at the bottom. Only the
            // EndObject branch leaves without advancing, which matches the contract of the
            // do-while version above.
            while (true)
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)reader.Value;
                    switch (text)
                    {
                        // Every case has the same shape: read onto the value, treat a missing
                        // token as truncation, store null for a JSON null, and otherwise parse a
                        // percentage. Because percentages are not shape-checked here, a string or
                        // object value is left to ReadPercentageValue.
                        case "l":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Body = null;
                            }
                            else
                            {
                                b.Body = ReadPercentageValue(reader, handler);
                            }
                            // This `break` leaves only the switch. Control then falls through to
                            // the Read at the bottom of the loop, which moves to the next
                            // property.
                            break;
                        case "t":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Outline = null;
                            }
                            else
                            {
                                b.Outline = ReadPercentageValue(reader, handler);
                            }
                            break;
                        case "r":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Effects = null;
                            }
                            else
                            {
                                b.Effects = ReadPercentageValue(reader, handler);
                            }
                            break;
                        case "b":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Background = null;
                            }
                            else
                            {
                                b.Background = ReadPercentageValue(reader, handler);
                            }
                            break;
                        // Any key other than the four letters is handed to the handler and
                        // consumed, and the loop carries on. Extra keys therefore never stop
                        // parsing.
                        default:
                            handler.SkipUnknownProperty("SjsCtRelativeRect", text, reader);
                            break;
                    }
                }
                else
                {
                    // This `break` is outside the switch, so it exits the while loop with the
                    // reader still on the EndObject.
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                // If the input ends mid-object, this returns quietly. The caller's depth
                // comparison is what turns that case into an error.
                if (!reader.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Reads a fill mode object into a new ShapeLayout, or returns null after skipping a
        /// non-object value.
        /// </summary>
        private static ShapeLayout ReadFillMode(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsEgFillModeProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            ShapeLayout r = new ShapeLayout();
            var initialDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillFillMode(reader, r, handler);
            if (reader.Depth != initialDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        /// <summary>
        /// Fill mode objects hold at most a tile or a stretch entry. They are stored in Shape and
        /// Layout respectively, which are the same fields and nested readers that FillBlipFill uses
        /// for its own "tile" and "stretch" keys.
        /// </summary>
        private static void FillFillMode(JsonReader reader, ShapeLayout b, UnknownValueHandler handler)
        {
            while (true)
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)reader.Value;
                    switch (text)
                    {
                        // A "tile" value is parsed into a ShapeProperties2 by ReadTileInfo. Both
                        // keys may be present, and each is stored independently, with no check
                        // that only one is set.
                        case "tile":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Shape = null;
                            }
                            else
                            {
                                b.Shape = ReadTileInfo(reader, handler);
                            }
                            break;
                        // A "stretch" value is parsed by ReadStretchInfo into a LayoutOptions
                        // stored in Layout. An explicit null clears Layout.
                        case "stretch":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Layout = null;
                            }
                            else
                            {
                                b.Layout = ReadStretchInfo(reader, handler);
                            }
                            break;
                        default:
                            handler.SkipUnknownProperty("SjsEgFillModeProperties", text, reader);
                            break;
                    }
                }
                else
                {
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                if (!reader.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Reads a blip fill object into a new ShapeRun, or returns null for a value that is not an
        /// object. The nested blip, source rectangle, tile and stretch objects are read recursively
        /// through the other Read* methods in this file.
        /// </summary>
        private static ShapeRun ReadBlipFill(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtBlipFillProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            ShapeRun r = new ShapeRun();
            var initialDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillBlipFill(reader, r, handler);
            if (reader.Depth != initialDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        /// <summary>
        /// Dispatches the six blip fill keys onto ShapeRun. "dpi" goes to Color, "rotWithShape" to
        /// Text, "blip" to Style, "srcRect" to Options, "tile" to Shape and "stretch" to Layout.
        /// Each case ends with `break`, which leaves the switch so that the bottom Read advances to
        /// the next property.
        /// </summary>
        private static void FillBlipFill(JsonReader reader, ShapeRun b, UnknownValueHandler handler)
        {
            while (true)
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)reader.Value;
                    switch (text)
                    {
                        // "dpi" is parsed with ReadIntegerValue. Null clears Color, and any other
                        // token shape is left for ReadIntegerValue to deal with.
                        case "dpi":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Color = null;
                                break;
                            }
                            else
                            {
                                b.Color = ReadIntegerValue(reader, handler);
                                break;
                            }
                        // "rotWithShape" is stored as text, not as a boolean. A JSON true becomes
                        // "True" through Convert.ToString before it is escaped and assigned to
                        // Text.
                        case "rotWithShape":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Text = null;
                                break;
                            }
                            // An array or object here is skipped, and Text is left as it was. This
                            // keeps the reader aligned on the container's last token.
                            if ((reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject))
                            {
                                handler.SkipUnknownValue("SjsCtBlipFillProperties", text, reader);
                                break;
                            }
                            else
                            {
                                b.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                break;
                            }
                        // The blip object is parsed by ReadBlip into a FontSettings. This is the
                        // deepest part of the tree, with effects and extension lists nested inside
                        // it.
                        case "blip":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Style = null;
                                break;
                            }
                            else
                            {
                                b.Style = ReadBlip(reader, handler);
                                break;
                            }
                        // "srcRect" uses the same rectangle reader as fillToRect, so the l/t/r/b
                        // mapping and the null handling there apply here too.
                        case "srcRect":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Options = null;
                                break;
                            }
                            else
                            {
                                b.Options = ReadRelativeRect(reader, handler);
                                break;
                            }
                        // "tile" and "stretch" repeat the FillFillMode handling. A blip fill can
                        // carry these keys directly, without a fill mode wrapper.
                        case "tile":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Shape = null;
                                break;
                            }
                            else
                            {
                                b.Shape = ReadTileInfo(reader, handler);
                                break;
                            }
                        case "stretch":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Layout = null;
                                break;
                            }
                            else
                            {
                                b.Layout = ReadStretchInfo(reader, handler);
                                break;
                            }
                        // Unknown keys are skipped under the "SjsCtBlipFillProperties" name so
                        // that later known keys are still read.
                        default:
                            handler.SkipUnknownProperty("SjsCtBlipFillProperties", text, reader);
                            break;
                    }

                }
                else
                {
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                if (!reader.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Reads a blip object into a new FontSettings. It uses the same None, StartObject and
        /// depth checks as the other Read* entries.
        /// </summary>
        private static FontSettings ReadBlip(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtBlip", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            FontSettings r = new FontSettings();
            var initialDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillBlip(reader, r, handler);
            if (reader.Depth != initialDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        /// <summary>
        /// Maps blip keys onto FontSettings. An id list, two text values and several effect objects
        /// are each parsed by a dedicated reader. Effect objects are stored separately, so a blip
        /// with both "lum" and "grayscl" keeps both.
        /// </summary>
        private static void FillBlip(JsonReader reader, FontSettings b, UnknownValueHandler handler)
        {
            while (true)
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)reader.Value;
                    switch (text)
                    {
                        // "r_" is parsed as a list through ReadNullableIntList and stored in
                        // Sizes. The list reader is responsible for leaving the reader on the
                        // array's closing token.
                        case "r_":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Sizes = null;
                                break;
                            }
                            b.Sizes = ReadNullableIntList(reader, handler);
                            break;
                        // The "r:embed" key is matched literally, colon included. Its scalar value
                        // is converted to text and escaped into FamilyName, and a container value
                        // is skipped.
                        case "r:embed":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.FamilyName = null;
                                break;
                            }
                            if ((reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject))
                            {
                                handler.SkipUnknownValue("SjsCtBlip", text, reader);
                                break;
                            }
                            b.FamilyName = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                            break;
                        // "cstate" follows the same string rules as "r:embed" and is stored in
                        // StyleName.
                        case "cstate":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.StyleName = null;
                                break;
                            }
                            if ((reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject))
                            {
                                handler.SkipUnknownValue("SjsCtBlip", text, reader);
                                break;
                            }
                            b.StyleName = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                            break;
                        // "biLevel" is parsed by ReadBiLevel into a FontSize and stored in Size. A
                        // non-object value comes back as null after being skipped.
                        case "biLevel":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Size = null;
                                break;
                            }
                            b.Size = ReadBiLevel(reader, handler);
                            break;
                        // The "duotone" key is read with ReadDuotone2, not with the ReadDuotone
                        // method defined below. The result is stored in Spacing.
                        case "duotone":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Spacing = null;
                                break;
                            }
                            b.Spacing = ReadDuotone2(reader, handler);
                            break;
                        // "grayscl" produces a DecorationMarker through ReadGrayscale. That reader
                        // keeps no properties, so only the presence of the object is recorded.
                        case "grayscl":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Decoration = null;
                                break;
                            }
                            b.Decoration = ReadGrayscale(reader, handler);
                            break;
                        // "lum" is parsed by ReadLuminance into an EmphasisInfo stored in
                        // Emphasis.
                        case "lum":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Emphasis = null;
                                break;
                            }
                            b.Emphasis = ReadLuminance(reader, handler);
                            break;
                        // "extLst" is handed to ReadOfficeArtExtensionList, and the result is
                        // stored in Theme.
                        case "extLst":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Theme = null;
                                break;
                            }
                            b.Theme = ReadOfficeArtExtensionList(reader, handler);
                            break;
                        // "alphaModFix" is parsed by ReadAlphaModFix into a KerningInfo stored in
                        // Kerning.
                        case "alphaModFix":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Kerning = null;
                                break;
                            }
                            b.Kerning = ReadAlphaModFix(reader, handler);
                            break;
                        // Other blip keys are consumed by the handler under the "SjsCtBlip" name.
                        default:
                            handler.SkipUnknownProperty("SjsCtBlip", text, reader);
                            break;
                    }
                }
                else
                {
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                if (!reader.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Reads an alpha mod fix object into a new KerningInfo, or returns null after skipping a
        /// non-object value.
        /// </summary>
        private static KerningInfo ReadAlphaModFix(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsAlphaModFix", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            KerningInfo r = new KerningInfo();
            var initialDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillAlphaModFix(reader, r, handler);
            if (reader.Depth != initialDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        /// <summary>
        /// Recognises a single key, "amt", parsed as a percentage into Value. Because only one key
        /// is known, an if/else takes the place of a switch, and every other key is skipped.
        /// </summary>
        private static void FillAlphaModFix(JsonReader reader, KerningInfo b, UnknownValueHandler handler)
        {
            while (true)
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)reader.Value;
                    // If "amt" appears more than once, each occurrence overwrites Value, so the
                    // last one wins.
                    if (text == "amt")
                    {
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == JsonToken.Null)
                        {
                            b.Value = null;
                        }
                        else
                        {
                            b.Value = ReadPercentageValue(reader, handler);
                        }
                    }
                    else
                    {
                        handler.SkipUnknownProperty("SjsAlphaModFix", text, reader);
                    }
                }
                else
                {
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                if (!reader.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Internal rather than private, so other code in the assembly can call it. It reads a
        /// duotone object into a new TabStopList and follows the same entry checks as the private
        /// readers.
        /// </summary>
        internal static TabStopList ReadDuotone(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsDuotoneObject", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            TabStopList r = new TabStopList();
            var initialDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillDuotone(reader, r, handler);
            if (reader.Depth != initialDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        /// <summary>
        /// Keeps only the "c_" key, which ReadColorChoices parses into Stops. Null clears Stops,
        /// and every other key is skipped under the "SjsDuotoneObject" name.
        /// </summary>
        private static void FillDuotone(JsonReader reader, TabStopList b, UnknownValueHandler handler)
        {
            while (true)
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)reader.Value;
                    // ReadColorChoices gets the reader on the value's first token and must leave
                    // it on that value's last token. Otherwise the Read at the bottom of this loop
                    // would fall out of step.
                    if (text == "c_")
                    {
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == JsonToken.Null)
                        {
                            b.Stops = null;
                        }
                        else
                        {
                            b.Stops = ReadColorChoices(reader, handler);
                        }
                    }
                    else
                    {
                        handler.SkipUnknownProperty("SjsDuotoneObject", text, reader);
                    }
                }
                else
                {
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                if (!reader.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Reads a bi-level object into a new FontSize, returning null for a value that is not an
        /// object.
        /// </summary>
        private static FontSize ReadBiLevel(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtBiLevelEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            FontSize r = new FontSize();
            var initialDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillBiLevel(reader, r, handler);
            if (reader.Depth != initialDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        /// <summary>
        /// Keeps only "thresh", parsed as a percentage into Value. An empty object yields a
        /// FontSize whose Value is whatever the constructor set.
        /// </summary>
        private static void FillBiLevel(JsonReader reader, FontSize b, UnknownValueHandler handler)
        {
            while (true)
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)reader.Value;
                    // A JSON null for "thresh" sets Value to null explicitly. Any other token goes
                    // to ReadPercentageValue.
                    if (text == "thresh")
                    {
                        if (!reader.Read())
                        {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == JsonToken.Null)
                        {
                            b.Value = null;
                        }
                        else
                        {
                            b.Value = ReadPercentageValue(reader, handler);
                        }
                    }
                    else
                    {
                        handler.SkipUnknownProperty("SjsCtBiLevelEffect", text, reader);
                    }
                }
                else
                {
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                if (!reader.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Reads a grayscale object into a new DecorationMarker. The object may be empty, since the
        /// fill loop stores nothing.
        /// </summary>
        private static DecorationMarker ReadGrayscale(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtGrayscaleEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            DecorationMarker r = new DecorationMarker();
            var initialDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillGrayscale(reader, r, handler);
            if (reader.Depth != initialDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        /// <summary>
        /// No keys are recognised here. Every property is passed to the handler to be consumed, so
        /// `{}` and `{"x":1}` both produce the same empty DecorationMarker.
        /// </summary>
        private static void FillGrayscale(JsonReader reader, DecorationMarker b, UnknownValueHandler handler)
        {
            while (true)
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)reader.Value;
                    // The handler must consume the property's value as well. The bottom Read
                    // assumes the reader is on that value's last token.
                    handler.SkipUnknownProperty("SjsCtGrayscaleEffect", text, reader);
                }
                else
                {
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                if (!reader.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Reads a luminance object into a new EmphasisInfo, returning null after skipping a
        /// non-object value.
        /// </summary>
        private static EmphasisInfo ReadLuminance(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtLuminanceEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            EmphasisInfo r = new EmphasisInfo();
            var initialDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillLuminance(reader, r, handler);
            if (reader.Depth != initialDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        /// <summary>
        /// Maps "bright" to Bold and "contrast" to Italic, both parsed as percentages. Absent keys
        /// leave the fields at the values EmphasisInfo started with.
        /// </summary>
        private static void FillLuminance(JsonReader reader, EmphasisInfo b, UnknownValueHandler handler)
        {
            while (true)
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)reader.Value;
                    switch (text)
                    {
                        // Null clears Bold, and any other token is parsed by ReadPercentageValue.
                        // "contrast" below follows the same pattern for Italic.
                        case "bright":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Bold = null;
                            }
                            else
                            {
                                b.Bold = ReadPercentageValue(reader, handler);
                            }
                            break;
                        case "contrast":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Italic = null;
                            }
                            else
                            {
                                b.Italic = ReadPercentageValue(reader, handler);
                            }
                            break;
                        default:
                            handler.SkipUnknownProperty("SjsCtLuminanceEffect", text, reader);
                            break;
                    }
                }
                else
                {
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                if (!reader.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Reads tile settings into a new ShapeProperties2. Both FillFillMode and FillBlipFill call
        /// it for their "tile" keys.
        /// </summary>
        private static ShapeProperties2 ReadTileInfo(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTileInfoProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            ShapeProperties2 r = new ShapeProperties2();
            var initialDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillTileInfo(reader, r, handler);
            if (reader.Depth != initialDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        /// <summary>
        /// Maps six tile keys onto ShapeProperties2. "tx" and "ty" are integers stored in Primary
        /// and Secondary. "sx" and "sy" are percentages stored in Fill and Stroke. "flip" and
        /// "algn" are strings stored in Name and Description.
        /// </summary>
        private static void FillTileInfo(JsonReader reader, ShapeProperties2 b, UnknownValueHandler handler)
        {
            while (true)
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)reader.Value;
                    switch (text)
                    {
                        // "tx" and "ty" go through ReadIntegerValue, with no container check
                        // before the call.
                        case "tx":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Primary = null;
                            }
                            else
                            {
                                b.Primary = ReadIntegerValue(reader, handler);
                            }
                            break;
                        case "ty":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Secondary = null;
                            }
                            else
                            {
                                b.Secondary = ReadIntegerValue(reader, handler);
                            }
                            break;
                        // "sx" and "sy" are parsed by ReadPercentageValue. A null clears the field
                        // rather than leaving the earlier value.
                        case "sx":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Fill = null;
                            }
                            else
                            {
                                b.Fill = ReadPercentageValue(reader, handler);
                            }
                            break;
                        case "sy":
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == JsonToken.Null)
                            {
                                b.Stroke = null;
                            }
                            else
                            {
                                b.Stroke = ReadPercentageValue(reader, handler);
                            }
                            break;
                        // The braces only scope this case body. Each `break` inside them leaves
                        // the switch and falls through to the Read at the bottom of the loop,
                        // exactly as in the cases without braces.
                        case "flip":
                            {
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    b.Name = null;
                                    break;
                                }
                                // An array or object given for "flip" is skipped, and Name keeps
                                // its previous value.
                                if ((reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject))
                                {
                                    handler.SkipUnknownValue("SjsCtTileInfoProperties", text, reader);
                                    break;
                                }
                                b.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                break;
                            }
                        // "algn" uses the same string rules as "flip", storing its escaped text in
                        // Description.
                        case "algn":
                            {
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    b.Description = null;
                                    break;
                                }
                                if ((reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject))
                                {
                                    handler.SkipUnknownValue("SjsCtTileInfoProperties", text, reader);
                                    break;
                                }
                                b.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                break;
                            }
                        // Any other tile key is consumed by the handler under
                        // "SjsCtTileInfoProperties".
                        default:
                            handler.SkipUnknownProperty("SjsCtTileInfoProperties", text, reader);
                            break;
                    }
                }
                else
                {
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                if (!reader.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Reads stretch settings into a new LayoutOptions with the same entry checks as the other
        /// readers. Unlike the rest, it hands the loop to PopulateStretchInfo.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutOptions ReadStretchInfo(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtStretchInfoProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutOptions r = new GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutOptions();
            var initialDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // PopulateStretchInfo must keep the same contract as the Fill* loops: start on the
            // first inner token and stop on the matching EndObject. If it does not, the depth
            // check below fails.
            PopulateStretchInfo(reader, r, handler);
            // A mismatch here raises rather than returning a LayoutOptions built from an
            // incomplete object.
            if (reader.Depth != initialDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }
    }
}
