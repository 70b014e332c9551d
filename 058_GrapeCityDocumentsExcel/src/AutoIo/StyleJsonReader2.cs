/*
 * Reads style-related JSON objects from a Newtonsoft JsonReader into WorksheetStyles record
 * instances, one object per call, reading token by token instead of loading the object into a
 * JObject first. Each Read method accepts a reader that is either unstarted or on StartObject,
 * records that token's Depth, steps onto the first member and hands off to its Populate method,
 * then requires the reader to be back at the same depth on the closing EndObject. The Populate
 * methods walk the members with a do/while over Read and convert recognised scalars into typed
 * nullable fields. Date or Bytes values, non-object starts and unknown names go to the
 * UnknownValueHandler, which also builds the exceptions this code throws itself. The two formatter
 * populators instead keep unknown members in an Extra JObject, so those values stay on the record.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Windows;
using System.Linq;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class StyleJsonReader2
    {
        /// <summary>
        /// Fills an ExtendedStyleData from the members of an object whose StartObject has already
        /// been consumed, so the reader must be on the first PropertyName or on EndObject when this
        /// is entered. It returns on the matching EndObject and leaves the reader there, which is
        /// what a depth check against the opening brace expects. Any other token at member level
        /// throws. Unlike the border, label and brush populators, unknown members are preserved in
        /// Extra rather than skipped.
        /// </summary>
        private static void PopulateCustomFormatter(JsonReader a, WorksheetStyles.ExtendedStyleData b, UnknownValueHandler c)
        {
            // A do/while is used because the reader already sits on a token when the method
            // starts. Each pass handles one member, and the trailing Read moves on to the next
            // name. For an empty object {} the first token is EndObject, so the method returns
            // with no field touched.
            do
            {
                switch (a.TokenType)
                {
                    case JsonToken.PropertyName:
                        // The name is captured before advancing, because the Read calls below move
                        // the reader off the PropertyName onto its value. The string switch is
                        // ordinal and case-sensitive, so "FormatCached" is not matched and falls
                        // to the default branch.
                        string text3 = (string)a.Value;
                        switch (text3)
                        {
                            case "formatCached":
                                // Each known member first steps onto its value. A false Read means
                                // the input stopped right after the name, and that is reported as
                                // truncation rather than leaving the field unset.
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                // A JSON null clears Name explicitly. When a member appears twice,
                                // the later occurrence wins, and a null counts as a value, so
                                // {"formatCached":"x","formatCached":null} ends with Name null.
                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Name = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    // Date and Bytes tokens are not stringified. They go to the
                                    // handler with the type label and member name, and Name keeps
                                    // whatever it held before, which is its default on a freshly
                                    // created record.
                                    c.SkipUnknownValue("SjsCtLosslessCustomFormatter", text3, a);
                                }
                                else
                                {
                                    // Other scalars go through Convert.ToString: a string stays as
                                    // it is, an Integer token such as 12 (boxed as a long) becomes
                                    // "12", and a Boolean true becomes "True".
                                    b.Name = Convert.ToString(a.Value);
                                }

                                break;
                            // The cultureName value is stored in the Type field. It follows the
                            // same sequence as formatCached: step onto the value, then null,
                            // Date/Bytes skip, or string conversion.
                            case "cultureName":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Type = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsCtLosslessCustomFormatter", text3, a);
                                }
                                else
                                {
                                    b.Type = Convert.ToString(a.Value);
                                }

                                break;
                            // The typeName value is stored in Version, using the same null, skip
                            // and convert handling as the two members above.
                            case "typeName":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Version = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsCtLosslessCustomFormatter", text3, a);
                                }
                                else
                                {
                                    b.Version = Convert.ToString(a.Value);
                                }

                                break;
                            default:
                                // An unrecognised member is kept rather than discarded. The reader
                                // is moved onto its value, and JToken.ReadFrom copies the whole
                                // value, including nested objects or arrays, into Extra under the
                                // original name.
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                // Extra is created only when the first unknown member appears, so
                                // it stays null when every member was recognised. An Extra that
                                // already exists on the record is appended to, not replaced.
                                b.Extra = b.Extra ?? new JObject();
                                // JToken.ReadFrom leaves the reader on the last token of the value
                                // (the EndObject or EndArray of a container), so the loop's Read
                                // lands on the next member. JObject.Add throws if the same unknown
                                // name occurs twice, so a duplicate unknown member aborts the
                                // read, while a duplicate known member just overwrites.
                                b.Extra.Add(text3, JToken.ReadFrom(a));
                                break;
                        }
                        break;
                    // The closing brace of this object ends the member loop. The reader stays on
                    // it so that the caller sees the same Depth as on the opening brace.
                    case JsonToken.EndObject:
                        return;
                    default:
                        // At member level only names and the closing brace are accepted. A stray
                        // value, array start or comment token makes the handler's exception
                        // propagate and abandons the partly filled record.
                        throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (a.Read());
        }

        /// <summary>
        /// Reads one object into a new StyleRecord and returns it, or returns null when the reader
        /// is not on an object. This method owns entering the object and checking the exit
        /// position, and PopulateFormatterChoice owns the members in between.
        /// </summary>
        private static WorksheetStyles.StyleRecord ReadFormatterChoice(JsonReader a, UnknownValueHandler b)
        {
            // An unstarted reader (None) is advanced once, so this can be the first call on a
            // fresh reader. The Read result is not checked, so empty input leaves the token at
            // None, which then takes the non-object branch below.
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            if (a.TokenType != JsonToken.StartObject)
            {
                // A non-object value, such as a bare string, a number or an array, is handed to
                // the handler with the start-object marker and null is returned. Callers therefore
                // have to accept a null record.
                b.SkipUnknownValue("SjsFormatterChoice", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            WorksheetStyles.StyleRecord obj = new WorksheetStyles.StyleRecord();
            // This is the Depth of the StartObject token, and a well-formed object's EndObject
            // reports the same depth. Example: an object that is the value of a root property has
            // Depth 1 at both braces, while its own members are at Depth 2.
            int num = a.Depth;
            // Step past the StartObject so the populator starts on the first member or, for {},
            // directly on EndObject.
            if (!a.Read())
            {
                throw b.CreateException("Error reading from JsonReader. File was truncated.");
            }

            PopulateFormatterChoice(a, obj, b);
            // If the reader is not back at the opening depth when the populator returns, the read
            // is rejected instead of returning a partly filled record.
            if (a.Depth != num)
            {
                throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return obj;
        }

        /// <summary>
        /// Uses the same member loop as PopulateCustomFormatter, but for a StyleRecord with one
        /// extra member. customerCultureName, cultureName, typeName and formatCached map onto
        /// Value, Type, Version and Name, and anything else is kept in Extra.
        /// </summary>
        private static void PopulateFormatterChoice(JsonReader a, WorksheetStyles.StyleRecord b, UnknownValueHandler c)
        {
            do
            {
                switch (a.TokenType)
                {
                    case JsonToken.PropertyName:
                        string text3 = (string)a.Value;
                        switch (text3)
                        {
                            // customerCultureName is stored in Value. It is matched only by this
                            // exact spelling, so it has no effect on the cultureName member
                            // handled below.
                            case "customerCultureName":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Value = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsFormatterChoice", text3, a);
                                }
                                else
                                {
                                    // Non-string scalars are stored in their string form, so a
                                    // numeric value such as 1033 becomes "1033" and a Float 1.5
                                    // becomes "1.5".
                                    b.Value = Convert.ToString(a.Value);
                                }

                                break;
                            // cultureName, typeName and formatCached fill Type, Version and Name
                            // here just as in the custom formatter populator. The same member
                            // names therefore land in the same field names on both record types.
                            case "cultureName":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Type = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsFormatterChoice", text3, a);
                                }
                                else
                                {
                                    b.Type = Convert.ToString(a.Value);
                                }

                                break;
                            case "typeName":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Version = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsFormatterChoice", text3, a);
                                }
                                else
                                {
                                    b.Version = Convert.ToString(a.Value);
                                }

                                break;
                            // formatCached is handled last in the switch, but member order in the
                            // JSON does not matter, because each case writes only its own field.
                            case "formatCached":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Name = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsFormatterChoice", text3, a);
                                }
                                else
                                {
                                    b.Name = Convert.ToString(a.Value);
                                }

                                break;
                            default:
                                // Unknown members are buffered as JTokens in Extra. A JSON null
                                // value is also kept there, as a null token, rather than dropped.
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                b.Extra = b.Extra ?? new JObject();
                                b.Extra.Add(text3, JToken.ReadFrom(a));
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (a.Read());
        }

        /// <summary>
        /// Reads one border object into a new IndexedValue, or returns null for a non-object. It
        /// follows the same enter, populate and depth-check sequence as the other readers, with
        /// PopulateLineBorder handling the members.
        /// </summary>
        private static WorksheetStyles.IndexedValue ReadLineBorder(JsonReader a, UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsCtLosslessLineBorder", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            WorksheetStyles.IndexedValue obj = new WorksheetStyles.IndexedValue();
            // The depth is captured before the Read below moves onto the first member, whose Depth
            // is one greater.
            int num = a.Depth;
            if (!a.Read())
            {
                throw b.CreateException("Error reading from JsonReader. File was truncated.");
            }

            PopulateLineBorder(a, obj, b);
            if (a.Depth != num)
            {
                throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return obj;
        }

        /// <summary>
        /// Maps color to Text and style to Index. Unlike the formatter populators, any other member
        /// is passed to SkipUnknownProperty, and nothing of it is kept on the record.
        /// </summary>
        private static void PopulateLineBorder(JsonReader a, WorksheetStyles.IndexedValue b, UnknownValueHandler c)
        {
            do
            {
                switch (a.TokenType)
                {
                    case JsonToken.PropertyName:
                        string text3 = (string)a.Value;
                        switch (text3)
                        {
                            case "color":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Text = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsCtLosslessLineBorder", text3, a);
                                }
                                else
                                {
                                    // A colour is kept as its string form, so a numeric colour
                                    // such as 255 is stored as "255".
                                    b.Text = Convert.ToString(a.Value);
                                }

                                break;
                            case "style":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Index = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsCtLosslessLineBorder", text3, a);
                                }
                                else
                                {
                                    // Convert.ToInt32 accepts Integer and Float tokens: 3 gives 3,
                                    // 2.5 rounds to even giving 2, and 3.5 gives 4. A numeric
                                    // string such as "2" parses, but a word such as "thin" throws
                                    // FormatException rather than going through the handler, and a
                                    // value beyond the int range throws OverflowException.
                                    b.Index = Convert.ToInt32(a.Value);
                                }

                                break;
                            default:
                                // The reader is still on the PropertyName here, not on its value,
                                // unlike the Extra branch of the formatter populators. The member
                                // name and the reader are given to the handler as they are, and
                                // the loop's Read continues from wherever the handler leaves the
                                // reader.
                                c.SkipUnknownProperty("SjsCtLosslessLineBorder", text3, a);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (a.Read());
        }

        /// <summary>
        /// Public, unlike the other readers in this file, so it can be called from outside the
        /// class. It reads one label-options object into a new NamedEffect and returns null for a
        /// non-object, with the same None and depth handling as the private readers.
        /// </summary>
        public static WorksheetStyles.NamedEffect ReadLabelOptions(JsonReader a, UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsCtLosslessLabelOptions", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            WorksheetStyles.NamedEffect obj = new WorksheetStyles.NamedEffect();
            // The depth check at the end compares against this value, so the reader must not be
            // moved between here and the populator call except by the single Read below.
            int num = a.Depth;
            if (!a.Read())
            {
                throw b.CreateException("Error reading from JsonReader. File was truncated.");
            }

            PopulateLabelOptions(a, obj, b);
            if (a.Depth != num)
            {
                throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return obj;
        }

        /// <summary>
        /// Maps alignment to Level, visibility to Decoration, font to Fill, foreColor to Name and
        /// margin to Description. Unknown members go to SkipUnknownProperty and are not stored.
        /// </summary>
        private static void PopulateLabelOptions(JsonReader a, WorksheetStyles.NamedEffect b, UnknownValueHandler c)
        {
            do
            {
                switch (a.TokenType)
                {
                    case JsonToken.PropertyName:
                        string text3 = (string)a.Value;
                        switch (text3)
                        {
                            case "alignment":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Level = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsCtLosslessLabelOptions", text3, a);
                                }
                                else
                                {
                                    // alignment must convert to an int: 1 or 1.0 gives Level 1,
                                    // true gives 1, and the string "2" gives 2. A word such as
                                    // "left" throws FormatException from Convert.ToInt32.
                                    b.Level = Convert.ToInt32(a.Value);
                                }

                                break;
                            case "visibility":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                // visibility only checks for null here. Any other token, including
                                // Date or Bytes, is given to ReadInteger, so the Date/Bytes check
                                // used by the neighbouring members is not applied to this one.
                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Decoration = null;
                                }
                                else
                                {
                                    b.Decoration = ReadInteger(a, c);
                                }

                                break;
                            case "font":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Fill = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsCtLosslessLabelOptions", text3, a);
                                }
                                else
                                {
                                    // The font text goes through the shared FontConverter
                                    // instance, and the FontKey it returns is what goes into Fill.
                                    // A JSON null bypasses the converter and clears Fill.
                                    b.Fill = ValueConverter<string, Styles.FontKey, FontConverter>.Instance.ConvertTo(Convert.ToString(a.Value));
                                }

                                break;
                            case "foreColor":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Name = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsCtLosslessLabelOptions", text3, a);
                                }
                                else
                                {
                                    // foreColor is kept as text in Name, converted the same way as
                                    // the border colour.
                                    b.Name = Convert.ToString(a.Value);
                                }

                                break;
                            case "margin":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Description = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsCtLosslessLabelOptions", text3, a);
                                }
                                else
                                {
                                    // margin is stored as text, so a number like 4 becomes "4" and
                                    // is not parsed as a measurement here.
                                    b.Description = Convert.ToString(a.Value);
                                }

                                break;
                            default:
                                c.SkipUnknownProperty("SjsCtLosslessLabelOptions", text3, a);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (a.Read());
        }

        /// <summary>
        /// Reads one brush object into a new DrawingStyle, or returns null for a non-object. The
        /// brush type member is read by StyleJsonReader.ReadBrushSubType and the stops by
        /// ReadGradientStops, both called from PopulateBrush.
        /// </summary>
        private static WorksheetStyles.DrawingStyle ReadBrush(JsonReader a, UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsBrushChoice", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            WorksheetStyles.DrawingStyle obj = new WorksheetStyles.DrawingStyle();
            // Remember the depth of this brush's opening brace so the check after PopulateBrush
            // can confirm the reader stopped on the matching closing brace, not inside a nested
            // stops value.
            int num = a.Depth;
            if (!a.Read())
            {
                throw b.CreateException("Error reading from JsonReader. File was truncated.");
            }

            PopulateBrush(a, obj, b);
            if (a.Depth != num)
            {
                throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return obj;
        }

        /// <summary>
        /// Collects two colour strings, degree, left, right, top, bottom, stops and type into one
        /// DrawingStyle, so a single object can carry fields for several brush kinds. The mapping
        /// is patternColor to Title, backgroundColor to Source, degree to Scale, left to OffsetX,
        /// right to OffsetY, top to Opacity, bottom to Rotation, stops to Items and type to
        /// Alignment.
        /// </summary>
        private static void PopulateBrush(JsonReader a, WorksheetStyles.DrawingStyle b, UnknownValueHandler c)
        {
            do
            {
                switch (a.TokenType)
                {
                    case JsonToken.PropertyName:
                        string text3 = (string)a.Value;
                        switch (text3)
                        {
                            case "patternColor":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Title = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsBrushChoice", text3, a);
                                }
                                else
                                {
                                    // Colours are stored as text, so whatever form the JSON uses
                                    // (for example a hex string) is kept unchanged.
                                    b.Title = Convert.ToString(a.Value);
                                }

                                break;
                            case "backgroundColor":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Source = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsBrushChoice", text3, a);
                                }
                                else
                                {
                                    b.Source = Convert.ToString(a.Value);
                                }

                                break;
                            case "degree":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Scale = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsBrushChoice", text3, a);
                                }
                                else
                                {
                                    b.Scale = Convert.ToDouble(a.Value);
                                }

                                break;
                            case "left":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.OffsetX = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsBrushChoice", text3, a);
                                }
                                else
                                {
                                    // left, right, top and bottom fill four separate doubles. A
                                    // member that is absent leaves its field at the record's
                                    // default rather than zero being written.
                                    b.OffsetX = Convert.ToDouble(a.Value);
                                }

                                break;
                            case "right":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.OffsetY = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsBrushChoice", text3, a);
                                }
                                else
                                {
                                    // The right value is written to OffsetY, with the same double
                                    // conversion as left.
                                    b.OffsetY = Convert.ToDouble(a.Value);
                                }

                                break;
                            case "top":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Opacity = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsBrushChoice", text3, a);
                                }
                                else
                                {
                                    // The top value is written to Opacity, using the same double
                                    // conversion as the other edges.
                                    b.Opacity = Convert.ToDouble(a.Value);
                                }

                                break;
                            case "bottom":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Rotation = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsBrushChoice", text3, a);
                                }
                                else
                                {
                                    b.Rotation = Convert.ToDouble(a.Value);
                                }

                                break;
                            case "stops":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Items = null;
                                }
                                else
                                {
                                    // stops is not checked for Date or Bytes here. Any non-null
                                    // token goes to ReadGradientStops, the same reader the
                                    // gradient and gradient-path populators use for their stops.
                                    b.Items = ReadGradientStops(a, c);
                                }

                                break;
                            case "type":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Alignment = null;
                                }
                                else
                                {
                                    // The type member is delegated to
                                    // StyleJsonReader.ReadBrushSubType, and its result is stored
                                    // in Alignment. A JSON null clears Alignment without calling
                                    // it.
                                    b.Alignment = StyleJsonReader.ReadBrushSubType(a, c);
                                }

                                break;
                            default:
                                c.SkipUnknownProperty("SjsBrushChoice", text3, a);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (a.Read());
        }

        /// <summary>
        /// Reads one pattern-fill object into a new ShapeGeometry, or returns null for a
        /// non-object, with PopulatePatternFillBrush filling the members between the depth
        /// captures.
        /// </summary>
        private static WorksheetStyles.ShapeGeometry ReadPatternFillBrush(JsonReader a, UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsPatternFillBrush", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            WorksheetStyles.ShapeGeometry obj = new WorksheetStyles.ShapeGeometry();
            int num = a.Depth;
            if (!a.Read())
            {
                throw b.CreateException("Error reading from JsonReader. File was truncated.");
            }

            PopulatePatternFillBrush(a, obj, b);
            if (a.Depth != num)
            {
                throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return obj;
        }

        /// <summary>
        /// Maps type to Size, patternColor to Caption and backgroundColor to Note. Any other member
        /// is skipped through the handler.
        /// </summary>
        private static void PopulatePatternFillBrush(JsonReader a, WorksheetStyles.ShapeGeometry b, UnknownValueHandler c)
        {
            do
            {
                switch (a.TokenType)
                {
                    case JsonToken.PropertyName:
                        string text3 = (string)a.Value;
                        switch (text3)
                        {
                            case "type":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Size = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsPatternFillBrush", text3, a);
                                }
                                else
                                {
                                    // type is converted to a double, so it must arrive as a number
                                    // such as 3 (stored as 3.0) or a numeric string. A name such
                                    // as "solid" throws FormatException.
                                    b.Size = Convert.ToDouble(a.Value);
                                }

                                break;
                            case "patternColor":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Caption = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsPatternFillBrush", text3, a);
                                }
                                else
                                {
                                    // patternColor is kept as text in Caption, just as the brush
                                    // populator keeps it in Title.
                                    b.Caption = Convert.ToString(a.Value);
                                }

                                break;
                            case "backgroundColor":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Note = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsPatternFillBrush", text3, a);
                                }
                                else
                                {
                                    b.Note = Convert.ToString(a.Value);
                                }

                                break;
                            default:
                                c.SkipUnknownProperty("SjsPatternFillBrush", text3, a);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (a.Read());
        }

        /// <summary>
        /// Reads one gradient-fill object into a new GroupedItems, or returns null for a
        /// non-object, using the same entry and exit checks as the other readers.
        /// </summary>
        private static WorksheetStyles.GroupedItems ReadGradientFillBrush(JsonReader a, UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsGradientFillBrush", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            WorksheetStyles.GroupedItems obj = new WorksheetStyles.GroupedItems();
            int num = a.Depth;
            if (!a.Read())
            {
                throw b.CreateException("Error reading from JsonReader. File was truncated.");
            }

            PopulateGradientFillBrush(a, obj, b);
            if (a.Depth != num)
            {
                throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return obj;
        }

        /// <summary>
        /// Maps degree to Weight and stops to Entries. Every other member, including a type member,
        /// is skipped through the handler.
        /// </summary>
        private static void PopulateGradientFillBrush(JsonReader a, WorksheetStyles.GroupedItems b, UnknownValueHandler c)
        {
            do
            {
                switch (a.TokenType)
                {
                    case JsonToken.PropertyName:
                        string text3 = (string)a.Value;
                        switch (text3)
                        {
                            case "degree":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Weight = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsGradientFillBrush", text3, a);
                                }
                                else
                                {
                                    b.Weight = Convert.ToDouble(a.Value);
                                }

                                break;
                            case "stops":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Entries = null;
                                }
                                else
                                {
                                    // A non-null stops value is read by ReadGradientStops, which
                                    // consumes it before the loop's Read moves on to the next
                                    // member.
                                    b.Entries = ReadGradientStops(a, c);
                                }

                                break;
                            default:
                                c.SkipUnknownProperty("SjsGradientFillBrush", text3, a);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (a.Read());
        }

        /// <summary>
        /// Reads one gradient-path object into a new LayoutSettings, or returns null for a
        /// non-object, with PopulateGradientPathFillBrush filling the members.
        /// </summary>
        private static WorksheetStyles.LayoutSettings ReadGradientPathFillBrush(JsonReader a, UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsGradientPathFillBrush", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            WorksheetStyles.LayoutSettings obj = new WorksheetStyles.LayoutSettings();
            int num = a.Depth;
            if (!a.Read())
            {
                throw b.CreateException("Error reading from JsonReader. File was truncated.");
            }

            PopulateGradientPathFillBrush(a, obj, b);
            if (a.Depth != num)
            {
                throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return obj;
        }

        /// <summary>
        /// Maps type to Text, left to Left, right to Top, top to Width, bottom to Height and stops
        /// to Segments. Unknown members are skipped through the handler.
        /// </summary>
        private static void PopulateGradientPathFillBrush(JsonReader a, WorksheetStyles.LayoutSettings b, UnknownValueHandler c)
        {
            do
            {
                switch (a.TokenType)
                {
                    case JsonToken.PropertyName:
                        string text3 = (string)a.Value;
                        switch (text3)
                        {
                            case "type":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Text = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsGradientPathFillBrush", text3, a);
                                }
                                else
                                {
                                    // Here type is stored as text, unlike the pattern-fill
                                    // populator, which converts its type member to a double.
                                    b.Text = Convert.ToString(a.Value);
                                }

                                break;
                            case "left":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Left = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsGradientPathFillBrush", text3, a);
                                }
                                else
                                {
                                    b.Left = Convert.ToDouble(a.Value);
                                }

                                break;
                            case "right":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Top = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsGradientPathFillBrush", text3, a);
                                }
                                else
                                {
                                    // The right value is stored in Top, as a double converted the
                                    // same way as left.
                                    b.Top = Convert.ToDouble(a.Value);
                                }

                                break;
                            case "top":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Width = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsGradientPathFillBrush", text3, a);
                                }
                                else
                                {
                                    // The top value is stored in Width, and bottom below is stored
                                    // in Height.
                                    b.Width = Convert.ToDouble(a.Value);
                                }

                                break;
                            case "bottom":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Height = null;
                                }
                                else if (a.TokenType == JsonToken.Date || a.TokenType == JsonToken.Bytes)
                                {
                                    c.SkipUnknownValue("SjsGradientPathFillBrush", text3, a);
                                }
                                else
                                {
                                    b.Height = Convert.ToDouble(a.Value);
                                }

                                break;
                            case "stops":
                                if (!a.Read())
                                {
                                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (a.TokenType == JsonToken.Null)
                                {
                                    b.Segments = null;
                                }
                                else
                                {
                                    // A non-null stops value goes to ReadGradientStops, the same
                                    // reader the brush and gradient populators use.
                                    b.Segments = ReadGradientStops(a, c);
                                }

                                break;
                            default:
                                c.SkipUnknownProperty("SjsGradientPathFillBrush", text3, a);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (a.Read());
        }

        /// <summary>
        /// Reads one gradient-stop object into a new DataPoint, or returns null for a non-object.
        /// Unlike the other readers, it passes the members to ReadGradientStopContent.
        /// </summary>
        private static WorksheetStyles.DataPoint ReadLosslessGradientStop(JsonReader a, UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None)
            {
                a.Read();
            }

            if (a.TokenType != JsonToken.StartObject)
            {
                b.SkipUnknownValue("SjsLosslessGradientStop", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
                return null;
            }

            WorksheetStyles.DataPoint obj = new WorksheetStyles.DataPoint();
            int num = a.Depth;
            if (!a.Read())
            {
                throw b.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // ReadGradientStopContent must leave the reader on this object's EndObject for the
            // depth check below to pass.
            ReadGradientStopContent(a, obj, b);
            if (a.Depth != num)
            {
                throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return obj;
        }
    }
}
