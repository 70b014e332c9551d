/*
 * Deserializes slicer styles, timeline styles, an empty-object placeholder and several cell-type
 * JSON objects from a forward-only Newtonsoft JsonReader into style model objects. Each object
 * kind has a pair of methods. The entry method checks that the reader is on a StartObject, records
 * its depth, steps inside, calls the matching properties method, and then confirms the reader came
 * back to that depth. The properties method loops over PropertyName tokens and writes each known
 * value into a field of the target. It passes unknown names, and objects or arrays where a scalar
 * is expected, to the shared UnknownValueHandler. Truncated input, stray tokens in property
 * position and a wrong final depth all raise the handler's exception.
 */
namespace GrapeCity.Documents.Excel.AutoIo {
    internal partial class StyleJsonReader {
        /// <summary>
        /// Fills a StyleGroup from a slicer style node. The caller must already have stepped past
        /// the StartObject, so the reader sits on the first PropertyName, or on EndObject for an
        /// empty object. Only "name" and "styleElements" are read, and for a converted scalar the
        /// reader is left on the value token itself. The method returns on the node's EndObject and
        /// leaves the reader there for the caller's depth check.
        /// </summary>
        private static void ReadSlicerStyleNodeProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.StyleGroup target, UnknownValueHandler handler) {
            // A do-while is needed because the caller has already read the first token, and it
            // must be examined before any further Read. A while (reader.Read()) loop would skip
            // the first property.
            do {
                switch (reader.TokenType) {
                case Newtonsoft.Json.JsonToken.PropertyName:
                    // Json.NET puts the name into Value as a string while TokenType is
                    // PropertyName. The switch below matches names exactly and case-sensitively,
                    // so "Name" falls to the default branch.
                    string propertyName = (string)reader.Value;
                    switch (propertyName) {
                    case "name":
                        // Moves from the property name onto its value. If the input ends right
                        // after a name, Read returns false and the read fails as truncated, rather
                        // than leaving the property half-read.
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        // An explicit JSON null clears Name. When the same key appears twice, the
                        // later scalar or null overwrites the earlier one.
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Name = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            // A nested object or array cannot become a name. It goes to the
                            // handler under this type's label, and Name keeps whatever it held
                            // before.
                            handler.SkipUnknownValue("SjsCtSlicerStyleNode", propertyName, reader);
                        } else {
                            // Any other scalar becomes text through Convert.ToString. A string
                            // passes through, the integer 7 (read by Json.NET as Int64) becomes
                            // "7", and true becomes "True".
                            target.Name = System.Convert.ToString(reader.Value);
                        }
                        break;
                    case "styleElements":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Entries = null;
                        } else {
                            // Unlike the scalar cases, there is no object or array check here. Any
                            // non-null value is passed to ReadSlicerStyleElements with the reader
                            // on the value's first token.
                            target.Entries = ReadSlicerStyleElements(reader, handler);
                        }
                        break;
                    default:
                        // Unrecognised names go to the handler with the type label while the
                        // reader is still on the PropertyName. The loop's next Read continues from
                        // wherever the handler leaves the reader.
                        handler.SkipUnknownProperty("SjsCtSlicerStyleNode", propertyName, reader);
                        break;
                    }
                    // Leaves only the outer switch. Control returns to the loop condition, whose
                    // Read moves past the value just handled.
                    break;
                // Returning on EndObject leaves the reader on that token, which is the position
                // the entry method's depth comparison expects.
                case Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads one slicer style element object into a new StyleEntry. For a non-object value it
        /// returns null after passing that value to the handler. The same sequence is shared by
        /// every entry method in this file: optional first Read, StartObject check, depth capture,
        /// step inside, properties loop, depth check.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry ReadSlicerStyleElement(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler) {
            // A reader that has not produced any token yet reports None, and one Read moves it
            // onto the first token, so the method also works on a fresh reader. The result of this
            // Read is not checked. On empty input the type stays None and falls into the
            // non-object branch below.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
                reader.Read();
            }
            // Scalars, arrays and nulls are all turned away here. The handler gets the
            // StartObjectMarker in place of a property name, and the caller receives null rather
            // than an empty StyleEntry.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsCtSlicerStyleElement", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry result = new GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry();
            // Json.NET gives a StartObject and its matching EndObject the same Depth. Saving it
            // now lets the check after the properties loop confirm the reader stopped on this
            // object's own closing brace.
            int depth = reader.Depth;
            // Steps onto the first property, or onto EndObject for {}, where the properties method
            // expects to start. End of input at this point means the object was cut off after its
            // opening brace.
            if (!reader.Read()) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadSlicerStyleElementProperties(reader, result, handler);
            // A mismatch means the properties loop stopped somewhere other than this object's
            // closing brace. The partly filled StyleEntry is then discarded by throwing.
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Fills a StyleEntry from a slicer style element. The known properties are "n_", "type"
        /// and "dxfId", and a property that never appears leaves its field untouched.
        /// </summary>
        private static void ReadSlicerStyleElementProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry target, UnknownValueHandler handler) {
            do {
                switch (reader.TokenType) {
                case Newtonsoft.Json.JsonToken.PropertyName:
                    string propertyName = (string)reader.Value;
                    switch (propertyName) {
                    // The "n_" value is stored in Key. An object or array in its place is skipped
                    // through the handler, not converted.
                    case "n_":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Key = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsCtSlicerStyleElement", propertyName, reader);
                        } else {
                            target.Key = System.Convert.ToString(reader.Value);
                        }
                        break;
                    // "type" lands in Value as text, so a numeric type such as 2 is kept as the
                    // string "2" rather than as a number.
                    case "type":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Value = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsCtSlicerStyleElement", propertyName, reader);
                        } else {
                            target.Value = System.Convert.ToString(reader.Value);
                        }
                        break;
                    case "dxfId":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Extension = null;
                        } else {
                            // dxfId is the only numeric field in this object. Null clears
                            // Extension, and every other token, object or array included, is given
                            // to ReadInteger with the reader on the value. Conversion rules and
                            // errors for bad values therefore come from that helper.
                            target.Extension = ReadInteger(reader, handler);
                        }
                        break;
                    default:
                        handler.SkipUnknownProperty("SjsCtSlicerStyleElement", propertyName, reader);
                        break;
                    }
                    break;
                case Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Timeline counterpart of the slicer node reader, with the same object checks and depth
        /// test. The result is a StyleAttributeGroup whose Attributes come from
        /// ReadTimelineStyleElements.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.StyleAttributeGroup ReadTimelineStyleNode(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler) {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsCtTimelineStyleNode", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleAttributeGroup result = new GrapeCity.Documents.Excel.AutoIo.Styles.StyleAttributeGroup();
            int depth = reader.Depth;
            if (!reader.Read()) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadTimelineStyleNodeProperties(reader, result, handler);
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Accepts the same two properties as the slicer node, "name" and "styleElements", but
        /// reports skipped values under its own timeline node label.
        /// </summary>
        private static void ReadTimelineStyleNodeProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.StyleAttributeGroup target, UnknownValueHandler handler) {
            do {
                switch (reader.TokenType) {
                case Newtonsoft.Json.JsonToken.PropertyName:
                    string propertyName = (string)reader.Value;
                    switch (propertyName) {
                    case "name":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Name = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsCtTimelineStyleNode", propertyName, reader);
                        } else {
                            target.Name = System.Convert.ToString(reader.Value);
                        }
                        break;
                    case "styleElements":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            // Null replaces any list read from an earlier "styleElements" key in
                            // the same object.
                            target.Attributes = null;
                        } else {
                            // The reader is on the value's first token when
                            // ReadTimelineStyleElements takes over. This loop's Read resumes from
                            // wherever that helper stops.
                            target.Attributes = ReadTimelineStyleElements(reader, handler);
                        }
                        break;
                    default:
                        handler.SkipUnknownProperty("SjsCtTimelineStyleNode", propertyName, reader);
                        break;
                    }
                    break;
                case Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads one timeline style element into a StyleAttribute using the same protocol as
        /// ReadSlicerStyleElement. It returns null for a non-object value and throws for truncated
        /// input or a wrong final depth.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.StyleAttribute ReadTimelineStyleElement(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler) {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsCtTimelineStyleElement", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleAttribute result = new GrapeCity.Documents.Excel.AutoIo.Styles.StyleAttribute();
            int depth = reader.Depth;
            if (!reader.Read()) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // The properties loop starts on the first token inside the braces, never on the
            // StartObject itself. A StartObject there would hit the loop's default branch and
            // throw.
            ReadTimelineStyleElementProperties(reader, result, handler);
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Timeline element fields mirror the slicer element ones: "n_" goes to Key, "type" to
        /// Value and "dxfId" to Extension.
        /// </summary>
        private static void ReadTimelineStyleElementProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.StyleAttribute target, UnknownValueHandler handler) {
            do {
                switch (reader.TokenType) {
                case Newtonsoft.Json.JsonToken.PropertyName:
                    string propertyName = (string)reader.Value;
                    switch (propertyName) {
                    case "n_":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Key = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsCtTimelineStyleElement", propertyName, reader);
                        } else {
                            // Convert.ToString on a floating value follows the current culture.
                            // For example, 1.5 becomes "1,5" where the comma is the decimal
                            // separator, so the stored key can vary with culture settings.
                            target.Key = System.Convert.ToString(reader.Value);
                        }
                        break;
                    case "type":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Value = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsCtTimelineStyleElement", propertyName, reader);
                        } else {
                            target.Value = System.Convert.ToString(reader.Value);
                        }
                        break;
                    case "dxfId":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Extension = null;
                        } else {
                            // Uses the same ReadInteger helper as the slicer element, so both
                            // element kinds accept and turn away the same dxfId values.
                            target.Extension = ReadInteger(reader, handler);
                        }
                        break;
                    default:
                        handler.SkipUnknownProperty("SjsCtTimelineStyleElement", propertyName, reader);
                        break;
                    }
                    break;
                case Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// The only internal entry point in this file. It validates and consumes a JSON object
        /// whose contents are all ignored, and returns a new EmptyOptions, or null when the value
        /// is not an object.
        /// </summary>
        internal static GrapeCity.Documents.Excel.AutoIo.Styles.EmptyOptions ReadEmptyObjectStyle(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler) {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsEmptyObject", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Styles.EmptyOptions result = new GrapeCity.Documents.Excel.AutoIo.Styles.EmptyOptions();
            int depth = reader.Depth;
            if (!reader.Read()) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadEmptyObjectStyleProperties(reader, result, handler);
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// No property is known here, so every name and its value go to the handler and the target
        /// is never written. The loop exists only to walk to the EndObject and to reject tokens
        /// that cannot appear between properties.
        /// </summary>
        private static void ReadEmptyObjectStyleProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.EmptyOptions target, UnknownValueHandler handler) {
            do {
                switch (reader.TokenType) {
                case Newtonsoft.Json.JsonToken.PropertyName:
                    string propertyName = (string)reader.Value;
                    handler.SkipUnknownProperty("SjsEmptyObject", propertyName, reader);
                    break;
                case Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads one cell type item option into a ValueEntry, using the same entry protocol as the
        /// style readers above.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.ValueEntry ReadCellTypeItemOption(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler) {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsCellTypeItemOption", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Styles.ValueEntry result = new GrapeCity.Documents.Excel.AutoIo.Styles.ValueEntry();
            int depth = reader.Depth;
            if (!reader.Read()) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadCellTypeItemOptionProperties(reader, result, handler);
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// "text" becomes a string, "value" is handed to ReadNumber, and any other property is
        /// skipped.
        /// </summary>
        private static void ReadCellTypeItemOptionProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.ValueEntry target, UnknownValueHandler handler) {
            do {
                switch (reader.TokenType) {
                case Newtonsoft.Json.JsonToken.PropertyName:
                    string propertyName = (string)reader.Value;
                    switch (propertyName) {
                    case "text":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Text = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsCellTypeItemOption", propertyName, reader);
                        } else {
                            // A boolean or number given as "text" is stored in its string form, so
                            // false becomes "False".
                            target.Text = System.Convert.ToString(reader.Value);
                        }
                        break;
                    case "value":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Value = null;
                        } else {
                            // No object or array check precedes this call. ReadNumber receives
                            // every non-null token and decides how to handle it.
                            target.Value = ReadNumber(reader, handler);
                        }
                        break;
                    default:
                        handler.SkipUnknownProperty("SjsCellTypeItemOption", propertyName, reader);
                        break;
                    }
                    break;
                case Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads the cell type object that carries only a type name into a NameHolder. "typeName"
        /// is its single recognised property.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.NameHolder ReadBaseCellType(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler) {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsBaseCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Styles.NameHolder result = new GrapeCity.Documents.Excel.AutoIo.Styles.NameHolder();
            int depth = reader.Depth;
            if (!reader.Read()) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadBaseCellTypeProperties(reader, result, handler);
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        private static void ReadBaseCellTypeProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.NameHolder target, UnknownValueHandler handler) {
            do {
                switch (reader.TokenType) {
                case Newtonsoft.Json.JsonToken.PropertyName:
                    string propertyName = (string)reader.Value;
                    // With only one known property, a plain comparison takes the place of a
                    // switch. Matching is exact, so other casings are treated as unknown
                    // properties.
                    if (propertyName == "typeName") {
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Name = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsBaseCellType", propertyName, reader);
                        } else {
                            // Stored in Name as text, so a numeric typeName such as 3 becomes "3".
                            target.Name = System.Convert.ToString(reader.Value);
                        }
                    } else {
                        handler.SkipUnknownProperty("SjsBaseCellType", propertyName, reader);
                    }
                    break;
                case Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads a button cell type into a ChartOptions object. Like the other entry methods, it
        /// returns null for non-object input and fails on truncation or a depth mismatch.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.ChartOptions ReadButtonCellType(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler) {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsButtonCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Styles.ChartOptions result = new GrapeCity.Documents.Excel.AutoIo.Styles.ChartOptions();
            int depth = reader.Depth;
            if (!reader.Read()) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadButtonCellTypeProperties(reader, result, handler);
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Field mapping in this method: typeName to Title, marginTop to Left, marginRight to Top,
        /// marginBottom to Width, marginLeft to Height, text to Caption and buttonBackColor to
        /// Footer. Code that reads the result back must use these same slots.
        /// </summary>
        private static void ReadButtonCellTypeProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.ChartOptions target, UnknownValueHandler handler) {
            do {
                switch (reader.TokenType) {
                case Newtonsoft.Json.JsonToken.PropertyName:
                    string propertyName = (string)reader.Value;
                    switch (propertyName) {
                    case "typeName":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Title = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsButtonCellType", propertyName, reader);
                        } else {
                            target.Title = System.Convert.ToString(reader.Value);
                        }
                        break;
                    case "marginTop":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Left = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsButtonCellType", propertyName, reader);
                        } else {
                            target.Left = System.Convert.ToDouble(reader.Value);
                        }
                        break;
                    case "marginRight":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Top = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsButtonCellType", propertyName, reader);
                        } else {
                            // Converted the same way as marginTop. An integer margin such as 4 is
                            // read by Json.NET as Int64 and widened to 4.0.
                            target.Top = System.Convert.ToDouble(reader.Value);
                        }
                        break;
                    case "marginBottom":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Width = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsButtonCellType", propertyName, reader);
                        } else {
                            target.Width = System.Convert.ToDouble(reader.Value);
                        }
                        break;
                    case "marginLeft":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Height = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsButtonCellType", propertyName, reader);
                        } else {
                            target.Height = System.Convert.ToDouble(reader.Value);
                        }
                        break;
                    case "text":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Caption = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsButtonCellType", propertyName, reader);
                        } else {
                            // Button text is kept as a string in Caption, and an explicit null
                            // clears any earlier caption.
                            target.Caption = System.Convert.ToString(reader.Value);
                        }
                        break;
                    case "buttonBackColor":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Footer = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsButtonCellType", propertyName, reader);
                        } else {
                            // The back colour string goes into Footer unchanged. No colour parsing
                            // happens at this stage.
                            target.Footer = System.Convert.ToString(reader.Value);
                        }
                        break;
                    default:
                        handler.SkipUnknownProperty("SjsButtonCellType", propertyName, reader);
                        break;
                    }
                    break;
                case Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads a button list cell type into a CellFormat. It has the most properties of any
        /// reader here and mixes string, integer, double, boolean and helper-parsed values.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.CellFormat ReadButtonListCellType(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler) {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsButtonListCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Styles.CellFormat result = new GrapeCity.Documents.Excel.AutoIo.Styles.CellFormat();
            int depth = reader.Depth;
            if (!reader.Read()) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            ReadButtonListCellTypeProperties(reader, result, handler);
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        /// <summary>
        /// Field mapping in this method: typeName to Key, direction to Rank, isFlowLayout to Flag,
        /// items to Items, itemSpacing to Fill, maxColumnCount to Weight, maxRowCount to Scale,
        /// padding to Prefix, selectedBackColor to Suffix, selectedForeColor to Format and
        /// selectionMode to Level.
        /// </summary>
        private static void ReadButtonListCellTypeProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.CellFormat target, UnknownValueHandler handler) {
            do {
                switch (reader.TokenType) {
                case Newtonsoft.Json.JsonToken.PropertyName:
                    string propertyName = (string)reader.Value;
                    switch (propertyName) {
                    case "typeName":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Key = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsButtonListCellType", propertyName, reader);
                        } else {
                            target.Key = System.Convert.ToString(reader.Value);
                        }
                        break;
                    case "direction":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Rank = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsButtonListCellType", propertyName, reader);
                        } else {
                            // Convert.ToInt32 rounds fractional input to the nearest even integer,
                            // so 1.5 and 2.5 both give 2. An integer outside the Int32 range
                            // throws OverflowException.
                            target.Rank = System.Convert.ToInt32(reader.Value);
                        }
                        break;
                    case "isFlowLayout":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Flag = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsButtonListCellType", propertyName, reader);
                        } else {
                            // Convert.ToBoolean treats any non-zero number as true and 0 as false.
                            // It accepts the strings "true" and "false" in any case, and other
                            // text such as "yes" throws FormatException.
                            target.Flag = System.Convert.ToBoolean(reader.Value);
                        }
                        break;
                    case "items":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Items = null;
                        } else {
                            // Null clears the list. Any other value, whether a string or an array,
                            // goes to ReadStringOrCellTypeItemOptions with the reader on its first
                            // token.
                            target.Items = ReadStringOrCellTypeItemOptions(reader, handler);
                        }
                        break;
                    case "itemSpacing":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Fill = null;
                        } else {
                            // itemSpacing has no shape check here. Every non-null token goes to
                            // ReadItemSpacing, and its result is stored in Fill.
                            target.Fill = ReadItemSpacing(reader, handler);
                        }
                        break;
                    case "maxColumnCount":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Weight = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsButtonListCellType", propertyName, reader);
                        } else {
                            // Counts are stored as doubles: a maxColumnCount of 3 becomes 3.0 in
                            // Weight, and a fractional 2.5 is kept as is rather than rounded.
                            target.Weight = System.Convert.ToDouble(reader.Value);
                        }
                        break;
                    case "maxRowCount":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Scale = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsButtonListCellType", propertyName, reader);
                        } else {
                            target.Scale = System.Convert.ToDouble(reader.Value);
                        }
                        break;
                    case "padding":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Prefix = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsButtonListCellType", propertyName, reader);
                        } else {
                            // padding is stored as text, so a numeric padding such as 4 becomes
                            // "4" in Prefix.
                            target.Prefix = System.Convert.ToString(reader.Value);
                        }
                        break;
                    case "selectedBackColor":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Suffix = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsButtonListCellType", propertyName, reader);
                        } else {
                            target.Suffix = System.Convert.ToString(reader.Value);
                        }
                        break;
                    case "selectedForeColor":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Format = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsButtonListCellType", propertyName, reader);
                        } else {
                            target.Format = System.Convert.ToString(reader.Value);
                        }
                        break;
                    case "selectionMode":
                        if (!reader.Read()) {
                            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) {
                            target.Level = null;
                        } else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                            handler.SkipUnknownValue("SjsButtonListCellType", propertyName, reader);
                        } else {
                            // selectionMode is converted to an integer for Level. A digit string
                            // such as "1" parses, while a word-like string throws FormatException
                            // from Convert.
                            target.Level = System.Convert.ToInt32(reader.Value);
                        }
                        break;
                    default:
                        handler.SkipUnknownProperty("SjsButtonListCellType", propertyName, reader);
                        break;
                    }
                    break;
                case Newtonsoft.Json.JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads a check box cell type into a ConditionalRule using the shared entry protocol. The
        /// property handling is done by ReadCheckBoxCellProperties.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.ConditionalRule ReadCheckBoxCellType(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler) {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsCheckBoxCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Styles.ConditionalRule result = new GrapeCity.Documents.Excel.AutoIo.Styles.ConditionalRule();
            int depth = reader.Depth;
            if (!reader.Read()) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // Entered on the first token inside the object. The depth check that follows depends
            // on this call returning with the reader on this object's EndObject.
            ReadCheckBoxCellProperties(reader, result, handler);
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
    }
}
