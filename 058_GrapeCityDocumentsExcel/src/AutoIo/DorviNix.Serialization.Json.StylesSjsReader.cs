/*
 * Reads style and cell-type objects from a Newtonsoft JsonReader token stream into Styles and
 * WorksheetStyles model objects, with one pair of methods per object kind. Each ReadX entry method
 * accepts the reader either on a property name or already on its value. A non-object value goes to
 * the UnknownValueHandler and yields null; otherwise the method creates the model object, steps
 * past the opening brace and calls its ReadXContent partner. Each Content method loops over
 * property tokens until the closing brace, converting known scalars with Convert, passing nested
 * or unknown values to the handler, and throwing through the handler on truncation or stray
 * tokens. The methods are static and pass state to each other only through the reader's position
 * and the handler, so every step must leave the reader on the last token it consumed.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using System.Linq;
    using Newtonsoft.Json;

    internal partial class StyleJsonReader2
    {
        /// <summary>
        /// Fills an existing DataPoint from the body of a gradient stop object. The caller must
        /// already have stepped past the opening brace, so the reader sits on the first property
        /// name, or on EndObject for {}. JSON "color" is stored in Label and "position" in Value,
        /// so {"color":"red","position":0.5} leaves Label = "red" and Value = 0.5. The method
        /// returns with the reader on the closing brace.
        /// </summary>
        private static void ReadGradientStopContent(JsonReader jsonReader, WorksheetStyles.DataPoint jsonObject, UnknownValueHandler si)
        {
            // A do-while is used because the reader already holds the first token when the loop
            // starts. Each pass handles one token and the while condition advances to the next, so
            // every case must leave the reader on the last token of what it handled, or a property
            // would be skipped or read twice.
            do
            {
                switch (jsonReader.TokenType)
                {
                    // After each handled property, the next token read must be either another name
                    // or the closing brace; those are the only two cases that continue normally.
                    case JsonToken.PropertyName:
                        // For a PropertyName token Newtonsoft puts the name text in Value as a
                        // string, so this cast holds for every token that reaches this case.
                        string propName = (string)jsonReader.Value;
                        switch (propName)
                        {
                            case "color":
                                // Moves from the name onto its value. A false result means the
                                // stream ended right after a property name, as in {"color": with
                                // nothing following, and this is reported as a truncated file.
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                // An explicit JSON null clears Label. This also discards a value
                                // set by an earlier duplicate "color" property, because when a
                                // property repeats, the last one wins.
                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                  jsonObject.Label = null;
                              }
                              else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                              {
                                  // An object or array cannot become a string, so the whole nested
                                  // value is handed to the handler, which must leave the reader on
                                  // its closing token for the loop to resume correctly. Label
                                  // keeps whatever it held before.
                                  si.SkipUnknownValue("SjsLosslessGradientStop", propName, jsonReader);
                              }
                              else
                              {
                                  // Any other scalar token becomes text through Convert.ToString.
                                  // The number 12 becomes "12" and true becomes "True"; a float
                                  // such as 0.5 is formatted under the current culture, so it may
                                  // come out as "0,5".
                                  jsonObject.Label = Convert.ToString(jsonReader.Value);
                              }
                                break;
                            case "position":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                // Same null handling as for color: null clears Value, so
                                // {"position":0.3,"position":null} ends with no position.
                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Value = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    // A nested object or array cannot be a double, so it is
                                    // skipped through the handler and Value keeps its earlier
                                    // content.
                                    si.SkipUnknownValue("SjsLosslessGradientStop", propName, jsonReader);
                                }
                                else
                                {
                                    jsonObject.Value = Convert.ToDouble(jsonReader.Value);
                                }

                                break;
                            default:
                                // Any other property name is given to the handler with this
                                // object's label. The handler must consume the whole value so that
                                // the next Read lands on the following name or the closing brace.
                                si.SkipUnknownProperty("SjsLosslessGradientStop", propName, jsonReader);
                                break;
                        }
                        break;
                    // Returning here leaves the reader on the closing brace, so the caller's next
                    // Read moves past this object.
                    case JsonToken.EndObject:
                        return;
                    default:
                        // Any other token, such as a JSON comment token or a bare value with no
                        // name, means the reader is out of step with the object's structure. It is
                        // reported through the handler as an error instead of being ignored.
                        throw si.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (jsonReader.Read());
        }

        /// <summary>
        /// Reads an object whose properties are all ignored. Any JSON object, empty or not,
        /// produces a fresh EmptyOptions, and any other value produces null. The entry steps are
        /// the same as in every other ReadX method in this class.
        /// </summary>
        private static Styles.EmptyOptions ReadEmptyStyle(JsonReader jsonReader, UnknownValueHandler si)
        {
            // Callers may pass the reader either on the name of the property that owns this value
            // or already on the value itself; this step moves from the name to the value, so both
            // starting points behave the same.
            if (jsonReader.TokenType == JsonToken.PropertyName)
            {
                jsonReader.Read();
            }

            // A null, number, string or array is passed to the handler with the start-object
            // marker and null is returned. A caller therefore cannot tell an explicit JSON null
            // from a skipped value of the wrong type.
            if (jsonReader.TokenType != JsonToken.StartObject)
            {
                si.SkipUnknownValue("SjsEmptyObject", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
                return null;
            }

            Styles.EmptyOptions jsonObject = new Styles.EmptyOptions();
            // The depth is recorded while the reader is still on the opening brace. Newtonsoft
            // reports the matching closing brace at the same depth: for example, an object at
            // depth 2 has its properties at depth 3 and its EndObject at depth 2 again.
            int initialDepth = jsonReader.Depth;
            // Steps inside the object so the content method starts on the first property name, or
            // on EndObject when the object is {}. A stream that ends right after the opening brace
            // is reported as truncated.
            if (!jsonReader.Read())
            {
                throw si.CreateException("Error reading from JsonReader. File was truncated.");
            }

            ReadEmptyStyleContent(jsonReader, jsonObject, si);
            // If the content loop stopped anywhere other than this object's own closing brace, the
            // depth differs from the recorded one. The read is then rejected instead of returning
            // a partly filled object.
            if (jsonReader.Depth != initialDepth)
            {
                throw si.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return jsonObject;
        }

/// <summary>
/// Walks the object body without storing anything. Every property, whatever its value, is passed to
/// the handler, so the EmptyOptions instance stays exactly as it was constructed.
/// </summary>
private static void ReadEmptyStyleContent(JsonReader jsonReader, Styles.EmptyOptions jsonObject, UnknownValueHandler si)
        {
            do
            {
                switch (jsonReader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propName = (string)jsonReader.Value;
                        // The handler must consume the property's whole value, nested objects
                        // included, so that the loop's next Read lands on the following name or on
                        // the closing brace.
                        si.SkipUnknownProperty("SjsEmptyObject", propName, jsonReader);

                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        // A stray token inside the body is an error here too, even though no
                        // property is ever kept.
                        throw si.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (jsonReader.Read());
        }

        /// <summary>
        /// Builds a ValueEntry from one item option object. For example, {"text":"Yes","value":1}
        /// gives Text "Yes", and Value comes from StyleJsonReader.ReadNumber. A non-object value
        /// yields null after the handler skips it.
        /// </summary>
        private static Styles.ValueEntry ReadCellTypeItemOption(JsonReader jsonReader, UnknownValueHandler si)
        {
            // As in the other entry methods, a reader positioned on the owning property name is
            // first moved onto its value.
            if (jsonReader.TokenType == JsonToken.PropertyName)
            {
                jsonReader.Read();
            }

            if (jsonReader.TokenType != JsonToken.StartObject)
            {
                // Anything other than an object is skipped through the handler and reported to the
                // caller as null, and no ValueEntry is created.
                si.SkipUnknownValue("SjsCellTypeItemOption", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
                return null;
            }

            Styles.ValueEntry jsonObject = new Styles.ValueEntry();
            // Recorded on the opening brace so that the check after the content loop can confirm
            // the reader ended on the matching closing brace.
            int initialDepth = jsonReader.Depth;
            // Moves onto the first property or the closing brace. A stream that ends right after
            // "{" is reported as truncated.
            if (!jsonReader.Read())
            {
                throw si.CreateException("Error reading from JsonReader. File was truncated.");
            }

            ReadCellTypeItemOptionContent(jsonReader, jsonObject, si);
            // A mismatch means the content loop ended away from this object's closing brace, and
            // the partly read entry is discarded by throwing.
            if (jsonReader.Depth != initialDepth)
            {
                throw si.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return jsonObject;
        }

        /// <summary>
        /// Recognizes only "text" and "value"; every other name goes to the handler. The reader
        /// starts on the first token inside the braces and ends on the closing brace.
        /// </summary>
        private static void ReadCellTypeItemOptionContent(JsonReader jsonReader, Styles.ValueEntry jsonObject, UnknownValueHandler si)
        {
            do
            {
                switch (jsonReader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propName = (string)jsonReader.Value;
                        switch (propName)
                        {
                            case "text":
                                // Moves to the value of "text"; the stream ending here is reported
                                // as truncation.
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                // Null clears Text, and a repeated "text" property overwrites the
                                // earlier one.
                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                  jsonObject.Text = null;
                              }
                              else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                              {
                                  // A nested value cannot become text, so it is skipped and Text
                                  // is left unchanged.
                                  si.SkipUnknownValue("SjsCellTypeItemOption", propName, jsonReader);
                              }
                              else
                              {
                                  // Scalars become text through Convert.ToString, so 3 becomes "3"
                                  // and false becomes "False".
                                  jsonObject.Text = Convert.ToString(jsonReader.Value);
                              }
                                break;
                            case "value":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                // Unlike the text branch, this branch has no object or array test.
                                // Every non-null token, whatever its type, goes to
                                // StyleJsonReader.ReadNumber, which must leave the reader on the
                                // value's last token because the loop advances once more after the
                                // break.
                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Value = null;
                                }
                                else
                                {
                                  jsonObject.Value = StyleJsonReader.ReadNumber(jsonReader, si);
                                }

                                break;
                            default:
                                // Unknown option properties are consumed by the handler under this
                                // object's label instead of failing the read.
                                si.SkipUnknownProperty("SjsCellTypeItemOption", propName, jsonReader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        // Tokens other than a name or the closing brace break the expected object
                        // layout and are thrown as errors.
                        throw si.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (jsonReader.Read());
        }

        /// <summary>
        /// Reads a cell type object that carries only a type name into a NameHolder. For example,
        /// {"typeName":"x","other":1} yields Name "x", and "other" is passed to the handler. A
        /// non-object value yields null.
        /// </summary>
        private static Styles.NameHolder ReadBaseCellType(JsonReader jsonReader, UnknownValueHandler si)
        {
            // Moves from the owning property name to its value when the reader starts on the name.
            if (jsonReader.TokenType == JsonToken.PropertyName)
            {
                jsonReader.Read();
            }

            if (jsonReader.TokenType != JsonToken.StartObject)
            {
                // A value that is not an object is skipped and null is returned, so no NameHolder
                // exists for it.
                si.SkipUnknownValue("SjsBaseCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
                return null;
            }

            Styles.NameHolder jsonObject = new Styles.NameHolder();
            // Depth of the opening brace, compared again after the body has been read.
            int initialDepth = jsonReader.Depth;
            // Steps inside the object; the stream ending here is reported as truncation.
            if (!jsonReader.Read())
            {
                throw si.CreateException("Error reading from JsonReader. File was truncated.");
            }

            ReadBaseCellTypeContent(jsonReader, jsonObject, si);
            // Fails when the body loop ended anywhere other than this object's own closing brace.
            if (jsonReader.Depth != initialDepth)
            {
                throw si.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return jsonObject;
        }

        /// <summary>
        /// Walks the body of a base cell type, keeping only "typeName" and passing everything else
        /// to the handler.
        /// </summary>
        private static void ReadBaseCellTypeContent(JsonReader jsonReader, Styles.NameHolder jsonObject, UnknownValueHandler si)
        {
            do
            {
                switch (jsonReader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propName = (string)jsonReader.Value;
                        // Only one property is recognized, so an if takes the place of the switch
                        // used elsewhere. The comparison is ordinal and case-sensitive, so
                        // "TypeName" falls through to the handler.
                        if (propName == "typeName")
                        {
                            // Reads the type name's value; the stream ending after the name is
                            // reported as truncation.
                            if (!jsonReader.Read())
                            {
                                throw si.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            // Null clears Name, and a later duplicate "typeName" overwrites an
                            // earlier one.
                            if (jsonReader.TokenType == JsonToken.Null)
                            {
                              jsonObject.Name = null;
                          }
                          else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                          {
                              // An object or array cannot be a name, so it is skipped and Name
                              // keeps its prior value.
                              si.SkipUnknownValue("SjsBaseCellType", propName, jsonReader);
                          }
                          else
                          {
                              // Numbers and booleans are accepted and turned into text, so a
                              // typeName of 7 becomes "7".
                              jsonObject.Name = Convert.ToString(jsonReader.Value);
                          }
                        }
                        else
                        {
                            // Every other property is handed to the handler, which must leave the
                            // reader on the last token of the skipped value.
                            si.SkipUnknownProperty("SjsBaseCellType", propName, jsonReader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw si.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (jsonReader.Read());
        }

        /// <summary>
        /// Reads a button cell type into a ChartOptions object. JSON names and target properties
        /// differ: typeName goes to Title, marginTop to Left, marginRight to Top, marginBottom to
        /// Width, marginLeft to Height, text to Caption and buttonBackColor to Footer. A non-object
        /// value yields null.
        /// </summary>
        private static Styles.ChartOptions ReadButtonCellType(JsonReader jsonReader, UnknownValueHandler si)
        {
            // Accepts a reader on the property name as well as on the value, as the other entry
            // methods do.
            if (jsonReader.TokenType == JsonToken.PropertyName)
            {
                jsonReader.Read();
            }

            if (jsonReader.TokenType != JsonToken.StartObject)
            {
                // A non-object value is skipped through the handler and yields null instead of an
                // empty ChartOptions.
                si.SkipUnknownValue("SjsButtonCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
                return null;
            }

            Styles.ChartOptions jsonObject = new Styles.ChartOptions();
            // Depth of the opening brace, which the closing brace must match once the body is
            // read.
            int initialDepth = jsonReader.Depth;
            // Steps to the first property; a stream that ends right after the opening brace is
            // reported as truncated.
            if (!jsonReader.Read())
            {
                throw si.CreateException("Error reading from JsonReader. File was truncated.");
            }

            ReadButtonCellTypeContent(jsonReader, jsonObject, si);
            // Rejects the result when the body loop did not end on this object's closing brace.
            if (jsonReader.Depth != initialDepth)
            {
                throw si.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return jsonObject;
        }

        /// <summary>
        /// Each button property follows the same sequence: read the value, clear on null, skip
        /// nested values, otherwise convert. Margins become doubles and everything else becomes
        /// strings, so {"marginTop":4,"text":"OK"} sets Left to 4.0 and Caption to "OK".
        /// </summary>
        private static void ReadButtonCellTypeContent(JsonReader jsonReader, Styles.ChartOptions jsonObject, UnknownValueHandler si)
        {
            do
            {
                switch (jsonReader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propName = (string)jsonReader.Value;
                        switch (propName)
                        {
                            case "typeName":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                // Null clears Title, and the last of any repeated typeName
                                // properties wins.
                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Title = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsButtonCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // Scalars are stored as text, so a numeric type name is kept
                                    // as its decimal string.
                                    jsonObject.Title = Convert.ToString(jsonReader.Value);
                                }
                                break;
                            case "marginTop":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                // A null margin clears Left, so {"marginTop":4,"marginTop":null}
                                // ends with no value.
                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Left = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsButtonCellType", propName, jsonReader);
                                }
                                else
                                {
                                    jsonObject.Left = Convert.ToDouble(jsonReader.Value);
                                }

                                break;
                            case "marginRight":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Top = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsButtonCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // marginRight is stored in Top, not in a property named after
                                    // it; keep this pairing in mind when reading or changing
                                    // ChartOptions.
                                    jsonObject.Top = Convert.ToDouble(jsonReader.Value);
                                }

                                break;
                            case "marginBottom":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Width = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsButtonCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // marginBottom is stored in Width and converted the same way
                                    // as the other margins, so true would become 1.0.
                                    jsonObject.Width = Convert.ToDouble(jsonReader.Value);
                                }

                                break;
                            case "marginLeft":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Height = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsButtonCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // marginLeft is stored in Height; 2.5 stays 2.5 because no
                                    // rounding happens on the double path.
                                    jsonObject.Height = Convert.ToDouble(jsonReader.Value);
                                }

                                break;
                            case "text":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Caption = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsButtonCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // The button text is stored in Caption as a string; a numeric
                                    // text such as 10 becomes "10".
                                    jsonObject.Caption = Convert.ToString(jsonReader.Value);
                                }

                                break;
                            case "buttonBackColor":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Footer = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsButtonCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // The back color is kept as text in Footer, so a color given
                                    // as a number is stored as its decimal string, not
                                    // interpreted.
                                    jsonObject.Footer = Convert.ToString(jsonReader.Value);
                                }

                                break;
                            default:
                                // Any other button property, including a misspelled margin name,
                                // is passed to the handler and not stored.
                                si.SkipUnknownProperty("SjsButtonCellType", propName, jsonReader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw si.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (jsonReader.Read());
        }

        /// <summary>
        /// Reads a button list cell type into a CellFormat. typeName goes to Key, direction to
        /// Rank, isFlowLayout to Flag, items to Items, itemSpacing to Fill, maxColumnCount to
        /// Weight, maxRowCount to Scale, padding to Prefix, selectedBackColor to Suffix,
        /// selectedForeColor to Format and selectionMode to Level.
        /// </summary>
        private static Styles.CellFormat ReadButtonListCellType(JsonReader jsonReader, UnknownValueHandler si)
        {
            // Moves from the owning property name onto the value when the caller passed the name.
            if (jsonReader.TokenType == JsonToken.PropertyName)
            {
                jsonReader.Read();
            }

            if (jsonReader.TokenType != JsonToken.StartObject)
            {
                // Wrong-typed values are skipped with the start-object marker, and null tells the
                // caller nothing was read.
                si.SkipUnknownValue("SjsButtonListCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
                return null;
            }

            Styles.CellFormat jsonObject = new Styles.CellFormat();
            // Saved on the opening brace for the closing-depth check after the body.
            int initialDepth = jsonReader.Depth;
            // Enters the object; the stream ending here is reported as truncation.
            if (!jsonReader.Read())
            {
                throw si.CreateException("Error reading from JsonReader. File was truncated.");
            }

            ReadButtonListCellTypeContent(jsonReader, jsonObject, si);
            // The body loop must finish on this object's closing brace, otherwise the partly
            // filled CellFormat is rejected.
            if (jsonReader.Depth != initialDepth)
            {
                throw si.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return jsonObject;
        }

        /// <summary>
        /// Walks the button list body. Scalar properties are converted in place, while items and
        /// itemSpacing are passed to dedicated readers that take whatever value token is present.
        /// </summary>
        private static void ReadButtonListCellTypeContent(JsonReader jsonReader, Styles.CellFormat jsonObject, UnknownValueHandler si)
        {
            do
            {
                switch (jsonReader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propName = (string)jsonReader.Value;
                        switch (propName)
                        {
                            case "typeName":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    // Null clears Key; a later duplicate typeName overwrites an
                                    // earlier one.
                                    jsonObject.Key = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsButtonListCellType", propName, jsonReader);
                                }
                                else
                                {
                                    jsonObject.Key = Convert.ToString(jsonReader.Value);
                                }
                                break;
                            case "direction":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    // Null clears Rank; a nested value below is skipped and leaves
                                    // Rank unchanged.
                                    jsonObject.Rank = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsButtonListCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // Convert.ToInt32 rounds a fractional number to the nearest
                                    // even integer, so 2.5 becomes 2 and 3.5 becomes 4. It throws
                                    // OverflowException for integers outside the Int32 range.
                                    jsonObject.Rank = Convert.ToInt32(jsonReader.Value);
                                }

                                break;
                            case "isFlowLayout":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Flag = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsButtonListCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // Convert.ToBoolean maps boolean tokens directly and any
                                    // non-zero number to true. Strings are accepted only when they
                                    // read "true" or "false", ignoring case; other text throws
                                    // FormatException.
                                    jsonObject.Flag = Convert.ToBoolean(jsonReader.Value);
                                }

                                break;
                            case "items":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                // Null clears the item list instead of leaving an earlier one in
                                // place.
                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Items = null;
                                }
                                else
                                {
                              // There is no object or array test here. The value token, whether
                              // array, object or scalar, goes straight to
                              // ReadStringCellTypeOptions, which must leave the reader on the
                              // value's last token.
                              jsonObject.Items = ReadStringCellTypeOptions(jsonReader, si);
                              }

                              break;
                            case "itemSpacing":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Fill = null;
                                }
                                else
                                {
                              // As with items, every non-null itemSpacing token goes to
                              // StyleJsonReader.ReadItemSpacing without a type check, and its
                              // result is stored in Fill.
                              jsonObject.Fill = StyleJsonReader.ReadItemSpacing(jsonReader, si);
                              }

                              break;
                            case "maxColumnCount":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Weight = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsButtonListCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // maxColumnCount is kept as a double in Weight, so 3 becomes
                                    // 3.0 and a fractional 2.5 is not rounded.
                                    jsonObject.Weight = Convert.ToDouble(jsonReader.Value);
                                }

                                break;
                            case "maxRowCount":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Scale = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsButtonListCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // maxRowCount is stored in Scale through the same double
                                    // conversion as maxColumnCount.
                                    jsonObject.Scale = Convert.ToDouble(jsonReader.Value);
                                }

                                break;
                            case "padding":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Prefix = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsButtonListCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // Padding is kept as text in Prefix, so a numeric padding of 5
                                    // is stored as "5".
                                    jsonObject.Prefix = Convert.ToString(jsonReader.Value);
                                }

                                break;
                            case "selectedBackColor":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Suffix = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsButtonListCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // selectedBackColor is stored as text in Suffix.
                                    jsonObject.Suffix = Convert.ToString(jsonReader.Value);
                                }

                                break;
                            case "selectedForeColor":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Format = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsButtonListCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // selectedForeColor is stored as text in Format.
                                    jsonObject.Format = Convert.ToString(jsonReader.Value);
                                }

                                break;
                            case "selectionMode":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Level = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsButtonListCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // selectionMode becomes an Int32 in Level, with the same
                                    // rounding and overflow rules as direction.
                                    jsonObject.Level = Convert.ToInt32(jsonReader.Value);
                                }

                                break;
                            default:
                                // Unlisted properties are consumed by the handler under the
                                // button-list label and do not change the CellFormat.
                                si.SkipUnknownProperty("SjsButtonListCellType", propName, jsonReader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw si.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (jsonReader.Read());
        }

        /// <summary>
        /// Reads a check box cell type into a ConditionalRule. typeName, textTrue,
        /// textIndeterminate and textFalse become strings, textAlign an Int32, isThreeState a bool,
        /// caption goes through StyleJsonReader.ReadStringOrAnyArray and boxSize through
        /// StyleJsonReader.ReadNumber.
        /// </summary>
        private static Styles.ConditionalRule ReadCheckBoxCellType(JsonReader jsonReader, UnknownValueHandler si)
        {
            // Moves from the owning property name to its value when the reader starts on the name.
            if (jsonReader.TokenType == JsonToken.PropertyName)
            {
                jsonReader.Read();
            }

            if (jsonReader.TokenType != JsonToken.StartObject)
            {
                // A non-object value is skipped and null is returned, so the caller gets no rule
                // at all.
                si.SkipUnknownValue("SjsCheckBoxCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
                return null;
            }

            Styles.ConditionalRule jsonObject = new Styles.ConditionalRule();
            // Depth of the opening brace, checked again after the body.
            int initialDepth = jsonReader.Depth;
            // Steps inside the object; the stream ending here is reported as truncation.
            if (!jsonReader.Read())
            {
                throw si.CreateException("Error reading from JsonReader. File was truncated.");
            }

            ReadCheckBoxCellTypeContent(jsonReader, jsonObject, si);
            // Rejects the rule when the body loop stopped anywhere but this object's closing
            // brace.
            if (jsonReader.Depth != initialDepth)
            {
                throw si.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return jsonObject;
        }

        /// <summary>
        /// Walks the check box body with one case per known property. Each case leaves the reader
        /// on the last token of its value, so the loop's Read reaches the next name.
        /// </summary>
        private static void ReadCheckBoxCellTypeContent(JsonReader jsonReader, Styles.ConditionalRule jsonObject, UnknownValueHandler si)
        {
            do
            {
                switch (jsonReader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propName = (string)jsonReader.Value;
                        switch (propName)
                        {
                            case "typeName":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    // Null clears TypeName; repeated typeName properties keep the
                                    // last one.
                                    jsonObject.TypeName = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsCheckBoxCellType", propName, jsonReader);
                                }
                                else
                                {
                                    jsonObject.TypeName = Convert.ToString(jsonReader.Value);
                                }
                                break;
                            case "caption":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                // Null clears Caption here, before any helper is called.
                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Caption = null;
                                }
                                else
                                {
                                    // Any other token, including an array, goes to
                                    // StyleJsonReader.ReadStringOrAnyArray without a nested-value
                                    // test, so the caption may come from either a string or an
                                    // array.
                                    jsonObject.Caption = StyleJsonReader.ReadStringOrAnyArray(jsonReader, si);
                                }

                                break;
                            case "textTrue":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.TextTrue = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsCheckBoxCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // Scalars become the true-state text; true itself would be
                                    // stored as "True".
                                    jsonObject.TextTrue = Convert.ToString(jsonReader.Value);
                                }

                                break;
                            case "textIndeterminate":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.TextIndeterminate = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsCheckBoxCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // The indeterminate text follows the same null, skip and
                                    // convert steps as textTrue.
                                    jsonObject.TextIndeterminate = Convert.ToString(jsonReader.Value);
                                }

                                break;
                            case "textFalse":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.TextFalse = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsCheckBoxCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // The false-state text is converted to a string the same way.
                                    jsonObject.TextFalse = Convert.ToString(jsonReader.Value);
                                }

                                break;
                            case "textAlign":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.TextAlign = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsCheckBoxCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // Convert.ToInt32 rounds half to even, so 1.5 becomes 2 and
                                    // 0.5 becomes 0; out-of-range integers throw
                                    // OverflowException.
                                    jsonObject.TextAlign = Convert.ToInt32(jsonReader.Value);
                                }

                                break;
                            case "isThreeState":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.IsThreeState = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsCheckBoxCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // Non-zero numbers count as true and "True" or "false" strings
                                    // are parsed; other text throws FormatException.
                                    jsonObject.IsThreeState = Convert.ToBoolean(jsonReader.Value);
                                }

                                break;
                            case "boxSize":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.BoxSize = null;
                                }
                                else
                                {
                                    // boxSize has no object or array test; every non-null token
                                    // goes to StyleJsonReader.ReadNumber, which decides how to
                                    // read it.
                                    jsonObject.BoxSize = StyleJsonReader.ReadNumber(jsonReader, si);
                                }

                                break;
                            default:
                                // Unknown check box properties are consumed by the handler and
                                // leave the rule unchanged.
                                si.SkipUnknownProperty("SjsCheckBoxCellType", propName, jsonReader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw si.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (jsonReader.Read());
        }

        /// <summary>
        /// Reads a check box list cell type into StyleSettings. typeName goes to Title, boxSize to
        /// Fill, direction to Count, isFlowLayout to Enabled, items to Items, itemSpacing to
        /// Margin, maxColumnCount to Width, maxRowCount to Height and textAlign to Index. A
        /// non-object value yields null.
        /// </summary>
        private static Styles.StyleSettings ReadCheckBoxListCellType(JsonReader jsonReader, UnknownValueHandler si)
        {
            // Accepts the reader on the owning name as well as on the value, as the other entry
            // methods do.
            if (jsonReader.TokenType == JsonToken.PropertyName)
            {
                jsonReader.Read();
            }

            if (jsonReader.TokenType != JsonToken.StartObject)
            {
                // Skips wrong-typed values and returns null without creating StyleSettings.
                si.SkipUnknownValue("SjsCheckBoxListCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, jsonReader);
                return null;
            }

            Styles.StyleSettings jsonObject = new Styles.StyleSettings();
            // Depth of the opening brace, used to confirm the matching closing brace.
            int initialDepth = jsonReader.Depth;
            // Enters the object; a stream that ends right after "{" is reported as truncated.
            if (!jsonReader.Read())
            {
                throw si.CreateException("Error reading from JsonReader. File was truncated.");
            }

            ReadCheckBoxListCellTypeContent(jsonReader, jsonObject, si);
            // Fails when the body loop did not finish on this object's closing brace.
            if (jsonReader.Depth != initialDepth)
            {
                throw si.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return jsonObject;
        }

        /// <summary>
        /// Walks the check box list body. Unlike the button list, it has no padding or selection
        /// properties, so those names fall to the handler here, and boxSize and items use different
        /// readers.
        /// </summary>
        private static void ReadCheckBoxListCellTypeContent(JsonReader jsonReader, Styles.StyleSettings jsonObject, UnknownValueHandler si)
        {
            do
            {
                switch (jsonReader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propName = (string)jsonReader.Value;
                        switch (propName)
                        {
                            case "typeName":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    // Null clears Title; the last duplicate typeName wins.
                                    jsonObject.Title = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsCheckBoxListCellType", propName, jsonReader);
                                }
                                else
                                {
                                    jsonObject.Title = Convert.ToString(jsonReader.Value);
                                }
                                break;
                            case "boxSize":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Fill = null;
                                }
                                else
                                {
                                    // Every non-null boxSize token goes to
                                    // StyleJsonReader.ReadNumber with no nested-value test, and
                                    // the result is stored in Fill.
                                    jsonObject.Fill = StyleJsonReader.ReadNumber(jsonReader, si);
                                }

                                break;
                            case "direction":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Count = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsCheckBoxListCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // direction becomes an Int32 in Count, so 1.5 rounds to 2 and
                                    // 2.5 to 2.
                                    jsonObject.Count = Convert.ToInt32(jsonReader.Value);
                                }

                                break;
                            case "isFlowLayout":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Enabled = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsCheckBoxListCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // isFlowLayout becomes a bool in Enabled, where a number such
                                    // as 0 gives false and 1 gives true.
                                    jsonObject.Enabled = Convert.ToBoolean(jsonReader.Value);
                                }

                                break;
                            case "items":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    // Null clears the item list.
                                    jsonObject.Items = null;
                                }
                                else
                                {
                              // The item value, of any token type, goes to ReadCheckBoxItems,
                              // which must leave the reader on the value's last token for the loop
                              // to continue.
                              jsonObject.Items = ReadCheckBoxItems(jsonReader, si);
                              }

                              break;
                            case "itemSpacing":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Margin = null;
                                }
                                else
                                {
                              // itemSpacing uses the same StyleJsonReader.ReadItemSpacing reader
                              // as the button list, but the result is stored in Margin.
                              jsonObject.Margin = StyleJsonReader.ReadItemSpacing(jsonReader, si);
                              }

                              break;
                            case "maxColumnCount":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Width = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsCheckBoxListCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // maxColumnCount becomes a double in Width without rounding.
                                    jsonObject.Width = Convert.ToDouble(jsonReader.Value);
                                }

                                break;
                            case "maxRowCount":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Height = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsCheckBoxListCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // maxRowCount becomes a double in Height the same way.
                                    jsonObject.Height = Convert.ToDouble(jsonReader.Value);
                                }

                                break;
                            case "textAlign":
                                if (!jsonReader.Read())
                                {
                                    throw si.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                if (jsonReader.TokenType == JsonToken.Null)
                                {
                                    jsonObject.Index = null;
                                }
                                else if (jsonReader.TokenType == JsonToken.StartArray || jsonReader.TokenType == JsonToken.StartObject)
                                {
                                    si.SkipUnknownValue("SjsCheckBoxListCellType", propName, jsonReader);
                                }
                                else
                                {
                                    // textAlign becomes an Int32 in Index, with half-to-even
                                    // rounding and an OverflowException for out-of-range integers.
                                    jsonObject.Index = Convert.ToInt32(jsonReader.Value);
                                }

                                break;
                            default:
                                // Any other property is handed to the handler under the check box
                                // list label, and StyleSettings stays unchanged.
                                si.SkipUnknownProperty("SjsCheckBoxListCellType", propName, jsonReader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        // A token that is neither a name nor the closing brace is thrown as an
                        // error, as in every other content loop here.
                        throw si.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (jsonReader.Read());
        }
    }
}
