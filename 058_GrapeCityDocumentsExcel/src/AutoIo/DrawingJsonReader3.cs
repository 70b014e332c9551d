/*
 * Turns a JSON object into a ChartOptions2 graph. The reader is walked one token at a time and no
 * intermediate JObject is built. ReadControlShape is the only public entry point. Each nested type
 * has a pair of methods. The ReadX method checks that the reader is on a StartObject and steps
 * inside, then checks nesting depth once the ReadXProperties loop is done. The loop sends each
 * property name to a setter or to a deeper ReadX call. Every method returns with the reader on the
 * closing token of the value it consumed, so the caller's next Read moves to the following
 * sibling.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// Stateless set of static readers. The only state shared between methods is the JsonReader
    /// position, and each method leaves the reader on the last token of its own value.
    /// </summary>
    internal class DrawingJsonReader3
    {
        /// <summary>
        /// Reads one object from the current reader position and returns it as a ChartOptions2. On
        /// return the reader sits on that object's EndObject, so a caller reading a larger document
        /// must call Read to move on. Malformed input, an unknown property or a wrongly typed
        /// nested value throws FormatException. A partly filled result is never returned.
        /// </summary>
        public static ChartOptions2 ReadControlShape(JsonReader reader)
        {
            // A fresh reader has not read anything yet, so it is moved onto the first token. The
            // result of this Read is not checked because the StartObject test below rejects an
            // empty stream anyway.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // Only an object is accepted here; a top-level array, scalar or JSON null throws.
            if (reader.TokenType != JsonToken.StartObject)
            {
                throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}" ,reader.TokenType));
            }
            ChartOptions2 result = new ChartOptions2();
            // The depth of the StartObject token is stored. In Json.NET the matching EndObject
            // reports the same depth, which is what the check after the property loop relies on.
            int depth = reader.Depth;
            // Steps past the opening brace onto the first property name, or onto EndObject for an
            // empty object "{}". In the empty case the result keeps the values set by its
            // constructor.
            if (!reader.Read())
            {
                throw new FormatException("Error reading from JsonReader. File was truncated.");
            }
            // Fills the result in place. The properties loop returns only when it reaches this
            // object's EndObject, or when the reader runs out of tokens.
            DrawingJsonReader3.ReadControlShapeProperties(reader,result);
            // If the loop stopped because input ran out before the closing brace, the reader can
            // still be nested below the recorded depth. That case is reported here as truncated
            // content rather than returning a half-read object.
            if (reader.Depth > depth)
            {
                throw new FormatException("Unexpected end of content while loading.");
            }
            return result;
        }
        /// <summary>
        /// Consumes name/value pairs until the EndObject of the current object, writing each
        /// recognised value into the target. Property order does not matter. A name that appears
        /// twice is assigned twice, and the later value wins.
        /// </summary>
        private static void ReadControlShapeProperties(JsonReader reader, ChartOptions2 target)
        {
            // A do/while is used because the caller has already moved onto the first token inside
            // the object, so that token must be handled before any further Read.
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        // In a JSON object a PropertyName token always carries the name as a
                        // string. Matching below is an exact, case-sensitive string switch, so
                        // "Props" would fall to the default branch and throw.
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            case "props": 
                                // Moves from the name onto its value. If input ends between a name
                                // and its value, it is reported here instead of being silently
                                // ignored.
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // An explicit JSON null is skipped and the property keeps its
                                    // constructed value. Any other token is handed to
                                    // ReadStringHolder, which throws unless it is a StartObject.
                                    // When that call returns, the reader is on the nested
                                    // EndObject, and the while(reader.Read()) at the bottom of the
                                    // loop moves past it to the next name.
                                    target.Layout = DrawingJsonReader3.ReadStringHolder(reader);
                                }
                                break;
                            case "anchorInfo": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // Handled the same way as "props": the nested object is read
                                    // recursively and the reader ends on its closing brace.
                                    target.Scales = DrawingJsonReader3.ReadAxisScalePair(reader);
                                }
                                break;
                            case "style": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // The "style" value is itself an object holding "fill" and
                                    // "line" sub-objects, read through ReadSeriesOptions.
                                    target.Series = DrawingJsonReader3.ReadSeriesOptions(reader);
                                }
                                break;
                            default:
                                // Unrecognised names are not skipped. Any key outside the three
                                // handled here aborts the whole read, so adding a field to the
                                // JSON needs a matching case in this switch.
                                throw new FormatException("Unknown property '" + propertyName + "' while loading JObject. Update the model from JSON schema and re-run the source generator to solve this problem.");
                        }
                        break;
                    // Leaving on EndObject without reading further keeps the reader on this
                    // object's closing brace. The depth check in ReadControlShape depends on that
                    // position.
                    case JsonToken.EndObject:
                        return;
                    default:
                        // Any token other than a property name or the closing brace is rejected.
                        // Given well-formed JSON this means a stray value the loop did not consume
                        // as part of a property.
                        throw new FormatException("Unexpected token while loading JObject.");
                }
            } while(reader.Read());
        }
        /// <summary>
        /// Same entry protocol as ReadControlShape, applied to a StringHolder. Here it is reached
        /// when the reader already sits on the value token of "props", so the None branch only
        /// matters when it is called on a fresh reader.
        /// </summary>
        private static StringHolder ReadStringHolder(JsonReader reader)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}" ,reader.TokenType));
            }
            StringHolder result = new StringHolder();
            // The depth is recorded at the nested StartObject, so the check below compares against
            // this object's own level, not the top-level object.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw new FormatException("Error reading from JsonReader. File was truncated.");
            }
            DrawingJsonReader3.ReadStringHolderProperties(reader,result);
            if (reader.Depth > depth)
            {
                throw new FormatException("Unexpected end of content while loading.");
            }
            return result;
        }
        /// <summary>
        /// Maps nineteen scalar keys onto Text01 to Text19 in the order they appear in the switch.
        /// Every value is stored as text whatever its JSON type, so numbers and booleans are not
        /// rejected here.
        /// </summary>
        private static void ReadStringHolderProperties(JsonReader reader, StringHolder target)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            // Each case follows the same three steps: move onto the value, leave
                            // the field untouched for null, otherwise store the value converted to
                            // text.
                            case "objectType": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // Convert.ToString formats numbers and booleans using the
                                    // current culture. A JSON 1.5 read as a double gives "1.5" in
                                    // an invariant-style culture but "1,5" where the comma is the
                                    // decimal separator, and a JSON true becomes "True".
                                    target.Text01 = Convert.ToString(reader.Value);
                                }
                                break;
                            case "seltype": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    target.Text02 = Convert.ToString(reader.Value);
                                }
                                break;
                            case "dx": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // JSON integers arrive from Json.NET as Int64, so "dx": 12 is
                                    // stored as the string "12", while "dx": 12.0 arrives as a
                                    // double.
                                    target.Text03 = Convert.ToString(reader.Value);
                                }
                                break;
                            case "fmlaLink": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // Only scalar values are expected here. An object or array
                                    // value does not throw at this point; it leaves the loop
                                    // inside that nested structure, and the next property name
                                    // found there is then matched against this switch.
                                    target.Text04 = Convert.ToString(reader.Value);
                                }
                                break;
                            case "fmlaRange": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    target.Text05 = Convert.ToString(reader.Value);
                                }
                                break;
                            case "min": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // "min", "max" and "inc" are stored as strings too, so range
                                    // checks or numeric parsing, if any, happen wherever Text06 to
                                    // Text08 are read.
                                    target.Text06 = Convert.ToString(reader.Value);
                                }
                                break;
                            case "max": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    target.Text07 = Convert.ToString(reader.Value);
                                }
                                break;
                            case "inc": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    target.Text08 = Convert.ToString(reader.Value);
                                }
                                break;
                            case "sel": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    target.Text09 = Convert.ToString(reader.Value);
                                }
                                break;
                            case "multiSel": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // A boolean value such as "multiSel": false becomes the text
                                    // "False" through Convert.ToString.
                                    target.Text10 = Convert.ToString(reader.Value);
                                }
                                break;
                            case "page": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    target.Text11 = Convert.ToString(reader.Value);
                                }
                                break;
                            case "dropLines": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    target.Text12 = Convert.ToString(reader.Value);
                                }
                                break;
                            case "dropStyle": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    target.Text13 = Convert.ToString(reader.Value);
                                }
                                break;
                            case "val": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    target.Text14 = Convert.ToString(reader.Value);
                                }
                                break;
                            case "firstButton": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // If the reader was set to parse date-like strings, such a
                                    // value arrives as a DateTime and Convert.ToString formats it
                                    // again in the current culture, not as the original text.
                                    target.Text15 = Convert.ToString(reader.Value);
                                }
                                break;
                            case "checked": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    target.Text16 = Convert.ToString(reader.Value);
                                }
                                break;
                            case "lockText": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    target.Text17 = Convert.ToString(reader.Value);
                                }
                                break;
                            case "noThreeD": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    target.Text18 = Convert.ToString(reader.Value);
                                }
                                break;
                            case "horiz": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // "horiz" is the last recognised key. Any later addition to
                                    // the JSON needs another case before the default branch.
                                    target.Text19 = Convert.ToString(reader.Value);
                                }
                                break;
                            default:
                                // A name outside the nineteen handled cases throws, in the same
                                // way as in every other properties loop in this class.
                                throw new FormatException("Unknown property '" + propertyName + "' while loading JObject. Update the model from JSON schema and re-run the source generator to solve this problem.");
                        }
                        break;
                    // Returns with the reader on this StringHolder's closing brace. The caller's
                    // loop then calls Read to reach the next property of the enclosing object.
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw new FormatException("Unexpected token while loading JObject.");
                }
            } while(reader.Read());
        }
        /// <summary>
        /// Entry wrapper for the object under "anchorInfo". It follows the same rules as the other
        /// readers: a fresh reader is advanced once, the value must be an object, and the depth is
        /// checked after the loop.
        /// </summary>
        private static AxisScalePair ReadAxisScalePair(JsonReader reader)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}" ,reader.TokenType));
            }
            AxisScalePair result = new AxisScalePair();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw new FormatException("Error reading from JsonReader. File was truncated.");
            }
            DrawingJsonReader3.ReadAxisScalePairProperties(reader,result);
            if (reader.Depth > depth)
            {
                throw new FormatException("Unexpected end of content while loading.");
            }
            return result;
        }
        /// <summary>
        /// Accepts the keys "startPoint" and "endPoint". Both are read with the same ReadAxisScale
        /// routine and differ only in which property of the pair receives the result.
        /// </summary>
        private static void ReadAxisScalePairProperties(JsonReader reader, AxisScalePair target)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            case "startPoint": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // The reader is on the value of "startPoint". ReadAxisScale
                                    // consumes the whole sub-object and leaves the reader on its
                                    // EndObject.
                                    target.Primary = DrawingJsonReader3.ReadAxisScale(reader);
                                }
                                break;
                            case "endPoint": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // Same parse as "startPoint", so both ends share one set of
                                    // keys and one set of conversion rules.
                                    target.Secondary = DrawingJsonReader3.ReadAxisScale(reader);
                                }
                                break;
                            default:
                                // An AxisScalePair object with any key besides the two above
                                // throws, even if its value is null.
                                throw new FormatException("Unknown property '" + propertyName + "' while loading JObject. Update the model from JSON schema and re-run the source generator to solve this problem.");
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw new FormatException("Unexpected token while loading JObject.");
                }
            } while(reader.Read());
        }
        /// <summary>
        /// Reads one of the two point objects inside "anchorInfo". An empty object returns an
        /// AxisScale with only its constructed values.
        /// </summary>
        private static AxisScale ReadAxisScale(JsonReader reader)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}" ,reader.TokenType));
            }
            AxisScale result = new AxisScale();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw new FormatException("Error reading from JsonReader. File was truncated.");
            }
            DrawingJsonReader3.ReadAxisScaleProperties(reader,result);
            if (reader.Depth > depth)
            {
                throw new FormatException("Unexpected end of content while loading.");
            }
            return result;
        }
        /// <summary>
        /// Reads four numeric keys into Minimum, Maximum, MajorUnit and MinorUnit in the order col,
        /// colOffset, row, rowOffset. Keys that are absent or null keep their constructed values.
        /// </summary>
        private static void ReadAxisScaleProperties(JsonReader reader, AxisScale target)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            case "col": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    target.Minimum = Convert.ToDouble(reader.Value);
                                }
                                break;
                            case "colOffset": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // Same conversion as "col". Fractional input such as 0.25 is
                                    // kept as is, because nothing here rounds the value.
                                    target.Maximum = Convert.ToDouble(reader.Value);
                                }
                                break;
                            case "row": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // The "row" value is converted to a double even when the JSON
                                    // holds an integer, so 7 is stored as 7.0.
                                    target.MajorUnit = Convert.ToDouble(reader.Value);
                                }
                                break;
                            case "rowOffset": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // The last of the four numeric keys. It follows the same
                                    // null-skip and conversion rules as the three above.
                                    target.MinorUnit = Convert.ToDouble(reader.Value);
                                }
                                break;
                            default:
                                throw new FormatException("Unknown property '" + propertyName + "' while loading JObject. Update the model from JSON schema and re-run the source generator to solve this problem.");
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw new FormatException("Unexpected token while loading JObject.");
                }
            } while(reader.Read());
        }
        /// <summary>
        /// Entry wrapper for the object under "style". Its two children are read through different
        /// routines.
        /// </summary>
        private static SeriesOptions ReadSeriesOptions(JsonReader reader)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}" ,reader.TokenType));
            }
            SeriesOptions result = new SeriesOptions();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw new FormatException("Error reading from JsonReader. File was truncated.");
            }
            DrawingJsonReader3.ReadSeriesOptionsProperties(reader,result);
            if (reader.Depth > depth)
            {
                throw new FormatException("Unexpected end of content while loading.");
            }
            return result;
        }
        /// <summary>
        /// Handles exactly two keys. "fill" goes through ReadSeriesSpec and "line" goes through
        /// ReadAxisOptions. Each is an object that is read recursively.
        /// </summary>
        private static void ReadSeriesOptionsProperties(JsonReader reader, SeriesOptions target)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            case "fill": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // The "fill" object holds scalar keys plus a "stops" array,
                                    // which makes it the deepest path in this reader.
                                    target.Series = DrawingJsonReader3.ReadSeriesSpec(reader);
                                }
                                break;
                            case "line": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // The "line" object holds only scalar keys. Some of its names,
                                    // such as "color" and "transparency", are the same as in the
                                    // "fill" object but set different properties, because the
                                    // lookup depends on which properties loop is running.
                                    target.Axis = DrawingJsonReader3.ReadAxisOptions(reader);
                                }
                                break;
                            default:
                                throw new FormatException("Unknown property '" + propertyName + "' while loading JObject. Update the model from JSON schema and re-run the source generator to solve this problem.");
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw new FormatException("Unexpected token while loading JObject.");
                }
            } while(reader.Read());
        }
        /// <summary>
        /// Entry wrapper for the "fill" object. It applies the same StartObject check, depth
        /// capture and depth check as the other readers.
        /// </summary>
        private static SeriesSpec ReadSeriesSpec(JsonReader reader)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}" ,reader.TokenType));
            }
            SeriesSpec result = new SeriesSpec();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw new FormatException("Error reading from JsonReader. File was truncated.");
            }
            DrawingJsonReader3.ReadSeriesSpecProperties(reader,result);
            if (reader.Depth > depth)
            {
                throw new FormatException("Unexpected end of content while loading.");
            }
            return result;
        }
        private static void ReadSeriesSpecProperties(JsonReader reader, SeriesSpec target)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            case "color": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // Here "color" sets Name. Inside the "stops" items the same
                                    // key sets Label, and inside "line" it sets Title.
                                    target.Name = Convert.ToString(reader.Value);
                                }
                                break;
                            case "transparency": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // "transparency": 50 becomes 50.0. A value given as text, such
                                    // as "50", is also accepted if it parses in the current
                                    // culture.
                                    target.Size = Convert.ToDouble(reader.Value);
                                }
                                break;
                            case "src": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    target.Format = Convert.ToString(reader.Value);
                                }
                                break;
                            case "tilePictureAsTexture": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // Convert.ToBoolean takes a JSON boolean directly. An integer
                                    // maps to true when it is nonzero, and the strings "true" and
                                    // "false" are accepted in any case. Other text such as "yes"
                                    // throws FormatException.
                                    target.Enabled = Convert.ToBoolean(reader.Value);
                                }
                                break;
                            case "type": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // Json.NET delivers integers as Int64, and Convert.ToInt32
                                    // throws OverflowException for values outside the Int32 range.
                                    // A float is rounded to even, so 2.5 becomes 2 and 3.5 becomes
                                    // 4.
                                    target.Order = Convert.ToInt32(reader.Value);
                                }
                                break;
                            case "direction": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // Same Int32 conversion as "type", so "direction": 1.5 is
                                    // stored as 2, and a number above Int32.MaxValue throws.
                                    target.Count = Convert.ToInt32(reader.Value);
                                }
                                break;
                            case "angle": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // "angle" is kept as a double; 45 becomes 45.0.
                                    target.Ratio = Convert.ToDouble(reader.Value);
                                }
                                break;
                            case "stops": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // The value must be a JSON array. ReadDataPointList returns
                                    // with the reader on the EndArray, and the bottom of this loop
                                    // then moves on to the next "fill" key.
                                    target.Points = DrawingJsonReader3.ReadDataPointList(reader);
                                }
                                break;
                            default:
                                throw new FormatException("Unknown property '" + propertyName + "' while loading JObject. Update the model from JSON schema and re-run the source generator to solve this problem.");
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw new FormatException("Unexpected token while loading JObject.");
                }
            } while(reader.Read());
        }
        /// <summary>
        /// Reads one element of the "stops" array. It is called only from the list loop, which has
        /// already checked that the token is a StartObject, so the None branch below does not run
        /// on that path.
        /// </summary>
        private static DataPoint ReadDataPoint(JsonReader reader)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}" ,reader.TokenType));
            }
            DataPoint result = new DataPoint();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw new FormatException("Error reading from JsonReader. File was truncated.");
            }
            DrawingJsonReader3.ReadDataPointProperties(reader,result);
            if (reader.Depth > depth)
            {
                throw new FormatException("Unexpected end of content while loading.");
            }
            return result;
        }
        /// <summary>
        /// Handles three keys for each stop: "color" as text into Label, and "transparency" and
        /// "position" as doubles into Low and High.
        /// </summary>
        private static void ReadDataPointProperties(JsonReader reader, DataPoint target)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            case "color": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // Converted with Convert.ToString, so a numeric color value is
                                    // stored as its current-culture text.
                                    target.Label = Convert.ToString(reader.Value);
                                }
                                break;
                            case "transparency": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // "transparency": 0 becomes Low = 0.0. A null here leaves Low
                                    // at its constructed value instead of zero.
                                    target.Low = Convert.ToDouble(reader.Value);
                                }
                                break;
                            case "position": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // A stop at "position": 100 becomes High = 100.0. No range is
                                    // enforced, so negative values or values above 100 are kept as
                                    // they are.
                                    target.High = Convert.ToDouble(reader.Value);
                                }
                                break;
                            default:
                                throw new FormatException("Unknown property '" + propertyName + "' while loading JObject. Update the model from JSON schema and re-run the source generator to solve this problem.");
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw new FormatException("Unexpected token while loading JObject.");
                }
            } while(reader.Read());
        }
        /// <summary>
        /// Entry wrapper for the "line" object. Like the others, it returns with the reader on the
        /// object's closing brace.
        /// </summary>
        private static AxisOptions ReadAxisOptions(JsonReader reader)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}" ,reader.TokenType));
            }
            AxisOptions result = new AxisOptions();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw new FormatException("Error reading from JsonReader. File was truncated.");
            }
            DrawingJsonReader3.ReadAxisOptionsProperties(reader,result);
            if (reader.Depth > depth)
            {
                throw new FormatException("Unexpected end of content while loading.");
            }
            return result;
        }
        /// <summary>
        /// Reads seven scalar keys. Three are doubles (width into Gap, transparency into Minimum,
        /// capType into Maximum) and four are strings (color into Title, dashStyle into Format,
        /// lineStyle into Prefix, joinStyle into Suffix).
        /// </summary>
        private static void ReadAxisOptionsProperties(JsonReader reader, AxisOptions target)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            case "width": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // "width": 0.75 is stored as 0.75. A string such as "0.75" is
                                    // parsed with the current culture, so it throws
                                    // FormatException where the comma is the decimal separator.
                                    target.Gap = Convert.ToDouble(reader.Value);
                                }
                                break;
                            case "color": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // Here "color" sets Title, which differs from the targets the
                                    // same key has in the "fill" and "stops" readers.
                                    target.Title = Convert.ToString(reader.Value);
                                }
                                break;
                            case "transparency": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    target.Minimum = Convert.ToDouble(reader.Value);
                                }
                                break;
                            case "capType": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    target.Maximum = Convert.ToDouble(reader.Value);
                                }
                                break;
                            case "dashStyle": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    // The three style keys that follow are plain text, copied with
                                    // Convert.ToString and not checked against any set of allowed
                                    // names.
                                    target.Format = Convert.ToString(reader.Value);
                                }
                                break;
                            case "lineStyle": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    target.Prefix = Convert.ToString(reader.Value);
                                }
                                break;
                            case "joinStyle": 
                                if(!reader.Read())
                                {
                                    throw new FormatException("Error reading from JsonReader.");
                                }
                                else if (reader.TokenType != JsonToken.Null)
                                {
                                    target.Suffix = Convert.ToString(reader.Value);
                                }
                                break;
                            default:
                                // An unknown key inside "line" aborts the entire ReadControlShape
                                // call, not just this sub-object.
                                throw new FormatException("Unknown property '" + propertyName + "' while loading JObject. Update the model from JSON schema and re-run the source generator to solve this problem.");
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw new FormatException("Unexpected token while loading JObject.");
                }
            } while(reader.Read());
        }
        /// <summary>
        /// Reads the "stops" array into a new List. The list is returned through the read-only
        /// interface, so callers see a fixed sequence. Unlike the object readers, a failed initial
        /// Read on a fresh reader throws here straight away.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<DataPoint> ReadDataPointList(JsonReader reader)
        {
            // The && means Read is attempted only when nothing has been read yet. An empty stream
            // therefore fails with this message, not with the "not an array" one below.
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw new FormatException("Error reading JArray from JsonReader.");
            }
            if (reader.TokenType != JsonToken.StartArray)
            {
                throw new FormatException("Error reading JArray from JsonReader. Current JsonReader item is not an array.");
            }
            // A new list is built for each call, so two "stops" keys in one object produce two
            // separate lists, and the second one replaces the first.
            System.Collections.Generic.List<DataPoint> result = new System.Collections.Generic.List<DataPoint>();
            int depth = reader.Depth;
            // Steps past "[" onto the first element. For an empty array "[]" this lands on
            // EndArray, and the item loop returns an empty list.
            if (!reader.Read())
            {
                throw new FormatException("Error reading from JsonReader. File was truncated.");
            }
            // The items loop returns on this array's EndArray. The depth check below then catches
            // input that ended before the closing bracket while the reader was still nested.
            DrawingJsonReader3.ReadDataPointListItems(reader,result);
            if (reader.Depth > depth)
            {
                throw new FormatException("Unexpected end of content while loading.");
            }
            return result;
        }
        /// <summary>
        /// Appends one entry for each element. Objects are parsed with ReadDataPoint and JSON nulls
        /// are kept as null entries, so [ {..}, null ] gives a list of two with a null second item.
        /// Callers reading Points must allow for null elements.
        /// </summary>
        private static void ReadDataPointListItems(JsonReader reader, System.Collections.Generic.List<DataPoint> target)
        {
            do
            {
                DataPoint item;
                switch (reader.TokenType)
                {
                    // ReadDataPoint leaves the reader on the element's EndObject. The
                    // while(reader.Read()) below then advances to the next element or to EndArray.
                    case JsonToken.StartObject:
                        item = DrawingJsonReader3.ReadDataPoint(reader);
                        break;
                    // Null elements are not dropped, so list positions match the positions in the
                    // JSON array.
                    case JsonToken.Null:
                        item = null;
                        break;
                    // Returns before adding anything, leaving the reader on the array's closing
                    // bracket for the caller.
                    case JsonToken.EndArray:
                        return;
                    // Scalars or nested arrays inside "stops" are rejected. For example, [1, 2]
                    // throws on its first element.
                    default:
                        throw new FormatException("Unexpected token while loading JArray.");
                }
                // Reached only for the object and null cases, because every other branch either
                // returns or throws.
                target.Add(item);
            } while(reader.Read());
        }
    }
}
