/*
 * Deserializes parts of a style JSON document from a forward-only Newtonsoft JsonReader, using two
 * families of readers and a few string decoders. A list reader checks that the value is an array
 * and records its depth. It then steps to the first element and lets its Fill method walk the
 * elements up to the closing bracket, adding one entry per element. A choice reader looks at the
 * kind of the current token and fills only the member of a new result object that fits that kind,
 * so callers tell the alternatives apart by which member is set. List and choice readers send
 * tokens they do not accept to the UnknownValueHandler, and they throw through it when the reader
 * does not end at the depth where the value started; ReadNumberFormat and ReadFont decode
 * comma-separated key:value text, and the Encoded readers parse a string's text as a JSON document
 * of its own.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.CodeDom.Compiler;
using System.IO;



namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class StyleJsonReader
    {
        #region Deserialize Object 

        /// <summary>
        /// Returns null, not an empty list, when the value is not an array, so a caller can tell a
        /// missing or mismatched value from []. An empty array gives an empty list: the Read after
        /// StartArray lands on EndArray, and FillTemplateRects returns on its first pass without
        /// adding anything.
        /// </summary>
        private static IReadOnlyList<Styles.Thickness> ReadTemplateRects(JsonReader reader, UnknownValueHandler ctx)
        {
            // A reader that has not been advanced yet sits on None. One Read puts it on the
            // value's first token, and a failed Read means the input ended before any value
            // appeared.
            if (reader.TokenType == JsonToken.None)
            {
                if (!reader.Read())
                {
                    throw ctx.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            // Any token other than StartArray is reported to the handler with the start-of-array
            // marker, and null is returned. No list is built for that value.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
            {
                ctx.SkipUnknownValue("IReadOnlyListOfSjsTemplateRect", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<Styles.Thickness> res = new List<Styles.Thickness>();
            // The depth is taken while the reader is on StartArray. Newtonsoft gives the matching
            // EndArray the same depth, so the check after the fill proves the elements were
            // consumed exactly up to the closing bracket.
            int startDepth = reader.Depth;
            // Moves onto the first element, or onto EndArray for [], because FillTemplateRects
            // inspects the current token before it advances.
            if (!reader.Read())
            {
                throw ctx.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillTemplateRects(reader, res, ctx);
            // A different depth here means an element reader stopped inside its object or ran past
            // it. Without this check the reader would carry on from the wrong place and misread
            // the next value.
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return res;
        }

        /// <summary>
        /// Appends one entry per array element and stops on EndArray, leaving the reader on that
        /// token for the caller's depth check. The reader must already be on the first element or
        /// on EndArray when this is called.
        /// </summary>
        private static void FillTemplateRects(JsonReader reader, List<Styles.Thickness> lst, UnknownValueHandler ctx)
        {
            // A do-while is used because the caller has already stepped to the first element. The
            // Read in the condition moves from the last token of one element to the start of the
            // next, so each element reader must stop on its own closing token or an element would
            // be skipped.
            do
            {
                Styles.Thickness item;
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        {
                            item = ReadTemplateRect(reader, ctx);
                            break;
                        }
                    // A JSON null keeps its slot as a null entry, so positions in the list match
                    // the array's indexes.
                    case Newtonsoft.Json.JsonToken.Null:
                        {
                            item = null;
                            break;
                        }
                    // Returning here without a Read leaves the reader on EndArray, at the same
                    // depth as the StartArray that the caller recorded.
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    // Scalars and nested arrays are not valid elements. After the handler deals
                    // with the token, null is stored in their place, so [{...}, null, 7] yields
                    // three entries with the last two null.
                    default:
                        {
                            ctx.SkipUnknownValue("IReadOnlyListOfSjsTemplateRect", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                            item = null;
                            break;
                        }
                }
                lst.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array into StyleRule2 entries with the same protocol as ReadTemplateRects:
        /// non-array input yields null, [] yields an empty list, and the reader must end on the
        /// array's EndArray.
        /// </summary>
        private static IReadOnlyList<Styles.StyleRule2> ReadDataSourceColumns(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                if (!reader.Read())
                {
                    throw ctx.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
            {
                ctx.SkipUnknownValue("IReadOnlyListOfSjsDataSourceColumn", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<Styles.StyleRule2> res = new List<Styles.StyleRule2>();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw ctx.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillDataSourceColumns(reader, res, ctx);
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return res;
        }

        /// <summary>
        /// This is the element loop for ReadDataSourceColumns. Objects go to ReadDataSourceColumn,
        /// null and unsupported tokens both add a null entry, and the loop stops on EndArray.
        /// </summary>
        private static void FillDataSourceColumns(JsonReader reader, List<Styles.StyleRule2> lst, UnknownValueHandler ctx)
        {
            do
            {
                Styles.StyleRule2 item;
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        {
                            // ReadDataSourceColumn has to finish on the element's EndObject so
                            // that the while condition's Read reaches the next element.
                            item = ReadDataSourceColumn(reader, ctx);
                            break;
                        }
                    case Newtonsoft.Json.JsonToken.Null:
                        {
                            item = null;
                            break;
                        }
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    default:
                        {
                            ctx.SkipUnknownValue("IReadOnlyListOfSjsDataSourceColumn", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                            item = null;
                            break;
                        }
                }
                lst.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array into CellStyleData items. The null-versus-empty rule and the depth check
        /// are the same as in the other list readers in this file.
        /// </summary>
        private static IReadOnlyList<Styles.CellStyleData> ReadCellButtons(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                if (!reader.Read())
                {
                    throw ctx.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
            {
                ctx.SkipUnknownValue("IReadOnlyListOfSjsCellButton", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<Styles.CellStyleData> res = new List<Styles.CellStyleData>();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw ctx.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillCellButtons(reader, res, ctx);
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return res;
        }

        /// <summary>
        /// Objects are parsed by ReadCellButton. Every other token except EndArray still adds
        /// exactly one entry, so the list length equals the array length.
        /// </summary>
        private static void FillCellButtons(JsonReader reader, List<Styles.CellStyleData> lst, UnknownValueHandler ctx)
        {
            do
            {
                Styles.CellStyleData item;
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        {
                            item = ReadCellButton(reader, ctx);
                            break;
                        }
                    case Newtonsoft.Json.JsonToken.Null:
                        {
                            item = null;
                            break;
                        }
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    default:
                        {
                            ctx.SkipUnknownValue("IReadOnlyListOfSjsCellButton", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                            item = null;
                            break;
                        }
                }
                lst.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array into StyleEntry2 items. Non-array input is handed to the handler and
        /// gives null, and [] gives an empty list.
        /// </summary>
        private static IReadOnlyList<Styles.StyleEntry2> ReadDropDowns(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                if (!reader.Read())
                {
                    throw ctx.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
            {
                ctx.SkipUnknownValue("IReadOnlyListOfSjsDropDown", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<Styles.StyleEntry2> res = new List<Styles.StyleEntry2>();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw ctx.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillDropDowns(reader, res, ctx);
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return res;
        }

        /// <summary>
        /// This is the element loop for ReadDropDowns. The first token is used as it stands, and
        /// each Read in the condition moves to the next element until EndArray.
        /// </summary>
        private static void FillDropDowns(JsonReader reader, List<Styles.StyleEntry2> lst, UnknownValueHandler ctx)
        {
            do
            {
                Styles.StyleEntry2 item;
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        {
                            // Object elements are parsed by StyleJsonReader2.ReadDropDown, which
                            // must end on the element's EndObject for the loop to stay aligned
                            // with the array.
                            item = StyleJsonReader2.ReadDropDown(reader, ctx);
                            break;
                        }
                    case Newtonsoft.Json.JsonToken.Null:
                        {
                            item = null;
                            break;
                        }
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    default:
                        {
                            ctx.SkipUnknownValue("IReadOnlyListOfSjsDropDown", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                            item = null;
                            break;
                        }
                }
                lst.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array into DataPoint items using the same array protocol. Non-array input gives
        /// null, and [] gives an empty list.
        /// </summary>
        private static IReadOnlyList<WorksheetStyles.DataPoint> ReadLosslessGradientStops(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                if (!reader.Read())
                {
                    throw ctx.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
            {
                ctx.SkipUnknownValue("IReadOnlyListOfSjsLosslessGradientStop", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<WorksheetStyles.DataPoint> res = new List<WorksheetStyles.DataPoint>();
            int startDepth = reader.Depth;
            if (!reader.Read())
            {
                throw ctx.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillLosslessGradientStops(reader, res, ctx);
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return res;
        }

        /// <summary>
        /// This is the element loop for ReadLosslessGradientStops. Objects are read by
        /// ReadGradientStop2, and nulls and unsupported tokens each become a null entry.
        /// </summary>
        private static void FillLosslessGradientStops(JsonReader reader, List<WorksheetStyles.DataPoint> lst, UnknownValueHandler ctx)
        {
            do
            {
                WorksheetStyles.DataPoint item;
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        {
                            item = ReadGradientStop2(reader, ctx);
                            break;
                        }
                    case Newtonsoft.Json.JsonToken.Null:
                        {
                            item = null;
                            break;
                        }
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    default:
                        {
                            ctx.SkipUnknownValue("IReadOnlyListOfSjsLosslessGradientStop", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                            item = null;
                            break;
                        }
                }
                lst.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Chooses by token kind: an integer fills Value, a string is treated as encoded JSON and
        /// fills Details, and null returns an object with neither member set. The result object is
        /// always created, so a null or skipped value shows up only as unset members.
        /// </summary>
        private static Styles.ValueContainer ReadFillOrIndex(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            // The depth is recorded at the value itself, and every branch must leave the reader at
            // this depth. For a scalar that means not moving; for an object or array it means
            // stopping on the closing token.
            int startDepth = reader.Depth;
            Styles.ValueContainer obj = new Styles.ValueContainer();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.Integer:
                    {
                        // Newtonsoft stores integer tokens as long. Convert.ToInt32 narrows the
                        // value and throws OverflowException outside the int range, for example
                        // for 3000000000.
                        obj.Value = Convert.ToInt32(reader.Value);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.String:
                    {
                        // ReadEncodedObject parses the string's text as its own JSON document. The
                        // outer reader stays on the string token, so the depth check below still
                        // passes.
                        obj.Details = ReadEncodedObject(reader, ctx);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Null:
                    {
                        break;
                    }
                // Floats, booleans, arrays and objects are handed to the handler under the
                // SjsFillOrIndex name. The depth check afterwards expects the handler to leave the
                // reader at the value's depth.
                default:
                    {
                        ctx.SkipUnknownValue("SjsFillOrIndex", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                        break;
                    }
            }
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }

        /// <summary>
        /// An object becomes Source through ReadCellTypeChoice, and a string becomes Scale through
        /// ReadEmbeddedObjectValue. The switch sets at most one of the two, and null leaves both
        /// unset.
        /// </summary>
        private static Styles.ReferencePair ReadStringOrCellType(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            int startDepth = reader.Depth;
            Styles.ReferencePair obj = new Styles.ReferencePair();
            switch (reader.TokenType)
            {
                // ReadCellTypeChoice starts on StartObject and must stop on the matching EndObject
                // to keep the depth unchanged.
                case Newtonsoft.Json.JsonToken.StartObject:
                    {
                        obj.Source = ReadCellTypeChoice(reader, ctx);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.String:
                    {
                        obj.Scale = ReadEmbeddedObjectValue(reader, ctx);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Null:
                    {
                        break;
                    }
                default:
                    {
                        ctx.SkipUnknownValue("SjsStringOrCellType", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                        break;
                    }
            }
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }

        /// <summary>
        /// An array fills Entries through ReadCellButtonOrDropDownOrDecorationList, and an object
        /// fills Extended through ReadDecorationFormatter. Both nested readers must end on their
        /// closing bracket or brace to pass the depth check.
        /// </summary>
        private static Styles.StyleGroup2 ReadArrayOrDecoration(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            int startDepth = reader.Depth;
            Styles.StyleGroup2 obj = new Styles.StyleGroup2();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.StartArray:
                    {
                        obj.Entries = ReadCellButtonOrDropDownOrDecorationList(reader, ctx);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.StartObject:
                    {
                        obj.Extended = ReadDecorationFormatter(reader, ctx);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Null:
                    {
                        break;
                    }
                default:
                    {
                        ctx.SkipUnknownValue("SjsArrayOrDecorationOrMaskOrCustomFormatter",
                            UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                        break;
                    }
            }
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }

        /// <summary>
        /// A string value is kept word for word in Key without further parsing, and an object is
        /// parsed into Record by ReadFormatterChoice. This reader is public, while most readers
        /// here are private or internal.
        /// </summary>
        public static WorksheetStyles.StyleEntry ReadFormatterOrString(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            int startDepth = reader.Depth;
            WorksheetStyles.StyleEntry obj = new WorksheetStyles.StyleEntry();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.String:
                    {
                        obj.Key = Convert.ToString(reader.Value);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.StartObject:
                    {
                        obj.Record = ReadFormatterChoice(reader, ctx);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Null:
                    {
                        break;
                    }
                default:
                    {
                        ctx.SkipUnknownValue("SjsFormatterOrString", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                        break;
                    }
            }
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }

        /// <summary>
        /// A string fills Name and an integer fills Decoration. Every other kind except null goes
        /// to the handler.
        /// </summary>
        private static Styles.FontSettings ReadGradientPathFillType(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            int startDepth = reader.Depth;
            Styles.FontSettings obj = new Styles.FontSettings();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.String:
                    {
                        obj.Name = Convert.ToString(reader.Value);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Integer:
                    {
                        // The integer is narrowed with Convert.ToInt32 and passed through the
                        // nullable BrushPattern enum converter instead of a plain cast. The
                        // converter decides how the number maps to a member.
                        obj.Decoration = ValueConverter<Nullable<int>, Nullable<Styles.BrushPattern>, NullableEnumConverter<Styles.BrushPattern>>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Null:
                    {
                        break;
                    }
                default:
                    {
                        ctx.SkipUnknownValue("SjsGradientPathFillPathTypeOrPatternFillType",
                            UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                        break;
                    }
            }
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }

        /// <summary>
        /// Keeps either a 64-bit integer or the raw string. Convert.ToInt64 keeps the full long
        /// range. A float such as 1.5 is not accepted and goes to the handler.
        /// </summary>
        private static IntegerValue ReadInteger(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            int startDepth = reader.Depth;
            IntegerValue obj = new IntegerValue();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.Integer:
                    {
                        obj.LongValue = Convert.ToInt64(reader.Value);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.String:
                    {
                        obj.TextValue = Convert.ToString(reader.Value);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Null:
                    {
                        break;
                    }
                default:
                    {
                        ctx.SkipUnknownValue("SjsInteger", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                        break;
                    }
            }
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }

        /// <summary>
        /// Both float and integer tokens are widened to double, so 3 and 3.0 give the same
        /// DoubleValue. A string is kept as text without numeric parsing.
        /// </summary>
        internal static DoubleOrTextValue ReadNumber(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            int startDepth = reader.Depth;
            DoubleOrTextValue obj = new DoubleOrTextValue();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.Float:
                case Newtonsoft.Json.JsonToken.Integer:
                    {
                        obj.DoubleValue = Convert.ToDouble(reader.Value);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.String:
                    {
                        obj.TextValue = Convert.ToString(reader.Value);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Null:
                    {
                        break;
                    }
                default:
                    {
                        ctx.SkipUnknownValue("SjsNumber", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                        break;
                    }
            }
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }

        /// <summary>
        /// A string fills Name, and an object fills Style through ReadCellTypeItemOption. Null
        /// leaves both members unset.
        /// </summary>
        internal static Styles.StyleKey2 ReadStringOrCellTypeItemOption(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            int startDepth = reader.Depth;
            Styles.StyleKey2 obj = new Styles.StyleKey2();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.String:
                    {
                        obj.Name = Convert.ToString(reader.Value);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.StartObject:
                    {
                        obj.Style = ReadCellTypeItemOption(reader, ctx);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Null:
                    {
                        break;
                    }
                default:
                    {
                        ctx.SkipUnknownValue("SjsStringOrCellTypeItemOption", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                        break;
                    }
            }
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }

        /// <summary>
        /// An array is stored whole as untyped JSON in Rows, and a string goes into Caption. Any
        /// other kind except null goes to the handler.
        /// </summary>
        internal static Styles.JsonTableData ReadStringOrAnyArray(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            int startDepth = reader.Depth;
            Styles.JsonTableData obj = new Styles.JsonTableData();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.StartArray:
                    {
                        // The default serializer reads the whole array into a JArray and stops on
                        // the matching EndArray, so the depth check passes. The elements keep
                        // their JSON form instead of being mapped to typed objects.
                        obj.Rows = JsonSerializer.CreateDefault().Deserialize<JArray>(reader);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.String:
                    {
                        obj.Caption = Convert.ToString(reader.Value);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Null:
                    {
                        break;
                    }
                default:
                    {
                        ctx.SkipUnknownValue("SjsStringOrAnyArray", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                        break;
                    }
            }
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }

        /// <summary>
        /// This is the same choice as ReadStringOrCellTypeItemOption, with branches in the opposite
        /// order, but it produces a StyleItem2. An object fills Style and a string fills Name.
        /// </summary>
        internal static Styles.StyleItem2 ReadCheckBoxListItem(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            int startDepth = reader.Depth;
            Styles.StyleItem2 obj = new Styles.StyleItem2();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.StartObject:
                    {
                        obj.Style = ReadCellTypeItemOption(reader, ctx);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.String:
                    {
                        obj.Name = Convert.ToString(reader.Value);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Null:
                    {
                        break;
                    }
                default:
                    {
                        ctx.SkipUnknownValue("SjsCheckBoxListItem", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                        break;
                    }
            }
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }

        /// <summary>
        /// This is the widest choice in this file: string, object, array, boolean and number each
        /// fill a different member. Only one member is set per call, and null sets none.
        /// </summary>
        internal static Styles.ConditionalSpec ReadAnyCellTypeItemChoice(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            int startDepth = reader.Depth;
            Styles.ConditionalSpec obj = new Styles.ConditionalSpec();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.String:
                    {
                        obj.Name = Convert.ToString(reader.Value);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.StartObject:
                    {
                        // ReadCellTypeItemOption2 must end on the object's EndObject to keep the
                        // reader at the recorded depth.
                        obj.Rule = ReadCellTypeItemOption2(reader, ctx);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.StartArray:
                    {
                        // An array is read by ReadEmptyObjects into Ranges, which must stop on the
                        // array's EndArray.
                        obj.Ranges = ReadEmptyObjects(reader, ctx);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Boolean:
                    {
                        obj.Flag = Convert.ToBoolean(reader.Value);
                        break;
                    }
                // Float and integer share this branch, so 5 and 5.0 both give a Threshold of 5.0.
                case Newtonsoft.Json.JsonToken.Float:
                case Newtonsoft.Json.JsonToken.Integer:
                    {
                        obj.Threshold = Convert.ToDouble(reader.Value);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Null:
                    {
                        break;
                    }
                default:
                    {
                        ctx.SkipUnknownValue("SjsAnyCellTypeItemChoice", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                        break;
                    }
            }
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }

        /// <summary>
        /// An object fills Margin through ReadTimePickerValue, and a float or integer fills Width
        /// as a double. A string is not accepted and goes to the handler.
        /// </summary>
        internal static Styles.StyleSize ReadDoubleOrTimePickerValue(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            int startDepth = reader.Depth;
            Styles.StyleSize obj = new Styles.StyleSize();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.StartObject:
                    {
                        obj.Margin = ReadTimePickerValue(reader, ctx);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Float:
                case Newtonsoft.Json.JsonToken.Integer:
                    {
                        obj.Width = Convert.ToDouble(reader.Value);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Null:
                    {
                        break;
                    }
                default:
                    {
                        ctx.SkipUnknownValue("SjsDoubleOrTimePickerValue", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                        break;
                    }
            }
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }

        /// <summary>
        /// Three kinds are accepted: a string becomes Name, an array is kept as a JArray in Values,
        /// and an object is parsed into RuleSet by ReadMultiColumnDataSourceValue.
        /// </summary>
        internal static Styles.StyleValueSet ReadMultiColumnOptionDataSource(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            int startDepth = reader.Depth;
            Styles.StyleValueSet obj = new Styles.StyleValueSet();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.String:
                    {
                        obj.Name = Convert.ToString(reader.Value);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.StartArray:
                    {
                        // The default serializer reads through the matching EndArray, so the
                        // reader finishes at the depth recorded above.
                        obj.Values = JsonSerializer.CreateDefault().Deserialize<JArray>(reader);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.StartObject:
                    {
                        obj.RuleSet = ReadMultiColumnDataSourceValue(reader, ctx);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Null:
                    {
                        break;
                    }
                default:
                    {
                        ctx.SkipUnknownValue("SjsMultiColumnOptionDataSource", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                        break;
                    }
            }
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }

        /// <summary>
        /// Only an array is accepted, and StyleJsonReader2.ReadStrings reads it into Items. Null
        /// gives an empty result, and any other kind goes to the handler under the StringArray
        /// name.
        /// </summary>
        internal static Styles.StringCollectionData ReadStringArray(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            int startDepth = reader.Depth;
            Styles.StringCollectionData obj = new Styles.StringCollectionData();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.StartArray:
                    {
                        obj.Items = StyleJsonReader2.ReadStrings(reader, ctx);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Null:
                    {
                        break;
                    }
                default:
                    {
                        ctx.SkipUnknownValue("StringArray", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                        break;
                    }
            }
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }

        /// <summary>
        /// Only an array is accepted, and ReadCellStyleLists reads it into Entries. Any other kind
        /// except null goes to the handler.
        /// </summary>
        internal static Styles.ItemCollection ReadCellStyleList2(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            int startDepth = reader.Depth;
            Styles.ItemCollection obj = new Styles.ItemCollection();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.StartArray:
                    {
                        obj.Entries = ReadCellStyleLists(reader, ctx);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Null:
                    {
                        break;
                    }
                default:
                    {
                        ctx.SkipUnknownValue("SjsListOfSjsCellStyleList", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                        break;
                    }
            }
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }

        /// <summary>
        /// A string fills Key, and an object is read into Definition by ReadBrush. ReadBrush must
        /// end on the object's EndObject.
        /// </summary>
        private static WorksheetStyles.StyleDefinitionEntry ReadBackgroundBrush(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            int startDepth = reader.Depth;
            WorksheetStyles.StyleDefinitionEntry obj = new WorksheetStyles.StyleDefinitionEntry();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.String:
                    {
                        obj.Key = Convert.ToString(reader.Value);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.StartObject:
                    {
                        obj.Definition = ReadBrush(reader, ctx);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Null:
                    {
                        break;
                    }
                default:
                    {
                        ctx.SkipUnknownValue("SjsBackgroundBrush", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                        break;
                    }
            }
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }

        /// <summary>
        /// An integer fills Mode through the nullable BrushPattern converter, and a string fills
        /// Text. Null leaves both unset.
        /// </summary>
        internal static WorksheetStyles.TextAlignmentSettings ReadBrushSubType(JsonReader reader, UnknownValueHandler ctx)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            int startDepth = reader.Depth;
            WorksheetStyles.TextAlignmentSettings obj = new WorksheetStyles.TextAlignmentSettings();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.Integer:
                    {
                        // Convert.ToInt32 narrows the long that Newtonsoft stores, so values
                        // outside the int range throw OverflowException before the converter runs.
                        obj.Mode = ValueConverter<Nullable<int>, Nullable<Styles.BrushPattern>, NullableEnumConverter<Styles.BrushPattern>>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
                        break;
                    }
                case Newtonsoft.Json.JsonToken.String:
                    {
                        obj.Text = Convert.ToString(reader.Value);
                        break;
                    }
                case Newtonsoft.Json.JsonToken.Null:
                    {
                        break;
                    }
                default:
                    {
                        ctx.SkipUnknownValue("SjsBrushSubType", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                        break;
                    }
            }
            if (reader.Depth != startDepth)
            {
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }

        /// <summary>
        /// Decodes a compact key:value string instead of a JSON object. If reader.Value holds a
        /// non-string, such as the long of an integer token, the cast throws InvalidCastException.
        /// A token with no value gives null, "" gives an object with nothing set, and "a:3,f:4"
        /// sets Rows to 3 and Columns to 4.
        /// </summary>
        private static Styles.GridSettings ReadNumberFormat(JsonReader reader, UnknownValueHandler ctx)
        {
            string txt = (string)reader.Value;
            if (txt == null)
            {
                return null;
            }
            Styles.GridSettings obj = new Styles.GridSettings();
            // An empty string produces an object with every member at its default. Without this
            // return, Split would yield one empty segment with no colon and throw.
            if (txt.Length == 0)
            {
                return obj;
            }
            // Every comma splits, so values cannot contain commas: "a:1,2" produces a segment "2"
            // with no colon, which throws.
            string[] assignments = txt.Split(',');
            foreach (string se in assignments)
            {
                // Only the first colon separates key from value, so "a:1:2" gives key a and value
                // 1:2, which Convert.ToInt32 then rejects.
                int colonIndex = se.IndexOf(':');
                if (colonIndex < 0)
                {
                    throw new FormatException("Bad encoded dictionary.");
                }
                string propertyName = se.Substring(0, colonIndex);
                string val = se.Substring(colonIndex + 1);
                switch (propertyName)
                {
                    case "a":
                        {
                            // Values go through Convert.ToInt32, so an empty value as in "a:" or
                            // non-digits throw FormatException. A repeated key overwrites the
                            // earlier value.
                            obj.Rows = Convert.ToInt32(val);
                            break;
                        }
                    case "f":
                        {
                            obj.Columns = Convert.ToInt32(val);
                            break;
                        }
                    default:
                        {
                            // An encoded key has no JSON token behind it, so the handler receives
                            // a null reader along with the type and key names.
                            ctx.SkipUnknownProperty("SjsNumberFormat", propertyName, (JsonReader)null);
                            break;
                        }
                }
            }
            return obj;
        }

        /// <summary>
        /// Uses the same key:value string format and the same null, empty and error rules as
        /// ReadNumberFormat, with nine single-letter keys. For "f:1,c:0,t:10", Mode becomes 1,
        /// Start 0 and Stop 10, and every other member keeps its default.
        /// </summary>
        private static Styles.ParagraphSettings ReadFont(JsonReader reader, UnknownValueHandler ctx)
        {
            string txt = (string)reader.Value;
            if (txt == null)
            {
                return null;
            }
            Styles.ParagraphSettings obj = new Styles.ParagraphSettings();
            if (txt.Length == 0)
            {
                return obj;
            }
            // Segments are processed left to right, so with a duplicate key the last occurrence
            // wins.
            string[] assignments = txt.Split(',');
            foreach (string se in assignments)
            {
                int colonIndex = se.IndexOf(':');
                if (colonIndex < 0)
                {
                    throw new FormatException("Bad encoded dictionary.");
                }
                string propertyName = se.Substring(0, colonIndex);
                string val = se.Substring(colonIndex + 1);
                switch (propertyName)
                {
                    case "f":
                        {
                            obj.Mode = Convert.ToInt32(val);
                            break;
                        }
                    case "v":
                        {
                            // Keys v and d are passed through nullable enum converters for
                            // VerticalAlignment2 and TextDecoration instead of being stored as raw
                            // ints.
                            obj.Justify = ValueConverter<Nullable<int>, Nullable<Styles.VerticalAlignment2>,
                                NullableEnumConverter<Styles.VerticalAlignment2>>.Instance.ConvertTo(Convert.ToInt32(val));
                            break;
                        }
                    case "d":
                        {
                            obj.Format = ValueConverter<Nullable<int>, Nullable<Styles.TextDecoration>,
                                NullableEnumConverter<Styles.TextDecoration>>.Instance.ConvertTo(Convert.ToInt32(val));
                            break;
                        }
                    case "c":
                        {
                            obj.Start = Convert.ToInt32(val);
                            break;
                        }
                    case "t":
                        {
                            obj.Stop = Convert.ToInt32(val);
                            break;
                        }
                    case "i":
                        {
                            obj.Increment = Convert.ToInt32(val);
                            break;
                        }
                    case "b":
                        {
                            obj.Repeat = Convert.ToInt32(val);
                            break;
                        }
                    case "s":
                        {
                            obj.Limit = Convert.ToInt32(val);
                            break;
                        }
                    case "n":
                        {
                            obj.Anchor = Convert.ToInt32(val);
                            break;
                        }
                    default:
                        {
                            // An unrecognized key is reported by name with a null reader, and
                            // decoding continues with the next segment.
                            ctx.SkipUnknownProperty("SjsFont", propertyName, (JsonReader)null);
                            break;
                        }
                }
            }
            return obj;
        }

        /// <summary>
        /// Parses the current string token's text as a separate JSON document and reads it with
        /// ReadFill. The outer reader is not moved, so it stays on the string token and the
        /// caller's depth check is not affected. The new JsonTextReader starts before its first
        /// token.
        /// </summary>
        private static Styles.ChartSettings ReadEncodedObject(JsonReader reader, UnknownValueHandler ctx)
        {
            // Both readers are disposed when ReadFill returns or throws. If the token is not a
            // string, the cast throws before any reader is created.
            using (StringReader strReader = new StringReader((string)reader.Value))
            {
                using (JsonTextReader newReader = new JsonTextReader(strReader))
                {
                    return ReadFill(newReader, ctx);
                }
            }
        }

        /// <summary>
        /// Works like ReadEncodedObject, but the embedded JSON text is read by ReadBorderItem into
        /// a ValueKey. The outer reader stays on its string token.
        /// </summary>
        private static Styles.ValueKey ReadEncodedItem(JsonReader reader, UnknownValueHandler ctx)
        {
            using (StringReader strReader = new StringReader((string)reader.Value))
            {
                using (JsonTextReader newReader = new JsonTextReader(strReader))
                {
                    return ReadBorderItem(newReader, ctx);
                }
            }
        }

        #endregion //Deserialize Object 
    }
}
