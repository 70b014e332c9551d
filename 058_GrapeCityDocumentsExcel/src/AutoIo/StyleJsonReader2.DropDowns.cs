/*
 * Reads the drop-down, drop-down option, list-item and list-options parts of a style's JSON from a
 * forward-only Newtonsoft JsonReader, and fills StyleEntry2, CellStyleData2, NestedStyleItem and
 * StyleItem objects. Each entry method first checks that the reader sits on a StartObject and
 * records that token's depth. It then steps onto the first property and hands off to a property
 * loop, and afterwards checks that the reader ended on the matching EndObject at the same depth.
 * The loops switch on property names and store scalars through System.Convert. Nested values go to
 * StyleJsonReader helpers or to ReadDropDownOption. Unknown names and misplaced containers go to
 * the UnknownValueHandler, which also builds the exceptions thrown for broken input.
 * ReadDropDownProperties calls ReadDropDownOption for "option", so a drop-down and its option
 * object are read in one nested pass over the same reader.
 */
using Newtonsoft.Json;
using System;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.AutoIo.Styles;
#nullable enable
#pragma warning disable CS1591
namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class StyleJsonReader2
    {
        /// <summary>
        /// Reads one drop-down object starting at the reader's current token and returns it as a
        /// StyleEntry2. On return the reader rests on the object's own EndObject, so the caller's
        /// next Read moves past the whole value. A value that is not an object goes to the handler
        /// and null comes back instead of an entry, so callers must cope with null even though the
        /// return type is declared non-nullable.
        /// </summary>
        public static StyleEntry2 ReadDropDown(JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has not read any token yet reports None, and one Read moves it onto
            // the first token, so a freshly created reader can be passed straight in as well as
            // one already positioned on a value.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // Anything but an object, such as a string, number, boolean, null or array, is
            // reported under the context name SjsDropDown, with the start-object marker as the
            // expected shape, and the handler is given the reader itself.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsDropDown", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                // The null-forgiving operator only silences the nullable warning; the caller
                // really receives null here.
                return null!;
            }
            // Worked example, for input {"type":2,"submitCommand":"go"} at depth 0. The reader
            // steps onto PropertyName type, and the loop stores Indent = 2 and then Text = "go".
            // It then reads EndObject at depth 0 and returns, the depth check passes, and this
            // entry is returned.
            var result = new StyleEntry2();
            // Newtonsoft gives a StartObject and its matching EndObject the same Depth, while
            // tokens inside are one deeper. For example, an object opened at depth 2 has its
            // property names at depth 3 and closes at depth 2, and the check after the property
            // loop relies on exactly that.
            int depth = reader.Depth;
            // Steps from StartObject onto the first PropertyName, or straight onto EndObject for
            // an empty object. A false result means no further token could be read after the
            // opening brace.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // The property loop returns with the reader on the EndObject where it stopped, and
            // that is the token the depth check below inspects.
            ReadDropDownProperties(reader, result, handler);
            // If the loop stopped on any token other than this object's own EndObject, the depth
            // differs and the read fails with an exception instead of returning the partly filled
            // entry.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            // An empty object {} still yields a new entry, with nothing assigned to it by this
            // reader.
            return result;
        }
        /// <summary>
        /// Walks the properties of one drop-down object, from the current token up to its
        /// EndObject, and writes into target. It expects to start on a PropertyName or EndObject,
        /// as ReadDropDown leaves it. Each case leaves the reader on the last token of its value,
        /// so the loop's Read lands on the next property name. A property that appears twice is
        /// assigned twice, and the later value wins.
        /// </summary>
        private static void ReadDropDownProperties(JsonReader reader, StyleEntry2 target, UnknownValueHandler handler)
        {
            // A do-while is used so that the token already under the reader is handled before any
            // Read; a plain while loop would skip the first property.
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        // The Value of a PropertyName token is the name as a string, so the cast
                        // holds. Names are matched case-sensitively by the switch below.
                        string pn = (string)reader.Value!;
                        switch (pn)
                        {
                            // The JSON type value is stored in Indent as an Int32. Convert.ToInt32
                            // rounds a JSON float to the nearest integer with ties to even, so 2.5
                            // becomes 2 and 3.5 becomes 4. A numeric string such as "3" is parsed,
                            // while a non-numeric string or a number outside the Int32 range
                            // throws out of this method.
                            case "type":
                                // Moves from the property name onto its value; false means the
                                // input ended between the name and its value.
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // An explicit JSON null clears the member. This also undoes a
                                // value set by an earlier duplicate of the same property.
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Indent = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    // An object or array where a scalar is expected goes to the
                                    // handler under this property's name, and Indent keeps
                                    // whatever it held before. The loop then continues from
                                    // wherever the handler leaves the reader.
                                    handler.SkipUnknownValue("SjsDropDown", pn, reader);
                                }
                                else
                                {
                                    target.Indent = Convert.ToInt32(reader.Value);
                                }
                                break;
                            // submitCommand is stored in Text. Convert.ToString turns any scalar
                            // into text, so a number 5 becomes "5" and a boolean true becomes
                            // "True".
                            case "submitCommand":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Text = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDown", pn, reader);
                                }
                                else
                                {
                                    target.Text = Convert.ToString(reader.Value);
                                }
                                break;
                            // option holds a nested object, which is read into a CellStyleData2
                            // and stored in Alignment. There is no object or array test here
                            // because ReadDropDownOption makes its own: for a non-object value it
                            // calls the handler and returns null. Alignment therefore ends up null
                            // in that case, just as it does for a JSON null.
                            case "option":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Alignment = null;
                                }
                                else
                                {
                                    // The reader is on the option's StartObject.
                                    // ReadDropDownOption returns with it on the matching
                                    // EndObject, which is the last token of this value, so the
                                    // outer loop resumes correctly.
                                    target.Alignment = ReadDropDownOption(reader, handler);
                                }
                                break;
                            // Unrecognised names go to the handler with the SjsDropDown context,
                            // and the reader is still on the property name. After the handler
                            // returns, the loop's Read must land on the next property or on the
                            // closing EndObject for parsing to go on.
                            default:
                                handler.SkipUnknownProperty("SjsDropDown", pn, reader);
                                break;
                        }
                        break;
                    // Reaching EndObject ends the object. Returning here, without another Read,
                    // leaves the reader on it for the depth check in ReadDropDown.
                    case JsonToken.EndObject:
                        return;
                    // Any other token at property level, such as a bare value or an EndArray,
                    // means the reader is not where the loop expects, and parsing stops with an
                    // exception.
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads one drop-down option object into a CellStyleData2, using the same entry steps as
        /// ReadDropDown. It advances a fresh reader, reports non-objects through the handler and
        /// returns null for them, records the depth, steps inside, runs the property loop, and
        /// confirms the reader ended on the matching EndObject. It is called from the option case
        /// of ReadDropDownProperties, where the reader already sits on the option's first token.
        /// </summary>
        internal static CellStyleData2 ReadDropDownOption(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                // A non-object is reported under SjsDropDownOption. The null that follows is what
                // the option case stores in Alignment.
                handler.SkipUnknownValue("SjsDropDownOption", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null!;
            }
            var result = new CellStyleData2();
            // This is the depth of the option's own StartObject. Under a drop-down opened at depth
            // d, the option name sits at d+1, this StartObject is also at d+1, and the option's
            // properties sit at d+2.
            int depth = reader.Depth;
            // Moves inside the option object onto its first property or directly onto its
            // EndObject when the option is empty.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadDropDownOptionProperties(reader, result, handler);
            // This is the same end-position check as in ReadDropDown, so a malformed option fails
            // here before the outer drop-down loop reads any further.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Fills target from the properties of one option object. Most JSON names are stored into a
        /// CellStyleData2 member with a different name, for example colorBlockSize into FontSize
        /// and key into Hyperlink. Scalars go through System.Convert, enum codes through a
        /// NullableEnumConverter, and structured values through StyleJsonReader helpers. Each case
        /// ends with the reader on the final token of its value.
        /// </summary>
        private static void ReadDropDownOptionProperties(JsonReader reader, CellStyleData2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string pn = (string)reader.Value!;
                        switch (pn)
                        {
                            // colorBlockSize is stored in FontSize as a double, so an integer
                            // token such as 12 becomes 12.0. A string token is parsed by Convert
                            // using the current culture's number format.
                            case "colorBlockSize":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // A JSON null clears FontSize, and an object or array below leaves
                                // it unchanged; every scalar option property uses this same
                                // three-way split.
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.FontSize = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.FontSize = Convert.ToDouble(reader.Value);
                                }
                                break;
                            // groups is read by StyleJsonReader.ReadDropDownGroups into TabStops.
                            // The reader is handed over on the value's first token, and the helper
                            // decides what to do with a value of the wrong shape.
                            case "groups":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.TabStops = null;
                                }
                                else
                                {
                                    target.TabStops = StyleJsonReader.ReadDropDownGroups(reader, handler);
                                }
                                break;
                            // showTime is stored in Italic as a bool. Convert.ToBoolean accepts a
                            // JSON boolean directly. It accepts a string only if it reads true or
                            // false, ignoring case, and any other string throws. A number counts
                            // as true when it is non-zero, so 0 gives false and 7 gives true.
                            case "showTime":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Italic = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.Italic = Convert.ToBoolean(reader.Value);
                                }
                                break;
                            // calendarPage is first converted to an Int32, with the same rounding
                            // and overflow rules as the type property. It is then passed through
                            // the NullableEnumConverter for DatePart, and the resulting DatePart?
                            // is stored in HorizontalAlignment.
                            case "calendarPage":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.HorizontalAlignment = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    // The Int32 is converted before the converter runs, so a JSON
                                    // float such as 1.5 reaches the converter as 2 because of the
                                    // ties-to-even rounding.
                                    target.HorizontalAlignment = ValueConverter<int?, DatePart?, NullableEnumConverter<DatePart>>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
                                }
                                break;
                            // startDay goes through the WeekStartDay converter into
                            // VerticalAlignment, in the same two steps as calendarPage.
                            case "startDay":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.VerticalAlignment = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.VerticalAlignment = ValueConverter<int?, WeekStartDay?, NullableEnumConverter<WeekStartDay>>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
                                }
                                break;
                            // max, min and step each take a value that is handed, in whatever
                            // shape, to StyleJsonReader.ReadDoubleOrTimePickerValue, so these
                            // cases skip the object or array test. max lands in LeftBorder, min in
                            // RightBorder and step in TopBorder.
                            case "max":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.LeftBorder = null;
                                }
                                else
                                {
                                    target.LeftBorder = StyleJsonReader.ReadDoubleOrTimePickerValue(reader, handler);
                                }
                                break;
                            // min uses the same helper as max, with the result stored in
                            // RightBorder.
                            case "min":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.RightBorder = null;
                                }
                                else
                                {
                                    target.RightBorder = StyleJsonReader.ReadDoubleOrTimePickerValue(reader, handler);
                                }
                                break;
                            // step uses the same helper again, with the result stored in
                            // TopBorder.
                            case "step":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.TopBorder = null;
                                }
                                else
                                {
                                    target.TopBorder = StyleJsonReader.ReadDoubleOrTimePickerValue(reader, handler);
                                }
                                break;
                            // formatString is kept as text in NumberFormat. A numeric token would
                            // be stored in its Convert.ToString form, so 0 becomes "0".
                            case "formatString":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.NumberFormat = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.NumberFormat = Convert.ToString(reader.Value);
                                }
                                break;
                            // height is stored in Rotation as a double, using the same conversion
                            // as colorBlockSize.
                            case "height":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Rotation = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.Rotation = Convert.ToDouble(reader.Value);
                                }
                                break;
                            // startYear and stopYear are stored as doubles in MarginLeft and
                            // MarginRight, so a JSON integer 10 is kept as 10.0.
                            case "startYear":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.MarginLeft = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.MarginLeft = Convert.ToDouble(reader.Value);
                                }
                                break;
                            case "stopYear":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.MarginRight = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.MarginRight = Convert.ToDouble(reader.Value);
                                }
                                break;
                            // text in an option is kept in Prefix. The list-item reader below maps
                            // the same JSON name to a different member.
                            case "text":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Prefix = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.Prefix = Convert.ToString(reader.Value);
                                }
                                break;
                            // layout is read by StyleJsonReader.ReadDropDownLayout and stored in
                            // Color. ReadListItemProperties calls the same helper but stores the
                            // result in Border.
                            case "layout":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Color = null;
                                }
                                else
                                {
                                    target.Color = StyleJsonReader.ReadDropDownLayout(reader, handler);
                                }
                                break;
                            // multiSelect is stored in Locked as a bool, following the
                            // Convert.ToBoolean rules described for showTime.
                            case "multiSelect":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Locked = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.Locked = Convert.ToBoolean(reader.Value);
                                }
                                break;
                            // valueType is converted to an Int32, turned into a JsonValueKind? by
                            // its NullableEnumConverter, and stored in Wrap.
                            case "valueType":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Wrap = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.Wrap = ValueConverter<int?, JsonValueKind?, NullableEnumConverter<JsonValueKind>>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
                                }
                                break;
                            // scaleVisible is stored in Merged as a bool.
                            case "scaleVisible":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Merged = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.Merged = Convert.ToBoolean(reader.Value);
                                }
                                break;
                            // tooltipVisible is stored in Shrink as a bool.
                            case "tooltipVisible":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Shrink = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.Shrink = Convert.ToBoolean(reader.Value);
                                }
                                break;
                            // width is stored in Indentation as a double.
                            case "width":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Indentation = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.Indentation = Convert.ToDouble(reader.Value);
                                }
                                break;
                            // direction goes through the CellTypeDirection converter into
                            // Direction. It is the only option property here whose member shares
                            // its JSON name.
                            case "direction":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Direction = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.Direction = ValueConverter<int?, CellTypeDirection?, NullableEnumConverter<CellTypeDirection>>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
                                }
                                break;
                            // marks is read as a list of numbers by StyleJsonReader.ReadNumbers
                            // and stored in Conditions. The list-item reader uses the same helper
                            // for transitions.
                            case "marks":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Conditions = null;
                                }
                                else
                                {
                                    target.Conditions = StyleJsonReader.ReadNumbers(reader, handler);
                                }
                                break;
                            // items is read by ReadListItemOrListOptionsOrWorkflowItems into
                            // Fragments. The list-item reader's items go through
                            // ReadListItemOrListOptions instead.
                            case "items":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Fragments = null;
                                }
                                else
                                {
                                    target.Fragments = StyleJsonReader.ReadListItemOrListOptionsOrWorkflowItems(reader, handler);
                                }
                                break;
                            // dataSource is read by
                            // StyleJsonReader.ReadMultiColumnOptionDataSource and stored in
                            // Drawing.
                            case "dataSource":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Drawing = null;
                                }
                                else
                                {
                                    target.Drawing = StyleJsonReader.ReadMultiColumnOptionDataSource(reader, handler);
                                }
                                break;
                            // bindingInfos is read by StyleJsonReader.ReadColumnBindingInfos and
                            // stored in Images.
                            case "bindingInfos":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Images = null;
                                }
                                else
                                {
                                    target.Images = StyleJsonReader.ReadColumnBindingInfos(reader, handler);
                                }
                                break;
                            // key is kept as text in Hyperlink.
                            case "key":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Hyperlink = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.Hyperlink = Convert.ToString(reader.Value);
                                }
                                break;
                            // dropDownDirection and dropDownAlignment are stored as plain Int32
                            // values in OutlineLevel and RowSpan. No enum converter is applied, so
                            // any integer in range is kept exactly as given.
                            case "dropDownDirection":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.OutlineLevel = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.OutlineLevel = Convert.ToInt32(reader.Value);
                                }
                                break;
                            case "dropDownAlignment":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.RowSpan = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.RowSpan = Convert.ToInt32(reader.Value);
                                }
                                break;
                            // textEllipsis is stored in IsHidden as a bool.
                            case "textEllipsis":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.IsHidden = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.IsHidden = Convert.ToBoolean(reader.Value);
                                }
                                break;
                            // showDateRange is stored in Bold, and showBuiltInDateRange, just
                            // below, in Underline; both are bools.
                            case "showDateRange":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Bold = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.Bold = Convert.ToBoolean(reader.Value);
                                }
                                break;
                            case "showBuiltInDateRange":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Underline = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.Underline = Convert.ToBoolean(reader.Value);
                                }
                                break;
                            // masks is read by StyleJsonReader.ReadEmptyObjects and stored in
                            // Extras.
                            case "masks":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Extras = null;
                                }
                                else
                                {
                                    target.Extras = StyleJsonReader.ReadEmptyObjects(reader, handler);
                                }
                                break;
                            // showNumberRange is stored in Wrapped as a bool.
                            case "showNumberRange":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Wrapped = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.Wrapped = Convert.ToBoolean(reader.Value);
                                }
                                break;
                            // valuePath is kept as text in Comment.
                            case "valuePath":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Comment = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDropDownOption", pn, reader);
                                }
                                else
                                {
                                    target.Comment = Convert.ToString(reader.Value);
                                }
                                break;
                            // Unknown option properties are reported under SjsDropDownOption and
                            // otherwise ignored.
                            default:
                                handler.SkipUnknownProperty("SjsDropDownOption", pn, reader);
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
        /// Reads one list item object into a NestedStyleItem, with the same entry and exit checks
        /// as ReadDropDown. A non-object is reported under SjsListItemOrListOptionsOrWorkflowItem
        /// and yields null.
        /// </summary>
        internal static NestedStyleItem ReadListItem(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsListItemOrListOptionsOrWorkflowItem", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null!;
            }
            var result = new NestedStyleItem();
            // This is the depth of the item's StartObject, compared again after the loop to make
            // sure the reader stopped on this item's own EndObject.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadListItemProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Fills a NestedStyleItem from a list item's properties. The JSON names text and valueType
        /// are written through a ValueFormat cast, so they set Name and Level as ValueFormat
        /// exposes them. transitions and value, by contrast, assign target.Name and target.Level
        /// directly.
        /// </summary>
        private static void ReadListItemProperties(JsonReader reader, NestedStyleItem target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string pn = (string)reader.Value!;
                        switch (pn)
                        {
                            // transitions is read as numbers by StyleJsonReader.ReadNumbers and
                            // stored in target.Name.
                            case "transitions":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Name = null;
                                }
                                else
                                {
                                    target.Name = StyleJsonReader.ReadNumbers(reader, handler);
                                }
                                break;
                            // value is kept as text in target.Level, so a JSON number 4 is stored
                            // as "4".
                            case "value":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Level = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsListItemOrListOptionsOrWorkflowItem", pn, reader);
                                }
                                else
                                {
                                    target.Level = Convert.ToString(reader.Value);
                                }
                                break;
                            // icon is kept as text in Key.
                            case "icon":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Key = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsListItemOrListOptionsOrWorkflowItem", pn, reader);
                                }
                                else
                                {
                                    target.Key = Convert.ToString(reader.Value);
                                }
                                break;
                            case "text":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // The null and scalar branches of text both assign through the
                                // ValueFormat view of target instead of target.Name.
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    ((ValueFormat)target).Name = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsListItemOrListOptionsOrWorkflowItem", pn, reader);
                                }
                                else
                                {
                                    ((ValueFormat)target).Name = Convert.ToString(reader.Value);
                                }
                                break;
                            // id is kept as text in Value, so a numeric id such as 12 becomes
                            // "12".
                            case "id":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Value = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsListItemOrListOptionsOrWorkflowItem", pn, reader);
                                }
                                else
                                {
                                    target.Value = Convert.ToString(reader.Value);
                                }
                                break;
                            // layout is read by StyleJsonReader.ReadDropDownLayout and stored in
                            // Border.
                            case "layout":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Border = null;
                                }
                                else
                                {
                                    target.Border = StyleJsonReader.ReadDropDownLayout(reader, handler);
                                }
                                break;
                            // multiSelect is stored in Flag as a bool.
                            case "multiSelect":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Flag = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsListItemOrListOptionsOrWorkflowItem", pn, reader);
                                }
                                else
                                {
                                    target.Flag = Convert.ToBoolean(reader.Value);
                                }
                                break;
                            case "valueType":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // valueType is converted to JsonValueKind? and written to Level
                                // through the ValueFormat cast, in the same way text is written to
                                // Name.
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    ((ValueFormat)target).Level = null;
                                }
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsListItemOrListOptionsOrWorkflowItem", pn, reader);
                                }
                                else
                                {
                                    ((ValueFormat)target).Level = ValueConverter<int?, JsonValueKind?, NullableEnumConverter<JsonValueKind>>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
                                }
                                break;
                            // items is read by StyleJsonReader.ReadListItemOrListOptions and
                            // stored in Children.
                            case "items":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null)
                                {
                                    target.Children = null;
                                }
                                else
                                {
                                    target.Children = StyleJsonReader.ReadListItemOrListOptions(reader, handler);
                                }
                                break;
                            // Unknown list-item properties are reported under
                            // SjsListItemOrListOptionsOrWorkflowItem.
                            default:
                                handler.SkipUnknownProperty("SjsListItemOrListOptionsOrWorkflowItem", pn, reader);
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
        /// Reads one list-options object into a StyleItem, with the same entry and exit checks as
        /// the other readers. The property loop here is StyleJsonReader.PopulateListItemOptions, so
        /// that helper must leave the reader on the object's EndObject, or the depth check below
        /// throws.
        /// </summary>
        internal static StyleItem ReadListOptions(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                // Non-objects are reported under SjsListItemOrListOptions, a different context
                // name from the one ReadListItem uses.
                handler.SkipUnknownValue("SjsListItemOrListOptions", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null!;
            }
            var result = new StyleItem();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // The helper is called with the reader on the first property or on EndObject, the same
            // starting point the property loops in this file expect.
            StyleJsonReader.PopulateListItemOptions(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
    }
}
