/*
 * Turns JSON arrays into typed lists for the VML drawing model, reading straight from a
 * forward-only Newtonsoft JsonReader. Each Read...List method checks that the current token opens
 * an array and records that array's depth. It then steps onto the first element and hands the
 * reader to its matching Fill...List loop. The loop sends each element, by token type, to a
 * single-value reader and appends the result, stopping on the closing bracket; the Read method
 * then checks that the reader is back at the array's depth. Values of the wrong shape go to the
 * UnknownValueHandler, which also builds the exceptions thrown on empty input or a misplaced
 * reader.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class VmlJsonReader
    {
        /// <summary>
        /// Appends one entry per array element. It starts on the element the reader already points
        /// at and leaves the reader on the closing EndArray, so the caller can check depth. Objects
        /// go through ReadFormula. Null tokens and tokens of any other kind both add a null entry,
        /// so the list length follows the JSON array: [{...}, null, 7] yields three entries, the
        /// last being null for the skipped 7. If Read returns false first, the loop just ends and
        /// only the caller's depth check follows.
        /// </summary>
        private static void FillDrawingList(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlPathSegment> b, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlPathSegment d;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                      d = ReadFormula(reader, handler);
                        break;
                    case JsonToken.Null:
                        d = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        // The handler gets the unexpected element with the element marker. It
                        // needs to leave the reader on that value's last token, so the Read in the
                        // loop condition lands on the next element and not inside the skipped one.
                        handler.SkipUnknownValue("IReadOnlyListOfSjsCtF", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        d = default(GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlPathSegment);
                        break;
                }

                // Runs after every case except EndArray, including the skipped one, so each entry
                // keeps its element's position.
                b.Add(d);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a whole JSON array of objects, each read by ReadStyleHolder, into a list. It
        /// accepts a fresh reader (TokenType None) or one already on the StartArray, and on return
        /// leaves the reader on the matching EndArray. [] gives an empty list, while a value that
        /// is not an array gives null.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlItemEntry> ReadDrawingList(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // A fresh reader has no current token yet, so one Read is taken. If even that finds
            // nothing, the input is empty and this throws instead of returning null.
            if (reader.TokenType == JsonToken.None && !reader.Read()) throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");

            if (reader.TokenType != JsonToken.StartArray)
            {
                // Any other token, including a JSON null, goes to the handler with the start-array
                // marker and the result is null. Null therefore means "not an array", kept apart
                // from the empty list that [] produces.
                handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType51", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return (System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlItemEntry>) null;
            }

            var c = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlItemEntry>();
            // This is the depth of the StartArray token, and Newtonsoft gives the matching
            // EndArray the same depth. For a root [1,2], both brackets are at depth 0 and the
            // elements at depth 1; inside {"a":[1]}, the brackets are at depth 1 and the element
            // at depth 2.
            var startDepth = reader.Depth;
            // Moves from the opening bracket onto the first element, or straight onto EndArray for
            // [], which the fill loop takes as an immediate return.
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillShapeList(reader, c, handler);
            // After the loop the reader should be on this array's EndArray. A different depth
            // means an element reader or the handler consumed too little or too much, and the read
            // is aborted instead of returning a partial list.
            if (reader.Depth != startDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            // The reader stays on EndArray, so the caller's next Read moves past the whole array.
            return c;
        }

        /// <summary>
        /// Runs the same element loop as FillDrawingList over ReadDrawingList's array, reading
        /// objects with ReadStyleHolder. A scalar or nested-array element is skipped and stored as
        /// null.
        /// </summary>
        private static void FillShapeList(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlItemEntry> b, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlItemEntry d;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        d = ReadStyleHolder(reader, handler);
                        break;
                    case JsonToken.Null:
                        d = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType51", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        d = default(GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlItemEntry);
                        break;
                }

                b.Add(d);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of objects handled by ReadVmlDrawingPart2, with the same steps as
        /// ReadDrawingList: null for a non-array value, an empty list for [], and an exception on
        /// empty input or a depth mismatch.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart2> ReadShapeList(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read()) throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");

            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType193", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return (System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart2>) null;
            }

            var c = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart2>();
            var startDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillAnchorList(reader, c, handler);
            if (reader.Depth != startDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        /// <summary>
        /// Same loop contract as FillDrawingList, with objects read by ReadVmlDrawingPart2.
        /// </summary>
        private static void FillAnchorList(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart2> b, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // Each element reader has to stop on its value's last token (EndObject for an object).
            // Otherwise the Read in the loop condition would land inside the previous element
            // instead of on the next one.
            do
            {
                GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart2 d;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        d = ReadVmlDrawingPart2(reader, handler);
                        break;
                    case JsonToken.Null:
                        d = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType193", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        d = default(GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart2);
                        break;
                }

                b.Add(d);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array whose elements are plain String tokens. Numbers, booleans and nested
        /// values are skipped and left as null entries, so ["a", 1, null] gives three entries: the
        /// converted "a", null and null.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<string> ReadStringList(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read()) throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");

            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfString", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return (System.Collections.Generic.IReadOnlyList<string>) null;
            }

            var c = new List<string>();
            var startDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillStringList(reader, c, handler);
            if (reader.Depth != startDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        private static void FillStringList(JsonReader reader, List<string> b, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                string d;
                switch (reader.TokenType)
                {
                    case JsonToken.String:
                        // Each string passes through the string ValueConverter with
                        // XmlEntityEscaper before it is stored, the same step ReadIntegerValue and
                        // ReadFormulaValue take for their text cases. The stored text is whatever
                        // the converter returns for the raw JSON string.
                        d = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                        break;
                    case JsonToken.Null:
                        d = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        handler.SkipUnknownValue("IReadOnlyListOfString", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        d = default(string);
                        break;
                }

                b.Add(d);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array whose elements may each be a number or a string, collecting them as
        /// IntegerValue objects. The structure checks match ReadDrawingList.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.IntegerValue> ReadIntegerList(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read()) throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");

            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsInteger", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return (System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.IntegerValue>) null;
            }

            var c = new List<GrapeCity.Documents.Excel.AutoIo.IntegerValue>();
            var startDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillIntegerList(reader, c, handler);
            if (reader.Depth != startDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        private static void FillIntegerList(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.IntegerValue> b, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.IntegerValue d;
                switch (reader.TokenType)
                {
                    // Integer and String tokens both go to ReadIntegerValue, which keeps track of
                    // the kind by setting LongValue or TextValue. Floats, booleans and nested
                    // values fall to the default case. Example: [1, "2", null, 1.5] gives
                    // LongValue 1, TextValue from the converted "2", null, and null for the
                    // skipped 1.5.
                    case JsonToken.Integer:
                    case JsonToken.String:
                        d = ReadIntegerValue(reader, handler);
                        break;
                    case JsonToken.Null:
                        // A JSON null becomes a null entry here, not the empty IntegerValue that
                        // ReadIntegerValue itself returns for a Null token.
                        d = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        handler.SkipUnknownValue("IReadOnlyListOfSjsInteger", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        d = default(GrapeCity.Documents.Excel.AutoIo.IntegerValue);
                        break;
                }

                b.Add(d);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of JsonShapeItem elements. Unlike the other lists, one array may mix
        /// objects, nested arrays, integers and strings.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.JsonShapeItem> ReadFormulaList(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read()) throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");

            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType201", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return (System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.JsonShapeItem>) null;
            }

            var c = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.JsonShapeItem>();
            var startDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillFormulaList(reader, c, handler);
            if (reader.Depth != startDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        private static void FillFormulaList(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.JsonShapeItem> b, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.VmlDrawing.JsonShapeItem d;
                switch (reader.TokenType)
                {
                    // All four token kinds share one reader, ReadFormulaValue, which branches
                    // again on the same token type. Example: ["x", 5, {"a":1}, true] yields
                    // TextValue from "x", LongValue 5, Data holding the object, and null for the
                    // skipped true.
                    case JsonToken.StartObject:
                    // A nested StartArray counts as an element, not as the end of the list.
                    // ReadFormulaValue consumes it whole, so this loop never sees its inner tokens
                    // or its EndArray.
                    case JsonToken.StartArray:
                    case JsonToken.Integer:
                    case JsonToken.String:
                        d = ReadFormulaValue(reader, handler);
                        break;
                    case JsonToken.Null:
                        d = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType201", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        d = default(GrapeCity.Documents.Excel.AutoIo.VmlDrawing.JsonShapeItem);
                        break;
                }

                b.Add(d);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of objects, each read by ReadShapeExtension, with the same null,
        /// empty-list and exception behaviour as the other Read...List methods.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeEntry> ReadValueList(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read()) throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");

            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType204", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return (System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeEntry>) null;
            }

            var c = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeEntry>();
            var startDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillValueList(reader, c, handler);
            if (reader.Depth != startDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        /// <summary>
        /// Runs the element loop for ReadValueList. Objects go to ReadShapeExtension, and JSON
        /// nulls and skipped elements both become null entries.
        /// </summary>
        private static void FillValueList(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeEntry> b, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeEntry d;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        d = ReadShapeExtension(reader, handler);
                        break;
                    case JsonToken.Null:
                        d = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType204", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        d = default(GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeEntry);
                        break;
                }

                b.Add(d);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of objects, each read by ReadGroup, with the same structure checks and
        /// results as ReadDrawingList.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeDefinition> ReadOptionList(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read()) throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");

            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType207", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return (System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeDefinition>) null;
            }

            var c = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeDefinition>();
            var startDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillOptionList(reader, c, handler);
            if (reader.Depth != startDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        /// <summary>
        /// Runs the element loop for ReadOptionList with ReadGroup as the object reader. A
        /// non-object element is handed to the handler and stored as null.
        /// </summary>
        private static void FillOptionList(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeDefinition> b, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeDefinition d;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        d = ReadGroup(reader, handler);
                        break;
                    case JsonToken.Null:
                        d = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType207", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        d = default(GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeDefinition);
                        break;
                }

                b.Add(d);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of objects, each read by ReadRelationship, with the same structure checks
        /// and results as ReadDrawingList.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlBounds> ReadRelationshipList(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read()) throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");

            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsCtRelationship", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return (System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlBounds>) null;
            }

            var c = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlBounds>();
            var startDepth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillRelationshipList(reader, c, handler);
            if (reader.Depth != startDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        /// <summary>
        /// Runs the element loop for ReadRelationshipList. Only StartObject elements reach
        /// ReadRelationship; everything else except EndArray adds a null entry.
        /// </summary>
        private static void FillRelationshipList(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlBounds> b, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlBounds d;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        d = ReadRelationship(reader, handler);
                        break;
                    case JsonToken.Null:
                        d = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        handler.SkipUnknownValue("IReadOnlyListOfSjsCtRelationship", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        d = default(GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlBounds);
                        break;
                }

                b.Add(d);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads one number-or-string value at the current token into a new IntegerValue and leaves
        /// the reader on that same token. An Integer token fills LongValue and a String token fills
        /// TextValue, so at most one is set. A Null or unknown token still returns a non-null
        /// IntegerValue with neither set.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.IntegerValue ReadIntegerValue(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // The list readers throw if this first Read fails, but here its result is not checked.
            // On empty input the switch simply runs on whatever token the reader then reports.
            if (reader.TokenType == JsonToken.None) reader.Read();
            var startDepth = reader.Depth;
            var result = new GrapeCity.Documents.Excel.AutoIo.IntegerValue();

            switch (reader.TokenType)
            {
                case JsonToken.Integer:
                // Convert.ToInt64 takes the boxed number from reader.Value. For example, 42 gives
                // LongValue 42 and leaves TextValue unset.
                result.LongValue = new long?(System.Convert.ToInt64(reader.Value));
                break;
                case JsonToken.String:
                result.TextValue = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
                case JsonToken.Null:
                break;
            default:
                // A float, a boolean or a structured value goes to the handler with the
                // discriminator marker, and the still-empty result is returned.
                handler.SkipUnknownValue("SjsInteger", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                break;
            }

            // Scalar tokens do not move the reader, so this can fail only when the handler's skip
            // left the reader at a different depth.
            if (reader.Depth != startDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Reads one element of a ReadFormulaList array at the current token. Strings go to
        /// TextValue, integers to LongValue, and whole objects or arrays to Data. Null and unknown
        /// tokens give a JsonShapeItem with nothing set.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.VmlDrawing.JsonShapeItem ReadFormulaValue(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None) reader.Read();
            var startDepth = reader.Depth;
            var result = new GrapeCity.Documents.Excel.AutoIo.VmlDrawing.JsonShapeItem();

            switch (reader.TokenType)
            {
                case JsonToken.String:
                result.TextValue = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                break;
                case JsonToken.Integer:
                result.LongValue = new long?(System.Convert.ToInt64(reader.Value));
                break;
                case JsonToken.StartObject:
                // Deserializing to JToken consumes the whole nested object and leaves the reader
                // on its EndObject, which has the StartObject's depth. So the check below passes,
                // and the list loop's next Read moves past the object.
                result.Data = JsonSerializer.CreateDefault().Deserialize<JToken>(reader);
                break;
                case JsonToken.StartArray:
                // A nested array is handled the same way and ends on its EndArray. A new default
                // serializer is created for each call, so global default settings registered with
                // Newtonsoft for CreateDefault apply here.
                result.Data = JsonSerializer.CreateDefault().Deserialize<JToken>(reader);
                break;
                case JsonToken.Null:
                break;
            default:
                handler.SkipUnknownValue("SjsJsonAnonymousType201", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                break;
            }

            // This check mainly guards the Data cases above. If the serializer stopped anywhere
            // but the closing token of the nested value, it would show here as a depth mismatch.
            if (reader.Depth != startDepth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
    }
}
