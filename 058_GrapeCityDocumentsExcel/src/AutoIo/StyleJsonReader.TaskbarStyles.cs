/*
 * Converts JSON objects that describe taskbar, timescale and file-upload cell types, taskbar text
 * styles and a lossless cell style into style model objects, reading from a forward-only
 * Newtonsoft JsonReader. Each object reader pairs an entry method with a property loop. The entry
 * method checks for a StartObject token, notes its depth and steps inside. The loop fills the
 * target until the matching EndObject, then the entry method confirms the reader ended at the
 * starting depth. The taskbar and timescale loops call the text-style reader for nested values.
 * All share one reader position, and the UnknownValueHandler skips unrecognised content and builds
 * every exception raised here.
 */
using System;
using System.IO;
using System.Runtime.Versioning;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics.CodeAnalysis;


namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class StyleJsonReader
    {

        /// <summary>
        /// Fills a StyleDefinition3 from the properties of one JSON object. On entry the reader
        /// must be on the first token inside the object, either a PropertyName or the closing
        /// EndObject for an empty object. On a normal return the reader rests on that EndObject. A
        /// property that appears twice is assigned twice, so the later value wins, except that a
        /// later array or object for a scalar field is skipped and the earlier value stays.
        /// </summary>
        private static void ReadTaskbarCellStyleProperties(JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.Styles.StyleDefinition3 obj, UnknownValueHandler filecontext)
        {

            // Each pass handles exactly one token at the current object level. Property values,
            // including nested objects, are consumed inside the case, so the Read at the bottom of
            // the loop always lands on the next property name or on the closing brace.
            while (true)
            {
                switch (jsonReader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            // A PropertyName token always carries its name as a string in Value,
                            // so the cast cannot fail here.
                            string propertyName = (string)jsonReader.Value;
                            switch (propertyName)
                            {
                                case "typeName":
                                    // Moves from the property name onto its value token; every
                                    // case below starts with this step, so each case sees the
                                    // value rather than the name.
                                    if (!jsonReader.Read())
                                    {
                                        // A name with no value after it means the input ended in
                                        // the middle of a property, and this is reported as an
                                        // error rather than treated as the end of the object.
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    // An explicit JSON null clears the field, so null is
                                    // distinguishable only from an absent key, which leaves the
                                    // field at whatever the object already held.
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Name = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        // A structured value where a scalar is expected is handed
                                        // to the handler to skip, and Name is left untouched. The
                                        // Read at the bottom of the loop relies on the skip
                                        // leaving the reader on the last token of that value.
                                        filecontext.SkipUnknownValue("SjsTaskbarCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        // Any other scalar is turned into text by
                                        // Convert.ToString, so a number 5 becomes "5" and a
                                        // boolean true becomes "True" rather than "true".
                                        obj.Name = System.Convert.ToString(jsonReader.Value);
                                    }
                                    break;

                                // The JSON key leftTextStyle is stored into Top; the four side
                                // keys map to Top, Bottom, Left and Right in this order: left,
                                // top, right, bottom. There is no array check here, because the
                                // nested reader itself rejects anything that is not an object.
                                case "leftTextStyle":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Top = null;
                                    }
                                    else
                                    {
                                        // The nested reader starts on the StartObject token and
                                        // returns with the reader on its matching EndObject. For a
                                        // non-object value such as the string "x", it skips that
                                        // value and returns null, so Top ends up null just as for
                                        // an explicit null.
                                        obj.Top = StyleJsonReader.ReadProjectTaskbarTextStyle(jsonReader, filecontext);
                                    }
                                    break;

                                // topTextStyle goes into Bottom, handled exactly like the other
                                // nested text styles.
                                case "topTextStyle":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Bottom = null;
                                    }
                                    else
                                    {
                                        obj.Bottom = StyleJsonReader.ReadProjectTaskbarTextStyle(jsonReader, filecontext);
                                    }
                                    break;

                                // rightTextStyle goes into Left.
                                case "rightTextStyle":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Left = null;
                                    }
                                    else
                                    {
                                        obj.Left = StyleJsonReader.ReadProjectTaskbarTextStyle(jsonReader, filecontext);
                                    }
                                    break;

                                // bottomTextStyle goes into Right.
                                case "bottomTextStyle":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Right = null;
                                    }
                                    else
                                    {
                                        obj.Right = StyleJsonReader.ReadProjectTaskbarTextStyle(jsonReader, filecontext);
                                    }
                                    break;

                                // insideTextStyle goes into Diagonal, parsed by the same nested
                                // text-style reader.
                                case "insideTextStyle":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Diagonal = null;
                                    }
                                    else
                                    {
                                        obj.Diagonal = StyleJsonReader.ReadProjectTaskbarTextStyle(jsonReader, filecontext);
                                    }
                                    break;

                                // The boolean flags in this loop map by position: showDefaultTips
                                // to Bold, allowMoveOrResizeTask to Italic, allowLinkTask to
                                // Underline, allowChangeProgress to Strike, and allowDragNewTask
                                // to Shadow.
                                case "showDefaultTips":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Bold = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsTaskbarCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        // Convert.ToBoolean accepts a JSON boolean directly. A
                                        // number counts as true when it is nonzero, so 0 gives
                                        // false and 2 gives true. The strings "true" and "False"
                                        // parse in any case, while a string like "yes" throws a
                                        // FormatException that is not caught here.
                                        obj.Bold = System.Convert.ToBoolean(jsonReader.Value);
                                    }
                                    break;

                                // Stored into Italic, with the same null, skip and conversion
                                // rules as the flag above.
                                case "allowMoveOrResizeTask":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Italic = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsTaskbarCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Italic = System.Convert.ToBoolean(jsonReader.Value);
                                    }
                                    break;

                                // Stored into Underline.
                                case "allowLinkTask":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Underline = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsTaskbarCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Underline = System.Convert.ToBoolean(jsonReader.Value);
                                    }
                                    break;

                                // Stored into Strike.
                                case "allowChangeProgress":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Strike = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsTaskbarCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Strike = System.Convert.ToBoolean(jsonReader.Value);
                                    }
                                    break;

                                // Stored into Shadow.
                                case "allowDragNewTask":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Shadow = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsTaskbarCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Shadow = System.Convert.ToBoolean(jsonReader.Value);
                                    }
                                    break;

                                default:
                                    // Keys this loop does not recognise are passed to the handler
                                    // along with the type label, so newer or foreign properties do
                                    // not abort the read. The handler is responsible for stepping
                                    // over the whole value.
                                    filecontext.SkipUnknownProperty("SjsTaskbarCellType", propertyName, jsonReader);
                                    break;
                            }
                        }
                        // Leaves the switch so the shared Read below can advance past the value
                        // just handled.
                        break;
                    // Returning without a further Read keeps the reader on the closing brace,
                    // which is the position the calling entry method's depth check expects.
                    case JsonToken.EndObject:
                        return;
                    default:
                        // Any token other than a property name or closing brace at this level, for
                        // example a Comment token or a stray value, aborts the read with an error.
                        throw filecontext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                // Read returning false means the input ended before the closing brace. The loop
                // stops quietly, and whether that is accepted is left to the caller.
                if (!jsonReader.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Reads one timescale cell-type object into a ChartStyle, or returns null after skipping
        /// the value when the reader is not on an object. Any error raised by the property loop
        /// propagates unchanged.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.ChartStyle ReadTimescaleCellStyle(JsonReader jsonReader, UnknownValueHandler filecontext)
        {

            // A reader that has not yet been advanced reports None, so one Read brings it onto the
            // first token. Its result is ignored, because an empty input still shows None and
            // falls into the non-object branch below.
            if (jsonReader.TokenType == JsonToken.None)
            {
                jsonReader.Read();
            }
            // Anything but an object, including a null, an array or a scalar, is skipped with the
            // handler and yields null rather than an empty ChartStyle.
            if (jsonReader.TokenType != JsonToken.StartObject)
            {
                filecontext.SkipUnknownValue("SjsTimescaleCellType", UnknownValueHandler.ReferenceMarkers.Expected, jsonReader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Styles.ChartStyle ret = new GrapeCity.Documents.Excel.AutoIo.Styles.ChartStyle();
            // Records the depth of the opening brace. Newtonsoft reports the matching closing
            // brace at the same depth, so the two can be compared after the loop.
            int level = jsonReader.Depth;
            // Steps inside the object so the property loop starts on a property name or on an
            // immediate EndObject for {}.
            if (!jsonReader.Read())
            {
                throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // The loop consumes every property and stops on the closing brace of this object.
            StyleJsonReader.ReadTimescaleCellStyleProperties(jsonReader, ret, filecontext);
            // With the value of a root-level property, the StartObject is at depth 1, and a
            // well-formed object ends on an EndObject also at depth 1. Any other depth after the
            // loop, such as input that ended early inside a nested value, means the position is
            // wrong and the read fails.
            if (jsonReader.Depth != level)
            {
                throw filecontext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return ret;
        }

        /// <summary>
        /// Fills a ChartStyle from a timescale object, following the same token protocol as the
        /// taskbar loop. It starts on the first token inside the object and ends on its closing
        /// brace.
        /// </summary>
        private static void ReadTimescaleCellStyleProperties(JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.Styles.ChartStyle obj, UnknownValueHandler filecontext)
        {

            while (true)
            {
                switch (jsonReader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = (string)jsonReader.Value;
                            switch (propertyName)
                            {
                                // typeName is kept as text in Label, and an array or object value
                                // is skipped, leaving Label unchanged.
                                case "typeName":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Label = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsTimescaleCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Label = System.Convert.ToString(jsonReader.Value);
                                    }
                                    break;

                                // marginTop is stored into Width as a double; a structured value
                                // is skipped and null clears it.
                                case "marginTop":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Width = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsTimescaleCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Width = System.Convert.ToDouble(jsonReader.Value);
                                    }
                                    break;

                                // marginBottom is stored into Height, using the same double
                                // conversion.
                                case "marginBottom":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Height = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsTimescaleCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        // Same conversion as for Width, so a numeric string "4" is
                                        // accepted and gives 4.0.
                                        obj.Height = System.Convert.ToDouble(jsonReader.Value);
                                    }
                                    break;

                                // backColor is kept as text in Kind. A number such as 255 becomes
                                // the string "255" rather than being rejected.
                                case "backColor":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Kind = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsTimescaleCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Kind = System.Convert.ToString(jsonReader.Value);
                                    }
                                    break;

                                // The three tier styles map to Start, Middle and End, and each
                                // nested value is read by the shared text-style reader.
                                case "topTierTextStyle":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Start = null;
                                    }
                                    else
                                    {
                                        // A non-object value here makes the nested reader skip it
                                        // and return null, so Start is cleared in that case as
                                        // well.
                                        obj.Start = StyleJsonReader.ReadProjectTaskbarTextStyle(jsonReader, filecontext);
                                    }
                                    break;

                                case "middleTierTextStyle":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Middle = null;
                                    }
                                    else
                                    {
                                        // Same nested read, stored into Middle.
                                        obj.Middle = StyleJsonReader.ReadProjectTaskbarTextStyle(jsonReader, filecontext);
                                    }
                                    break;

                                case "bottomTierTextStyle":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.End = null;
                                    }
                                    else
                                    {
                                        // Same nested read, stored into End.
                                        obj.End = StyleJsonReader.ReadProjectTaskbarTextStyle(jsonReader, filecontext);
                                    }
                                    break;

                                // allowDragScroll is stored into Visible, with the same boolean
                                // conversion rules as the taskbar flags.
                                case "allowDragScroll":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Visible = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsTimescaleCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Visible = System.Convert.ToBoolean(jsonReader.Value);
                                    }
                                    break;

                                default:
                                    // Unrecognised timescale keys are skipped under the
                                    // SjsTimescaleCellType label and leave the ChartStyle
                                    // unchanged.
                                    filecontext.SkipUnknownProperty("SjsTimescaleCellType", propertyName, jsonReader);
                                    break;
                            }
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw filecontext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                // End of input before the closing brace stops the loop, and the entry method's
                // depth check then decides whether that position is acceptable.
                if (!jsonReader.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Reads one file-upload cell-type object into a ShapeFormat, or skips a non-object value
        /// and returns null, using the same depth-checked protocol as the timescale reader.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.ShapeFormat ReadFileUploadCellStyle(JsonReader jsonReader, UnknownValueHandler filecontext)
        {

            // Brings a reader that has not yet been read onto its first token before the object
            // check.
            if (jsonReader.TokenType == JsonToken.None)
            {
                jsonReader.Read();
            }
            // A non-object, including an explicit null, produces null, so callers cannot
            // distinguish a missing style from a malformed one by the return value alone.
            if (jsonReader.TokenType != JsonToken.StartObject)
            {
                filecontext.SkipUnknownValue("SjsFileUploadCellType", UnknownValueHandler.ReferenceMarkers.Expected, jsonReader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Styles.ShapeFormat ret = new GrapeCity.Documents.Excel.AutoIo.Styles.ShapeFormat();
            // Depth of the opening brace, compared again after the loop to confirm the reader
            // stopped on the matching closing brace.
            int level = jsonReader.Depth;
            if (!jsonReader.Read())
            {
                throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // On return the reader sits on this object's EndObject, ready for the caller to
            // advance past it.
            StyleJsonReader.ReadFileUploadCellStyleProperties(jsonReader, ret, filecontext);
            // A mismatch means the loop stopped somewhere other than the matching closing brace,
            // for example because input ended partway through a nested value.
            if (jsonReader.Depth != level)
            {
                throw filecontext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return ret;
        }

        /// <summary>
        /// Fills a ShapeFormat from a file-upload object. The four margin keys map to Left, Top,
        /// Right and Bottom, and the remaining keys map to Opacity, Color, Underline, Strike,
        /// Hidden and Tag.
        /// </summary>
        private static void ReadFileUploadCellStyleProperties(JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.Styles.ShapeFormat obj, UnknownValueHandler filecontext)
        {

            while (true)
            {
                switch (jsonReader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = (string)jsonReader.Value;
                            switch (propertyName)
                            {
                                case "typeName":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Name = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsFileUploadCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Name = System.Convert.ToString(jsonReader.Value);
                                    }
                                    break;

                                // marginTop goes into Left as a double. An explicit null clears
                                // it, and an array or object is skipped, keeping any earlier
                                // value.
                                case "marginTop":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Left = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsFileUploadCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Left = System.Convert.ToDouble(jsonReader.Value);
                                    }
                                    break;

                                // marginRight goes into Top.
                                case "marginRight":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Top = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsFileUploadCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Top = System.Convert.ToDouble(jsonReader.Value);
                                    }
                                    break;

                                // marginBottom goes into Right.
                                case "marginBottom":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Right = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsFileUploadCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Right = System.Convert.ToDouble(jsonReader.Value);
                                    }
                                    break;

                                // marginLeft goes into Bottom, which completes the four margins.
                                case "marginLeft":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Bottom = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsFileUploadCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Bottom = System.Convert.ToDouble(jsonReader.Value);
                                    }
                                    break;

                                // maxSize is stored into Opacity as a double, with no range check
                                // here. A value of 1048576 is kept as 1048576.0.
                                case "maxSize":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Opacity = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsFileUploadCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        // A JSON integer larger than a double can represent
                                        // exactly loses precision in this conversion, but it is
                                        // not rejected.
                                        obj.Opacity = System.Convert.ToDouble(jsonReader.Value);
                                    }
                                    break;

                                // accept is stored as text in Color, so a list such as ".png,.jpg"
                                // is kept verbatim as one string.
                                case "accept":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Color = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsFileUploadCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Color = System.Convert.ToString(jsonReader.Value);
                                    }
                                    break;

                                // isPreviewEnabled is stored into Underline as a nullable boolean.
                                case "isPreviewEnabled":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Underline = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsFileUploadCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Underline = System.Convert.ToBoolean(jsonReader.Value);
                                    }
                                    break;

                                // isDownloadEnabled is stored into Strike.
                                case "isDownloadEnabled":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Strike = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsFileUploadCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Strike = System.Convert.ToBoolean(jsonReader.Value);
                                    }
                                    break;

                                // isClearEnabled is stored into Hidden.
                                case "isClearEnabled":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Hidden = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsFileUploadCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Hidden = System.Convert.ToBoolean(jsonReader.Value);
                                    }
                                    break;

                                // valuePath is kept as text in Tag, and a structured value is
                                // skipped.
                                case "valuePath":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Tag = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsFileUploadCellType", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Tag = System.Convert.ToString(jsonReader.Value);
                                    }
                                    break;

                                default:
                                    // Unknown file-upload keys are skipped under the
                                    // SjsFileUploadCellType label.
                                    filecontext.SkipUnknownProperty("SjsFileUploadCellType", propertyName, jsonReader);
                                    break;
                            }
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw filecontext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                // A false Read ends the loop without error. Truncation is caught only by the entry
                // method's depth check or by the per-property Read checks.
                if (!jsonReader.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Reads one taskbar text-style object into an IndexedRef, and is used for every nested
        /// text style in the taskbar and timescale loops. It is called with the reader already on
        /// the value token, and it returns with the reader on that value's last token, so the
        /// calling loop's Read continues correctly.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Styles.IndexedRef ReadProjectTaskbarTextStyle(JsonReader jsonReader, UnknownValueHandler filecontext)
        {

            // Callers in this file always pass a reader that is already on a value token. This
            // branch matters only when the method is started on a reader that has not yet been
            // read.
            if (jsonReader.TokenType == JsonToken.None)
            {
                jsonReader.Read();
            }
            // A string or number in place of a text style is skipped and reported as null. That is
            // why the calling cases need no array or object test of their own.
            if (jsonReader.TokenType != JsonToken.StartObject)
            {
                filecontext.SkipUnknownValue("SjsProjectTaskbarTextStyle", UnknownValueHandler.ReferenceMarkers.Expected, jsonReader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Styles.IndexedRef ret = new GrapeCity.Documents.Excel.AutoIo.Styles.IndexedRef();
            // Depth of this nested object. For a text style that is the value of a property inside
            // a root-level cell-type object, this is 2.
            int level = jsonReader.Depth;
            if (!jsonReader.Read())
            {
                throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // Fills Source, Target and Index and stops on this object's closing brace.
            StyleJsonReader.ReadProjectTaskbarTextStyleProperties(jsonReader, ret, filecontext);
            // Ensures the nested read did not overrun or stop short. Without this check, a
            // misaligned reader would make the outer loop misread the parent object's remaining
            // properties.
            if (jsonReader.Depth != level)
            {
                throw filecontext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return ret;
        }

        /// <summary>
        /// Fills an IndexedRef from a text-style object: font goes to Source, color goes to Target,
        /// and textDecoration goes to Index.
        /// </summary>
        private static void ReadProjectTaskbarTextStyleProperties(JsonReader jsonReader, GrapeCity.Documents.Excel.AutoIo.Styles.IndexedRef obj, UnknownValueHandler filecontext)
        {

            while (true)
            {
                switch (jsonReader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string propertyName = (string)jsonReader.Value;
                            switch (propertyName)
                            {
                                // font is kept as text in Source; a structured value is skipped,
                                // leaving Source unchanged.
                                case "font":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Source = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsProjectTaskbarTextStyle", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Source = System.Convert.ToString(jsonReader.Value);
                                    }
                                    break;

                                // color is kept as text in Target, so a value like "#ff0000" is
                                // stored verbatim without being parsed.
                                case "color":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Target = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsProjectTaskbarTextStyle", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        obj.Target = System.Convert.ToString(jsonReader.Value);
                                    }
                                    break;

                                // textDecoration is stored as an integer in Index. An explicit
                                // null clears it, and an array or object is skipped.
                                case "textDecoration":
                                    if (!jsonReader.Read())
                                    {
                                        throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if (jsonReader.TokenType == JsonToken.Null)
                                    {
                                        obj.Index = null;
                                    }
                                    else if ((jsonReader.TokenType == JsonToken.StartArray) || (jsonReader.TokenType == JsonToken.StartObject))
                                    {
                                        filecontext.SkipUnknownValue("SjsProjectTaskbarTextStyle", propertyName, jsonReader);
                                    }
                                    else
                                    {
                                        // Convert.ToInt32 rounds a fractional JSON number to the
                                        // nearest even integer, so 2.5 gives 2 and 3.5 gives 4. An
                                        // integer beyond the Int32 range, such as 3000000000,
                                        // throws an OverflowException, and a string "7" parses to
                                        // 7.
                                        obj.Index = System.Convert.ToInt32(jsonReader.Value);
                                    }
                                    break;

                                default:
                                    // Unknown text-style keys are skipped under the
                                    // SjsProjectTaskbarTextStyle label, so extra keys in nested
                                    // styles do not disturb the parent object.
                                    filecontext.SkipUnknownProperty("SjsProjectTaskbarTextStyle", propertyName, jsonReader);
                                    break;
                            }
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw filecontext.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }

                // Input ending inside a text style stops here, and the nested entry method's depth
                // check then rejects the position.
                if (!jsonReader.Read())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Reads a lossless cell style object.
        /// </summary>
        /// <param name="jsonReader">A reference of JsonReader Object to read from.</param>
        /// <param name="filecontext">A reference to context of current file reading process.</param>
        /// <returns>The cell format read, or null when the current token is not an object.</returns>
        public static GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat ReadLosslessStyle(JsonReader jsonReader, UnknownValueHandler filecontext)
        {

            // As in the other entry methods, a reader that has not yet been read is first advanced
            // onto its first token.
            if (jsonReader.TokenType == JsonToken.None)
            {
                jsonReader.Read();
            }
            // Any non-object value is skipped under the SjsCtLosslessStyle label and null is
            // returned, which matches the documented return.
            if (jsonReader.TokenType != JsonToken.StartObject)
            {
                filecontext.SkipUnknownValue("SjsCtLosslessStyle", UnknownValueHandler.ReferenceMarkers.Expected, jsonReader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat ret = new GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat();
            // Remembers the opening brace's depth so that the position can be verified after the
            // delegated property read.
            int level = jsonReader.Depth;
            // Stepping inside before delegating means the property reader starts on the first
            // property name or on the closing brace of an empty object.
            if (!jsonReader.Read())
            {
                throw filecontext.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // The properties are filled by ReadCellStyleProperties. The depth check that follows
            // requires it to finish on this object's closing brace.
            StyleJsonReader.ReadCellStyleProperties(jsonReader, ret, filecontext);
            // A depth other than the recorded one means the delegated read left the reader inside
            // or past the object, and the method throws rather than returning a partly read
            // format.
            if (jsonReader.Depth != level)
            {
                throw filecontext.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return ret;
        }
    }
}
