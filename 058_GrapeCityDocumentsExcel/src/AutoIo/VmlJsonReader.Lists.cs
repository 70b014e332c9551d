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
        /// Expects the reader on the first token after the opening bracket. It stops on EndArray
        /// and leaves the reader there, so the caller's depth check compares that EndArray with the
        /// StartArray it saw. If input ends before EndArray, the loop ends when Read returns false,
        /// and only the caller's depth check catches it.
        /// </summary>
        private static void FillDrawingList(JsonReader a, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlPathSegment> b, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler c)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlPathSegment d;
                switch (a.TokenType)
                {
                    // ReadFormula must leave the reader on the element's own closing token.
                    // Otherwise the Read in the loop condition skips or misreads the next element.
                    case JsonToken.StartObject:
                      d = ReadFormula(a, c);
                        break;
                    case JsonToken.Null:
                        // A JSON null is kept as a null entry, so list positions match array
                        // positions.
                        d = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        // An unexpected element still adds a default entry below, so later
                        // elements keep their indexes. This name string must match the one used in
                        // ReadDrawingList so both report the same list type.
                        c.SkipUnknownValue("IReadOnlyListOfSjsCtF", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, a);
                        d = default(GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlPathSegment);
                        break;
                }

                b.Add(d);
            } while (a.Read());
        }

        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlItemEntry> ReadDrawingList(JsonReader a, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler b)
        {
            // A freshly created reader sits on None, so it is advanced once. If there is no token
            // at all, the input is treated as truncated and an exception is thrown.
            if (a.TokenType == JsonToken.None && !a.Read()) throw b.CreateException("Error reading JArray from JsonReader. File was truncated.");

            // Anything other than an array is handed to the unknown-value handler and yields null,
            // not an empty list. Callers must tell null from empty, because "[]" returns an empty
            // list.
            if (a.TokenType != JsonToken.StartArray)
            {
                b.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType51", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, a);
                return (System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlItemEntry>) null;
            }

            var c = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlItemEntry>();
            // Depth of the StartArray token. The matching EndArray has the same depth, which is
            // what the check after filling relies on.
            var startDepth = a.Depth;
            // Steps past the opening bracket because the fill loop expects to start on the first
            // element or on EndArray.
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            FillShapeList(a, c, b);
            // Catches element readers that consumed too few or too many tokens, and input that
            // ended inside the array.
            if (a.Depth != startDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        /// <summary>
        /// Same loop contract as FillDrawingList. Each object element is read by ReadStyleHolder,
        /// which must finish on that object's EndObject.
        /// </summary>
        private static void FillShapeList(JsonReader a, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlItemEntry> b, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler c)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlItemEntry d;
                switch (a.TokenType)
                {
                    case JsonToken.StartObject:
                        d = ReadStyleHolder(a, c);
                        break;
                    case JsonToken.Null:
                        d = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        // Must stay paired with the name used in ReadDrawingList for the
                        // StartArray marker.
                        c.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType51", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, a);
                        d = default(GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlItemEntry);
                        break;
                }

                b.Add(d);
            } while (a.Read());
        }

        /// <summary>
        /// Same shape as ReadDrawingList: null for a non-array value, an empty list for "[]", and
        /// an exception on truncation or a wrong final depth.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart2> ReadShapeList(JsonReader a, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None && !a.Read()) throw b.CreateException("Error reading JArray from JsonReader. File was truncated.");

            if (a.TokenType != JsonToken.StartArray)
            {
                b.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType193", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, a);
                return (System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart2>) null;
            }

            var c = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart2>();
            var startDepth = a.Depth;
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            FillAnchorList(a, c, b);
            if (a.Depth != startDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        /// <summary>
        /// Same loop contract as FillDrawingList, with objects read by ReadVmlDrawingPart2.
        /// </summary>
        private static void FillAnchorList(JsonReader a, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart2> b, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler c)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart2 d;
                switch (a.TokenType)
                {
                    case JsonToken.StartObject:
                        d = ReadVmlDrawingPart2(a, c);
                        break;
                    case JsonToken.Null:
                        d = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        c.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType193", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, a);
                        d = default(GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart2);
                        break;
                }

                b.Add(d);
            } while (a.Read());
        }

        /// <summary>
        /// Same shape as ReadDrawingList, for arrays of strings.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<string> ReadStringList(JsonReader a, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None && !a.Read()) throw b.CreateException("Error reading JArray from JsonReader. File was truncated.");

            if (a.TokenType != JsonToken.StartArray)
            {
                b.SkipUnknownValue("IReadOnlyListOfString", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, a);
                return (System.Collections.Generic.IReadOnlyList<string>) null;
            }

            var c = new List<string>();
            var startDepth = a.Depth;
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            FillStringList(a, c, b);
            if (a.Depth != startDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        /// <summary>
        /// Only String and Null tokens are accepted. Numbers and booleans go to the unknown-value
        /// handler and become null entries, not text.
        /// </summary>
        private static void FillStringList(JsonReader a, List<string> b, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler c)
        {
            do
            {
                string d;
                switch (a.TokenType)
                {
                    case JsonToken.String:
                        // Every string element passes through the XmlEntityEscaper converter
                        // before it is stored, so the list holds the converted text, not the raw
                        // JSON text.
                        d = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(a.Value));
                        break;
                    case JsonToken.Null:
                        d = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        c.SkipUnknownValue("IReadOnlyListOfString", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, a);
                        d = default(string);
                        break;
                }

                b.Add(d);
            } while (a.Read());
        }

        /// <summary>
        /// Same shape as ReadDrawingList, for arrays of integer values.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.IntegerValue> ReadIntegerList(JsonReader a, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None && !a.Read()) throw b.CreateException("Error reading JArray from JsonReader. File was truncated.");

            if (a.TokenType != JsonToken.StartArray)
            {
                b.SkipUnknownValue("IReadOnlyListOfSjsInteger", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, a);
                return (System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.IntegerValue>) null;
            }

            var c = new List<GrapeCity.Documents.Excel.AutoIo.IntegerValue>();
            var startDepth = a.Depth;
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            FillIntegerList(a, c, b);
            if (a.Depth != startDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        private static void FillIntegerList(JsonReader a, List<GrapeCity.Documents.Excel.AutoIo.IntegerValue> b, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler c)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.IntegerValue d;
                switch (a.TokenType)
                {
                    // Both integer and string tokens are read as one integer value.
                    // ReadIntegerValue stores them in different properties.
                    case JsonToken.Integer:
                    case JsonToken.String:
                        d = ReadIntegerValue(a, c);
                        break;
                    case JsonToken.Null:
                        // A null element adds a null reference here. The Null branch in
                        // ReadIntegerValue is never reached from this loop.
                        d = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        c.SkipUnknownValue("IReadOnlyListOfSjsInteger", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, a);
                        d = default(GrapeCity.Documents.Excel.AutoIo.IntegerValue);
                        break;
                }

                b.Add(d);
            } while (a.Read());
        }

        /// <summary>
        /// Same shape as ReadDrawingList. Elements may be scalars, objects or nested arrays.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.JsonShapeItem> ReadFormulaList(JsonReader a, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None && !a.Read()) throw b.CreateException("Error reading JArray from JsonReader. File was truncated.");

            if (a.TokenType != JsonToken.StartArray)
            {
                b.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType201", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, a);
                return (System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.JsonShapeItem>) null;
            }

            var c = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.JsonShapeItem>();
            var startDepth = a.Depth;
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            FillFormulaList(a, c, b);
            if (a.Depth != startDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        private static void FillFormulaList(JsonReader a, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.JsonShapeItem> b, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler c)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.VmlDrawing.JsonShapeItem d;
                switch (a.TokenType)
                {
                    // A nested StartArray is an element here, not the end of the list.
                    // ReadFormulaValue consumes it whole, so the loop resumes after its EndArray.
                    case JsonToken.StartObject:
                    case JsonToken.StartArray:
                    case JsonToken.Integer:
                    case JsonToken.String:
                        d = ReadFormulaValue(a, c);
                        break;
                    case JsonToken.Null:
                        d = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        c.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType201", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, a);
                        d = default(GrapeCity.Documents.Excel.AutoIo.VmlDrawing.JsonShapeItem);
                        break;
                }

                b.Add(d);
            } while (a.Read());
        }

        /// <summary>
        /// Same shape as ReadDrawingList, with objects read by ReadShapeExtension.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeEntry> ReadValueList(JsonReader a, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None && !a.Read()) throw b.CreateException("Error reading JArray from JsonReader. File was truncated.");

            if (a.TokenType != JsonToken.StartArray)
            {
                b.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType204", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, a);
                return (System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeEntry>) null;
            }

            var c = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeEntry>();
            var startDepth = a.Depth;
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            FillValueList(a, c, b);
            if (a.Depth != startDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        private static void FillValueList(JsonReader a, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeEntry> b, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler c)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeEntry d;
                switch (a.TokenType)
                {
                    case JsonToken.StartObject:
                        d = ReadShapeExtension(a, c);
                        break;
                    case JsonToken.Null:
                        d = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        c.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType204", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, a);
                        d = default(GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeEntry);
                        break;
                }

                b.Add(d);
            } while (a.Read());
        }

        /// <summary>
        /// Same shape as ReadDrawingList, with objects read by ReadGroup.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeDefinition> ReadOptionList(JsonReader a, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None && !a.Read()) throw b.CreateException("Error reading JArray from JsonReader. File was truncated.");

            if (a.TokenType != JsonToken.StartArray)
            {
                b.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType207", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, a);
                return (System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeDefinition>) null;
            }

            var c = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeDefinition>();
            var startDepth = a.Depth;
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            FillOptionList(a, c, b);
            if (a.Depth != startDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        private static void FillOptionList(JsonReader a, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeDefinition> b, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler c)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeDefinition d;
                switch (a.TokenType)
                {
                    case JsonToken.StartObject:
                        d = ReadGroup(a, c);
                        break;
                    case JsonToken.Null:
                        d = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        c.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType207", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, a);
                        d = default(GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeDefinition);
                        break;
                }

                b.Add(d);
            } while (a.Read());
        }

        /// <summary>
        /// Same shape as ReadDrawingList, with objects read by ReadRelationship.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlBounds> ReadRelationshipList(JsonReader a, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None && !a.Read()) throw b.CreateException("Error reading JArray from JsonReader. File was truncated.");

            if (a.TokenType != JsonToken.StartArray)
            {
                b.SkipUnknownValue("IReadOnlyListOfSjsCtRelationship", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, a);
                return (System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlBounds>) null;
            }

            var c = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlBounds>();
            var startDepth = a.Depth;
            if (!a.Read()) throw b.CreateException("Error reading from JsonReader. File was truncated.");
            FillRelationshipList(a, c, b);
            if (a.Depth != startDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");

            return c;
        }

        private static void FillRelationshipList(JsonReader a, List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlBounds> b, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler c)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlBounds d;
                switch (a.TokenType)
                {
                    case JsonToken.StartObject:
                        d = ReadRelationship(a, c);
                        break;
                    case JsonToken.Null:
                        d = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        c.SkipUnknownValue("IReadOnlyListOfSjsCtRelationship", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, a);
                        d = default(GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlBounds);
                        break;
                }

                b.Add(d);
            } while (a.Read());
        }

        /// <summary>
        /// Reads one scalar without moving past it. The caller's loop does the next Read. It always
        /// returns a new object, even for null or unknown tokens, with unset properties in those
        /// cases.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.IntegerValue ReadIntegerValue(JsonReader a, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None) a.Read();
            // Captured before the switch. None of the branches here should change depth, so a
            // difference means the unknown-value handler moved the reader.
            var startDepth = a.Depth;
            var result = new GrapeCity.Documents.Excel.AutoIo.IntegerValue();

            switch (a.TokenType)
            {
                case JsonToken.Integer:
                // Integer tokens fill LongValue and leave TextValue unset. For string tokens it is
                // the reverse. At most one of the two is set.
                result.LongValue = new long?(System.Convert.ToInt64(a.Value));
                break;
                case JsonToken.String:
                // The string is stored as converted text and is not parsed as a number here.
                result.TextValue = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(a.Value));
                break;
                case JsonToken.Null:
                break;
            default:
                b.SkipUnknownValue("SjsInteger", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, a);
                break;
            }

            if (a.Depth != startDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }

        /// <summary>
        /// Reads one element of a mixed-type array. The string, integer and structured branches
        /// each fill a different member, so at most one is set.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.VmlDrawing.JsonShapeItem ReadFormulaValue(JsonReader a, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler b)
        {
            if (a.TokenType == JsonToken.None) a.Read();
            // For objects and arrays this is the depth of the opening token. Deserialize stops on
            // the matching closing token, which has the same depth, so the check below holds.
            var startDepth = a.Depth;
            var result = new GrapeCity.Documents.Excel.AutoIo.VmlDrawing.JsonShapeItem();

            switch (a.TokenType)
            {
                case JsonToken.String:
                result.TextValue = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(a.Value));
                break;
                case JsonToken.Integer:
                result.LongValue = new long?(System.Convert.ToInt64(a.Value));
                break;
                case JsonToken.StartObject:
                // Consumes the whole object, including nested content, into a JToken. The reader
                // is left on its EndObject, as the caller's loop expects.
                result.Data = JsonSerializer.CreateDefault().Deserialize<JToken>(a);
                break;
                case JsonToken.StartArray:
                // Same as the object branch: the whole nested array is kept as an untyped JToken
                // and is not read element by element.
                result.Data = JsonSerializer.CreateDefault().Deserialize<JToken>(a);
                break;
                // An explicit null yields an item with every member unset, not a null reference.
                // The list fill loop handles null itself before calling here.
                case JsonToken.Null:
                break;
            default:
                b.SkipUnknownValue("SjsJsonAnonymousType201", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, a);
                break;
            }

            // Guards the loop contract. A reader left anywhere other than the element's last token
            // would desynchronise the enclosing list.
            if (a.Depth != startDepth) throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
    }
}
