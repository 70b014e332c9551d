/*
 * Reads style JSON from a Newtonsoft JsonReader in one forward pass and fills WorksheetStyles and
 * Styles records from it. Each Read method checks that the reader is on a StartObject, or a
 * StartArray for the number-format list. It creates the record, records the reader depth and steps
 * inside. It then hands off to the matching Populate loop and, when that loop returns, checks that
 * the reader is back at the recorded depth. The Populate loops switch on property names, convert
 * scalar values with Convert, and pass nested values to readers such as ReadLosslessGradientStops
 * or ReadBrushSubType. Anything they do not expect goes to the UnknownValueHandler. The reader is
 * the only shared state: on success each Read method leaves it on the closing token of the value
 * it consumed, and the caller's next Read moves on from there.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
#pragma warning disable
namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class StyleJsonReader
    {
        /// <summary>
        /// Fills a StyleRecord from the properties of one JSON object. The reader must already be
        /// past StartObject, on the first PropertyName or on EndObject. Four known names map to
        /// Value, Type, Version and Name. Unlike the other Populate loops, every other property is
        /// kept whole in Extra instead of being skipped. An empty object returns on the first pass
        /// and leaves target untouched.
        /// </summary>
        private static void ReadFormatterChoice(JsonReader reader, WorksheetStyles.StyleRecord target, UnknownValueHandler handler)
        {
            // A do/while is used because the caller has already moved onto the first token, so the
            // current token must be handled before Read advances.
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        // For a PropertyName token Newtonsoft stores the name as a string in
                        // Value, which makes this cast valid.
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "customerCultureName":
                                // Moves from the name to its value. A false Read means the input
                                // ended between a name and its value, and this is reported as
                                // truncation.
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // Three outcomes. JSON null clears Value. A nested object or array
                                // is handed to the handler and Value keeps what it held. Any other
                                // scalar becomes text through Convert.ToString, so the number 12
                                // becomes "12" and true becomes "True".
                                if (reader.TokenType == JsonToken.Null)
                                    target.Value = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsFormatterChoice", propertyName, reader);
                                else
                                    target.Value = Convert.ToString(reader.Value);
                                break;
                            // cultureName fills Type using the same null, container and scalar
                            // rule.
                            case "cultureName":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Type = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsFormatterChoice", propertyName, reader);
                                else
                                    target.Type = Convert.ToString(reader.Value);
                                break;
                            // typeName fills Version using the same three-way rule.
                            case "typeName":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Version = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsFormatterChoice", propertyName, reader);
                                else
                                    target.Version = Convert.ToString(reader.Value);
                                break;
                            // formatCached fills Name using the same three-way rule.
                            case "formatCached":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Name = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsFormatterChoice", propertyName, reader);
                                else
                                    target.Name = Convert.ToString(reader.Value);
                                break;
                            default:
                                // Unknown names still need this Read. JToken.ReadFrom loads the
                                // token the reader is on, along with all children of an object or
                                // array, and leaves the reader on that value's last token for the
                                // loop's next Read.
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // Extra is created only when the first unknown property appears,
                                // so a record with only known names keeps Extra as it was.
                                target.Extra = (target.Extra ?? new JObject());
                                // JObject.Add throws if the name is already present. A property
                                // repeated among the unknown names, as in {"x":1,"x":2}, fails
                                // here instead of being overwritten.
                                target.Extra.Add(propertyName, JToken.ReadFrom(reader));
                                break;
                        }
                        break;
                    // Returning on EndObject leaves the reader on it, which is the position
                    // callers expect when they compare depths.
                    case JsonToken.EndObject:
                        return;
                    default:
                        // At this level only a name or the closing brace is valid. Any other
                        // token, such as a bare value where a name should be, means the reader is
                        // out of step with the object, so it is fatal.
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads one line-border object into an IndexedValue, with color as text in Text and style
        /// as a number in Index. When the current value is not an object, the handler is given it
        /// and null is returned, so a string or array here yields no border instead of an error.
        /// </summary>
        private static WorksheetStyles.IndexedValue ReadLineBorder(JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has not started is on None, and one Read brings it to the first token.
            // The result of that Read is not checked, so an empty input reaches the StartObject
            // test below and is handled as an unknown value.
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtLosslessLineBorder", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            WorksheetStyles.IndexedValue result = new WorksheetStyles.IndexedValue();
            // The depth is taken while on StartObject. Newtonsoft gives the matching EndObject the
            // same depth, so the check below confirms Populate stopped on this object's own end.
            // For a top-level object both are 0 and its properties are at depth 1.
            int depth = reader.Depth;
            // Steps past StartObject, because Populate expects to start on the first property or
            // on EndObject.
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateLineBorder(reader, result, handler);
            // A mismatch means Populate stopped somewhere other than this object's EndObject, for
            // example because its loop ended on a failed Read.
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Same loop shape as ReadFormatterChoice. Here unknown properties are not stored: they go
        /// to SkipUnknownProperty while the reader is still on the name.
        /// </summary>
        private static void PopulateLineBorder(JsonReader reader, WorksheetStyles.IndexedValue target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "color":
                                // color is kept as text in Text. A nested object or array is
                                // skipped and leaves Text unchanged.
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Text = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsCtLosslessLineBorder", propertyName, reader);
                                else
                                    target.Text = Convert.ToString(reader.Value);
                                break;
                            case "style":
                                // style is read as a nullable int in Index.
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // JSON null clears Index. A scalar goes through Convert.ToInt32,
                                // which rounds a fraction to the nearest even integer (2.5 gives
                                // 2, 3.5 gives 4) and parses a numeric string such as "7". It
                                // throws for non-numeric text or for a value outside the int
                                // range.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Index = new int?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsCtLosslessLineBorder", propertyName, reader);
                                else
                                    target.Index = new int?(Convert.ToInt32(reader.Value));
                                break;
                            default:
                                // This branch does not Read before the call. The loop's next Read
                                // moves on from wherever the handler leaves the reader, so the
                                // handler must deal with both the name and its value.
                                handler.SkipUnknownProperty("SjsCtLosslessLineBorder", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a label-options object into a NamedEffect with the same None, StartObject, depth
        /// and Populate sequence as ReadLineBorder. A non-object value is skipped and gives null.
        /// </summary>
        public static WorksheetStyles.NamedEffect ReadLabelOptions(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtLosslessLabelOptions", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            WorksheetStyles.NamedEffect result = new WorksheetStyles.NamedEffect();
            // The depth of StartObject matches the depth of its EndObject, so equality after
            // Populate shows the whole object was consumed.
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateLabelOptions(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Maps alignment to Level, visibility to Decoration, font to Fill, foreColor to Name and
        /// margin to Description. Every other name is passed to SkipUnknownProperty.
        /// </summary>
        private static void PopulateLabelOptions(JsonReader reader, WorksheetStyles.NamedEffect target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "alignment":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // alignment uses Convert.ToInt32, so 1.5 rounds to 2 and "3"
                                // parses to 3. JSON null clears Level, and an object or array
                                // leaves it unchanged.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Level = new int?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsCtLosslessLabelOptions", propertyName, reader);
                                else
                                    target.Level = new int?(Convert.ToInt32(reader.Value));
                                break;
                            case "visibility":
                                // visibility is not type-checked here. Any non-null token,
                                // container or scalar, is passed to ReadInteger with the reader on
                                // it, and the result is stored in Decoration.
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Decoration = null;
                                else
                                    target.Decoration = ReadInteger(reader, handler);
                                break;
                            case "font":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // font is turned into text first, so a number such as 12 becomes
                                // "12". The text is then passed to FontConverter through the
                                // shared ValueConverter instance, and the resulting Styles.FontKey
                                // is stored in Fill.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Fill = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsCtLosslessLabelOptions", propertyName, reader);
                                else
                                    target.Fill = ValueConverter<string, Styles.FontKey, FontConverter>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            case "foreColor":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // foreColor is kept as text in Name.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Name = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsCtLosslessLabelOptions", propertyName, reader);
                                else
                                    target.Name = Convert.ToString(reader.Value);
                                break;
                            case "margin":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // margin is kept as text in Description, so a numeric margin such
                                // as 4 is stored as "4" and not as a number.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Description = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsCtLosslessLabelOptions", propertyName, reader);
                                else
                                    target.Description = Convert.ToString(reader.Value);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtLosslessLabelOptions", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a brush object into a DrawingStyle. Colors become text, the four sides and degree
        /// become nullable doubles, stops go through ReadLosslessGradientStops and type goes
        /// through ReadBrushSubType. A non-object value is skipped and gives null.
        /// </summary>
        internal static WorksheetStyles.DrawingStyle ReadBrush(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsBrushChoice", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            WorksheetStyles.DrawingStyle result = new WorksheetStyles.DrawingStyle();
            // Depth is recorded on StartObject so the check below can confirm that nested stops or
            // type values were fully consumed and the reader is on this brush's own EndObject.
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateBrush(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Field targets come from this switch alone. patternColor goes to Title, backgroundColor
        /// to Source and degree to Scale. left, right, top and bottom go to OffsetX, OffsetY,
        /// Opacity and Rotation respectively.
        /// </summary>
        private static void PopulateBrush(JsonReader reader, WorksheetStyles.DrawingStyle target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "patternColor":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // patternColor is stored as text in Title. JSON null clears it,
                                // and a container is skipped and leaves it unchanged.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Title = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsBrushChoice", propertyName, reader);
                                else
                                    target.Title = Convert.ToString(reader.Value);
                                break;
                            case "backgroundColor":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // backgroundColor is stored as text in Source under the same rule.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Source = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsBrushChoice", propertyName, reader);
                                else
                                    target.Source = Convert.ToString(reader.Value);
                                break;
                            case "degree":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Scale = new double?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsBrushChoice", propertyName, reader);
                                else
                                    target.Scale = new double?(Convert.ToDouble(reader.Value));
                                break;
                            case "left":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // left fills OffsetX as a double. An absent property leaves it
                                // untouched, while an explicit null sets it to an empty double?.
                                if (reader.TokenType == JsonToken.Null)
                                    target.OffsetX = new double?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsBrushChoice", propertyName, reader);
                                else
                                    target.OffsetX = new double?(Convert.ToDouble(reader.Value));
                                break;
                            case "right":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // right fills OffsetY with the same conversion.
                                if (reader.TokenType == JsonToken.Null)
                                    target.OffsetY = new double?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsBrushChoice", propertyName, reader);
                                else
                                    target.OffsetY = new double?(Convert.ToDouble(reader.Value));
                                break;
                            case "top":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // top fills Opacity with the same conversion.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Opacity = new double?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsBrushChoice", propertyName, reader);
                                else
                                    target.Opacity = new double?(Convert.ToDouble(reader.Value));
                                break;
                            case "bottom":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // bottom fills Rotation with the same conversion.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Rotation = new double?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsBrushChoice", propertyName, reader);
                                else
                                    target.Rotation = new double?(Convert.ToDouble(reader.Value));
                                break;
                            case "stops":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // Only null is checked here. Any other token, including a scalar,
                                // is passed to ReadLosslessGradientStops with the reader on it,
                                // and its result is stored in Items.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Items = null;
                                else
                                    target.Items = ReadLosslessGradientStops(reader, handler);
                                break;
                            case "type":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // type is handled like stops: null clears Alignment, and anything
                                // else goes to ReadBrushSubType without a container check at this
                                // level.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Alignment = null;
                                else
                                    target.Alignment = ReadBrushSubType(reader, handler);
                                break;
                            default:
                                // Names outside the ten above are passed to SkipUnknownProperty
                                // with the reader still on the name.
                                handler.SkipUnknownProperty("SjsBrushChoice", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a pattern-fill object into a ShapeGeometry. type is numeric here and goes to Size,
        /// while the two colors go to Caption and Note. A non-object value is skipped and gives
        /// null.
        /// </summary>
        private static WorksheetStyles.ShapeGeometry ReadPatternFillBrush(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsPatternFillBrush", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            WorksheetStyles.ShapeGeometry result = new WorksheetStyles.ShapeGeometry();
            // The depth of StartObject is compared with the depth of the token Populate ends on.
            // Both are equal only when it ends on this object's EndObject.
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulatePatternFillBrush(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        private static void PopulatePatternFillBrush(JsonReader reader, WorksheetStyles.ShapeGeometry target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "type":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Size = new double?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsPatternFillBrush", propertyName, reader);
                                else
                                    target.Size = new double?(Convert.ToDouble(reader.Value));
                                break;
                            case "patternColor":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // patternColor is stored as text in Caption. A container is
                                // skipped and leaves Caption unchanged.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Caption = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsPatternFillBrush", propertyName, reader);
                                else
                                    target.Caption = Convert.ToString(reader.Value);
                                break;
                            case "backgroundColor":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // backgroundColor is stored as text in Note under the same rule.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Note = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsPatternFillBrush", propertyName, reader);
                                else
                                    target.Note = Convert.ToString(reader.Value);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsPatternFillBrush", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a gradient-fill object into a GroupedItems, with degree as Weight and the stop
        /// list as Entries. A non-object value is skipped and gives null.
        /// </summary>
        private static WorksheetStyles.GroupedItems ReadGradientFillBrush(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsGradientFillBrush", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            WorksheetStyles.GroupedItems result = new WorksheetStyles.GroupedItems();
            int depth = reader.Depth;
            // A false Read right after StartObject means the input ended inside the brace, so it
            // is reported as truncation.
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateGradientFillBrush(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        private static void PopulateGradientFillBrush(JsonReader reader, WorksheetStyles.GroupedItems target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "degree":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // degree becomes a nullable double, so 90 stores 90.0. JSON null
                                // clears Weight, and a container leaves it unchanged.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Weight = new double?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsGradientFillBrush", propertyName, reader);
                                else
                                    target.Weight = new double?(Convert.ToDouble(reader.Value));
                                break;
                            case "stops":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // stops passes every non-null token to ReadLosslessGradientStops.
                                // A null stops value sets Entries to null, which differs from an
                                // empty list the reader might return.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Entries = null;
                                else
                                    target.Entries = ReadLosslessGradientStops(reader, handler);
                                break;
                            default:
                                // Names other than degree and stops are passed to
                                // SkipUnknownProperty.
                                handler.SkipUnknownProperty("SjsGradientFillBrush", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a gradient-path fill object into a LayoutSettings, with type as text and the four
        /// sides and stops in separate fields. A non-object value is skipped and gives null.
        /// </summary>
        private static WorksheetStyles.LayoutSettings ReadGradientPathFillBrush(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsGradientPathFillBrush", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            WorksheetStyles.LayoutSettings result = new WorksheetStyles.LayoutSettings();
            // The depth recorded here must equal the depth after Populate. Nested stops are
            // deeper, so stopping inside them would fail the check.
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateGradientPathFillBrush(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        private static void PopulateGradientPathFillBrush(JsonReader reader, WorksheetStyles.LayoutSettings target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // The mapping is type to Text, left to Left, right to Top, top to Width,
                        // bottom to Height and stops to Segments.
                        switch (propertyName)
                        {
                            case "type":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // Here type is kept as text, so a number 3 is stored as "3",
                                // unlike the numeric type of the pattern-fill brush.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Text = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsGradientPathFillBrush", propertyName, reader);
                                else
                                    target.Text = Convert.ToString(reader.Value);
                                break;
                            case "left":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Left = new double?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsGradientPathFillBrush", propertyName, reader);
                                else
                                    target.Left = new double?(Convert.ToDouble(reader.Value));
                                break;
                            case "right":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // right is stored in Top as a double under the same null and
                                // container rule.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Top = new double?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsGradientPathFillBrush", propertyName, reader);
                                else
                                    target.Top = new double?(Convert.ToDouble(reader.Value));
                                break;
                            case "top":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // top is stored in Width as a double under the same rule.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Width = new double?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsGradientPathFillBrush", propertyName, reader);
                                else
                                    target.Width = new double?(Convert.ToDouble(reader.Value));
                                break;
                            case "bottom":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // bottom is stored in Height as a double under the same rule.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Height = new double?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsGradientPathFillBrush", propertyName, reader);
                                else
                                    target.Height = new double?(Convert.ToDouble(reader.Value));
                                break;
                            case "stops":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // stops passes any non-null token to ReadLosslessGradientStops and
                                // stores the result in Segments.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Segments = null;
                                else
                                    target.Segments = ReadLosslessGradientStops(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsGradientPathFillBrush", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads one gradient stop object into a DataPoint, with color as text in Label and
        /// position as a double in Value. A non-object value is skipped and gives null.
        /// </summary>
        internal static WorksheetStyles.DataPoint ReadGradientStop2(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsLosslessGradientStop", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            WorksheetStyles.DataPoint result = new WorksheetStyles.DataPoint();
            int depth = reader.Depth;
            // Steps from StartObject onto the first property, or onto EndObject for {}, which
            // gives a DataPoint with no fields set.
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateGradientStop(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        private static void PopulateGradientStop(JsonReader reader, WorksheetStyles.DataPoint target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "color":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // color is stored as text in Label. A nested object or array is
                                // skipped and leaves Label unchanged.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Label = null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsLosslessGradientStop", propertyName, reader);
                                else
                                    target.Label = Convert.ToString(reader.Value);
                                break;
                            case "position":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // A position of 0.25 stores 0.25 and an integer 1 stores 1.0. An
                                // absent position leaves Value untouched, while an explicit null
                                // sets it to an empty double?.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Value = new double?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsLosslessGradientStop", propertyName, reader);
                                else
                                    target.Value = new double?(Convert.ToDouble(reader.Value));
                                break;
                            default:
                                // Any other property of a stop is passed to SkipUnknownProperty
                                // with the reader on its name.
                                handler.SkipUnknownProperty("SjsLosslessGradientStop", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a JSON array of number-format strings into a list of GridSettings, with one entry
        /// per element so indexes match the source array. Unlike the object readers, this one
        /// checks the first Read and reports empty input as truncation. A non-array value is
        /// skipped and gives null, while [] gives an empty list.
        /// </summary>
        private static IReadOnlyList<Styles.GridSettings> ReadNumberFormatList(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsNumberFormat", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<Styles.GridSettings> result = new List<Styles.GridSettings>();
            // StartArray and its matching EndArray share a depth, so the later comparison confirms
            // the loop ended on this array's own closing bracket.
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // Populate must start on the first element, or on EndArray for an empty array, which
            // is why the Read above steps past StartArray.
            PopulateNumberFormatList(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Walks the elements until EndArray, adding one item for every element token. The list is
        /// filled in place and no item is removed, so order follows the JSON.
        /// </summary>
        private static void PopulateNumberFormatList(JsonReader reader, List<Styles.GridSettings> target, UnknownValueHandler handler)
        {
            do
            {
                Styles.GridSettings item;
                switch (reader.TokenType)
                {
                    // Only string elements reach ReadNumberFormat, which is called with the reader
                    // on the string token.
                    case JsonToken.String:
                        item = ReadNumberFormat(reader, handler);
                        break;
                    case JsonToken.Null:
                        // A JSON null element is kept as a null entry, so the count still matches
                        // the array length.
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        // Numbers, booleans, objects and arrays are handed to the handler but
                        // still add a null. For example, ["0.00", null, 5] gives three entries: a
                        // format, null and null.
                        handler.SkipUnknownValue("IReadOnlyListOfSjsNumberFormat", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }
                // Every token other than EndArray adds exactly one entry, so the list length
                // equals the number of elements read.
                target.Add(item);
            } while (reader.Read());
        }
    }
}
