/*
 * Builds drawing model objects from JSON read token by token with a Newtonsoft JsonReader, using
 * one Read/Populate pair per object kind. Each Read method checks that the reader is on a
 * StartObject, creates the model instance, steps inside and passes control to its Populate method,
 * then checks that the reader ended at the depth where the object began. Each Populate method
 * walks the property names until the closing EndObject and copies the recognised values into
 * fields of the target. It calls other Read methods for nested objects and passes anything
 * unrecognised to the UnknownValueHandler, together with a type label. The reader is mutable state
 * shared by every call in the chain, so each step relies on the method it called leaving the
 * reader on the last token of whatever that method consumed.
 */
namespace GrapeCity.Documents.Excel.AutoIo {
using Microsoft.Extensions.Logging;

using Newtonsoft.Json;

using System;




internal partial class DrawingJsonReader2
{
    /// <summary>
    /// Fills a ShapeDescription from an object whose only recognised key is "val". The reader must
    /// already be past the StartObject, resting on the first token inside (a PropertyName or the
    /// closing EndObject). The method returns with the reader on that EndObject, which is where a
    /// caller checking depth expects it.
    /// </summary>
    private static void PopulateTextValueElement(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeDescription target, UnknownValueHandler handler)
    {
        // The do-while handles the current token before reading the next one, which is why the
        // reader must enter on the first inner token rather than on the StartObject. If Read
        // returns false in the middle of the object, the loop just ends without throwing.
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        // While TokenType is PropertyName, reader.Value holds the name as a
                        // string, so this cast matches the case it sits in.
                        string propertyName = ((string)(reader.Value));
                        if ((propertyName == "val"))
                        {
                            // Moves from the property name to its value. A false result means the
                            // input stopped right after a name, for example at {"val":, and that
                            // is reported as truncation.
                            if ((!reader.Read()))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            // An explicit JSON null clears Description. If an object holds "val"
                            // twice, the later entry wins, so {"val":"a","val":null} ends with
                            // Description null.
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Description = null;
                            }
                            else
                            {
                                // Arrays and objects have no text form for this field, so they go
                                // to the handler with the type label and the key. Description is
                                // not assigned, so it keeps any value from an earlier duplicate
                                // "val".
                                if (((reader.TokenType == JsonToken.StartArray) || (reader.TokenType == JsonToken.StartObject)))
                                {
                                    handler.SkipUnknownValue("SjsJsonAnonymousType745", propertyName, reader);
                                }
                                else
                                {
                                    // Scalars become text through Convert.ToString, so a JSON true
                                    // becomes "True" and 12700 becomes "12700". The text then goes
                                    // through the ValueConverter instance parameterised with
                                    // XmlEntityEscaper.
                                    target.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                            }
                        }
                        else
                        {
                            // Any other key, such as "ext", goes to SkipUnknownProperty. The
                            // loop's next Read only lands on the following property if the handler
                            // leaves the reader on the last token of the skipped value.
                            handler.SkipUnknownProperty("SjsJsonAnonymousType745", propertyName, reader);
                        }
                    }
                    break;
                // Returning here leaves the reader on this object's EndObject rather than past it.
                // The enclosing loop, or the wrapper's depth check, depends on that position.
                case JsonToken.EndObject:
                    return;
                // Only a property name or the closing brace is expected here. Anything else, such
                // as a stray value or a comment token, means the reader is out of step, so parsing
                // stops with the handler's exception.
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }

