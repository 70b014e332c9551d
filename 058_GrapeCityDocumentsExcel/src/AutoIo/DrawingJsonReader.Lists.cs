/*
 * Reads JSON arrays of drawing and chart parts into read-only lists, with one Read/Fill pair per
 * element type, all following the same pattern. Each Read method checks that the current token
 * opens an array, records its depth, steps onto the first element and hands off to its Fill
 * method. Fill walks the elements in a do-while loop: objects go to a per-element reader, JSON
 * nulls become null entries, and any other token is skipped and stored as null. Read then requires
 * the reader to be back at the array's own depth. A non-array value yields null; an empty array
 * yields an empty list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class DrawingJsonReader
    {
        /// <summary>
        /// Returns null, not an empty list, when the value is not an array, so callers can tell a
        /// skipped value from []. For [] the first Read lands on EndArray, Fill returns at once,
        /// and an empty list comes back.
        /// </summary>
        static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.StyleGroup> ReadTextParagraphs(JsonReader reader, UnknownValueHandler objectInfo)
        {
            // A reader that has not yet produced any token (TokenType None) is advanced once, so
            // the method works on a fresh reader and on one already positioned on the value. If
            // even that read fails, the input ended before the value began.
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw objectInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            // Any other token, such as an object, string or number, goes to SkipUnknownValue with
            // the start-array marker. That marker separates a wrong list value from a wrong
            // element inside a list, which uses the element marker.
            if (!(reader.TokenType is JsonToken.StartArray))
            {
                objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtTextParagraph", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var collection = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.StyleGroup>();
            // Depth is taken while the reader is on StartArray. Json.NET reports the matching
            // EndArray at that same depth, so the comparison after Fill confirms the loop stopped
            // on this array's closing bracket.
            int initialDepth = reader.Depth;
            // This read moves past StartArray onto the first element, or straight onto EndArray.
            // It is needed because Fill handles the current token before it reads again.
            if (!reader.Read())
            {
                throw objectInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillTextParagraphs(reader, collection, objectInfo);
            // A mismatch means Fill stopped somewhere other than this array's closing bracket, for
            // example inside a nested element left open by an element reader. The list is then
            // rejected with an exception rather than returned partly filled.
            if (reader.Depth != initialDepth)
            {
                throw objectInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return collection;
        }

        /// <summary>
        /// Fills collection from the reader's current element up to the array's EndArray, and
        /// leaves the reader on that token when it finds it. Exactly one entry is appended per
        /// element, so list indexes match array positions: [{...}, null, true] gives a paragraph,
        /// null and null. Elements are parsed by ChartJsonReader.ReadTextParagraph in another
        /// class. This method is internal, so other classes in the assembly can fill a list they
        /// already own.
        /// </summary>
        internal static void FillTextParagraphs(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.Drawing.StyleGroup> collection, UnknownValueHandler objectInfo)
        {
            // The loop is do-while rather than while because the current token is already the
            // first element on entry, so it must be handled before the next Read.
            do
            {
                GrapeCity.Documents.Excel.AutoIo.Drawing.StyleGroup item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        // The element reader must consume the whole object and stop on its
                        // EndObject. Otherwise the Read in the loop condition would not land on
                        // the next element.
                        item = ChartJsonReader.ReadTextParagraph(reader, objectInfo);
                        break;
                    // A JSON null is kept as a null entry instead of being dropped, which
                    // preserves the positions of later elements.
                    case JsonToken.Null:
                        item = null;
                        break;
                    // EndArray returns without adding anything, so an empty array leaves
                    // collection untouched.
                    case JsonToken.EndArray:
                        return;
                    default:
                        // An element of the wrong kind (string, number, boolean or nested array)
                        // goes to SkipUnknownValue with the element marker and still takes a null
                        // slot. The loop's next Read assumes the skip leaves the reader on that
                        // value's last token.
                        objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtTextParagraph", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                collection.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Internal entry point for an effect array, callable from other classes in the assembly.
        /// Elements become ShapeContainer values through ReadEffectContainer. Example: [{...},
        /// {...}] yields a two-item list, while a string in place of the array yields null after
        /// one skip call.
        /// </summary>
        internal static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer> ReadEffects(JsonReader reader, UnknownValueHandler objectInfo)
        {
            // The None check lets the method start from a reader that has not read anything yet. A
            // false Read here means there is no token at all.
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw objectInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (!(reader.TokenType is JsonToken.StartArray))
            {
                objectInfo.SkipUnknownValue("IReadOnlyListOfSjsEgEffect", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var collection = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer>();
            int initialDepth = reader.Depth;
            if (!reader.Read())
            {
                throw objectInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // FillEffects is private, so other classes reach it only through this method, which
            // adds the start and depth checks the loop itself lacks.
            FillEffects(reader, collection, objectInfo);
            if (reader.Depth != initialDepth)
            {
                throw objectInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return collection;
        }

        /// <summary>
        /// Uses the same element loop as the text-paragraph fill, but each object becomes a
        /// ShapeContainer through ReadEffectContainer. The list can hold nulls both for JSON null
        /// and for skipped elements, and callers cannot tell the two apart from the list alone.
        /// </summary>
        static void FillEffects(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer> collection, UnknownValueHandler objectInfo)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        item = ReadEffectContainer(reader, objectInfo);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        // Both skip calls in this pair pass the same list label, so a bad array
                        // value and a bad element are reported under one name and told apart only
                        // by the marker.
                        objectInfo.SkipUnknownValue("IReadOnlyListOfSjsEgEffect", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                collection.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a gradient-stop array into DataPoint items. For [{...}, null] the result has Count
        /// 2 with a null at index 1, because Fill appends for every element and filters nothing.
        /// The declared return type exposes no methods for adding items.
        /// </summary>
        static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint> ReadGradientStops(JsonReader reader, UnknownValueHandler objectInfo)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw objectInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (!(reader.TokenType is JsonToken.StartArray))
            {
                objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtGradientStop", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var collection = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint>();
            int initialDepth = reader.Depth;
            // When nothing follows the opening bracket and Read reports false, the truncation
            // error is thrown before any element is attempted.
            if (!reader.Read())
            {
                throw objectInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillGradientStops(reader, collection, objectInfo);
            if (reader.Depth != initialDepth)
            {
                throw objectInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return collection;
        }

        /// <summary>
        /// Each object goes to ReadGradientStop. The loop never looks inside the object, so all
        /// field handling for a stop belongs to that reader.
        /// </summary>
        static void FillGradientStops(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint> collection, UnknownValueHandler objectInfo)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        item = ReadGradientStop(reader, objectInfo);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtGradientStop", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                // Add runs after the switch in every case except EndArray, which keeps the entry
                // count equal to the element count.
                collection.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of integers into nullable ints. Unlike the other lists here, the elements
        /// are JSON scalars, so no per-element reader is involved. Example: [1, null, 2] gives 1,
        /// null, 2; [] gives an empty list; a bare 7 in place of the array yields null.
        /// </summary>
        static IReadOnlyList<int?> ReadInt32List(JsonReader reader, UnknownValueHandler objectInfo)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw objectInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (!(reader.TokenType is JsonToken.StartArray))
            {
                objectInfo.SkipUnknownValue("IReadOnlyListOfInt32", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var collection = new List<int?>();
            int initialDepth = reader.Depth;
            if (!reader.Read())
            {
                throw objectInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillInt32List(reader, collection, objectInfo);
            if (reader.Depth != initialDepth)
            {
                throw objectInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return collection;
        }

        /// <summary>
        /// Only Integer tokens produce values. Floats such as 1.5 and numeric strings such as "3"
        /// fall to the default branch, are skipped and stored as null, so [1, 1.5, "3"] yields 1,
        /// null, null.
        /// </summary>
        static void FillInt32List(JsonReader reader, List<int?> collection, UnknownValueHandler objectInfo)
        {
            do
            {
                int? item;
                switch (reader.TokenType)
                {
                    case JsonToken.Integer:
                        // Json.NET holds ordinary integer literals as a boxed Int64, and
                        // Convert.ToInt32 throws OverflowException outside the Int32 range. For
                        // example, 3000000000 aborts the whole read with an exception instead of
                        // storing null.
                        item = System.Convert.ToInt32(reader.Value);
                        break;
                    case JsonToken.Null:
                        // A null element is legal here because the element type is int?, and
                        // keeping it preserves position alignment.
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        objectInfo.SkipUnknownValue("IReadOnlyListOfInt32", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                collection.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Internal reader for a color-choice array, producing PartFormats items through
        /// ReadColorChoice. There are three outcomes: null for a non-array value, an empty list for
        /// [], and one entry per element otherwise.
        /// </summary>
        internal static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.PartFormats> ReadColorChoices(JsonReader reader, UnknownValueHandler objectInfo)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw objectInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (!(reader.TokenType is JsonToken.StartArray))
            {
                objectInfo.SkipUnknownValue("IReadOnlyListOfSjsEgColorChoice", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var collection = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.PartFormats>();
            int initialDepth = reader.Depth;
            if (!reader.Read())
            {
                throw objectInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillColorChoices(reader, collection, objectInfo);
            if (reader.Depth != initialDepth)
            {
                throw objectInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return collection;
        }

        /// <summary>
        /// Loops until EndArray or until Read returns false. In the second case it simply returns,
        /// and the depth check in ReadColorChoices judges where the reader stopped.
        /// </summary>
        static void FillColorChoices(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.Drawing.PartFormats> collection, UnknownValueHandler objectInfo)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.Drawing.PartFormats item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        item = ReadColorChoice(reader, objectInfo);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        objectInfo.SkipUnknownValue("IReadOnlyListOfSjsEgColorChoice", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                collection.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an extension array into OptionItem values through ReadOfficeArtExtension.
        /// Truncation or a misplaced reader throws, while a value or element of the wrong kind is
        /// only skipped, so the two kinds of problem take different paths.
        /// </summary>
        static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.OptionItem> ReadOfficeArtExtensions(JsonReader reader, UnknownValueHandler objectInfo)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw objectInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (!(reader.TokenType is JsonToken.StartArray))
            {
                objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtOfficeArtExtension", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var collection = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.OptionItem>();
            // The depth is captured before the Read that enters the array. Taken afterwards, it
            // would be the first element's depth, one level deeper, and the final check would fail
            // for every non-empty array.
            int initialDepth = reader.Depth;
            if (!reader.Read())
            {
                throw objectInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillOfficeArtExtensions(reader, collection, objectInfo);
            if (reader.Depth != initialDepth)
            {
                throw objectInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return collection;
        }

        /// <summary>
        /// Extension objects are parsed by ReadOfficeArtExtension, and any other token kind is
        /// skipped and recorded as null. For [{...}, 42, {...}] the list is extension, null,
        /// extension.
        /// </summary>
        static void FillOfficeArtExtensions(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.Drawing.OptionItem> collection, UnknownValueHandler objectInfo)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.Drawing.OptionItem item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        item = ReadOfficeArtExtension(reader, objectInfo);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtOfficeArtExtension", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                collection.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Internal reader for a dash-stop array, with items built as DataRange values by
        /// ReadDashStop. An array such as [{...}, {...}, {...}] yields three entries in array
        /// order, because the loop appends in the order tokens are read.
        /// </summary>
        internal static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.DataRange> ReadDashStops(JsonReader reader, UnknownValueHandler objectInfo)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw objectInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (!(reader.TokenType is JsonToken.StartArray))
            {
                objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtDashStop", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var collection = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.DataRange>();
            int initialDepth = reader.Depth;
            if (!reader.Read())
            {
                throw objectInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillDashStops(reader, collection, objectInfo);
            if (reader.Depth != initialDepth)
            {
                throw objectInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return collection;
        }

        /// <summary>
        /// Expects to be entered with the reader already on an element or on EndArray. Called while
        /// still on StartArray, it would send that token to the default branch as though it were a
        /// bad element.
        /// </summary>
        static void FillDashStops(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.Drawing.DataRange> collection, UnknownValueHandler objectInfo)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.Drawing.DataRange item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        item = ReadDashStop(reader, objectInfo);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtDashStop", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                collection.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a geometry-guide array into ValueTag items through ReadGeomGuide. It gives null
        /// for a non-array value, an empty list for [], and a positional list otherwise.
        /// </summary>
        static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag> ReadGeomGuides(JsonReader reader, UnknownValueHandler objectInfo)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw objectInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (!(reader.TokenType is JsonToken.StartArray))
            {
                objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtGeomGuide", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var collection = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag>();
            int initialDepth = reader.Depth;
            if (!reader.Read())
            {
                throw objectInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillGeomGuides(reader, collection, objectInfo);
            if (reader.Depth != initialDepth)
            {
                throw objectInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return collection;
        }

        /// <summary>
        /// An exception from ReadGeomGuide propagates out of the loop unchanged. The partly filled
        /// collection is local to ReadGeomGuides, so it is abandoned and never returned.
        /// </summary>
        static void FillGeomGuides(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag> collection, UnknownValueHandler objectInfo)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        item = ReadGeomGuide(reader, objectInfo);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtGeomGuide", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                collection.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a chart text-item array, with elements becoming ChartTextItem values through
        /// ReadValueContainer. Its skip call uses the same list label as the one in
        /// FillChartExItems, so both skip paths report under one name.
        /// </summary>
        static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextItem> ReadChartExItems(JsonReader reader, UnknownValueHandler objectInfo)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw objectInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (!(reader.TokenType is JsonToken.StartArray))
            {
                objectInfo.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType438", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var collection = new List<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextItem>();
            int initialDepth = reader.Depth;
            if (!reader.Read())
            {
                throw objectInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillChartExItems(reader, collection, objectInfo);
            if (reader.Depth != initialDepth)
            {
                throw objectInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return collection;
        }

        /// <summary>
        /// Null and skipped elements are both stored as null, so [null, "x"] produces two nulls.
        /// Callers must null-check every entry.
        /// </summary>
        static void FillChartExItems(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextItem> collection, UnknownValueHandler objectInfo)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextItem item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        item = ReadValueContainer(reader, objectInfo);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        objectInfo.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType438", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                collection.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a data-label array into SeriesInfo2 items. The list-level method carries the 2
        /// suffix, while its fill loop is FillDataLabels and the per-object reader is
        /// ReadDataLabel.
        /// </summary>
        static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesInfo2> ReadDataLabels2(JsonReader reader, UnknownValueHandler objectInfo)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw objectInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (!(reader.TokenType is JsonToken.StartArray))
            {
                objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtDataLabel", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var collection = new List<GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesInfo2>();
            int initialDepth = reader.Depth;
            if (!reader.Read())
            {
                throw objectInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillDataLabels(reader, collection, objectInfo);
            if (reader.Depth != initialDepth)
            {
                throw objectInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return collection;
        }

        /// <summary>
        /// Each object is passed to ReadDataLabel, which handles one object, while ReadDataLabels2
        /// handles the whole array around this loop.
        /// </summary>
        static void FillDataLabels(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesInfo2> collection, UnknownValueHandler objectInfo)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesInfo2 item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        item = ReadDataLabel(reader, objectInfo);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtDataLabel", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                collection.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a hidden data-label array as CategoryTextItem values built by ReadHiddenDataLabel.
        /// A value that is not an array is skipped once, and the caller receives null.
        /// </summary>
        static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.ChartEx.CategoryTextItem> ReadHiddenDataLabels(JsonReader reader, UnknownValueHandler objectInfo)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw objectInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (!(reader.TokenType is JsonToken.StartArray))
            {
                objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtDataLabelHidden", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var collection = new List<GrapeCity.Documents.Excel.AutoIo.ChartEx.CategoryTextItem>();
            int initialDepth = reader.Depth;
            if (!reader.Read())
            {
                throw objectInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillHiddenDataLabels(reader, collection, objectInfo);
            if (reader.Depth != initialDepth)
            {
                throw objectInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return collection;
        }

        /// <summary>
        /// Example: entered on the first StartObject of [{...}, {...}], it calls
        /// ReadHiddenDataLabel twice. It then returns on EndArray with two entries, leaving the
        /// reader there for the depth check in ReadHiddenDataLabels.
        /// </summary>
        static void FillHiddenDataLabels(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.ChartEx.CategoryTextItem> collection, UnknownValueHandler objectInfo)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.ChartEx.CategoryTextItem item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        item = ReadHiddenDataLabel(reader, objectInfo);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtDataLabelHidden", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                collection.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a data-point array into ChartTextContainer items through ReadDataPoint. Its three
        /// failures (no token, nothing after the bracket, wrong end position) are built by
        /// objectInfo.CreateException, the same handler that receives skipped values.
        /// </summary>
        static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextContainer> ReadDataPoints(JsonReader reader, UnknownValueHandler objectInfo)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw objectInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (!(reader.TokenType is JsonToken.StartArray))
            {
                objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtDataPoint", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var collection = new List<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextContainer>();
            int initialDepth = reader.Depth;
            if (!reader.Read())
            {
                throw objectInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillDataPoints(reader, collection, objectInfo);
            if (reader.Depth != initialDepth)
            {
                throw objectInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return collection;
        }

        /// <summary>
        /// Keeps one entry per array position, so a data point's index in the list equals its index
        /// in the JSON array, including positions filled with null.
        /// </summary>
        static void FillDataPoints(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextContainer> collection, UnknownValueHandler objectInfo)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextContainer item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        item = ReadDataPoint(reader, objectInfo);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtDataPoint", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                collection.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array whose objects become ValueTextItem values through ReadValueWrapper. A
        /// non-array value produces null after one skip call with the start-array marker.
        /// </summary>
        static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueTextItem> ReadChartExRecords(JsonReader reader, UnknownValueHandler objectInfo)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw objectInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (!(reader.TokenType is JsonToken.StartArray))
            {
                objectInfo.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType496", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var collection = new List<GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueTextItem>();
            int initialDepth = reader.Depth;
            if (!reader.Read())
            {
                throw objectInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillChartExRecords(reader, collection, objectInfo);
            if (reader.Depth != initialDepth)
            {
                throw objectInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return collection;
        }

        /// <summary>
        /// Exits only through EndArray, the end of input, or an exception from ReadValueWrapper or
        /// SkipUnknownValue. There is no element limit, so the list grows with the array.
        /// </summary>
        static void FillChartExRecords(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueTextItem> collection, UnknownValueHandler objectInfo)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueTextItem item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        item = ReadValueWrapper(reader, objectInfo);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        objectInfo.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType496", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                collection.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a series array into ChartDocument items. The list-level method is ReadSeries2,
        /// while FillSeries calls ReadSeries for each object, so the array level and the object
        /// level are separate methods.
        /// </summary>
        static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDocument> ReadSeries2(JsonReader reader, UnknownValueHandler objectInfo)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw objectInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (!(reader.TokenType is JsonToken.StartArray))
            {
                objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtSeries", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var collection = new List<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDocument>();
            int initialDepth = reader.Depth;
            if (!reader.Read())
            {
                throw objectInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillSeries(reader, collection, objectInfo);
            if (reader.Depth != initialDepth)
            {
                throw objectInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return collection;
        }

        /// <summary>
        /// For [{...}, {...}, null] the list holds two series and a trailing null. The null is
        /// added before Read advances to EndArray, after which the loop returns.
        /// </summary>
        static void FillSeries(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDocument> collection, UnknownValueHandler objectInfo)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDocument item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        item = ReadSeries(reader, objectInfo);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtSeries", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                collection.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an axis array into ChartPartFacade items using ReadChartExCtAxis. An axis entry
        /// written as null keeps its slot in the result.
        /// </summary>
        static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartFacade> ReadAxes(JsonReader reader, UnknownValueHandler objectInfo)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw objectInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (!(reader.TokenType is JsonToken.StartArray))
            {
                objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtAxis", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var collection = new List<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartFacade>();
            int initialDepth = reader.Depth;
            if (!reader.Read())
            {
                throw objectInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillAxes(reader, collection, objectInfo);
            if (reader.Depth != initialDepth)
            {
                throw objectInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return collection;
        }

        /// <summary>
        /// The Read in the loop condition moves to the next element after each case. Object tokens
        /// and skipped tokens are first consumed by ReadChartExCtAxis or SkipUnknownValue.
        /// </summary>
        static void FillAxes(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartFacade> collection, UnknownValueHandler objectInfo)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartFacade item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        item = ReadChartExCtAxis(reader, objectInfo);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtAxis", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                collection.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of ChartExPropertyBag items, each built by ReadPlotArea2. It uses the
        /// same start-token, truncation and depth checks as the other list readers.
        /// </summary>
        static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPropertyBag> ReadChartExDescriptors(JsonReader reader, UnknownValueHandler objectInfo)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw objectInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (!(reader.TokenType is JsonToken.StartArray))
            {
                objectInfo.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType1066", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var collection = new List<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPropertyBag>();
            int initialDepth = reader.Depth;
            if (!reader.Read())
            {
                throw objectInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillChartExDescriptors(reader, collection, objectInfo);
            if (reader.Depth != initialDepth)
            {
                throw objectInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return collection;
        }

        /// <summary>
        /// Changing the element reader only means changing the StartObject case, because the null,
        /// EndArray and skip cases do not depend on the item type.
        /// </summary>
        static void FillChartExDescriptors(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPropertyBag> collection, UnknownValueHandler objectInfo)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPropertyBag item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        item = ReadPlotArea2(reader, objectInfo);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        objectInfo.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType1066", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                collection.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a path array into ChartSeriesEntry items built by ReadPathGeometry. On success the
        /// reader is left on the array's EndArray, so the caller's next Read moves past the array.
        /// </summary>
        static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeriesEntry> ReadPath2ds(JsonReader reader, UnknownValueHandler objectInfo)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw objectInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (!(reader.TokenType is JsonToken.StartArray))
            {
                objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtPath2d", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var collection = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeriesEntry>();
            int initialDepth = reader.Depth;
            if (!reader.Read())
            {
                throw objectInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillPath2ds(reader, collection, objectInfo);
            if (reader.Depth != initialDepth)
            {
                throw objectInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return collection;
        }

        /// <summary>
        /// Path objects are parsed by ReadPathGeometry. For [{...}, "bad"] the list holds one path
        /// and one null, and SkipUnknownValue is called once with the element marker.
        /// </summary>
        static void FillPath2ds(JsonReader reader, List<GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeriesEntry> collection, UnknownValueHandler objectInfo)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeriesEntry item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        item = ReadPathGeometry(reader, objectInfo);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        objectInfo.SkipUnknownValue("IReadOnlyListOfSjsCtPath2d", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                collection.Add(item);
            } while (reader.Read());
        }
    }
}
