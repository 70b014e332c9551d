using Newtonsoft.Json;
using System;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class DrawingJsonReader2
    {
        private static void FillLinearShade(JsonReader a, ContentBlock b, UnknownValueHandler c)
        {
            // This is a do/while loop, so every "continue" below jumps to the a.Read() in the loop
            // condition. That is how the reader moves past each consumed value. Using "return" or
            // "break" instead would skip that advance.
            do
            {
                // On entry the reader must already sit on the first token inside the object,
                // because the caller has read past StartObject. Only property names and the
                // closing EndObject are valid here.
                switch (a.TokenType)
                {
                    case JsonToken.PropertyName:
                        string str = (string)a.Value;
                        switch (str)
                        {
                            // "ang" is read as an integer and stored in Color. An explicit null
                            // clears Color rather than leaving an earlier value in place.
                            case "ang":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Color = null;
                                    // Here "continue" still runs the a.Read() in the loop
                                    // condition, so the null token is consumed before the next
                                    // property name is examined.
                                    continue;
                                }
                                else
                                {
                                    b.Color = ReadIntegerValue(a, c);
                                }
                                continue;
                            case "scaled":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Text = null;
                                    continue;
                                }
                                // An array or object is not a valid value for "scaled".
                                // SkipUnknownValue hands it to the handler, and Text keeps
                                // whatever it held before.
                                if ((a.TokenType == JsonToken.StartArray || a.TokenType == JsonToken.StartObject))
                                {
                                    c.SkipUnknownValue("SjsCtLinearShadeProperties", str, a);
                                    continue;
                                }
                                // Any scalar token, such as a string, number or boolean, is turned
                                // into text with Convert.ToString and then passed through the
                                // XmlEntityEscaper converter. For example, a JSON true becomes
                                // "True" before the conversion.
                                b.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(a.Value));
                                continue;
                            // Property names are matched case-sensitively. Any name not listed
                            // here goes to the handler, so new keys do not stop the read.
                            default:
                                c.SkipUnknownProperty("SjsCtLinearShadeProperties", str, a);
                                continue;
                        }
                    case JsonToken.EndObject:
                        // The method returns with the reader still on EndObject. The caller's
                        // depth check depends on this: that token sits at the same depth as the
                        // StartObject it closes.
                        return;
                    default:
                        // Any other token at property level means the input is not an object of
                        // name/value pairs, and the read is aborted.
                        throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (a.Read());
        }

        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ImageData ReadPathShade(JsonReader a, UnknownValueHandler b)
        {
            // A reader that has just been created reports None. One Read here lets this method be
            // called at the top level of a document as well as for a nested value.
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            // A non-object value is skipped through the handler instead of failing. The result is
            // null, so the caller cannot tell a skipped value apart from an explicit JSON null.
            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsCtPathShadeProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            GrapeCity.Documents.Excel.AutoIo.Drawing.ImageData r = new GrapeCity.Documents.Excel.AutoIo.Drawing.ImageData();
            // The depth is recorded while the reader is still on StartObject. For example, if
            // StartObject is at depth 2, the properties inside are at depth 3 and the matching
            // EndObject is back at 2.
            var initialDepth = a.Depth;
            // The reader moves onto the first property, or straight onto EndObject for an empty
            // object. That is the position FillPathShade expects.
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            FillPathShade(a, r, b);
            // If the fill stopped anywhere other than the matching EndObject, the depths differ
            // and the whole read is rejected. This covers a stream that ends in the middle of the
            // object.
            if (a.Depth != initialDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        private static void FillPathShade(JsonReader a, GrapeCity.Documents.Excel.AutoIo.Drawing.ImageData b, UnknownValueHandler c)
        {
            // The loop has the same shape as in FillLinearShade: "continue" advances through the
            // a.Read() in the loop condition.
            do
            {
                switch (a.TokenType)
                {
                    case JsonToken.PropertyName:
                        string str = (string)a.Value;
                        switch (str)
                        {
                            // "path" is kept as escaped text in Source. An array or object value
                            // is skipped, and Source keeps whatever it held before.
                            case "path":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Source = null;
                                    continue;
                                }
                                if ((a.TokenType == JsonToken.StartArray || a.TokenType == JsonToken.StartObject))
                                {
                                    c.SkipUnknownValue("SjsCtPathShadeProperties", str, a);
                                    continue;
                                }
                                b.Source = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(a.Value));
                                continue;
                            // "fillToRect" is a nested object, read recursively into Options. A
                            // non-object value there ends up as null because ReadRelativeRect
                            // skips it.
                            case "fillToRect":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Options = null;
                                    continue;
                                }
                                b.Options = ReadRelativeRect(a, c);
                                continue;
                            default:
                                c.SkipUnknownProperty("SjsCtPathShadeProperties", str, a);
                                continue;
                        }
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (a.Read());
        }

        /// <summary>
        /// The same entry pattern is used by every Read* method in this class. It means: step past
        /// None, skip any non-object, read the body, then verify the reader is back at the starting
        /// depth.
        /// </summary>
        private static FormatOptions ReadRelativeRect(JsonReader a, UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsCtRelativeRect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            FormatOptions r = new FormatOptions();
            var initialDepth = a.Depth;
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            FillRelativeRect(a, r, b);
            if (a.Depth != initialDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        /// <summary>
        /// This uses a while(true) form. "break" inside the switch only leaves the switch, and the
        /// a.Read() at the bottom of the loop then advances. "break" in the else branch leaves the
        /// loop on EndObject.
        /// </summary>
        private static void FillRelativeRect(JsonReader a, FormatOptions b, UnknownValueHandler c)
        {
            while (true)
            {
                JsonToken tokenType = a.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)a.Value;
                    switch (text)
                    {
                        case "l":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Body = null;
                            }
                            else
                            {
                                b.Body = ReadPercentageValue(a, c);
                            }
                            break;
                        case "t":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Outline = null;
                            }
                            else
                            {
                                b.Outline = ReadPercentageValue(a, c);
                            }
                            break;
                        case "r":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Effects = null;
                            }
                            else
                            {
                                b.Effects = ReadPercentageValue(a, c);
                            }
                            break;
                        case "b":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Background = null;
                            }
                            else
                            {
                                b.Background = ReadPercentageValue(a, c);
                            }
                            break;
                        default:
                            c.SkipUnknownProperty("SjsCtRelativeRect", text, a);
                            break;
                    }
                }
                else
                {
                    // Leaving the loop here keeps the reader on EndObject, which is what the
                    // caller's depth comparison needs.
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                // If the input ends before EndObject, the method returns quietly. It does not
                // throw here; detection is left to the caller's depth check.
                if (!a.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// This reads either a tile description or a stretch description. Both may be present; each
        /// is stored in its own field and neither clears the other.
        /// </summary>
        private static ShapeLayout ReadFillMode(JsonReader a, UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsEgFillModeProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            ShapeLayout r = new ShapeLayout();
            var initialDepth = a.Depth;
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            FillFillMode(a, r, b);
            if (a.Depth != initialDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        /// <summary>
        /// Same loop contract as FillRelativeRect: the reader enters on the first token inside the
        /// object and leaves on EndObject.
        /// </summary>
        private static void FillFillMode(JsonReader a, ShapeLayout b, UnknownValueHandler c)
        {
            while (true)
            {
                JsonToken tokenType = a.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)a.Value;
                    switch (text)
                    {
                        // "tile" and "stretch" are nested objects read by their own methods. A
                        // null value clears only the matching field.
                        case "tile":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Shape = null;
                            }
                            else
                            {
                                b.Shape = ReadTileInfo(a, c);
                            }
                            break;
                        case "stretch":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Layout = null;
                            }
                            else
                            {
                                b.Layout = ReadStretchInfo(a, c);
                            }
                            break;
                        default:
                            c.SkipUnknownProperty("SjsEgFillModeProperties", text, a);
                            break;
                    }
                }
                else
                {
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                if (!a.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// This reads a picture fill. The embedded picture, the source crop rectangle and the tile
        /// or stretch mode are each read into a separate field of the result.
        /// </summary>
        private static ShapeRun ReadBlipFill(JsonReader a, UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsCtBlipFillProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            ShapeRun r = new ShapeRun();
            var initialDepth = a.Depth;
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            FillBlipFill(a, r, b);
            if (a.Depth != initialDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        /// <summary>
        /// Every case ends with "break", which leaves only the switch. The a.Read() at the bottom
        /// of the loop then moves to the next property.
        /// </summary>
        private static void FillBlipFill(JsonReader a, ShapeRun b, UnknownValueHandler c)
        {
            while (true)
            {
                JsonToken tokenType = a.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)a.Value;
                    switch (text)
                    {
                        // "dpi" is stored in Color as an integer. An explicit null clears it.
                        case "dpi":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Color = null;
                                break;
                            }
                            else
                            {
                                b.Color = ReadIntegerValue(a, c);
                                break;
                            }
                        // "rotWithShape" is kept as escaped text, not as a boolean. For example, a
                        // JSON false is stored as "False".
                        case "rotWithShape":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Text = null;
                                break;
                            }
                            if ((a.TokenType == JsonToken.StartArray || a.TokenType == JsonToken.StartObject))
                            {
                                c.SkipUnknownValue("SjsCtBlipFillProperties", text, a);
                                break;
                            }
                            else
                            {
                                b.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(a.Value));
                                break;
                            }
                        // The "blip" value is read recursively by ReadBlip, which in turn reads
                        // the picture effects below it.
                        case "blip":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Style = null;
                                break;
                            }
                            else
                            {
                                b.Style = ReadBlip(a, c);
                                break;
                            }
                        // "srcRect" is read with the same relative-rectangle reader as
                        // "fillToRect", so both accept the same keys: l, t, r and b.
                        case "srcRect":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Options = null;
                                break;
                            }
                            else
                            {
                                b.Options = ReadRelativeRect(a, c);
                                break;
                            }
                        // The "tile" and "stretch" keys here are read by the same readers that
                        // FillFillMode uses.
                        case "tile":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Shape = null;
                                break;
                            }
                            else
                            {
                                b.Shape = ReadTileInfo(a, c);
                                break;
                            }
                        case "stretch":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Layout = null;
                                break;
                            }
                            else
                            {
                                b.Layout = ReadStretchInfo(a, c);
                                break;
                            }
                        default:
                            c.SkipUnknownProperty("SjsCtBlipFillProperties", text, a);
                            break;
                    }

                }
                else
                {
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                if (!a.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// This reads the picture reference together with any effects applied to it. Each effect
        /// lands in its own field, so effects can coexist.
        /// </summary>
        private static FontSettings ReadBlip(JsonReader a, UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsCtBlip", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            FontSettings r = new FontSettings();
            var initialDepth = a.Depth;
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            FillBlip(a, r, b);
            if (a.Depth != initialDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        private static void FillBlip(JsonReader a, FontSettings b, UnknownValueHandler c)
        {
            while (true)
            {
                JsonToken tokenType = a.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)a.Value;
                    switch (text)
                    {
                        // "r_" must be a list that ReadNullableIntList accepts. An explicit null
                        // clears Sizes.
                        case "r_":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Sizes = null;
                                break;
                            }
                            b.Sizes = ReadNullableIntList(a, c);
                            break;
                        // The key is matched literally, colon included. Only a scalar value is
                        // kept, and an array or object is skipped.
                        case "r:embed":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.FamilyName = null;
                                break;
                            }
                            if ((a.TokenType == JsonToken.StartArray || a.TokenType == JsonToken.StartObject))
                            {
                                c.SkipUnknownValue("SjsCtBlip", text, a);
                                break;
                            }
                            b.FamilyName = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(a.Value));
                            break;
                        // "cstate" is kept as escaped text. A nested value is skipped, and
                        // StyleName keeps whatever it held before.
                        case "cstate":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.StyleName = null;
                                break;
                            }
                            if ((a.TokenType == JsonToken.StartArray || a.TokenType == JsonToken.StartObject))
                            {
                                c.SkipUnknownValue("SjsCtBlip", text, a);
                                break;
                            }
                            b.StyleName = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(a.Value));
                            break;
                        // Each effect key below is read by its own reader, and an explicit null
                        // clears only that field.
                        case "biLevel":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Size = null;
                                break;
                            }
                            b.Size = ReadBiLevel(a, c);
                            break;
                        case "duotone":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Spacing = null;
                                break;
                            }
                            b.Spacing = ReadDuotone2(a, c);
                            break;
                        case "grayscl":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Decoration = null;
                                break;
                            }
                            b.Decoration = ReadGrayscale(a, c);
                            break;
                        case "lum":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Emphasis = null;
                                break;
                            }
                            b.Emphasis = ReadLuminance(a, c);
                            break;
                        // The extension list is handed to ReadOfficeArtExtensionList as a whole.
                        case "extLst":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Theme = null;
                                break;
                            }
                            b.Theme = ReadOfficeArtExtensionList(a, c);
                            break;
                        // "alphaModFix" is a nested object whose only recognised key is "amt".
                        case "alphaModFix":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Kerning = null;
                                break;
                            }
                            b.Kerning = ReadAlphaModFix(a, c);
                            break;
                        default:
                            c.SkipUnknownProperty("SjsCtBlip", text, a);
                            break;
                    }
                }
                else
                {
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                if (!a.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// This reads an object with a single percentage field, "amt". Any other key is skipped.
        /// </summary>
        private static KerningInfo ReadAlphaModFix(JsonReader a, UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsAlphaModFix", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            KerningInfo r = new KerningInfo();
            var initialDepth = a.Depth;
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            FillAlphaModFix(a, r, b);
            if (a.Depth != initialDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        /// <summary>
        /// An if/else replaces the switch because only one key is recognised. The advance still
        /// happens at the bottom of the loop.
        /// </summary>
        private static void FillAlphaModFix(JsonReader a, KerningInfo b, UnknownValueHandler c)
        {
            while (true)
            {
                JsonToken tokenType = a.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)a.Value;
                    // The comparison is exact and case-sensitive. "Amt" would be skipped as an
                    // unknown property.
                    if (text == "amt")
                    {
                        if (!a.Read())
                        {
                            throw c.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (a.TokenType == JsonToken.Null)
                        {
                            b.Value = null;
                        }
                        else
                        {
                            b.Value = ReadPercentageValue(a, c);
                        }
                    }
                    else
                    {
                        c.SkipUnknownProperty("SjsAlphaModFix", text, a);
                    }
                }
                else
                {
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                if (!a.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// This reads the two-tone effect. Its colours are under the single key "c_".
        /// </summary>
        internal static TabStopList ReadDuotone(JsonReader a, UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsDuotoneObject", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            TabStopList r = new TabStopList();
            var initialDepth = a.Depth;
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            FillDuotone(a, r, b);
            if (a.Depth != initialDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        private static void FillDuotone(JsonReader a, TabStopList b, UnknownValueHandler c)
        {
            while (true)
            {
                JsonToken tokenType = a.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)a.Value;
                    // "c_" is read by ReadColorChoices. An explicit null clears Stops.
                    if (text == "c_")
                    {
                        if (!a.Read())
                        {
                            throw c.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (a.TokenType == JsonToken.Null)
                        {
                            b.Stops = null;
                        }
                        else
                        {
                            b.Stops = ReadColorChoices(a, c);
                        }
                    }
                    else
                    {
                        c.SkipUnknownProperty("SjsDuotoneObject", text, a);
                    }
                }
                else
                {
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                if (!a.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// This reads the black-and-white effect. Its one recognised key, "thresh", is a
        /// percentage.
        /// </summary>
        private static FontSize ReadBiLevel(JsonReader a, UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsCtBiLevelEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            FontSize r = new FontSize();
            var initialDepth = a.Depth;
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            FillBiLevel(a, r, b);
            if (a.Depth != initialDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        private static void FillBiLevel(JsonReader a, FontSize b, UnknownValueHandler c)
        {
            while (true)
            {
                JsonToken tokenType = a.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)a.Value;
                    if (text == "thresh")
                    {
                        if (!a.Read())
                        {
                            throw c.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (a.TokenType == JsonToken.Null)
                        {
                            b.Value = null;
                        }
                        else
                        {
                            b.Value = ReadPercentageValue(a, c);
                        }
                    }
                    else
                    {
                        c.SkipUnknownProperty("SjsCtBiLevelEffect", text, a);
                    }
                }
                else
                {
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                if (!a.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// No key of this effect is recognised, so the result is always an empty object. Its
        /// presence alone records that the effect was given.
        /// </summary>
        private static DecorationMarker ReadGrayscale(JsonReader a, UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsCtGrayscaleEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            DecorationMarker r = new DecorationMarker();
            var initialDepth = a.Depth;
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            FillGrayscale(a, r, b);
            if (a.Depth != initialDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        private static void FillGrayscale(JsonReader a, DecorationMarker b, UnknownValueHandler c)
        {
            while (true)
            {
                JsonToken tokenType = a.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)a.Value;
                    // Every property is handed to the handler, which is expected to consume the
                    // value so that the next Read lands on the following name or on EndObject.
                    c.SkipUnknownProperty("SjsCtGrayscaleEffect", text, a);
                }
                else
                {
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                if (!a.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// This reads the brightness effect. "bright" and "contrast" are both percentages and are
        /// independent of each other.
        /// </summary>
        private static EmphasisInfo ReadLuminance(JsonReader a, UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsCtLuminanceEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            EmphasisInfo r = new EmphasisInfo();
            var initialDepth = a.Depth;
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            FillLuminance(a, r, b);
            if (a.Depth != initialDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        private static void FillLuminance(JsonReader a, EmphasisInfo b, UnknownValueHandler c)
        {
            while (true)
            {
                JsonToken tokenType = a.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)a.Value;
                    switch (text)
                    {
                        case "bright":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Bold = null;
                            }
                            else
                            {
                                b.Bold = ReadPercentageValue(a, c);
                            }
                            break;
                        case "contrast":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Italic = null;
                            }
                            else
                            {
                                b.Italic = ReadPercentageValue(a, c);
                            }
                            break;
                        default:
                            c.SkipUnknownProperty("SjsCtLuminanceEffect", text, a);
                            break;
                    }
                }
                else
                {
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                if (!a.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// This reads the tiling settings. The offsets "tx" and "ty" are integers, the scales "sx"
        /// and "sy" are percentages, and "flip" and "algn" are kept as escaped text.
        /// </summary>
        private static ShapeProperties2 ReadTileInfo(JsonReader a, UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsCtTileInfoProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            ShapeProperties2 r = new ShapeProperties2();
            var initialDepth = a.Depth;
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            FillTileInfo(a, r, b);
            if (a.Depth != initialDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }

        private static void FillTileInfo(JsonReader a, ShapeProperties2 b, UnknownValueHandler c)
        {
            while (true)
            {
                JsonToken tokenType = a.TokenType;
                if (tokenType == JsonToken.PropertyName)
                {
                    string text = (string)a.Value;
                    switch (text)
                    {
                        case "tx":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Primary = null;
                            }
                            else
                            {
                                b.Primary = ReadIntegerValue(a, c);
                            }
                            break;
                        case "ty":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Secondary = null;
                            }
                            else
                            {
                                b.Secondary = ReadIntegerValue(a, c);
                            }
                            break;
                        case "sx":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Fill = null;
                            }
                            else
                            {
                                b.Fill = ReadPercentageValue(a, c);
                            }
                            break;
                        case "sy":
                            if (!a.Read())
                            {
                                throw c.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (a.TokenType == JsonToken.Null)
                            {
                                b.Stroke = null;
                            }
                            else
                            {
                                b.Stroke = ReadPercentageValue(a, c);
                            }
                            break;
                        // The braces only scope this case. "break" still leaves the switch, and
                        // the a.Read() at the bottom of the loop then advances.
                        case "flip":
                            {
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Name = null;
                                    break;
                                }
                                if ((a.TokenType == JsonToken.StartArray || a.TokenType == JsonToken.StartObject))
                                {
                                    c.SkipUnknownValue("SjsCtTileInfoProperties", text, a);
                                    break;
                                }
                                b.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(a.Value));
                                break;
                            }
                        // "algn" follows the same pattern: null clears the field, a nested value
                        // is skipped, and a scalar is stored as escaped text.
                        case "algn":
                            {
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Description = null;
                                    break;
                                }
                                if ((a.TokenType == JsonToken.StartArray || a.TokenType == JsonToken.StartObject))
                                {
                                    c.SkipUnknownValue("SjsCtTileInfoProperties", text, a);
                                    break;
                                }
                                b.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(a.Value));
                                break;
                            }
                        default:
                            c.SkipUnknownProperty("SjsCtTileInfoProperties", text, a);
                            break;
                    }
                }
                else
                {
                    if (tokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                    throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
                if (!a.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// This reads the stretch settings. The body is filled by PopulateStretchInfo, which has to
        /// leave the reader on the matching EndObject, or the depth check below throws.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutOptions ReadStretchInfo(JsonReader a, UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsCtStretchInfoProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutOptions r = new GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutOptions();
            // As in the other readers, the depth is captured on StartObject, before the first Read
            // into the body.
            var initialDepth = a.Depth;
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateStretchInfo(a, r, b);
            if (a.Depth != initialDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return r;
        }
    }
}
