/*
 * Reads JSON objects for drop-down list items, column bindings, drop-down groups and layouts, time
 * picker values, cell item options, item spacing and cell decorations into style model objects,
 * pulling tokens one at a time from a Newtonsoft.Json JsonReader. Each shape has a Read method
 * that checks for a StartObject, records its depth, steps inside and calls a matching Populate
 * method, then confirms the reader came back to that depth. Each Populate method loops over
 * property names, writes known ones onto the target and hands anything unexpected to the
 * UnknownValueHandler, which also builds every exception thrown here. List items reach the layout
 * reader through their "layout" property.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using GrapeCity.Documents.Excel.AutoIo.Styles;
    using Newtonsoft.Json;
    internal partial class StyleJsonReader
    {
        /// <summary>
        /// Fills an existing StyleItem from the properties of one JSON object. The reader must
        /// already sit on the first token inside the object, past its StartObject, as the Read
        /// methods below arrange before calling their own Populate methods. It returns with the
        /// reader on the object's EndObject, so a caller can check depth there. An empty object
        /// "{}" returns on the first pass and leaves every member of target as it was.
        /// </summary>
        internal static void PopulateListItemOptions(JsonReader reader, StyleItem target, UnknownValueHandler handler)
        {
            // A do-while is used because the caller has already read the current token, and the
            // body must handle it before the first Read. Each branch must leave the reader on the
            // last token of the value it consumed, so that the Read at the bottom lands on the
            // next property name or on the EndObject.
            do
            {
                // Inside an object only property names and the closing EndObject are legal at this
                // point. Any other token means the reader is out of step with the structure.
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        // The switch matches names case-sensitively, so "Value" or "ID" fall to
                        // the default branch and are skipped as unknown.
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // The JSON "value" property is stored in Level, not in Value; it is
                            // "id" that is written to Value further down.
                            case "value":
                                // Moves from the property name to its value. A false result means
                                // the input ended right after a name, so the handler's exception
                                // is thrown rather than acting on the stale PropertyName token.
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // Each scalar property has three outcomes: JSON null clears the
                                // member, an object or array is handed to the handler and leaves
                                // the member unchanged, and anything else is converted. For
                                // example "value": 12 arrives as an Integer token holding a long
                                // 12 and is stored as the string "12", and "value": true becomes
                                // "True" through Convert.ToString.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Level = (string)null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsListItemOrListOptions", propertyName, reader);
                                else
                                    target.Level = Convert.ToString(reader.Value);
                                // A later duplicate of the same property runs this case again, so
                                // the last occurrence wins. If the later duplicate holds an object
                                // or array, it is skipped and the earlier value stays.
                                break;
                            // "icon" fills Key with the same null, skip or convert-to-string rule
                            // as "value".
                            case "icon":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Key = (string)null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsListItemOrListOptions", propertyName, reader);
                                else
                                    target.Key = Convert.ToString(reader.Value);
                                break;
                            // "text" fills Name, with numbers and booleans kept in their string
                            // form.
                            case "text":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Name = (string)null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsListItemOrListOptions", propertyName, reader);
                                else
                                    target.Name = Convert.ToString(reader.Value);
                                break;
                            // "id" fills Value, and numbers become their string form, e.g. 7
                            // becomes "7".
                            case "id":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Value = (string)null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsListItemOrListOptions", propertyName, reader);
                                else
                                    target.Value = Convert.ToString(reader.Value);
                                break;
                            // "layout" is a nested object read by ReadDropDownLayout, which does
                            // its own StartObject check, so no object-or-array test is made here.
                            case "layout":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // If "layout" holds a scalar such as a number or string,
                                // ReadDropDownLayout skips it through the handler and returns
                                // null. Border therefore ends up null in that case, unlike the
                                // scalar properties, whose member is left untouched when skipped.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Border = (StyleOptions)null;
                                else
                                    target.Border = StyleJsonReader.ReadDropDownLayout(reader, handler);
                                break;
                            // "multiSelect" fills the nullable Flag, and JSON null gives a bool?
                            // with no value.
                            case "multiSelect":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // Convert.ToBoolean accepts a JSON boolean directly. It treats a
                                // nonzero number as true and 0 as false, and parses only "True" or
                                // "False" strings, ignoring case. Any other string, such as "yes",
                                // throws FormatException out of this method.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Flag = new bool?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsListItemOrListOptions", propertyName, reader);
                                else
                                    target.Flag = new bool?(Convert.ToBoolean(reader.Value));
                                break;
                            // "valueType" is an integer code turned into a nullable JsonValueKind
                            // by the enum converter. Convert.ToInt32 runs first: it rounds a
                            // fractional number to the nearest even integer, so 2.5 gives 2 and
                            // 3.5 gives 4, and it throws OverflowException for values outside the
                            // int range.
                            case "valueType":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // The cast to ValueFormat selects that type's Level member, typed
                                // JsonValueKind?. It is separate from the string Level written by
                                // the "value" case above.
                                if (reader.TokenType == JsonToken.Null)
                                    ((ValueFormat)target).Level = new JsonValueKind?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsListItemOrListOptions", propertyName, reader);
                                else
                                    ((ValueFormat)target).Level = ValueConverter<int?, JsonValueKind?, NullableEnumConverter<JsonValueKind>>.Instance.ConvertTo(new int?(Convert.ToInt32(reader.Value)));
                                break;
                            // "items" holds the child entries and is read by
                            // ReadListItemOrListOptions, which receives the reader positioned on
                            // the value's first token.
                            case "items":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // JSON null clears Children instead of leaving an earlier list in
                                // place.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Children = null;
                                else
                                    target.Children = StyleJsonReader.ReadListItemOrListOptions(reader, handler);
                                break;
                            // Any other property name, including a misspelled or differently cased
                            // one, goes to the handler under the name "SjsListItemOrListOptions".
                            // The loop then continues from wherever the handler leaves the reader.
                            default:
                                handler.SkipUnknownProperty("SjsListItemOrListOptions", propertyName, reader);
                                break;
                        }
                        break;
                    // Returning here leaves the reader on this EndObject, at the same depth as the
                    // object's StartObject, which is what the depth check in the Read methods
                    // expects.
                    case JsonToken.EndObject:
                        return;
                    // Tokens such as a Comment token or a stray value between properties land
                    // here, and the read stops with the handler's exception.
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one column binding object into a new StyleDefinition, or returns null when the
        /// current value is not an object. Call it with the reader on the value's first token, or
        /// on None at the very start of the input.
        /// </summary>
        internal static StyleDefinition ReadColumnBindingInfo(JsonReader reader, UnknownValueHandler handler)
        {
            // A fresh reader reports None before its first Read, so one Read moves it onto the
            // root token. The result of that Read is not checked; an empty input stays at None and
            // takes the skip path below.
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            // A scalar, null or array here is not an error. The handler is told through the
            // StartObject marker that an object was expected, and the method yields null.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsColumnBindingInfo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return (StyleDefinition)null;
            }
            else
            {
                // The object is created before any property is read, so an object whose properties
                // are all unknown or skipped still yields a non-null StyleDefinition with its
                // initial members.
                StyleDefinition columnBindingInfo = new StyleDefinition();
                // Depth is taken while the reader sits on the StartObject, and the matching
                // EndObject reports the same depth. For example, in {"a":{"b":1}} the inner object
                // has depth 1 at both ends, while "b" and its value are at depth 2.
                int depth = reader.Depth;
                // Steps past the StartObject onto the first property or the EndObject, which is
                // where PopulateColumnBindingInfo expects to start.
                if (!reader.Read())
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                StyleJsonReader.PopulateColumnBindingInfo(reader, columnBindingInfo, handler);
                // If Populate stopped on a token at any other depth than the starting StartObject,
                // the handler's exception is thrown instead of returning a partly filled object.
                if (reader.Depth != depth)
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                else
                    return columnBindingInfo;
            }
        }

        /// <summary>
        /// Copies column binding properties onto target: "name" to Title, "displayName" to
        /// Subtitle, "formatter" to Footer, "size" to Format and "visible" to Visible. It follows
        /// the same loop contract as PopulateListItemOptions: it enters on the first token after
        /// StartObject and leaves on the EndObject.
        /// </summary>
        private static void PopulateColumnBindingInfo(
          JsonReader reader,
          StyleDefinition target,
          UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // Strings keep their text, and numbers or booleans are stored in
                            // string form, e.g. "name": 3 gives Title "3".
                            case "name":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Title = (string)null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsColumnBindingInfo", propertyName, reader);
                                else
                                    target.Title = Convert.ToString(reader.Value);
                                break;
                            case "displayName":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Subtitle = (string)null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsColumnBindingInfo", propertyName, reader);
                                else
                                    target.Subtitle = Convert.ToString(reader.Value);
                                break;
                            case "formatter":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Footer = (string)null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsColumnBindingInfo", propertyName, reader);
                                else
                                    target.Footer = Convert.ToString(reader.Value);
                                break;
                            // "size" is not restricted to scalars here. ReadNumber receives the
                            // value token whatever its kind and decides how to read it, and its
                            // result replaces Format.
                            case "size":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Format = null;
                                else
                                    target.Format = StyleJsonReader.ReadNumber(reader, handler);
                                break;
                            // The nullable Visible keeps three states apart: an absent property
                            // leaves the member as constructed, JSON null sets it to no value, and
                            // false stores false.
                            case "visible":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Visible = new bool?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsColumnBindingInfo", propertyName, reader);
                                else
                                    target.Visible = new bool?(Convert.ToBoolean(reader.Value));
                                break;
                            // Unknown column binding properties are reported to the handler under
                            // "SjsColumnBindingInfo".
                            default:
                                handler.SkipUnknownProperty("SjsColumnBindingInfo", propertyName, reader);
                                break;
                        }
                        break;
                    // Reaching the EndObject ends this object, and the do-while never reads past
                    // it.
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one drop-down group object into a new StyleSection, using the same enter, populate
        /// and depth-check steps as ReadColumnBindingInfo. A non-object value is skipped and null
        /// is returned.
        /// </summary>
        internal static StyleSection ReadDropDownGroup(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsDropDownGroup", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return (StyleSection)null;
            }
            else
            {
                StyleSection dropDownGroup = new StyleSection();
                int depth = reader.Depth;
                if (!reader.Read())
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                StyleJsonReader.PopulateDropDownGroup(reader, dropDownGroup, handler);
                if (reader.Depth != depth)
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                else
                    return dropDownGroup;
            }
        }

        /// <summary>
        /// Fills a StyleSection: "name" goes into Name, "colors" into Items through
        /// ReadStringArrays, and "needScaleColor" into the nullable Visible flag.
        /// </summary>
        private static void PopulateDropDownGroup(JsonReader reader, StyleSection target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "name":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Name = (string)null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsDropDownGroup", propertyName, reader);
                                else
                                    target.Name = Convert.ToString(reader.Value);
                                break;
                            // "colors" is passed straight to ReadStringArrays with the reader on
                            // the value's first token. Only JSON null is handled here, and it
                            // clears Items.
                            case "colors":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Items = null;
                                else
                                    target.Items = StyleJsonReader.ReadStringArrays(reader, handler);
                                break;
                            // A number also works for "needScaleColor", because Convert.ToBoolean
                            // gives true for 1 and false for 0.
                            case "needScaleColor":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Visible = new bool?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsDropDownGroup", propertyName, reader);
                                else
                                    target.Visible = new bool?(Convert.ToBoolean(reader.Value));
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsDropDownGroup", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the drop-down layout object used by the "layout" property of list items and
        /// returns a StyleOptions, or null after skipping when the value is not an object.
        /// </summary>
        internal static StyleOptions ReadDropDownLayout(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            // Because this check is the only object test for "layout", PopulateListItemOptions
            // relies on it to skip scalars.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsDropDownLayout", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return (StyleOptions)null;
            }
            else
            {
                StyleOptions dropDownLayout = new StyleOptions();
                int depth = reader.Depth;
                if (!reader.Read())
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                StyleJsonReader.PopulateDropDownLayout(reader, dropDownLayout, handler);
                if (reader.Depth != depth)
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                else
                    return dropDownLayout;
            }
        }

        /// <summary>
        /// Fills StyleOptions from two integer-coded enums and a flag: "direction" goes into
        /// Horizontal as a TextOrientation, "displayAs" into Vertical as a ContainerDisplayMode,
        /// and "collapsible" into Wrapped.
        /// </summary>
        private static void PopulateDropDownLayout(
          JsonReader reader,
          StyleOptions target,
          UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "direction":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // The integer code goes through Convert.ToInt32 and then the
                                // nullable enum converter. A string such as "1" is parsed to 1
                                // first, while a non-numeric string throws FormatException.
                                if (reader.TokenType == JsonToken.Null)
                                    target.Horizontal = new TextOrientation?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsDropDownLayout", propertyName, reader);
                                else
                                    target.Horizontal = ValueConverter<int?, TextOrientation?, NullableEnumConverter<TextOrientation>>.Instance.ConvertTo(new int?(Convert.ToInt32(reader.Value)));
                                break;
                            // "displayAs" uses the same two-step conversion, with
                            // ContainerDisplayMode as the target enum.
                            case "displayAs":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Vertical = new ContainerDisplayMode?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsDropDownLayout", propertyName, reader);
                                else
                                    target.Vertical = ValueConverter<int?, ContainerDisplayMode?, NullableEnumConverter<ContainerDisplayMode>>.Instance.ConvertTo(new int?(Convert.ToInt32(reader.Value)));
                                break;
                            // "collapsible" becomes Wrapped, and JSON null leaves Wrapped with no
                            // value.
                            case "collapsible":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Wrapped = new bool?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsDropDownLayout", propertyName, reader);
                                else
                                    target.Wrapped = new bool?(Convert.ToBoolean(reader.Value));
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsDropDownLayout", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads an object with "hour", "minute" and "second" into a Triplet as First, Second and
        /// Third. A non-object value is skipped through the handler and gives null.
        /// </summary>
        private static Triplet ReadTimePickerValue(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsTimePickerValue", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return (Triplet)null;
            }
            else
            {
                Triplet timePickerValue = new Triplet();
                int depth = reader.Depth;
                if (!reader.Read())
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                StyleJsonReader.PopulateTimePickerValue(reader, timePickerValue, handler);
                if (reader.Depth != depth)
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                else
                    return timePickerValue;
            }
        }

        /// <summary>
        /// Each of the three parts is an optional int, and parts that do not appear keep their
        /// initial state, so {"hour": 9} sets only First.
        /// </summary>
        private static void PopulateTimePickerValue(
          JsonReader reader,
          Triplet target,
          UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // Convert.ToInt32 applies to whatever scalar arrives: 9 gives 9, 9.5
                            // rounds to even and gives 10, "09" parses to 9, and true gives 1.
                            case "hour":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.First = new int?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsTimePickerValue", propertyName, reader);
                                else
                                    target.First = new int?(Convert.ToInt32(reader.Value));
                                break;
                            case "minute":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Second = new int?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsTimePickerValue", propertyName, reader);
                                else
                                    target.Second = new int?(Convert.ToInt32(reader.Value));
                                break;
                            case "second":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Third = new int?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsTimePickerValue", propertyName, reader);
                                else
                                    target.Third = new int?(Convert.ToInt32(reader.Value));
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsTimePickerValue", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a cell item option object with "text" and "value" into a new CellDetail. A
        /// non-object value is skipped through the handler and null is returned.
        /// </summary>
        private static CellDetail ReadCellTypeItemOption2(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCellTypeItemOptionOrEmpty", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return (CellDetail)null;
            }
            else
            {
                CellDetail typeItemOptionOrEmpty = new CellDetail();
                int depth = reader.Depth;
                if (!reader.Read())
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                StyleJsonReader.PopulateCellTypeItemOption(reader, typeItemOptionOrEmpty, handler);
                if (reader.Depth != depth)
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                else
                    return typeItemOptionOrEmpty;
            }
        }

        /// <summary>
        /// Fills CellDetail: "text" becomes the string Text, and "value" is read by ReadNumber,
        /// using the same loop contract as the other Populate methods.
        /// </summary>
        private static void PopulateCellTypeItemOption(
          JsonReader reader,
          CellDetail target,
          UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "text":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Text = (string)null;
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsCellTypeItemOptionOrEmpty", propertyName, reader);
                                else
                                    target.Text = Convert.ToString(reader.Value);
                                break;
                            // Unlike "text", "value" has no object-or-array test, so any non-null
                            // token goes to ReadNumber, which decides how to handle it.
                            case "value":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Value = null;
                                else
                                    target.Value = StyleJsonReader.ReadNumber(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCellTypeItemOptionOrEmpty", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads item spacing into a new MarginSize, with "horizontal" becoming Width and
        /// "vertical" becoming Height. Non-object input is skipped and gives null.
        /// </summary>
        internal static MarginSize ReadItemSpacing(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsItemSpacing", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return (MarginSize)null;
            }
            else
            {
                MarginSize itemSpacing = new MarginSize();
                int depth = reader.Depth;
                if (!reader.Read())
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                StyleJsonReader.PopulateItemSpacing(reader, itemSpacing, handler);
                if (reader.Depth != depth)
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                else
                    return itemSpacing;
            }
        }

        /// <summary>
        /// Both members are nullable doubles. A property set to JSON null clears its member, and an
        /// absent one keeps whatever the new MarginSize started with.
        /// </summary>
        private static void PopulateItemSpacing(JsonReader reader, MarginSize target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "horizontal":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Width = new double?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsItemSpacing", propertyName, reader);
                                else
                                    target.Width = new double?(Convert.ToDouble(reader.Value));
                                break;
                            case "vertical":
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Height = new double?();
                                else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsItemSpacing", propertyName, reader);
                                else
                                    target.Height = new double?(Convert.ToDouble(reader.Value));
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsItemSpacing", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a cell button, drop-down or decoration object into a new CombinedStyle, with the
        /// same StartObject check, depth capture and depth check as the other Read methods.
        /// PopulateCellButtonStyle fills in the properties.
        /// </summary>
        private static CombinedStyle ReadCellDecorationOptions(
          JsonReader reader,
          UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return (CombinedStyle)null;
            }
            else
            {
                CombinedStyle buttonOrDropDownOrDecoration = new CombinedStyle();
                int depth = reader.Depth;
                if (!reader.Read())
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // PopulateCellButtonStyle receives the reader on the first token inside the object
                // and must return on its EndObject for the depth comparison that follows to pass.
                StyleJsonReader.PopulateCellButtonStyle(reader, buttonOrDropDownOrDecoration, handler);
                if (reader.Depth != depth)
                    throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
                else
                    return buttonOrDropDownOrDecoration;
            }
        }
    }
}
