/*
 * Converts JSON objects, read token by token from a Newtonsoft JsonReader, into style model
 * objects: template spill data, rectangles, multi-column data sources and their columns, and
 * several task cell types. Each Read<Type> entry method first checks that the reader sits on a
 * StartObject. It then steps inside, hands the reader to a matching properties loop, and uses
 * depth to confirm the loop stopped on this object's closing brace. The loops switch on each key,
 * convert scalars with System.Convert, delegate nested values to other readers of this partial
 * class, and pass unrecognized keys or shapes to the UnknownValueHandler. The reader is the shared
 * state, and exceptions for truncated or misplaced tokens come from the handler.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;
using Newtonsoft.Json;
using System;
using System.Linq;
namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class StyleJsonReader2
    {
        /// <summary>
        /// Fills a ListGroup from the properties of one JSON object. The reader must already be
        /// past the StartObject, on the first key or on EndObject. JSON spillRanges goes to Items,
        /// spillRangs to Elements, allowDynamicArray to Required, range to Primary and templatejson
        /// to Text. Any other key goes to SkipUnknownProperty under SjsTemplateDataResolver. For {}
        /// the first token is EndObject, so the method returns without assigning anything.
        /// </summary>
        private static void ReadTemplateDataProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.ListGroup target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // The do-while handles the current token before reading, so the token the caller left
            // the reader on is processed first. Each pass ends with Read moving on to the next key
            // or the closing brace.
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        // A PropertyName token's Value is the key string. The switch compares it
                        // exactly, so a key spelled Range or SpillRanges falls to the default
                        // branch.
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // spillRanges and spillRangs are separate keys written to different
                            // members, Items and Elements. Both lists are read by
                            // ReadTemplateRects, which receives the reader on the value's first
                            // token.
                            case "spillRanges":
                                // Each known key first advances from the name to its value. If the
                                // stream ends right after the name, the handler's exception is
                                // thrown instead of leaving the member half read.
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                {
                                    // A JSON null clears the member without calling the list
                                    // reader, so {"spillRanges": null} gives Items == null.
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Items = null;
                                    }
                                    else
                                    {
                                        // When ReadTemplateRects returns, the loop's Read at the
                                        // bottom advances from wherever it left the reader. It has
                                        // to stop on the value's last token for the next key to be
                                        // found.
                                        target.Items = ReadTemplateRects(reader, handler);
                                    }

                                    // This break leaves only the property-name switch. The break
                                    // after that switch then exits the TokenType switch, and
                                    // control reaches the loop's Read.
                                    break;
                                }

                            // spillRangs is matched as its own key, so a document carrying both
                            // keys fills Items and Elements independently, and neither overwrites
                            // the other.
                            case "spillRangs":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Elements = null;
                                    }
                                    else
                                    {
                                        target.Elements = ReadTemplateRects(reader, handler);
                                    }

                                    break;
                                }

                            // allowDynamicArray is a nullable flag. Null resets Required to no
                            // value, an object or array is skipped and leaves Required as it was,
                            // and any other scalar goes through Convert.ToBoolean.
                            case "allowDynamicArray":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Required = default(System.Nullable<bool>);
                                        break;
                                    }

                                    // A compound value cannot become a bool, so SkipUnknownValue
                                    // is given the reader positioned on its StartObject or
                                    // StartArray, with the key for context.
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsTemplateDataResolver", propertyName, reader);
                                        break;
                                    }

                                    // Convert.ToBoolean takes a JSON boolean as is and maps an
                                    // integer by a non-zero test (0 gives false, 2 gives true). It
                                    // parses "true" or "False" in any letter case, and a string
                                    // such as "yes" throws FormatException.
                                    target.Required = System.Convert.ToBoolean(reader.Value);
                                    break;
                                }

                            // range holds a single rectangle. ReadTemplateRect also returns null
                            // when the value is a scalar or array, so Primary can end up null for
                            // a non-null JSON value too.
                            case "range":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Primary = null;
                                    }
                                    else
                                    {
                                        // ReadTemplateRect leaves the reader on the rectangle's
                                        // EndObject, so the next Read of this loop reaches the
                                        // following key.
                                        target.Primary = ReadTemplateRect(reader, handler);
                                    }

                                    break;
                                }

                            // templatejson is stored as text. An object or array here is skipped
                            // instead of being serialized, so Text keeps its previous value in
                            // that case.
                            case "templatejson":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Text = default(System.String);
                                        break;
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsTemplateDataResolver", propertyName, reader);
                                        break;
                                    }

                                    // A non-string scalar is converted to text: true becomes
                                    // "True" and a number uses its default ToString form, for
                                    // example 12 becomes "12".
                                    target.Text = System.Convert.ToString(reader.Value);
                                    break;
                                }

                            // Unknown keys reach the handler with the property name still current,
                            // so the handler decides how much of the value to consume.
                            default:
                                handler.SkipUnknownProperty("SjsTemplateDataResolver", propertyName, reader);
                                // Inside a do-while, continue jumps to the while condition, so the
                                // next Read still runs exactly as it does after the break below.
                                continue;
                        }

                        break;
                    // Reaching this object's closing brace is the only normal exit. The reader is
                    // left on EndObject, which is what a caller's depth check compares against.
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        // Anything other than a key or the closing brace means the reader is out
                        // of step with the object's structure. This includes a bare value, an
                        // array start or a comment token.
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one rectangle object into a new Thickness, or skips the value and returns null
        /// when it is not an object. On success the reader is left on the rectangle's EndObject.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.Thickness ReadTemplateRect(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // JsonToken.None means nothing has been read yet, so one Read moves to the first
            // token. Its result is not checked; an empty stream then fails the StartObject test
            // below.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // A scalar or array where a rectangle belongs is not an error. The handler gets the
            // Expected marker in place of a property name, and the caller receives null.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsTemplateRect", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.Expected, reader);
                return null;
            }

            GrapeCity.Documents.Excel.AutoIo.Styles.Thickness result = new GrapeCity.Documents.Excel.AutoIo.Styles.Thickness();
            // Depth is taken at StartObject. Json.NET reports the matching EndObject at the same
            // depth, while the keys inside are one level deeper.
            int depth = reader.Depth;
            // Steps from StartObject onto the first key, or for {} straight onto EndObject, which
            // is where ReadRectProperties expects to begin.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            ReadRectProperties(reader, result, handler);
            // ReadRectProperties returns on an EndObject. If its loop ended any other way, the
            // depth no longer matches the StartObject level and the read is rejected instead of
            // returning a partial rectangle.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Maps rectangle keys onto Thickness members: row to Left, col to Top, rowCount to Right
        /// and colCount to Bottom, each as a nullable double. Example:
        /// {"row":2,"col":3,"rowCount":4,"colCount":1} gives Left 2, Top 3, Right 4 and Bottom 1.
        /// Keys that are absent are not assigned here.
        /// </summary>
        private static void ReadRectProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.Thickness target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "row":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                {
                                    // A null row sets Left to no value, which is distinct from a
                                    // row of 0.
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Left = default(System.Nullable<double>);
                                        break;
                                    }

                                    // An object or array under row is skipped, and Left keeps
                                    // whatever it held before.
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsTemplateRect", propertyName, reader);
                                        break;
                                    }

                                    target.Left = System.Convert.ToDouble(reader.Value);
                                    break;
                                }

                            case "col":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Top = default(System.Nullable<double>);
                                        break;
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsTemplateRect", propertyName, reader);
                                        break;
                                    }

                                    // col lands in Top using the same conversion, so "col": 7
                                    // gives Top 7.0.
                                    target.Top = System.Convert.ToDouble(reader.Value);
                                    break;
                                }

                            case "rowCount":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Right = default(System.Nullable<double>);
                                        break;
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsTemplateRect", propertyName, reader);
                                        break;
                                    }

                                    // rowCount is kept as a double in Right without rounding, so
                                    // 2.5 stays 2.5.
                                    target.Right = System.Convert.ToDouble(reader.Value);
                                    break;
                                }

                            case "colCount":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                {
                                    // This key uses an if/else chain instead of early breaks, with
                                    // the same effect: exactly one of clear, skip or convert runs
                                    // before the single break.
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Bottom = default(System.Nullable<double>);
                                    }
                                    else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsTemplateRect", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.Bottom = System.Convert.ToDouble(reader.Value);
                                    }

                                    break;
                                }

                            default:
                                // Unknown rectangle keys are reported under SjsTemplateRect. The
                                // continue reaches the loop's Read just as a break would.
                                handler.SkipUnknownProperty("SjsTemplateRect", propertyName, reader);
                                continue;
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        // Only keys and the closing brace may appear directly inside a rectangle
                        // object.
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Builds a StyleRuleSet from a multi-column data source object. It uses the same entry
        /// steps as ReadTemplateRect: advance from None, skip and return null on a non-object, step
        /// inside, read the properties, and check that the depth is back at the StartObject level.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.StyleRuleSet ReadMultiColumnDataSource(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                // The context name passed here is SjsMultiColumnOptionDataSourceObjectValue, the
                // same one the properties loop uses for its unknown keys.
                handler.SkipUnknownValue("SjsMultiColumnOptionDataSourceObjectValue", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.Expected, reader);
                return null;
            }

            GrapeCity.Documents.Excel.AutoIo.Styles.StyleRuleSet result = new GrapeCity.Documents.Excel.AutoIo.Styles.StyleRuleSet();
            // The object's depth is recorded before stepping inside; the check after the
            // properties loop compares against it.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // On return the reader should sit on this object's EndObject, which the depth check
            // then confirms.
            ReadMultiColumnDataSourceProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Reads datamanagerTable into Title, columns into Rules and viewName into Note. Other keys
        /// go to the handler. An empty object returns immediately with none of the three assigned.
        /// </summary>
        private static void ReadMultiColumnDataSourceProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.StyleRuleSet target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // datamanagerTable is kept as a string. An object or array here is
                            // skipped, and Title keeps whatever it held.
                            case "datamanagerTable":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Title = default(System.String);
                                        break;
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsMultiColumnOptionDataSourceObjectValue", propertyName, reader);
                                        break;
                                    }

                                    target.Title = System.Convert.ToString(reader.Value);
                                    break;
                                }

                            // columns is delegated to ReadDataSourceColumns with the reader on the
                            // value's first token. A null value clears Rules without calling it.
                            case "columns":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Rules = null;
                                    }
                                    else
                                    {
                                        // After ReadDataSourceColumns returns, the loop's Read
                                        // continues from its position, so it must stop on the last
                                        // token of the columns value.
                                        target.Rules = ReadDataSourceColumns(reader, handler);
                                    }

                                    break;
                                }

                            // viewName uses the if/else form. Null clears Note, a compound value
                            // is skipped, and any scalar is stored through Convert.ToString, so 5
                            // becomes "5".
                            case "viewName":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Note = default(System.String);
                                    }
                                    else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsMultiColumnOptionDataSourceObjectValue", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.Note = System.Convert.ToString(reader.Value);
                                    }

                                    break;
                                }

                            default:
                                // Unrecognized data source keys are passed on with the property
                                // name still current, then the loop reads on.
                                handler.SkipUnknownProperty("SjsMultiColumnOptionDataSourceObjectValue", propertyName, reader);
                                continue;
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        // A token that is neither a key nor the closing brace aborts the whole
                        // data source read.
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one column entry into a StyleRule2. For a non-object value it returns null after
        /// the handler has skipped it, so no StyleRule2 is created on that path.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule2 ReadDataSourceColumn(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsDataSourceColumn", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.Expected, reader);
                return null;
            }

            GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule2 result = new GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule2();
            // The depth recorded here is the StartObject level; a well-formed column ends on an
            // EndObject at the same level.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // ReadDataSourceColumnProperties starts on the first key, or on EndObject for an empty
            // column object.
            ReadDataSourceColumnProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// The key-to-member pairing crosses over: the JSON key value fills Key, and the key name
        /// fills the member Value. For example, {"value":"id","name":"ID","width":80} gives Key
        /// "id", Value "ID" and Weight 80.0.
        /// </summary>
        private static void ReadDataSourceColumnProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule2 target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "value":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                {
                                    // A null value clears Key to null rather than to an empty
                                    // string.
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Key = default(System.String);
                                        break;
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsDataSourceColumn", propertyName, reader);
                                        break;
                                    }

                                    // A non-string scalar is stored as text, so "value": 3 gives
                                    // Key "3".
                                    target.Key = System.Convert.ToString(reader.Value);
                                    break;
                                }

                            case "name":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Value = default(System.String);
                                        break;
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsDataSourceColumn", propertyName, reader);
                                        break;
                                    }

                                    // name is converted the same way; true would be stored as
                                    // "True".
                                    target.Value = System.Convert.ToString(reader.Value);
                                    break;
                                }

                            // width becomes the nullable double Weight. Null clears it, a compound
                            // value leaves it unchanged, and 80 is stored as 80.0.
                            case "width":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Weight = default(System.Nullable<double>);
                                    }
                                    else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsDataSourceColumn", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.Weight = System.Convert.ToDouble(reader.Value);
                                    }

                                    break;
                                }

                            default:
                                // Other column keys are reported under SjsDataSourceColumn before
                                // the loop reads on.
                                handler.SkipUnknownProperty("SjsDataSourceColumn", propertyName, reader);
                                continue;
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the SjsTaskCompleteCellType object into a LabelItem using the shared entry steps.
        /// Of its keys, only typeName is kept, as Label.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.LabelItem ReadTaskCompleteCellType(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsTaskCompleteCellType", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.Expected, reader);
                return null;
            }

            GrapeCity.Documents.Excel.AutoIo.Styles.LabelItem result = new GrapeCity.Documents.Excel.AutoIo.Styles.LabelItem();
            // Depth at StartObject is kept so the closing EndObject can be checked after the
            // properties loop.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The loop must finish on this object's EndObject, or the depth comparison below
            // throws.
            ReadTaskCompleteCellTypeProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Handles its single known key with an if instead of a switch. Here break leaves the
        /// TokenType switch directly, so the trailing break only runs after an unknown key has been
        /// skipped; both paths reach the loop's Read.
        /// </summary>
        private static void ReadTaskCompleteCellTypeProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.LabelItem target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // typeName is compared exactly; any other key, including TypeName, is
                        // skipped as unknown.
                        if (propertyName == "typeName")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            {
                                // Null sets Label to null. A compound value is skipped and leaves
                                // Label unchanged.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Label = default(System.String);
                                    break;
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsTaskCompleteCellType", propertyName, reader);
                                    break;
                                }

                                // Convert.ToString stores the scalar as text, so a numeric
                                // typeName of 3 becomes "3".
                                target.Label = System.Convert.ToString(reader.Value);
                                break;
                            }
                        }
                        else
                        {
                            // Unknown keys are handed over under SjsTaskCompleteCellType with the
                            // reader on the property name.
                            handler.SkipUnknownProperty("SjsTaskCompleteCellType", propertyName, reader);
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        // Returns with the reader on the closing brace, the position the entry
                        // method's depth check relies on.
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the SjsTaskDateCellType object into a KeyFlag with the same None, StartObject and
        /// depth steps as the other entry methods.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.KeyFlag ReadTaskDateCellType(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsTaskDateCellType", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.Expected, reader);
                return null;
            }

            GrapeCity.Documents.Excel.AutoIo.Styles.KeyFlag result = new GrapeCity.Documents.Excel.AutoIo.Styles.KeyFlag();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The properties loop starts on the first key or on EndObject, because the StartObject
            // was consumed just above.
            ReadTaskDateCellTypeProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// typeName goes to Key as a string, and forStartDate goes to the nullable bool Enabled.
        /// Other keys are skipped under SjsTaskDateCellType.
        /// </summary>
        private static void ReadTaskDateCellTypeProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.KeyFlag target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "typeName":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                {
                                    // A null typeName clears Key; an object or array is skipped
                                    // and leaves it unchanged.
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Key = default(System.String);
                                        break;
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsTaskDateCellType", propertyName, reader);
                                        break;
                                    }

                                    target.Key = System.Convert.ToString(reader.Value);
                                    break;
                                }

                            // For forStartDate, null clears Enabled, a number converts by a
                            // non-zero test (1 gives true, 0 gives false), and the strings "true"
                            // and "false" parse in any letter case.
                            case "forStartDate":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }

                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                    {
                                        target.Enabled = default(System.Nullable<bool>);
                                        break;
                                    }

                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsTaskDateCellType", propertyName, reader);
                                        break;
                                    }

                                    // A string other than true or false, such as "1", makes
                                    // Convert.ToBoolean throw FormatException, which ends the
                                    // whole read.
                                    target.Enabled = System.Convert.ToBoolean(reader.Value);
                                    break;
                                }

                            default:
                                handler.SkipUnknownProperty("SjsTaskDateCellType", propertyName, reader);
                                // continue reaches the while condition, so the next Read still
                                // happens after an unknown key.
                                continue;
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the SjsTaskDurationCellType object into a CodeItem. A non-object value is skipped,
        /// and null is returned.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.CodeItem ReadTaskDurationCellType(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsTaskDurationCellType", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.Expected, reader);
                return null;
            }

            GrapeCity.Documents.Excel.AutoIo.Styles.CodeItem result = new GrapeCity.Documents.Excel.AutoIo.Styles.CodeItem();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // After the properties loop, the depth must equal the StartObject depth recorded
            // above.
            ReadTaskDurationCellTypeProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Only typeName is read, into Code. Every other key is skipped through the handler, and
        /// any other token type throws.
        /// </summary>
        private static void ReadTaskDurationCellTypeProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.CodeItem target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "typeName")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    // A null typeName clears Code to null.
                                    target.Code = default(System.String);
                                    break;
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsTaskDurationCellType", propertyName, reader);
                                    break;
                                }

                                // Scalars become text, so false is stored as "False".
                                target.Code = System.Convert.ToString(reader.Value);
                                break;
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsTaskDurationCellType", propertyName, reader);
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the SjsTaskPredecessorCellType object into a TitleItem, following the same entry
        /// steps as the other task cell readers.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.TitleItem ReadTaskPredecessorCellType(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsTaskPredecessorCellType", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.Expected, reader);
                return null;
            }

            GrapeCity.Documents.Excel.AutoIo.Styles.TitleItem result = new GrapeCity.Documents.Excel.AutoIo.Styles.TitleItem();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // ReadTaskPredecessorCellTypeProperties must stop on this object's EndObject for the
            // depth check to pass.
            ReadTaskPredecessorCellTypeProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Only typeName is kept, stored in Title. Any other key goes to the handler.
        /// </summary>
        private static void ReadTaskPredecessorCellTypeProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.TitleItem target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "typeName")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    // Null clears Title; an object or array is skipped and Title
                                    // is left as it was.
                                    target.Title = default(System.String);
                                    break;
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsTaskPredecessorCellType", propertyName, reader);
                                    break;
                                }

                                // A numeric or boolean typeName is stored as its text form.
                                target.Title = System.Convert.ToString(reader.Value);
                                break;
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsTaskPredecessorCellType", propertyName, reader);
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the SjsTaskResourcesCellType object into a DescriptionItem, or returns null after
        /// skipping a value that is not an object.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.DescriptionItem ReadTaskResourcesCellType(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsTaskResourcesCellType", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.Expected, reader);
                return null;
            }

            GrapeCity.Documents.Excel.AutoIo.Styles.DescriptionItem result = new GrapeCity.Documents.Excel.AutoIo.Styles.DescriptionItem();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The properties loop begins just past StartObject and must end on the matching
            // EndObject.
            ReadTaskResourcesCellTypeProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Only typeName is read, into Description. Other keys are skipped under
        /// SjsTaskResourcesCellType.
        /// </summary>
        private static void ReadTaskResourcesCellTypeProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.DescriptionItem target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "typeName")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    // A null typeName clears Description.
                                    target.Description = default(System.String);
                                    break;
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsTaskResourcesCellType", propertyName, reader);
                                    break;
                                }

                                // Scalars are stored through Convert.ToString, so 12 becomes "12".
                                target.Description = System.Convert.ToString(reader.Value);
                                break;
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsTaskResourcesCellType", propertyName, reader);
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the SjsTaskSubjectCellType object into an IdentifierItem with the shared entry
        /// steps and depth check.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.IdentifierItem ReadTaskSubjectCellType(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsTaskSubjectCellType", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.Expected, reader);
                return null;
            }

            GrapeCity.Documents.Excel.AutoIo.Styles.IdentifierItem result = new GrapeCity.Documents.Excel.AutoIo.Styles.IdentifierItem();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // Starts on the first key inside the object, or on EndObject when the object is empty.
            ReadTaskSubjectCellTypeProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Only typeName is read, into Identifier; everything else goes to the handler.
        /// </summary>
        private static void ReadTaskSubjectCellTypeProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Styles.IdentifierItem target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "typeName")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }

                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    // Null clears Identifier; a compound value is skipped without
                                    // changing it.
                                    target.Identifier = default(System.String);
                                    break;
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsTaskSubjectCellType", propertyName, reader);
                                    break;
                                }

                                // Any other scalar is stored as text through Convert.ToString.
                                target.Identifier = System.Convert.ToString(reader.Value);
                                break;
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsTaskSubjectCellType", propertyName, reader);
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the SjsTaskbarCellType object into a StyleDefinition3. A non-object value is
        /// skipped, and null is returned.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.StyleDefinition3 ReadTaskbarCellType(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsTaskbarCellType", GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler.ReferenceMarkers.Expected, reader);
                return null;
            }

            GrapeCity.Documents.Excel.AutoIo.Styles.StyleDefinition3 result = new GrapeCity.Documents.Excel.AutoIo.Styles.StyleDefinition3();
            // The StartObject depth is kept so the end position can be verified after the
            // properties are read.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The properties are read by ReadTaskbarCellStyleProperties, which receives the reader
            // on the first key or on EndObject. It has to return on this object's EndObject for
            // the depth check to pass.
            ReadTaskbarCellStyleProperties(reader, result, handler);
            // A depth mismatch means the properties reader stopped inside or past this object, and
            // the handler's exception is thrown instead of returning the result.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }
    }
}
