/*
 * Converts JSON objects read from a Newtonsoft.Json JsonReader into style objects: a template data
 * resolver, a template rectangle, a multi-column data source value, a data source column, and
 * several task cell types. Each object goes through a Read method and a Populate method that work
 * as a pair. The Read method checks that the reader is on a StartObject, creates the result, notes
 * the depth, and steps past the opening brace. The Populate method then walks the properties up to
 * the matching EndObject, and the Read method confirms the depth matches again. Unknown properties
 * and values of the wrong shape go to the UnknownValueHandler; truncated or malformed input raises
 * the exception the handler creates.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class StyleJsonReader
    {
        /// <summary>
        /// Fills target from the properties of a resolver object. It has no Read wrapper here, so
        /// the caller must place the reader on the first token after the object's StartObject. On
        /// an empty object that token is EndObject, and the method returns without touching target.
        /// JSON keys map to properties as follows: spillRanges to Items, spillRangs to Elements,
        /// allowDynamicArray to Required, range to Primary and templatejson to Text. When a key
        /// appears twice, the later value overwrites the earlier one, unless the later value is an
        /// object or array that gets skipped.
        /// </summary>
        private static void PopulateTemplateDataResolverInfo(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.ListGroup target, UnknownValueHandler handler)
        {
            // A do-while rather than a while, because the caller has already moved onto the first
            // token and it must be handled before any Read. After each property is handled, the
            // reader must sit on that property's last value token, so that the Read in the loop
            // condition lands on the next PropertyName or on EndObject.
            do
            {
                // Inside an object, only a property name or the closing brace is a legal token at
                // this point. Anything else means a value was left half-consumed or the input is
                // malformed.
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        // For a PropertyName token, Json.NET puts the key text in Value, so the
                        // cast to string holds.
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // The value is handed to ReadTemplateRects after an explicit null
                            // check, so a JSON null clears Items instead of reaching the reader
                            // helper.
                            case "spillRanges":
                                // Every value-bearing branch first steps from the key onto its
                                // value. A false return means the stream ended straight after a
                                // key, so the input is reported as truncated.
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Items = null;
                                }
                                else
                                {
                                    // ReadTemplateRects starts on the value token, which is
                                    // already current. The loop's next Read relies on it leaving
                                    // the reader at the end of that value.
                                    target.Items = ReadTemplateRects(reader, handler);
                                }

                                break;
                            // This key is separate from spillRanges and fills Elements rather than
                            // Items, so a document may carry both and each is kept.
                            case "spillRangs":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Elements = null;
                                }
                                else
                                {
                                    target.Elements = ReadTemplateRects(reader, handler);
                                }

                                break;
                            // Scalars are converted from the raw token value; a nested object or
                            // array cannot become a bool, so it is passed to the handler rather
                            // than converted.
                            case "allowDynamicArray":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Required = null;
                                }
                                else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    // The handler receives the resolver's type label and the key,
                                    // so what it reports or throws names where the bad value was
                                    // found.
                                    handler.SkipUnknownValue("SjsTemplateDataResolver", propertyName, reader);
                                }
                                else
                                {
                                    // Convert.ToBoolean accepts a JSON true/false directly, treats
                                    // an integer 0 as false and any other integer as true, and
                                    // parses the strings "true" or "false" ignoring case. A string
                                    // such as "yes" throws FormatException.
                                    target.Required = (bool?)System.Convert.ToBoolean(reader.Value);
                                }

                                break;
                            // A single rectangle, read by ReadTemplateRect. That method returns
                            // null for a non-object value it skipped, so Primary can become null
                            // even when the JSON value was not null.
                            case "range":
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
                                    target.Primary = ReadTemplateRect(reader, handler);
                                }

                                break;
                            // A string value is stored as is. A number or bool is converted to its
                            // text form, so true becomes "True". Objects and arrays are skipped,
                            // leaving Text unchanged.
                            case "templatejson":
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
                                    handler.SkipUnknownValue("SjsTemplateDataResolver", propertyName, reader);
                                }
                                else
                                {
                                    target.Text = System.Convert.ToString(reader.Value);
                                }

                                break;
                            default:
                                // Keys this reader does not know are passed to the handler. The
                                // loop requires it to leave the reader on the last token of the
                                // skipped value.
                                handler.SkipUnknownProperty("SjsTemplateDataResolver", propertyName, reader);
                                break;
                        }

                        break;
                    // Reaching the closing brace ends the object. The reader stays on EndObject,
                    // at the same depth as the StartObject, which is what the Read wrappers check.
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        // Raised for any other token, for example a bare value where a key was
                        // expected, which means the previous value was not fully consumed.
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one rectangle object, whose four numeric keys are stored in the Left, Top, Right
        /// and Bottom properties. Given a non-object value such as a number or an array, it skips
        /// that value through the handler and returns null instead of throwing. On return from an
        /// object, the reader is on that object's EndObject.
        /// </summary>
        internal static GrapeCity.Documents.Excel.AutoIo.Styles.Thickness ReadTemplateRect(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has not yet read anything reports None, so one Read is done first;
            // this lets the method be called on a fresh reader as well as mid-stream.
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                // The StartObject marker tells the handler an object was expected. Returning null
                // lets callers store "no rectangle" and carry on with the next property.
                handler.SkipUnknownValue("SjsTemplateRect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            global::GrapeCity.Documents.Excel.AutoIo.Styles.Thickness result = new global::GrapeCity.Documents.Excel.AutoIo.Styles.Thickness();
            // The depth of the StartObject is recorded. Json.NET gives the matching EndObject the
            // same depth, so the two can be compared once the properties have been read.
            var depth = reader.Depth;
            // Moves past the opening brace. Populate expects to start on the first key, or on
            // EndObject for {}.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // Fills the new Thickness in place. The object is created before population, so an
            // empty {} still yields a non-null result with every property left at its initial
            // value.
            PopulateTemplateRect(reader, result, handler);
            // If the populate loop stopped anywhere other than this object's own closing brace,
            // the depth differs and the result is rejected. One way this happens is when the
            // stream runs out before EndObject.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Fills a rectangle from its keys. Each accepts a number or a numeric string and stores it
        /// as a nullable double. JSON null clears the property; an object or array is skipped and
        /// leaves it unchanged.
        /// </summary>
        private static void PopulateTemplateRect(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.Thickness target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // "row" is stored in Left. The mapping of keys to properties is
                            // positional, not by name: row→Left, col→Top, rowCount→Right,
                            // colCount→Bottom.
                            case "row":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Left = null;
                                }
                                else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsTemplateRect", propertyName, reader);
                                }
                                else
                                {
                                    target.Left = (double?)System.Convert.ToDouble(reader.Value);
                                }

                                break;
                            // "col" is stored in Top, following the same null, skip and convert
                            // rules as "row".
                            case "col":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Top = null;
                                }
                                else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsTemplateRect", propertyName, reader);
                                }
                                else
                                {
                                    target.Top = (double?)System.Convert.ToDouble(reader.Value);
                                }

                                break;
                            // "rowCount" is stored in Right. For
                            // {"row":2,"col":3,"rowCount":4,"colCount":1} the result is Left 2.0,
                            // Top 3.0, Right 4.0, Bottom 1.0.
                            case "rowCount":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Right = null;
                                }
                                else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsTemplateRect", propertyName, reader);
                                }
                                else
                                {
                                    target.Right = (double?)System.Convert.ToDouble(reader.Value);
                                }

                                break;
                            // "colCount" is stored in Bottom, the last of the four positional
                            // fields.
                            case "colCount":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Bottom = null;
                                }
                                else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsTemplateRect", propertyName, reader);
                                }
                                else
                                {
                                    target.Bottom = (double?)System.Convert.ToDouble(reader.Value);
                                }

                                break;
                            default:
                                // Any other key inside a rectangle, such as an unexpected extra
                                // field, is skipped so the rest of the rectangle still loads.
                                handler.SkipUnknownProperty("SjsTemplateRect", propertyName, reader);
                                break;
                        }

                        break;
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the object value of a multi-column data source into a StyleRuleSet. It follows the
        /// same Read wrapper steps as ReadTemplateRect: read once on None, skip and return null on
        /// a non-object, then populate and check the depth.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.StyleRuleSet ReadMultiColumnDataSourceValue(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // An array, string or number here cannot become a StyleRuleSet. It is skipped and the
            // caller gets null.
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsMultiColumnOptionDataSourceObjectValue", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            global::GrapeCity.Documents.Excel.AutoIo.Styles.StyleRuleSet result = new global::GrapeCity.Documents.Excel.AutoIo.Styles.StyleRuleSet();
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            PopulateMultiColumnDataSourceValue(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Fills a StyleRuleSet. datamanagerTable goes to Title, columns to Rules and viewName to
        /// Note. The two string keys take any scalar through Convert.ToString; columns is read as a
        /// nested collection.
        /// </summary>
        private static void PopulateMultiColumnDataSourceValue(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.StyleRuleSet target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // A scalar, including a number, is stored as text; objects and arrays
                            // are skipped so Title keeps any earlier value.
                            case "datamanagerTable":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Title = null;
                                }
                                else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsMultiColumnOptionDataSourceObjectValue", propertyName, reader);
                                }
                                else
                                {
                                    target.Title = System.Convert.ToString(reader.Value);
                                }

                                break;
                            // JSON null clears Rules; any other value, even a non-array, goes to
                            // ReadDataSourceColumns, which must leave the reader at the end of
                            // that value.
                            case "columns":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Rules = null;
                                }
                                else
                                {
                                    // Each column in the collection is a StyleRule2 read in the
                                    // same way as ReadDataSourceColumn reads one.
                                    target.Rules = ReadDataSourceColumns(reader, handler);
                                }

                                break;
                            // viewName is stored in Note using the same scalar-to-text rule as
                            // datamanagerTable.
                            case "viewName":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Note = null;
                                }
                                else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsMultiColumnOptionDataSourceObjectValue", propertyName, reader);
                                }
                                else
                                {
                                    target.Note = System.Convert.ToString(reader.Value);
                                }

                                break;
                            default:
                                handler.SkipUnknownProperty("SjsMultiColumnOptionDataSourceObjectValue", propertyName, reader);
                                break;
                        }

                        break;
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one data source column object into a StyleRule2. It returns null for a non-object
        /// after skipping it, and throws if the stream ends inside the object or the reader does
        /// not finish at the matching depth.
        /// </summary>
        internal static GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule2 ReadDataSourceColumn(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // The column must be an object; a bare string column entry is skipped here rather than
            // treated as a name.
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsDataSourceColumn", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            global::GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule2 result = new global::GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule2();
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            PopulateDataSourceColumn(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Fills a column: "value" goes to Key, "name" to Value and "width" to Weight. The JSON key
        /// value fills the property Key, not the property Value, so take care when adding keys.
        /// </summary>
        private static void PopulateDataSourceColumn(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // "value" is stored as text in Key; for example 5 becomes "5".
                            case "value":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Key = null;
                                }
                                else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDataSourceColumn", propertyName, reader);
                                }
                                else
                                {
                                    target.Key = System.Convert.ToString(reader.Value);
                                }

                                break;
                            // "name" is stored as text in the property named Value.
                            case "name":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Value = null;
                                }
                                else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDataSourceColumn", propertyName, reader);
                                }
                                else
                                {
                                    target.Value = System.Convert.ToString(reader.Value);
                                }

                                break;
                            // "width" becomes a nullable double in Weight. For example 80 gives
                            // 80.0 and "12.5" gives 12.5, while a non-numeric string throws
                            // FormatException.
                            case "width":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Weight = null;
                                }
                                else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsDataSourceColumn", propertyName, reader);
                                }
                                else
                                {
                                    target.Weight = (double?)System.Convert.ToDouble(reader.Value);
                                }

                                break;
                            default:
                                // Extra column keys are skipped, so only value, name and width
                                // affect the result.
                                handler.SkipUnknownProperty("SjsDataSourceColumn", propertyName, reader);
                                break;
                        }

                        break;
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a task-complete cell type object into a LabelItem. Its only recognised key is
        /// typeName; the wrapper steps match those of ReadTemplateRect.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.LabelItem ReadTaskCompleteCellType(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // Non-object input gives null after the handler has skipped it, so callers must accept
            // a null cell type.
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsTaskCompleteCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            global::GrapeCity.Documents.Excel.AutoIo.Styles.LabelItem result = new global::GrapeCity.Documents.Excel.AutoIo.Styles.LabelItem();
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            PopulateTaskCompleteCellType(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// With a single recognised key, this uses an if instead of a switch. typeName fills Label,
        /// and every other key is skipped through the handler.
        /// </summary>
        private static void PopulateTaskCompleteCellType(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.LabelItem target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // The comparison is ordinal and case-sensitive, so "TypeName" is treated
                        // as unknown and skipped.
                        if (propertyName == "typeName")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            // JSON null clears Label. An object or array is skipped; any other
                            // scalar is stored as its text form.
                            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            {
                                target.Label = null;
                            }
                            else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
                            {
                                handler.SkipUnknownValue("SjsTaskCompleteCellType", propertyName, reader);
                            }
                            else
                            {
                                target.Label = System.Convert.ToString(reader.Value);
                            }
                        }
                        else
                        {
                            // Every key other than typeName ends up here, and the loop then
                            // expects the next key or EndObject.
                            handler.SkipUnknownProperty("SjsTaskCompleteCellType", propertyName, reader);
                        }

                        break;
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a task-date cell type object into a KeyFlag: the text typeName and the boolean
        /// forStartDate.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.KeyFlag ReadTaskDateCellType(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // A non-object value is skipped and null returned, matching the other Read wrappers.
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsTaskDateCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            global::GrapeCity.Documents.Excel.AutoIo.Styles.KeyFlag result = new global::GrapeCity.Documents.Excel.AutoIo.Styles.KeyFlag();
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            PopulateTaskDateCellType(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Fills a KeyFlag: typeName goes to Key as text and forStartDate to Enabled as a nullable
        /// bool. Other keys are skipped.
        /// </summary>
        private static void PopulateTaskDateCellType(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.KeyFlag target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // typeName is stored in Key; a number or bool is stored as its text.
                            case "typeName":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Key = null;
                                }
                                else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsTaskDateCellType", propertyName, reader);
                                }
                                else
                                {
                                    target.Key = System.Convert.ToString(reader.Value);
                                }

                                break;
                            // forStartDate is stored in Enabled. JSON null clears it, so null is
                            // kept distinct from false.
                            case "forStartDate":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Enabled = null;
                                }
                                else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsTaskDateCellType", propertyName, reader);
                                }
                                else
                                {
                                    // Convert.ToBoolean maps true/false directly and 0 to false,
                                    // any other integer to true, and accepts "true" or "false"
                                    // strings in any case. Other strings throw FormatException.
                                    target.Enabled = (bool?)System.Convert.ToBoolean(reader.Value);
                                }

                                break;
                            default:
                                handler.SkipUnknownProperty("SjsTaskDateCellType", propertyName, reader);
                                break;
                        }

                        break;
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a task-duration cell type object into a CodeItem, whose only recognised key is
        /// typeName.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.CodeItem ReadTaskDurationCellType(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // A non-object value is skipped through the handler and the method returns null.
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsTaskDurationCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            global::GrapeCity.Documents.Excel.AutoIo.Styles.CodeItem result = new global::GrapeCity.Documents.Excel.AutoIo.Styles.CodeItem();
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            PopulateTaskDurationCellType(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// typeName fills Code as text, JSON null clears it, and objects or arrays are skipped. All
        /// other keys go to SkipUnknownProperty.
        /// </summary>
        private static void PopulateTaskDurationCellType(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.CodeItem target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // Key matching is exact and case-sensitive.
                        if (propertyName == "typeName")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            {
                                target.Code = null;
                            }
                            else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
                            {
                                handler.SkipUnknownValue("SjsTaskDurationCellType", propertyName, reader);
                            }
                            else
                            {
                                target.Code = System.Convert.ToString(reader.Value);
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsTaskDurationCellType", propertyName, reader);
                        }

                        break;
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a task-predecessor cell type object into a TitleItem. typeName is its only
        /// recognised key.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.TitleItem ReadTaskPredecessorCellType(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // A non-object value gives null after the handler has skipped it.
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsTaskPredecessorCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            global::GrapeCity.Documents.Excel.AutoIo.Styles.TitleItem result = new global::GrapeCity.Documents.Excel.AutoIo.Styles.TitleItem();
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            PopulateTaskPredecessorCellType(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// typeName is stored in Title as text; the null, skip and unknown-key rules are the same
        /// as for the other task cell types.
        /// </summary>
        private static void PopulateTaskPredecessorCellType(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.TitleItem target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // Only this exact key sets Title; all others are passed to the handler.
                        if (propertyName == "typeName")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            {
                                target.Title = null;
                            }
                            else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
                            {
                                handler.SkipUnknownValue("SjsTaskPredecessorCellType", propertyName, reader);
                            }
                            else
                            {
                                target.Title = System.Convert.ToString(reader.Value);
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsTaskPredecessorCellType", propertyName, reader);
                        }

                        break;
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a task-resources cell type object into a DescriptionItem. typeName is its only
        /// recognised key.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.DescriptionItem ReadTaskResourcesCellType(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // A non-object value gives null after it is skipped.
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsTaskResourcesCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            global::GrapeCity.Documents.Excel.AutoIo.Styles.DescriptionItem result = new global::GrapeCity.Documents.Excel.AutoIo.Styles.DescriptionItem();
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            PopulateTaskResourcesCellType(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// typeName is stored in Description as text. JSON null clears it, and objects or arrays
        /// leave it unchanged.
        /// </summary>
        private static void PopulateTaskResourcesCellType(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.DescriptionItem target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "typeName")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            {
                                target.Description = null;
                            }
                            else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
                            {
                                handler.SkipUnknownValue("SjsTaskResourcesCellType", propertyName, reader);
                            }
                            else
                            {
                                target.Description = System.Convert.ToString(reader.Value);
                            }
                        }
                        else
                        {
                            // Unrecognised keys are skipped so later keys in the same object are
                            // still read.
                            handler.SkipUnknownProperty("SjsTaskResourcesCellType", propertyName, reader);
                        }

                        break;
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a task-subject cell type object into an IdentifierItem, taking its typeName.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.IdentifierItem ReadTaskSubjectCellType(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // A non-object value gives null after it is skipped.
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsTaskSubjectCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            global::GrapeCity.Documents.Excel.AutoIo.Styles.IdentifierItem result = new global::GrapeCity.Documents.Excel.AutoIo.Styles.IdentifierItem();
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            PopulateTaskSubjectCellType(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// typeName is stored in Identifier as text. A duplicate key overwrites the earlier value
        /// unless the later value is an object or array.
        /// </summary>
        private static void PopulateTaskSubjectCellType(global::Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.IdentifierItem target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case global::Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "typeName")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.Null)
                            {
                                target.Identifier = null;
                            }
                            else if (reader.TokenType == global::Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == global::Newtonsoft.Json.JsonToken.StartArray)
                            {
                                handler.SkipUnknownValue("SjsTaskSubjectCellType", propertyName, reader);
                            }
                            else
                            {
                                target.Identifier = System.Convert.ToString(reader.Value);
                            }
                        }
                        else
                        {
                            // All other keys are passed to the handler under the
                            // SjsTaskSubjectCellType label.
                            handler.SkipUnknownProperty("SjsTaskSubjectCellType", propertyName, reader);
                        }

                        break;
                    case global::Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a taskbar cell type object into a StyleDefinition3. It has the same wrapper shape
        /// as the other readers, but fills the result through ReadTaskbarCellStyleProperties rather
        /// than a Populate method in this group.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.StyleDefinition3 ReadTaskbarCellType(global::Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // A non-object value is skipped through the handler, and null is returned.
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsTaskbarCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            // The result exists before its properties are read, so an empty {} yields a non-null
            // StyleDefinition3.
            global::GrapeCity.Documents.Excel.AutoIo.Styles.StyleDefinition3 result = new global::GrapeCity.Documents.Excel.AutoIo.Styles.StyleDefinition3();
            var depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // Called with the reader on the first token inside the object. The depth check that
            // follows requires it to return with the reader on this object's EndObject.
            ReadTaskbarCellStyleProperties(reader, result, handler);
            // A depth mismatch means the properties did not end at this object's closing brace,
            // and the result is discarded with an exception.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }
    }
}