    /// <summary>
    /// Reads one JSON object into a new AxisLabel, or returns null when the current token is not a
    /// StartObject. On entry the reader may not be started yet or may sit on a property's value
    /// token. On success it returns with the reader on the object's EndObject.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.AxisLabel ReadLineStyle(JsonReader reader, UnknownValueHandler handler)
    {
        // A reader that has not been started reports None, so one Read moves it to the first
        // token. The result of that Read is ignored: empty input leaves TokenType at None, and the
        // next check then fails.
        if ((reader.TokenType == JsonToken.None))
        {
            reader.Read();
        }
        // Scalars and arrays, for example a 5 or [1], are handed to the handler with the
        // start-object marker, and null is returned. A caller that stores the result therefore
        // gets null for these values as well as for a JSON null.
        if ((reader.TokenType != JsonToken.StartObject))
        {
            handler.SkipUnknownValue("SjsJsonAnonymousType270", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
            return null;
        }
        // The instance is created before any property is read, so an empty object {} still yields
        // a non-null AxisLabel with default field values.
        GrapeCity.Documents.Excel.AutoIo.Drawing.AxisLabel result = new GrapeCity.Documents.Excel.AutoIo.Drawing.AxisLabel();
        // Remembers the depth of the StartObject. Tokens inside the object are one level deeper,
        // and the matching EndObject is back at this level.
        int startDepth = reader.Depth;
        // Steps onto the first inner token, as PopulateLineStyle requires. For {}, that token is
        // already the EndObject.
        if ((!reader.Read()))
        {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        }
        PopulateLineStyle(reader, result, handler);
        // PopulateLineStyle can also stop because the input ran out. The depth comparison rejects
        // any final position other than one at the starting level, so a half-filled result is
        // never returned.
        if ((reader.Depth != startDepth))
        {
            throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        }
        return result;
    }

    /// <summary>
    /// Fills an AxisLabel from the keys "w", "cap", "cmpd", "algn", "headEnd" and "tailEnd". Each
    /// key is optional: a key that is missing leaves its field as it was, and a key given twice
    /// keeps the last accepted value.
    /// </summary>
    private static void PopulateLineStyle(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.AxisLabel target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = ((string)(reader.Value));
                        // Every case first moves the reader onto the value token. After the case's
                        // own break, the outer break and the loop's Read carry the reader to the
                        // next property.
                        switch (propertyName)
                        {
                            // "w" is stored in Anchor. ReadIntegerValue is entered with the reader
                            // on the value token, not on the name.
                            case "w":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // A JSON null for "w" clears Anchor instead of passing null on to
                                // ReadIntegerValue.
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Anchor = null;
                                }
                                else
                                {
                                    target.Anchor = ReadIntegerValue(reader, handler);
                                }
                                break;
                            // "cap" is stored in Label as text, so "cap":"rnd" gives Label "rnd"
                            // after the escaper converter runs.
                            case "cap":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Label = null;
                                }
                                else
                                {
                                    // An object or array for "cap" is skipped, and Label keeps its
                                    // previous value rather than being cleared.
                                    if (((reader.TokenType == JsonToken.StartArray) || (reader.TokenType == JsonToken.StartObject)))
                                    {
                                        handler.SkipUnknownValue("SjsJsonAnonymousType270", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.Label = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            // "cmpd" follows the same text path into Format: null clears Format,
                            // containers are skipped, and scalars are converted to strings.
                            case "cmpd":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Format = null;
                                }
                                else
                                {
                                    if (((reader.TokenType == JsonToken.StartArray) || (reader.TokenType == JsonToken.StartObject)))
                                    {
                                        handler.SkipUnknownValue("SjsJsonAnonymousType270", propertyName, reader);
                                    }
                                    else
                                    {
                                        // A numeric "cmpd", for example 2, is still stored as the
                                        // string "2", because Convert.ToString runs before the
                                        // converter.
                                        target.Format = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            // "algn" fills Unit in the same way as the other text keys.
                            case "algn":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Unit = null;
                                }
                                else
                                {
                                    if (((reader.TokenType == JsonToken.StartArray) || (reader.TokenType == JsonToken.StartObject)))
                                    {
                                        handler.SkipUnknownValue("SjsJsonAnonymousType270", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.Unit = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            // "headEnd" and "tailEnd" share ReadLineEnd but write to separate
                            // fields, Start and End.
                            case "headEnd":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Start = null;
                                }
                                else
                                {
                                    // When "headEnd" holds a non-object such as true, ReadLineEnd
                                    // returns null, so Start becomes null exactly as it would for
                                    // a JSON null.
                                    target.Start = ReadLineEnd(reader, handler);
                                }
                                break;
                            // "tailEnd" is handled like "headEnd" and writes to End.
                            case "tailEnd":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.End = null;
                                }
                                else
                                {
                                    target.End = ReadLineEnd(reader, handler);
                                }
                                break;
                            // Unknown keys are reported under "SjsJsonAnonymousType270", the same
                            // label ReadLineStyle uses when it rejects a non-object.
                            default:
                                handler.SkipUnknownProperty("SjsJsonAnonymousType270", propertyName, reader);
                                break;
                        }
                        // This break leaves the token switch, not the loop, so the do-while's Read
                        // runs next.
                        break;
                    }
                // Returning on EndObject keeps the reader at the depth recorded by ReadLineStyle,
                // which satisfies its check.
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }

    /// <summary>
    /// Reads one object into a new SeriesEntry, or returns null for a non-object after reporting it
    /// under "SjsJsonAnonymousType353". The entry and exit positions of the reader match those of
    /// the other Read methods in this class.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesEntry ReadGradientFill(JsonReader reader, UnknownValueHandler handler)
    {
        // One Read only if the reader has not started. Otherwise the current token is the value
        // that the caller has just moved onto.
        if ((reader.TokenType == JsonToken.None))
        {
            reader.Read();
        }
        if ((reader.TokenType != JsonToken.StartObject))
        {
            handler.SkipUnknownValue("SjsJsonAnonymousType353", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
            return null;
        }
        // Created before any property is read, so {} returns an empty SeriesEntry rather than
        // null.
        GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesEntry result = new GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesEntry();
        // Recorded before stepping inside, so it refers to the StartObject's own level.
        int startDepth = reader.Depth;
        if ((!reader.Read()))
        {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        }
        // Returns with the reader on EndObject when the object is well formed.
        PopulateGradientFill(reader, result, handler);
        // Catches a PopulateGradientFill run that ended because the input ran out rather than at
        // the closing brace.
        if ((reader.Depth != startDepth))
        {
            throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        }
        return result;
    }

    /// <summary>
    /// Fills a SeriesEntry from the keys "flip", "rotWithShape", "gsLst" and "tileRect". Two of
    /// these are plain text fields, and two are nested structures read by other methods.
    /// </summary>
    private static void PopulateGradientFill(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesEntry target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = ((string)(reader.Value));
                        switch (propertyName)
                        {
                            // "flip" is kept as text in Name, so a boolean false is stored as
                            // "False".
                            case "flip":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Name = null;
                                }
                                else
                                {
                                    // Container values for "flip" are skipped and Name keeps its
                                    // earlier value.
                                    if (((reader.TokenType == JsonToken.StartArray) || (reader.TokenType == JsonToken.StartObject)))
                                    {
                                        handler.SkipUnknownValue("SjsJsonAnonymousType353", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            // "rotWithShape" goes to Path here. The same key is mapped separately
                            // inside PopulateBlipFill, because keys are only matched within their
                            // own object kind.
                            case "rotWithShape":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Path = null;
                                }
                                else
                                {
                                    if (((reader.TokenType == JsonToken.StartArray) || (reader.TokenType == JsonToken.StartObject)))
                                    {
                                        handler.SkipUnknownValue("SjsJsonAnonymousType353", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.Path = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            // "gsLst" is handed to DrawingJsonReader.ReadGradientStopList with the
                            // same reader and handler, while the reader is on the value's first
                            // token.
                            case "gsLst":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Marker = null;
                                }
                                else
                                {
                                    // After this call, the loop's Read must land on the next
                                    // property, so the stop-list reader has to finish on the last
                                    // token of the "gsLst" value.
                                    target.Marker = DrawingJsonReader.ReadGradientStopList(reader, handler);
                                }
                                break;
                            // "tileRect" is parsed by ReadRelativeRect, which PopulateBlipFill
                            // also uses for "srcRect".
                            case "tileRect":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Offset = null;
                                }
                                else
                                {
                                    target.Offset = ReadRelativeRect(reader, handler);
                                }
                                break;
                            default:
                                // Unknown keys go to the handler under "SjsJsonAnonymousType353",
                                // the label ReadGradientFill uses.
                                handler.SkipUnknownProperty("SjsJsonAnonymousType353", propertyName, reader);
                                break;
                        }
                        break;
                    }
                // Ends on this object's EndObject, at the depth ReadGradientFill recorded.
                case JsonToken.EndObject:
                    return;
                // A token other than a name or EndObject at this point stops the whole read rather
                // than being skipped.
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }

    /// <summary>
    /// Reads one object into a new DataHolder, or returns null after reporting a non-object under
    /// "SjsJsonAnonymousType365".
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.DataHolder ReadLinearShade(JsonReader reader, UnknownValueHandler handler)
    {
        if ((reader.TokenType == JsonToken.None))
        {
            // Only runs when the reader has not started. A started reader is already on the value
            // to parse.
            reader.Read();
        }
        if ((reader.TokenType != JsonToken.StartObject))
        {
            handler.SkipUnknownValue("SjsJsonAnonymousType365", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
            return null;
        }
        // Created before any property is read, so an object without "lin" still returns a
        // DataHolder whose Data keeps its default.
        GrapeCity.Documents.Excel.AutoIo.Drawing.DataHolder result = new GrapeCity.Documents.Excel.AutoIo.Drawing.DataHolder();
        // Depth of the StartObject, which the closing EndObject must match.
        int startDepth = reader.Depth;
        if ((!reader.Read()))
        {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        }
        // Returns once the reader reaches EndObject, or when input runs out.
        PopulateLinearShade(reader, result, handler);
        // A mismatch here means PopulateLinearShade did not stop on the matching closing brace.
        if ((reader.Depth != startDepth))
        {
            throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        }
        return result;
    }

    /// <summary>
    /// Fills a DataHolder from a single recognised key, "lin". Every other key is skipped, so
    /// {"lin":{...},"x":1} keeps only the "lin" part.
    /// </summary>
    private static void PopulateLinearShade(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.DataHolder target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = ((string)(reader.Value));
                        // A simple comparison stands in for a switch because only one key is
                        // recognised.
                        if ((propertyName == "lin"))
                        {
                            // The value after "lin" must exist, otherwise the input is reported as
                            // truncated.
                            if ((!reader.Read()))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                // A JSON null for "lin" clears Data and does not call the nested
                                // reader.
                                target.Data = null;
                            }
                            else
                            {
                                // The nested structure is read by
                                // DrawingJsonReader.ReadLinearShadeProperties, another class that
                                // shares this reader's position.
                                target.Data = DrawingJsonReader.ReadLinearShadeProperties(reader, handler);
                            }
                        }
                        else
                        {
                            // Skipped keys are reported with label "SjsJsonAnonymousType365" and
                            // the key's own name.
                            handler.SkipUnknownProperty("SjsJsonAnonymousType365", propertyName, reader);
                        }
                    }
                    break;
                // Returns with the reader on EndObject, as ReadLinearShade's depth check requires.
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }

    /// <summary>
    /// Reads one object into a new ValuesHolder, or returns null after reporting a non-object under
    /// "SjsCtPath".
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ValuesHolder ReadPathGradient(JsonReader reader, UnknownValueHandler handler)
    {
        if ((reader.TokenType == JsonToken.None))
        {
            // Gives a reader that has not started its first token. The returned flag is not needed
            // because the StartObject test follows.
            reader.Read();
        }
        if ((reader.TokenType != JsonToken.StartObject))
        {
            handler.SkipUnknownValue("SjsCtPath", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
            return null;
        }
        // Created up front, so an empty object gives a ValuesHolder with Values left at its
        // default.
        GrapeCity.Documents.Excel.AutoIo.Drawing.ValuesHolder result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ValuesHolder();
        int startDepth = reader.Depth;
        if ((!reader.Read()))
        {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        }
        // PopulatePathGradient reads the single "path" key and stops on EndObject.
        PopulatePathGradient(reader, result, handler);
        // Rejects any stop position away from the object's starting depth.
        if ((reader.Depth != startDepth))
        {
            throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        }
        return result;
    }

    /// <summary>
    /// Fills a ValuesHolder from the key "path", whose value is parsed by ReadPathShade. No other
    /// key is kept.
    /// </summary>
    private static void PopulatePathGradient(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ValuesHolder target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = ((string)(reader.Value));
                        // Only "path" is recognised. A key that differs only in case, such as
                        // "Path", fails this ordinal comparison and is skipped.
                        if ((propertyName == "path"))
                        {
                            if ((!reader.Read()))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            // A JSON null for "path" sets Values to null.
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Values = null;
                            }
                            else
                            {
                                // ReadPathShade receives the reader on the value token and returns
                                // a result that replaces any earlier Values.
                                target.Values = ReadPathShade(reader, handler);
                            }
                        }
                        else
                        {
                            // Unknown keys are reported under "SjsCtPath", the label
                            // ReadPathGradient uses.
                            handler.SkipUnknownProperty("SjsCtPath", propertyName, reader);
                        }
                    }
                    break;
                // Leaves the reader on the EndObject, matching the recorded start depth.
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }

    /// <summary>
    /// Reads one object into a new ChartTitle through PopulateBlipFill, or returns null after
    /// reporting a non-object under "SjsJsonAnonymousType387".
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.ChartTitle ReadBlipFill2(JsonReader reader, UnknownValueHandler handler)
    {
        if ((reader.TokenType == JsonToken.None))
        {
            // Starts a reader that has not been started. Otherwise the reader is already on the
            // value to parse.
            reader.Read();
        }
        if ((reader.TokenType != JsonToken.StartObject))
        {
            handler.SkipUnknownValue("SjsJsonAnonymousType387", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
            return null;
        }
        // Created before reading, so {} yields a ChartTitle with untouched fields.
        GrapeCity.Documents.Excel.AutoIo.Drawing.ChartTitle result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ChartTitle();
        // Depth of the opening brace, compared again after PopulateBlipFill.
        int startDepth = reader.Depth;
        if ((!reader.Read()))
        {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        }
        // PopulateBlipFill takes over with the reader on the first token inside the object.
        PopulateBlipFill(reader, result, handler);
        // Throws rather than returning a ChartTitle filled from a truncated object.
        if ((reader.Depth != startDepth))
        {
            throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        }
        return result;
    }

    /// <summary>
    /// Fills a ChartTitle from "dpi", "rotWithShape", "blip" and "srcRect". Two of these keys are
    /// read as scalar values, and two are nested objects parsed by other Read methods.
    /// </summary>
    private static void PopulateBlipFill(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ChartTitle target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = ((string)(reader.Value));
                        switch (propertyName)
                        {
                            // "dpi" is parsed by ReadIntegerValue into Brush, starting on the
                            // value token.
                            case "dpi":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // A JSON null clears Brush without calling ReadIntegerValue.
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Brush = null;
                                }
                                else
                                {
                                    target.Brush = ReadIntegerValue(reader, handler);
                                }
                                break;
                            // "rotWithShape" is stored as text in Text, so true becomes "True".
                            case "rotWithShape":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Text = null;
                                }
                                else
                                {
                                    // Container values for "rotWithShape" are skipped, and Text
                                    // keeps whatever it already held.
                                    if (((reader.TokenType == JsonToken.StartArray) || (reader.TokenType == JsonToken.StartObject)))
                                    {
                                        handler.SkipUnknownValue("SjsJsonAnonymousType387", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            // "blip" is parsed by ReadBlip into Layout. A non-null value is always
                            // passed on, even when it is not an object.
                            case "blip":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Layout = null;
                                }
                                else
                                {
                                    target.Layout = ReadBlip(reader, handler);
                                }
                                break;
                            // "srcRect" shares ReadRelativeRect with the gradient fill's
                            // "tileRect" and is stored in Effects.
                            case "srcRect":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Effects = null;
                                }
                                else
                                {
                                    target.Effects = ReadRelativeRect(reader, handler);
                                }
                                break;
                            default:
                                // Unknown keys are reported under "SjsJsonAnonymousType387", the
                                // same label ReadBlipFill2 uses.
                                handler.SkipUnknownProperty("SjsJsonAnonymousType387", propertyName, reader);
                                break;
                        }
                        break;
                    }
                // Stops on EndObject so the depth check in ReadBlipFill2 passes.
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }

    /// <summary>
    /// Reads one object into a new PlotArea, or returns null after reporting a non-object under
    /// "SjsCtShape3d".
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.PlotArea ReadShape3D(JsonReader reader, UnknownValueHandler handler)
    {
        if ((reader.TokenType == JsonToken.None))
        {
            // Applies only to a reader that has not started. An empty stream then falls through to
            // the non-object branch.
            reader.Read();
        }
        if ((reader.TokenType != JsonToken.StartObject))
        {
            handler.SkipUnknownValue("SjsCtShape3d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
            return null;
        }
        // Created up front, so an object with no known keys still returns a PlotArea.
        GrapeCity.Documents.Excel.AutoIo.Drawing.PlotArea result = new GrapeCity.Documents.Excel.AutoIo.Drawing.PlotArea();
        // Start depth, which PopulateShape3D's final EndObject must share.
        int startDepth = reader.Depth;
        if ((!reader.Read()))
        {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        }
        // PopulateShape3D handles up to nine keys and stops on the closing brace.
        PopulateShape3D(reader, result, handler);
        // Any other ending position is treated as a corrupt or truncated object.
        if ((reader.Depth != startDepth))
        {
            throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        }
        return result;
    }

    /// <summary>
    /// Fills a PlotArea from nine optional keys: three integer values, one text value, two bevels,
    /// two color choices and an extension list. Each key is read only when present, and the last
    /// occurrence of a key wins.
    /// </summary>
    private static void PopulateShape3D(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.PlotArea target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = ((string)(reader.Value));
                        switch (propertyName)
                        {
                            // "z" is parsed by ReadIntegerValue into Top.
                            case "z":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Top = null;
                                }
                                else
                                {
                                    target.Top = ReadIntegerValue(reader, handler);
                                }
                                break;
                            // "extrusionH" is parsed as an integer into Bottom.
                            case "extrusionH":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Bottom = null;
                                }
                                else
                                {
                                    target.Bottom = ReadIntegerValue(reader, handler);
                                }
                                break;
                            // "contourW" is parsed as an integer into Right.
                            case "contourW":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Right = null;
                                }
                                else
                                {
                                    target.Right = ReadIntegerValue(reader, handler);
                                }
                                break;
                            // "prstMaterial" is kept as text in Name, converted from any scalar
                            // with Convert.ToString.
                            case "prstMaterial":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Name = null;
                                }
                                else
                                {
                                    // An object or array for "prstMaterial" is skipped under
                                    // "SjsCtShape3d" without touching Name.
                                    if (((reader.TokenType == JsonToken.StartArray) || (reader.TokenType == JsonToken.StartObject)))
                                    {
                                        handler.SkipUnknownValue("SjsCtShape3d", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            // "bevelT" and "bevelB" both go through ReadBevel, into Series and
                            // Secondary respectively.
                            case "bevelT":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Series = null;
                                }
                                else
                                {
                                    target.Series = ReadBevel(reader, handler);
                                }
                                break;
                            // A non-object "bevelB" makes ReadBevel's result the value stored in
                            // Secondary, with nothing else in the PlotArea changed.
                            case "bevelB":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Secondary = null;
                                }
                                else
                                {
                                    target.Secondary = ReadBevel(reader, handler);
                                }
                                break;
                            // "extrusionClr" and "contourClr" are parsed by
                            // DrawingJsonReader.ReadColorChoice into Primary and Labels.
                            case "extrusionClr":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Primary = null;
                                }
                                else
                                {
                                    target.Primary = DrawingJsonReader.ReadColorChoice(reader, handler);
                                }
                                break;
                            // Each color key is read independently, so giving only "contourClr"
                            // leaves Primary untouched.
                            case "contourClr":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Labels = null;
                                }
                                else
                                {
                                    target.Labels = DrawingJsonReader.ReadColorChoice(reader, handler);
                                }
                                break;
                            // "extLst" is parsed by ReadOfficeArtExtensionList into Layout.
                            case "extLst":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Layout = null;
                                }
                                else
                                {
                                    target.Layout = ReadOfficeArtExtensionList(reader, handler);
                                }
                                break;
                            default:
                                // Unknown keys are reported under "SjsCtShape3d", matching
                                // ReadShape3D's non-object report.
                                handler.SkipUnknownProperty("SjsCtShape3d", propertyName, reader);
                                break;
                        }
                        break;
                    }
                // Returns on the object's own EndObject, which all nested readers must have left
                // the reader in front of.
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }

    /// <summary>
    /// Reads one object into a new EffectData, or returns null after reporting a non-object under
    /// "SjsCtLineJoinMiterProperties".
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.EffectData ReadLineJoinMiter(JsonReader reader, UnknownValueHandler handler)
    {
        if ((reader.TokenType == JsonToken.None))
        {
            // Moves a reader that has not started onto its first token.
            reader.Read();
        }
        if ((reader.TokenType != JsonToken.StartObject))
        {
            handler.SkipUnknownValue("SjsCtLineJoinMiterProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
            return null;
        }
        // Created before reading, so {} gives an EffectData with Color at its default.
        GrapeCity.Documents.Excel.AutoIo.Drawing.EffectData result = new GrapeCity.Documents.Excel.AutoIo.Drawing.EffectData();
        // Depth of the opening brace, used to confirm the object was read to its end.
        int startDepth = reader.Depth;
        if ((!reader.Read()))
        {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        }
        // PopulateLineJoinMiter recognises only "lim".
        PopulateLineJoinMiter(reader, result, handler);
        // Throws instead of returning when the reader stopped anywhere but the matching closing
        // brace.
        if ((reader.Depth != startDepth))
        {
            throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        }
        return result;
    }

    /// <summary>
    /// Fills an EffectData from the single key "lim", whose value is parsed by ReadPercentageValue
    /// into Color.
    /// </summary>
    private static void PopulateLineJoinMiter(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.EffectData target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = ((string)(reader.Value));
                        // Any key other than exactly "lim" takes the skip branch.
                        if ((propertyName == "lim"))
                        {
                            if ((!reader.Read()))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            // A JSON null for "lim" clears Color.
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Color = null;
                            }
                            else
                            {
                                // ReadPercentageValue is entered on the value token, whatever its
                                // type apart from null.
                                target.Color = ReadPercentageValue(reader, handler);
                            }
                        }
                        else
                        {
                            // Skipped keys are reported with label "SjsCtLineJoinMiterProperties".
                            handler.SkipUnknownProperty("SjsCtLineJoinMiterProperties", propertyName, reader);
                        }
                    }
                    break;
                // Returns on EndObject, at the depth ReadLineJoinMiter recorded.
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }

    /// <summary>
    /// Reads one object into a new TextStyle3, or returns null for a non-object. PopulateLineStyle
    /// calls it for both "headEnd" and "tailEnd", so one bad line end does not affect the other.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle3 ReadLineEnd(JsonReader reader, UnknownValueHandler handler)
    {
        if ((reader.TokenType == JsonToken.None))
        {
            // Moves a reader that has not started onto its first token. When called from
            // PopulateLineStyle, the reader is already on the value.
            reader.Read();
        }
        if ((reader.TokenType != JsonToken.StartObject))
        {
            handler.SkipUnknownValue("SjsCtLineEndProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
            return null;
        }
        // Created before reading, so {} gives a TextStyle3 with all three fields at their
        // defaults.
        GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle3 result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle3();
        // Start depth, compared again after PopulateLineEnd.
        int startDepth = reader.Depth;
        if ((!reader.Read()))
        {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        }
        // PopulateLineEnd stops on the object's closing brace.
        PopulateLineEnd(reader, result, handler);
        // Fails the read if that closing brace was not reached at the starting depth.
        if ((reader.Depth != startDepth))
        {
            throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        }
        return result;
    }

    /// <summary>
    /// Fills a TextStyle3 from "type", "w" and "len", storing each one as text in FontName,
    /// FontSize and FontColor.
    /// </summary>
    private static void PopulateLineEnd(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle3 target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = ((string)(reader.Value));
                        switch (propertyName)
                        {
                            // "type" is stored as text, so "type":"triangle" gives FontName
                            // "triangle" after the converter runs.
                            case "type":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.FontName = null;
                                }
                                else
                                {
                                    // A container for "type" is skipped and FontName keeps its
                                    // previous value.
                                    if (((reader.TokenType == JsonToken.StartArray) || (reader.TokenType == JsonToken.StartObject)))
                                    {
                                        handler.SkipUnknownValue("SjsCtLineEndProperties", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.FontName = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            // Inside this object "w" is text, unlike the integer "w" in
                            // PopulateLineStyle. A JSON 3 is stored as the string "3".
                            case "w":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.FontSize = null;
                                }
                                else
                                {
                                    if (((reader.TokenType == JsonToken.StartArray) || (reader.TokenType == JsonToken.StartObject)))
                                    {
                                        handler.SkipUnknownValue("SjsCtLineEndProperties", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.FontSize = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            // "len" is converted to text for FontColor in the same way.
                            case "len":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.FontColor = null;
                                }
                                else
                                {
                                    // Arrays or objects given for "len" are reported and skipped,
                                    // leaving FontColor unchanged.
                                    if (((reader.TokenType == JsonToken.StartArray) || (reader.TokenType == JsonToken.StartObject)))
                                    {
                                        handler.SkipUnknownValue("SjsCtLineEndProperties", propertyName, reader);
                                    }
                                    else
                                    {
                                        target.FontColor = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            default:
                                // Unknown keys are reported under "SjsCtLineEndProperties", the
                                // label ReadLineEnd uses.
                                handler.SkipUnknownProperty("SjsCtLineEndProperties", propertyName, reader);
                                break;
                        }
                        break;
                    }
                // Returns with the reader on this object's EndObject, so PopulateLineStyle's next
                // Read moves on to the next line-style key.
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }

    /// <summary>
    /// Reads one object into a new RefText, or returns null after reporting a non-object under
    /// "SjsCtBoolean". Unlike the other readers here it is internal, so code elsewhere in the
    /// assembly can call it directly.
    /// </summary>
    internal static GrapeCity.Documents.Excel.AutoIo.Drawing.RefText ReadBooleanElement(JsonReader reader, UnknownValueHandler handler)
    {
        if ((reader.TokenType == JsonToken.None))
        {
            // Gives a reader that has not started its first token, so a caller can pass a reader
            // that is still unread.
            reader.Read();
        }
        if ((reader.TokenType != JsonToken.StartObject))
        {
            handler.SkipUnknownValue("SjsCtBoolean", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
            return null;
        }
        // Created up front, so {} yields a RefText with Text at its default.
        GrapeCity.Documents.Excel.AutoIo.Drawing.RefText result = new GrapeCity.Documents.Excel.AutoIo.Drawing.RefText();
        // Depth of the opening brace, which the final EndObject must match.
        int startDepth = reader.Depth;
        if ((!reader.Read()))
        {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        }
        // PopulateBooleanElement reads only the "val" key.
        PopulateBooleanElement(reader, result, handler);
        // Rejects a read that stopped away from the object's own closing brace.
        if ((reader.Depth != startDepth))
        {
            throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        }
        return result;
    }

    /// <summary>
    /// Fills a RefText from "val". The value is stored as text, not as a boolean.
    /// </summary>
    private static void PopulateBooleanElement(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.RefText target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = ((string)(reader.Value));
                        // Only "val" is kept. Every other key goes to the handler.
                        if ((propertyName == "val"))
                        {
                            if ((!reader.Read()))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            // A JSON null for "val" clears Text.
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Text = null;
                            }
                            else
                            {
                                // An array or object for "val" is skipped, leaving Text as it was.
                                if (((reader.TokenType == JsonToken.StartArray) || (reader.TokenType == JsonToken.StartObject)))
                                {
                                    handler.SkipUnknownValue("SjsCtBoolean", propertyName, reader);
                                }
                                else
                                {
                                    // Convert.ToString turns JSON true into "True" and false into
                                    // "False". A string such as "1" is stored as "1" and is not
                                    // interpreted.
                                    target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                            }
                        }
                        else
                        {
                            // Unknown keys are reported under "SjsCtBoolean".
                            handler.SkipUnknownProperty("SjsCtBoolean", propertyName, reader);
                        }
                    }
                    break;
                // Returns on EndObject, as ReadBooleanElement's depth check expects.
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }

    /// <summary>
    /// Reads one object into a new GradientFill, or returns null after reporting a non-object under
    /// "SjsCtRegularTextRun".
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.GradientFill ReadRegularTextRun2(JsonReader reader, UnknownValueHandler handler)
    {
        if ((reader.TokenType == JsonToken.None))
        {
            // Applies only when the reader has not produced a token yet.
            reader.Read();
        }
        if ((reader.TokenType != JsonToken.StartObject))
        {
            handler.SkipUnknownValue("SjsCtRegularTextRun", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
            return null;
        }
        // Created before reading, so an empty object still returns a GradientFill.
        GrapeCity.Documents.Excel.AutoIo.Drawing.GradientFill result = new GrapeCity.Documents.Excel.AutoIo.Drawing.GradientFill();
        // Recorded at the opening brace for the final position check.
        int startDepth = reader.Depth;
        if ((!reader.Read()))
        {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        }
        // PopulateRegularTextRun reads "rPr" and "t" and stops on EndObject.
        PopulateRegularTextRun(reader, result, handler);
        // Throws if the object ended early or the reader was left inside it.
        if ((reader.Depth != startDepth))
        {
            throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        }
        return result;
    }

    /// <summary>
    /// Fills a GradientFill from "rPr", parsed by ReadCharacterProperties2 into Color, and "t",
    /// parsed by ReadTextRunString into Stops.
    /// </summary>
    private static void PopulateRegularTextRun(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.GradientFill target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = ((string)(reader.Value));
                        switch (propertyName)
                        {
                            // "rPr" is passed on with the reader on its value token. The same
                            // parser also serves PopulateTextLineBreak.
                            case "rPr":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // A JSON null for "rPr" clears Color.
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Color = null;
                                }
                                else
                                {
                                    target.Color = ReadCharacterProperties2(reader, handler);
                                }
                                break;
                            // "t" is handed to ReadTextRunString whatever its token type, except
                            // null. This key has no scalar-to-string step here.
                            case "t":
                                if ((!reader.Read()))
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // A JSON null for "t" clears Stops.
                                if ((reader.TokenType == JsonToken.Null))
                                {
                                    target.Stops = null;
                                }
                                else
                                {
                                    target.Stops = ReadTextRunString(reader, handler);
                                }
                                break;
                            default:
                                // Unknown keys are reported under "SjsCtRegularTextRun".
                                handler.SkipUnknownProperty("SjsCtRegularTextRun", propertyName, reader);
                                break;
                        }
                        break;
                    }
                // Returns on the object's EndObject, as required by the depth check in
                // ReadRegularTextRun2.
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }

    /// <summary>
    /// Reads one object into a new PatternFill, or returns null after reporting a non-object under
    /// "SjsCtTextLineBreak".
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.PatternFill ReadTextLineBreak2(JsonReader reader, UnknownValueHandler handler)
    {
        if ((reader.TokenType == JsonToken.None))
        {
            // Starts a reader that has not been started. The StartObject test follows whether or
            // not a token was produced.
            reader.Read();
        }
        if ((reader.TokenType != JsonToken.StartObject))
        {
            handler.SkipUnknownValue("SjsCtTextLineBreak", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
            return null;
        }
        // Created before reading, so {} gives a PatternFill with Color at its default.
        GrapeCity.Documents.Excel.AutoIo.Drawing.PatternFill result = new GrapeCity.Documents.Excel.AutoIo.Drawing.PatternFill();
        // Depth of the opening brace, for the check after populating.
        int startDepth = reader.Depth;
        if ((!reader.Read()))
        {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        }
        // PopulateTextLineBreak reads only "rPr".
        PopulateTextLineBreak(reader, result, handler);
        // Fails the read unless the reader ended on the object's closing brace.
        if ((reader.Depth != startDepth))
        {
            throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        }
        return result;
    }

    /// <summary>
    /// Fills a PatternFill from the single key "rPr", using the same character-properties parser as
    /// PopulateRegularTextRun.
    /// </summary>
    private static void PopulateTextLineBreak(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.PatternFill target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = ((string)(reader.Value));
                        // Any key other than "rPr", including "t", is skipped here.
                        if ((propertyName == "rPr"))
                        {
                            if ((!reader.Read()))
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            // A JSON null for "rPr" clears Color.
                            if ((reader.TokenType == JsonToken.Null))
                            {
                                target.Color = null;
                            }
                            else
                            {
                                // The parsed character properties replace any Color set by an
                                // earlier duplicate "rPr".
                                target.Color = ReadCharacterProperties2(reader, handler);
                            }
                        }
                        else
                        {
                            // Skipped keys are reported with label "SjsCtTextLineBreak".
                            handler.SkipUnknownProperty("SjsCtTextLineBreak", propertyName, reader);
                        }
                    }
                    break;
                // Returns on EndObject so ReadTextLineBreak2's depth check passes.
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }

    /// <summary>
    /// Reads one object into a new TextureFill, or returns null after reporting a non-object under
    /// "SjsCtTextField". The entry checks and depth check are the same as in the other readers.
    /// </summary>
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.TextureFill ReadTextField2(JsonReader reader, UnknownValueHandler handler)
    {
        if ((reader.TokenType == JsonToken.None))
        {
            // Moves a reader that has not started onto its first token.
            reader.Read();
        }
        if ((reader.TokenType != JsonToken.StartObject))
        {
            handler.SkipUnknownValue("SjsCtTextField", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
            return null;
        }
        // Created before any property is read, so an empty object still yields a TextureFill.
        GrapeCity.Documents.Excel.AutoIo.Drawing.TextureFill result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextureFill();
        // Depth of the opening brace, compared after PopulateTextRun returns.
        int startDepth = reader.Depth;
        if ((!reader.Read()))
        {
            throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        }
        // Property handling is delegated to PopulateTextRun, which is entered on the first token
        // inside the object.
        PopulateTextRun(reader, result, handler);
        // Throws if PopulateTextRun did not leave the reader on the closing brace at the recorded
        // depth.
        if ((reader.Depth != startDepth))
        {
            throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        }
        return result;
    }
}

}
