/*
 * Reads several style-related JSON objects from a forward-only Newtonsoft.Json reader into model
 * objects: StyleItem, StyleDefinition, StyleSection, StyleOptions, Triplet, CellDetail, MarginSize
 * and CombinedStyle. Each object kind has a Read method and a matching Populate method. The Read
 * method positions the reader on a StartObject, creates the model and steps inside it. The
 * Populate method walks property tokens up to the closing EndObject and maps each known JSON name
 * onto a model property, recursing into other Read methods for nested objects. All calls share one
 * reader and one UnknownValueHandler, which receives unrecognized properties and wrongly shaped
 * values with a type label and builds every exception thrown here.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using Newtonsoft.Json;
    using GrapeCity.Documents.Excel.AutoIo.Styles;
    internal partial class StyleJsonReader2
    {
        /// <summary>
        /// Expects the reader on the first token after an object's StartObject, fills target from
        /// each property, and returns with the reader on the matching EndObject. A JSON null clears
        /// the property. A scalar is converted with System.Convert. An array or object where a
        /// scalar belongs goes to the handler and leaves the property unchanged. A property
        /// repeated in the input is applied each time, so the last one wins:
        /// {"text":"a","text":"b"} leaves Name as "b".
        /// </summary>
        private static void PopulateListItem(JsonReader reader, StyleItem target, UnknownValueHandler handler)
        {
            // A do-while is used so the token already under the reader is handled before any
            // further Read. Each branch consumes exactly one property value, so the Read in the
            // loop condition lands on the next PropertyName or on the closing EndObject.
            do
            {
                // At this level only a property name or the end of the object is legal. Any other
                // token means the reader has fallen out of step with the object's structure.
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            // For a PropertyName token Json.NET stores the name as a string in
                            // Value. A null name matches none of the string cases below and is
                            // routed to the default branch.
                            var propertyName = (reader.Value as string);
                            switch (propertyName)
                            {
                                // The JSON "value" property is stored in Level as text, not as a
                                // number.
                                case "value":
                                    {
                                        // Moves from the property name onto its value. A false
                                        // return means the input ended between a name and its
                                        // value, which is reported as truncation rather than
                                        // leaving the object half-read.
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        // An explicit null resets Level to null, overwriting
                                        // anything an earlier "value" in the same object set.
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Level = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            // A nested array or object has no string form here.
                                            // The whole value is handed to the handler under this
                                            // property's name, and Level keeps whatever it held
                                            // before.
                                            handler.SkipUnknownValue("SjsListItemOrListOptions", propertyName, reader);
                                        }
                                        else
                                        {
                                            // Any other scalar becomes text through
                                            // Convert.ToString, so non-string JSON is accepted
                                            // too: 12 is stored as "12" and true as "True".
                                            target.Level = System.Convert.ToString(reader.Value);
                                        }

                                        break;
                                    }

                                // "icon" fills Key with the same three-way handling: null clears
                                // it, a structure is skipped through the handler, and a scalar is
                                // stored as its string form.
                                case "icon":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Key = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            handler.SkipUnknownValue("SjsListItemOrListOptions", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Key = System.Convert.ToString(reader.Value);
                                        }

                                        break;
                                    }

                                // "text" fills Name. A numeric text such as 3.5 is kept as the
                                // string produced by Convert.ToString for a double.
                                case "text":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Name = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            handler.SkipUnknownValue("SjsListItemOrListOptions", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Name = System.Convert.ToString(reader.Value);
                                        }

                                        break;
                                    }

                                // "id" fills Value as a string, so an integer id such as 7 is
                                // stored as "7" and cannot be told apart from the JSON string "7".
                                case "id":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Value = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            handler.SkipUnknownValue("SjsListItemOrListOptions", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Value = System.Convert.ToString(reader.Value);
                                        }

                                        break;
                                    }

                                // "layout" is read as a nested object into Border. This branch has
                                // no structure check of its own: ReadDropDownLayout hands any
                                // non-object token to the handler and returns null, so "layout": 3
                                // also leaves Border null.
                                case "layout":
                                    {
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
                                            // The reader is on the nested StartObject here.
                                            // ReadDropDownLayout leaves it on that object's
                                            // EndObject, so the loop's next Read continues with
                                            // this list item's next property.
                                            target.Border = ReadDropDownLayout(reader, handler);
                                        }

                                        break;
                                    }

                                // "multiSelect" sets the nullable Flag, where null means not
                                // specified rather than false.
                                case "multiSelect":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Flag = default(bool?);
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            handler.SkipUnknownValue("SjsListItemOrListOptions", propertyName, reader);
                                        }
                                        else
                                        {
                                            // Convert.ToBoolean accepts a JSON boolean, a number
                                            // (any nonzero value, such as 2, gives true), or the
                                            // strings "true" and "false" in any letter case. Other
                                            // text such as "yes" throws FormatException, which
                                            // propagates out of this method.
                                            target.Flag = new bool?(System.Convert.ToBoolean(reader.Value));
                                        }

                                        break;
                                    }

                                // "valueType" is written through a cast of target to ValueFormat
                                // in both assigning branches, so it only applies when the runtime
                                // target is compatible with that type.
                                case "valueType":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        // In the scalar branch the value is first forced to an int
                                        // by Convert.ToInt32 and then passed through the
                                        // nullable-enum converter to get a JsonValueKind?. For
                                        // example, a double 2.0 becomes 2 before the conversion.
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            ((ValueFormat)target).Level = default(JsonValueKind?);
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            // A structured valueType is skipped, so an earlier
                                            // valueType setting survives it.
                                            handler.SkipUnknownValue("SjsListItemOrListOptions", propertyName, reader);
                                        }
                                        else
                                        {
                                            ((ValueFormat)target).Level = ValueConverter<int?, JsonValueKind?, NullableEnumConverter<JsonValueKind>>.Instance.ConvertTo(new int?(System.Convert.ToInt32(reader.Value)));
                                        }

                                        break;
                                    }

                                // "items" holds the child list. For every non-null token
                                // ReadListItemOrOptions decides how the token is read, and
                                // Children takes its return value.
                                case "items":
                                    {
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
                                            target.Children = ReadListItemOrOptions(reader, handler);
                                        }

                                        break;
                                    }

                                // Any name without a case here, including a null name, is given to
                                // the handler together with the type label. The reader is still
                                // positioned on the property name at this point.
                                default:
                                    {
                                        handler.SkipUnknownProperty("SjsListItemOrListOptions", propertyName, reader);
                                        break;
                                    }
                            }
                        }

                        // Ends the property branch. The loop condition then reads the token after
                        // the value that was just handled.
                        break;
                    // The method returns on the EndObject rather than after it. The Read method
                    // compares depths at this token, and the caller's own loop steps past it.
                    case JsonToken.EndObject:
                        return;
                    // Reaching a bare value, StartArray or StartObject here means the previous
                    // property value was not fully consumed, so it is treated as a position error.
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one column binding object into a new StyleDefinition. It returns null when the
        /// current token is not an object, and otherwise leaves the reader on the object's closing
        /// EndObject so an enclosing loop can continue with its next Read.
        /// </summary>
        private static StyleDefinition ReadColumnBinding(JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has not read anything yet reports None. One Read moves it to the first
            // token, which lets this method start on a fresh reader as well as on a property value
            // in mid-stream.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            // Any non-object token, such as a string, number, array or null, is given to the
            // handler with the start-object marker in place of a property name. No model is
            // created, so the caller never sees a partly filled object.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsColumnBindingInfo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new StyleDefinition();
            // Records the depth of the StartObject token, which the matching EndObject shares. For
            // an object that is the value of a top-level property, both report depth 1 while its
            // own properties report 2.
            var depth = reader.Depth;
            // Steps inside the object, so Populate starts on the first property name, or directly
            // on EndObject for {}. Input that ends right after the opening brace is reported as
            // truncated.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            PopulateColumnBinding(reader, result, handler);
            // Populate ends normally only on an EndObject or when Read reports no more input. A
            // depth different from the one recorded at the opening brace means the reader is not
            // on this object's own closing token, and the result is rejected.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Maps the column binding JSON names onto StyleDefinition: name to Title, displayName to
        /// Subtitle, formatter to Footer, size to Format and visible to Visible. Like the other
        /// Populate methods, it starts inside the object and stops on its EndObject.
        /// </summary>
        private static void PopulateColumnBinding(JsonReader reader, StyleDefinition target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propertyName = (reader.Value as string);
                            switch (propertyName)
                            {
                                // "name" fills Title as a string. Null clears it, and a nested
                                // structure leaves it unchanged.
                                case "name":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Title = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            handler.SkipUnknownValue("SjsColumnBindingInfo", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Title = System.Convert.ToString(reader.Value);
                                        }

                                        break;
                                    }

                                // "displayName" fills Subtitle. A number such as 10 is stored as
                                // the string "10".
                                case "displayName":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Subtitle = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            handler.SkipUnknownValue("SjsColumnBindingInfo", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Subtitle = System.Convert.ToString(reader.Value);
                                        }

                                        break;
                                    }

                                // "formatter" is kept only as a string in Footer. An object-shaped
                                // formatter is skipped through the handler and not parsed.
                                case "formatter":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Footer = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            handler.SkipUnknownValue("SjsColumnBindingInfo", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Footer = System.Convert.ToString(reader.Value);
                                        }

                                        break;
                                    }

                                // "size" is delegated to StyleJsonReader.ReadNumber for every
                                // non-null token, so that method's handling of strings, arrays or
                                // objects determines what Format receives.
                                case "size":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Format = null;
                                        }
                                        else
                                        {
                                            target.Format = StyleJsonReader.ReadNumber(reader, handler);
                                        }

                                        break;
                                    }

                                // "visible" fills the nullable Visible. Null means unset, which is
                                // distinct from an explicit false.
                                case "visible":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Visible = default(bool?);
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            handler.SkipUnknownValue("SjsColumnBindingInfo", propertyName, reader);
                                        }
                                        else
                                        {
                                            // A numeric flag is accepted as well: 0 becomes false
                                            // and 1 becomes true, through Convert.ToBoolean.
                                            target.Visible = new bool?(System.Convert.ToBoolean(reader.Value));
                                        }

                                        break;
                                    }

                                default:
                                    {
                                        // Unrecognized column binding properties are reported
                                        // under the "SjsColumnBindingInfo" label, so the handler
                                        // can tell which object kind they came from.
                                        handler.SkipUnknownProperty("SjsColumnBindingInfo", propertyName, reader);
                                        break;
                                    }
                            }
                        }

                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        // A stray value or structure at property level means the object framing
                        // has been lost, so reading stops with an exception instead of guessing.
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one drop-down group object into a new StyleSection. It uses the same framing as
        /// the other Read methods: it starts a fresh reader if needed, returns null after skipping
        /// a non-object, steps inside the object, populates it, and checks the depth.
        /// </summary>
        private static StyleSection ReadDropDownGroup(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsDropDownGroup", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new StyleSection();
            // The opening depth is saved before stepping inside, because afterwards the reader
            // reports the deeper depth of the properties.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            PopulateDropDownGroup(reader, result, handler);
            // Guards against PopulateDropDownGroup stopping on some other EndObject, or stopping
            // because Read ran out of input.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Maps drop-down group JSON onto StyleSection: name to Name, colors to Items and
        /// needScaleColor to Visible.
        /// </summary>
        private static void PopulateDropDownGroup(JsonReader reader, StyleSection target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propertyName = (reader.Value as string);
                            switch (propertyName)
                            {
                                // "name" fills Name. A scalar of any kind is stored as text, and
                                // null clears it.
                                case "name":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Name = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            handler.SkipUnknownValue("SjsDropDownGroup", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Name = System.Convert.ToString(reader.Value);
                                        }

                                        break;
                                    }

                                // "colors" is read by ReadStringArrays for every non-null token.
                                // No structure check is made here, so that method decides how a
                                // scalar in this position is handled.
                                case "colors":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Items = null;
                                        }
                                        else
                                        {
                                            target.Items = ReadStringArrays(reader, handler);
                                        }

                                        break;
                                    }

                                // "needScaleColor" is stored in the nullable Visible property of
                                // the section.
                                case "needScaleColor":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Visible = default(bool?);
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            handler.SkipUnknownValue("SjsDropDownGroup", propertyName, reader);
                                        }
                                        else
                                        {
                                            // For example, "needScaleColor": "False" gives false,
                                            // because Convert.ToBoolean parses the string ignoring
                                            // letter case.
                                            target.Visible = new bool?(System.Convert.ToBoolean(reader.Value));
                                        }

                                        break;
                                    }

                                default:
                                    {
                                        // Unknown group properties go to the handler under the
                                        // "SjsDropDownGroup" label with the reader on the property
                                        // name.
                                        handler.SkipUnknownProperty("SjsDropDownGroup", propertyName, reader);
                                        break;
                                    }
                            }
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
        /// Reads a drop-down layout object into a new StyleOptions. PopulateListItem calls it for
        /// "layout". For a non-object token it reports the value through the handler and returns
        /// null, which the caller then stores as-is.
        /// </summary>
        private static StyleOptions ReadDropDownLayout(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsDropDownLayout", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new StyleOptions();
            // The depth of this StartObject is the one its EndObject must report when
            // PopulateDropDownLayout returns.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // PopulateDropDownLayout fills result in place. Nothing is returned until the depth
            // check below has confirmed that the reader sits on this object's end.
            PopulateDropDownLayout(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Maps layout JSON onto StyleOptions: direction to Horizontal, displayAs to Vertical and
        /// collapsible to Wrapped. The two enum-valued properties arrive as numbers.
        /// </summary>
        private static void PopulateDropDownLayout(JsonReader reader, StyleOptions target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propertyName = (reader.Value as string);
                            switch (propertyName)
                            {
                                // "direction" is a numeric code that becomes a TextOrientation?
                                // through the nullable-enum converter.
                                case "direction":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Horizontal = default(TextOrientation?);
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            handler.SkipUnknownValue("SjsDropDownLayout", propertyName, reader);
                                        }
                                        else
                                        {
                                            // Convert.ToInt32 rounds a double to the nearest even
                                            // integer (1.5 and 2.5 both give 2), parses a numeric
                                            // string such as "1", and throws OverflowException for
                                            // an integer outside the int range.
                                            target.Horizontal = ValueConverter<int?, TextOrientation?, NullableEnumConverter<TextOrientation>>.Instance.ConvertTo(new int?(System.Convert.ToInt32(reader.Value)));
                                        }

                                        break;
                                    }

                                // "displayAs" is a numeric code converted to a
                                // ContainerDisplayMode? and stored in Vertical.
                                case "displayAs":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Vertical = default(ContainerDisplayMode?);
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            handler.SkipUnknownValue("SjsDropDownLayout", propertyName, reader);
                                        }
                                        else
                                        {
                                            // The same two-step path applies as for direction:
                                            // Convert.ToInt32 first, then the converter. So
                                            // "displayAs": "2" and "displayAs": 2 produce the same
                                            // value.
                                            target.Vertical = ValueConverter<int?, ContainerDisplayMode?, NullableEnumConverter<ContainerDisplayMode>>.Instance.ConvertTo(new int?(System.Convert.ToInt32(reader.Value)));
                                        }

                                        break;
                                    }

                                // "collapsible" fills the nullable Wrapped. An array such as
                                // [true] is not unwrapped; it is skipped through the handler.
                                case "collapsible":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Wrapped = default(bool?);
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            handler.SkipUnknownValue("SjsDropDownLayout", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Wrapped = new bool?(System.Convert.ToBoolean(reader.Value));
                                        }

                                        break;
                                    }

                                default:
                                    {
                                        // Unknown layout properties are reported under the
                                        // "SjsDropDownLayout" label.
                                        handler.SkipUnknownProperty("SjsDropDownLayout", propertyName, reader);
                                        break;
                                    }
                            }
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
        /// Reads a time picker value object into a new Triplet. Only the object framing is
        /// validated; the hour, minute and second numbers are taken as they are.
        /// </summary>
        private static Triplet ReadTimePickerValue(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsTimePickerValue", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            // The Triplet is created only after the StartObject check, so a non-object input
            // yields null rather than an empty Triplet.
            var result = new Triplet();
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // PopulateTimePickerValue leaves the reader on this object's EndObject, which the
            // depth comparison then verifies.
            PopulateTimePickerValue(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Maps hour to First, minute to Second and second to Third. No range is enforced, so
        /// {"hour":25,"minute":-1} stores 25 and -1. A missing field stays at its default, null.
        /// </summary>
        private static void PopulateTimePickerValue(JsonReader reader, Triplet target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propertyName = (reader.Value as string);
                            switch (propertyName)
                            {
                                // "hour" is converted to int. A fractional value is rounded by
                                // Convert.ToInt32: 9.5 gives 10 and 8.5 gives 8.
                                case "hour":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.First = default(int?);
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            handler.SkipUnknownValue("SjsTimePickerValue", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.First = new int?(System.Convert.ToInt32(reader.Value));
                                        }

                                        break;
                                    }

                                // "minute" fills Second. Null clears it, and a nested structure is
                                // skipped and leaves any earlier value.
                                case "minute":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Second = default(int?);
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            handler.SkipUnknownValue("SjsTimePickerValue", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Second = new int?(System.Convert.ToInt32(reader.Value));
                                        }

                                        break;
                                    }

                                // "second" fills Third. A string such as "30" is parsed to 30,
                                // while non-numeric text makes Convert.ToInt32 throw
                                // FormatException.
                                case "second":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Third = default(int?);
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            handler.SkipUnknownValue("SjsTimePickerValue", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Third = new int?(System.Convert.ToInt32(reader.Value));
                                        }

                                        break;
                                    }

                                default:
                                    {
                                        // Unknown time picker properties, such as a millisecond
                                        // field, go to the handler under "SjsTimePickerValue".
                                        handler.SkipUnknownProperty("SjsTimePickerValue", propertyName, reader);
                                        break;
                                    }
                            }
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
        /// Reads a cell type item option object into a new CellDetail through
        /// PopulateCellTypeItemOption. Non-object input is reported under
        /// "SjsCellTypeItemOptionOrEmpty" and yields null.
        /// </summary>
        private static CellDetail ReadCellTypeItemOption2(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCellTypeItemOptionOrEmpty", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new CellDetail();
            // The depth is captured while the reader is still on the StartObject, before the Read
            // that steps inside.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The populate step consumes every property, including nested values handed to the
            // handler, and stops on this object's EndObject.
            PopulateCellTypeItemOption(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Maps an item option's text to Text and value to Value. Text is always stored as a
        /// string, while value is read as a number through StyleJsonReader.ReadNumber.
        /// </summary>
        private static void PopulateCellTypeItemOption(JsonReader reader, CellDetail target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propertyName = (reader.Value as string);
                            switch (propertyName)
                            {
                                // "text" accepts any scalar: false is stored as "False" and 0 as
                                // "0".
                                case "text":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Text = null;
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            handler.SkipUnknownValue("SjsCellTypeItemOptionOrEmpty", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Text = System.Convert.ToString(reader.Value);
                                        }

                                        break;
                                    }

                                // "value" is delegated to StyleJsonReader.ReadNumber for any
                                // non-null token, so string or structured values are handled by
                                // that method rather than here.
                                case "value":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Value = null;
                                        }
                                        else
                                        {
                                            target.Value = StyleJsonReader.ReadNumber(reader, handler);
                                        }

                                        break;
                                    }

                                default:
                                    {
                                        // An unexpected property in an item option is reported to
                                        // the handler under "SjsCellTypeItemOptionOrEmpty".
                                        handler.SkipUnknownProperty("SjsCellTypeItemOptionOrEmpty", propertyName, reader);
                                        break;
                                    }
                            }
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
        /// Reads an item spacing object into a new MarginSize, whose Width and Height come from the
        /// horizontal and vertical properties.
        /// </summary>
        private static MarginSize ReadItemSpacing(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsItemSpacing", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new MarginSize();
            // The depth recorded here lets the check below tell this object's EndObject apart from
            // one belonging to a nested skipped value.
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            PopulateItemSpacing(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Fills MarginSize from horizontal and vertical spacing. Both are stored as nullable
        /// doubles, and an absent property leaves its field null.
        /// </summary>
        private static void PopulateItemSpacing(JsonReader reader, MarginSize target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propertyName = (reader.Value as string);
                            switch (propertyName)
                            {
                                // "horizontal" becomes Width. An integer token converts exactly,
                                // so 4 gives 4.0.
                                case "horizontal":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Width = default(double?);
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            handler.SkipUnknownValue("SjsItemSpacing", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Width = new double?(System.Convert.ToDouble(reader.Value));
                                        }

                                        break;
                                    }

                                // "vertical" becomes Height with the same rules. Null clears it,
                                // and an array such as [2, 3] is skipped through the handler.
                                case "vertical":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                        }

                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            target.Height = default(double?);
                                        }
                                        else if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                        {
                                            handler.SkipUnknownValue("SjsItemSpacing", propertyName, reader);
                                        }
                                        else
                                        {
                                            target.Height = new double?(System.Convert.ToDouble(reader.Value));
                                        }

                                        break;
                                    }

                                default:
                                    {
                                        // Unknown spacing properties are reported under
                                        // "SjsItemSpacing".
                                        handler.SkipUnknownProperty("SjsItemSpacing", propertyName, reader);
                                        break;
                                    }
                            }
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
        /// Reads a cell button, drop-down or decoration object into a new CombinedStyle. It is the
        /// one member here visible outside the class. It uses the same framing as the private
        /// readers but fills the object through StyleJsonReader.PopulateCellButtonStyle.
        /// </summary>
        internal static CombinedStyle ReadCellButtonOrDropDownDecoration(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                // Lets a caller pass a reader that has not been advanced yet. After this Read the
                // first token must be the object's opening brace.
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                // A non-object value, such as null or a bare string, is reported under
                // "SjsCellButtonOrDropDownOrDecoration" and produces null instead of an empty
                // CombinedStyle.
                handler.SkipUnknownValue("SjsCellButtonOrDropDownOrDecoration", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new CombinedStyle();
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The populate step lives in StyleJsonReader, and it receives the reader already
            // positioned inside the object, just as the Populate methods in this class do.
            StyleJsonReader.PopulateCellButtonStyle(reader, result, handler);
            // The same depth comparison as the other readers confirms that PopulateCellButtonStyle
            // stopped on this object's own EndObject.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }
    }
}
