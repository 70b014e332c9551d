/*
 * Reads chart and drawing values from a Newtonsoft JsonReader token stream, using two patterns.
 * Each Read...List method checks that the current value is a JSON array, records the depth of its
 * opening bracket and steps onto the first element. It then hands off to its Fill...List partner,
 * which walks the elements one token at a time, passes each object to a per-element reader and
 * stores null for null or unrecognised elements so list positions match the JSON. The remaining
 * methods read a value that can take several JSON shapes and set only the one wrapper property
 * that matches the current token. Every method expects the reader to be on the value's first
 * token, or on None before anything has been read, and leaves it on the value's last token; a
 * depth comparison at the end enforces this, and the caller then advances. Unexpected shapes go to
 * the shared UnknownValueHandler, which also builds the exceptions thrown for truncated input or a
 * misplaced reader.
 */
using NewUp = global::Newtonsoft.Json;
using JToken = global::Newtonsoft.Json.Linq.JToken;
using JObject = global::Newtonsoft.Json.Linq.JObject;
using JValue = global::Newtonsoft.Json.Linq.JValue;
using JArray = global::Newtonsoft.Json.Linq.JArray;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Returns null, not an empty list, when the current value is not an array, after the
        /// handler has dealt with it. An empty array [] gives an empty list. On success the reader
        /// is left on the array's EndArray token, so the caller's next Read moves past the whole
        /// array.
        /// </summary>
        private static global::System.Collections.Generic.IReadOnlyList<global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaAccessor> ReadBarSeriesList(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            // TokenType None means nothing has been read yet, so one Read is made to reach the
            // first token. If the stream yields no token at all, the input is treated as truncated
            // and an exception is thrown.
            if (reader.TokenType == NewUp.JsonToken.None && !reader.Read())
            {
                throw err.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            // Any other token, such as an object, string or number, is not a list.
            // StartArrayMarker tells the handler that the value was expected to open an array; the
            // method then gives up on this value and returns null.
            if (reader.TokenType != NewUp.JsonToken.StartArray)
            {
                err.SkipUnknownValue(
                    "IReadOnlyListOfSjsCtBarSer", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }

            // Built here only after the shape check, so a non-array value never allocates a list.
            global::System.Collections.Generic.List<global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaAccessor> result =
                new global::System.Collections.Generic.List<
                    global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaAccessor>();
            // Depth of the StartArray token. The matching EndArray is reported at this same depth,
            // which is what the check after the fill relies on.
            int depth = reader.Depth;
            // Moves from the opening bracket onto the first element, or straight onto EndArray for
            // an empty array. A stream that ends right after the opening bracket is rejected here
            // as truncated.
            if (!reader.Read())
            {
                throw err.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // The fill adds entries to result in place and, when the array closes normally,
            // returns with the reader on EndArray.
            FillBarSeriesList(reader, result, err);
            // Catches an element reader that stopped early or read too far. For example, if an
            // element reader leaves the reader inside a nested object, Depth is greater than the
            // recorded value and the read fails here rather than misaligning the properties that
            // follow.
            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Walks the elements of an array whose StartArray has already been consumed. It starts on
        /// the current token instead of reading first, which is why a do-while is used. Each
        /// element adds exactly one entry, so list indexes equal JSON indexes: [ {…}, null, 3, {…}
        /// ] gives four entries, namely a series, null, null and a series.
        /// </summary>
        private static void FillBarSeriesList(
            NewUp.JsonReader reader,
            global::System.Collections.Generic.List<global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaAccessor> list,
            UnknownValueHandler err)
        {
            // The loop also stops when Read returns false, meaning the stream ended before a
            // closing bracket. Control then returns to ReadBarSeriesList with the entries added so
            // far, and only its depth comparison remains to judge the position.
            do
            {
                global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaAccessor item;
                // Only the current token type picks the branch; the element's contents are left
                // entirely to ReadBarSeries.
                switch (reader.TokenType)
                {
                    case NewUp.JsonToken.StartObject:
                        // ReadBarSeries consumes the whole object, and the loop's Read then moves
                        // to the token after it.
                        item = ReadBarSeries(reader, err);
                        break;

                    // A JSON null is kept as a null entry rather than dropped, so later elements
                    // keep their positions.
                    case NewUp.JsonToken.Null:
                        item = null;
                        break;

                    // Returns before the Add, so the closing bracket adds no entry and the reader
                    // stays on EndArray for the caller's depth check.
                    case NewUp.JsonToken.EndArray:
                        // End of array
                        return;

                    // Scalars or nested arrays found where an object is expected go to the handler
                    // with ArrayElementMarker. A null placeholder then takes their slot so that
                    // later indexes do not shift.
                    default:
                        err.SkipUnknownValue(
                            "IReadOnlyListOfSjsCtBarSer", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                // Reached by every branch except EndArray, including the null and unknown-value
                // branches.
                list.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Follows the same array contract as ReadBarSeriesList: null for a non-array value, an
        /// empty list for [], and the reader left on EndArray. Only the element type and the label
        /// string given to the handler differ.
        /// </summary>
        private static global::System.Collections.Generic.IReadOnlyList<global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartDetailSettings> ReadSurfaceSeriesList(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None && !reader.Read())
            {
                throw err.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            // A non-array value, for example a single series object not wrapped in brackets, is
            // passed to the handler here and gives null rather than a one-item list.
            if (reader.TokenType != NewUp.JsonToken.StartArray)
            {
                err.SkipUnknownValue(
                    "IReadOnlyListOfSjsCtSurfaceSer", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }

            global::System.Collections.Generic.List<global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartDetailSettings> result =
                new global::System.Collections.Generic.List<
                    global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartDetailSettings>();
            // The depth is taken while still on StartArray, before the Read below moves one level
            // deeper onto the first element.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw err.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // After this call the reader is expected back on EndArray at the recorded depth.
            FillSurfaceSeriesList(reader, result, err);
            // Example: for [ {…} ] the StartArray and EndArray share one depth. If
            // ReadSurfaceSeries stopped inside the object, Depth would be one or more higher and
            // an exception is thrown.
            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Fills list in element order from the reader's current token, which must already be the
        /// first element or EndArray. For [] the first token is EndArray, so the method returns at
        /// once and the list stays empty.
        /// </summary>
        private static void FillSurfaceSeriesList(
            NewUp.JsonReader reader,
            global::System.Collections.Generic.List<global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartDetailSettings> list,
            UnknownValueHandler err)
        {
            do
            {
                global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartDetailSettings item;
                switch (reader.TokenType)
                {
                    case NewUp.JsonToken.StartObject:
                        // Each object element becomes one ChartDetailSettings entry produced by
                        // ReadSurfaceSeries.
                        item = ReadSurfaceSeries(reader, err);
                        break;

                    case NewUp.JsonToken.Null:
                        item = null;
                        break;

                    case NewUp.JsonToken.EndArray:
                        // End of array
                        return;

                    // An unexpected token here is skipped through the handler, and the slot is
                    // recorded as null to keep positions aligned.
                    default:
                        err.SkipUnknownValue(
                            "IReadOnlyListOfSjsCtSurfaceSer", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                list.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Returns null when the value is not an array and an empty list for []; otherwise it
        /// returns one entry per element, each read by ReadBandFormat.
        /// </summary>
        private static global::System.Collections.Generic.IReadOnlyList<global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartLabelItem> ReadBandFormatList(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            // Same start-up rule as the other list readers: read one token only if nothing has
            // been read yet, and fail if the stream is empty.
            if (reader.TokenType == NewUp.JsonToken.None && !reader.Read())
            {
                throw err.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (reader.TokenType != NewUp.JsonToken.StartArray)
            {
                err.SkipUnknownValue(
                    "IReadOnlyListOfSjsCtBandFmt", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }

            global::System.Collections.Generic.List<global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartLabelItem> result =
                new global::System.Collections.Generic.List<
                    global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartLabelItem>();
            // Recorded before stepping into the array; compared again once FillBandFormatList has
            // reached the closing bracket.
            int depth = reader.Depth;
            // If this Read fails, the input ended just after the opening bracket and no entries
            // are collected.
            if (!reader.Read())
            {
                throw err.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // Entries arrive in result in array order, with nulls standing for null or unknown
            // elements.
            FillBandFormatList(reader, result, err);
            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Reads each band format object in turn; every object, null or unknown element adds one
        /// entry. Example: [ null, {…} ] gives two entries, null and then the band format.
        /// </summary>
        private static void FillBandFormatList(
            NewUp.JsonReader reader,
            global::System.Collections.Generic.List<global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartLabelItem> list,
            UnknownValueHandler err)
        {
            do
            {
                global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartLabelItem item;
                switch (reader.TokenType)
                {
                    case NewUp.JsonToken.StartObject:
                        item = ReadBandFormat(reader, err);
                        break;

                    case NewUp.JsonToken.Null:
                        item = null;
                        break;

                    // The closing bracket ends the walk without adding an entry.
                    case NewUp.JsonToken.EndArray:
                        // End of array
                        return;

                    default:
                        err.SkipUnknownValue(
                            "IReadOnlyListOfSjsCtBandFmt", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                list.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Returns null for a non-array value and an empty list for []; otherwise one
        /// ChartDetailedSettings entry per element, read by FillBubbleSeriesList.
        /// </summary>
        private static global::System.Collections.Generic.IReadOnlyList<global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartDetailedSettings> ReadBubbleSeriesList(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None && !reader.Read())
            {
                throw err.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            // Any token but StartArray is skipped through the handler with StartArrayMarker, and
            // null tells the caller that no list was read.
            if (reader.TokenType != NewUp.JsonToken.StartArray)
            {
                err.SkipUnknownValue(
                    "IReadOnlyListOfSjsCtBubbleSer", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }

            global::System.Collections.Generic.List<global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartDetailedSettings> result =
                new global::System.Collections.Generic.List<
                    global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartDetailedSettings>();
            // Depth of the opening bracket; EndArray must come back to it.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw err.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillBubbleSeriesList(reader, result, err);
            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            // The reader now rests on EndArray and the caller advances past it.
            return result;
        }

        /// <summary>
        /// Same element walk as the other fill methods, with objects delegated to ReadBubbleSeries.
        /// Example: [ {…}, "x" ] gives two entries, a bubble series and then null for the string,
        /// which was skipped through the handler.
        /// </summary>
        private static void FillBubbleSeriesList(
            NewUp.JsonReader reader,
            global::System.Collections.Generic.List<global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartDetailedSettings> list,
            UnknownValueHandler err)
        {
            do
            {
                global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartDetailedSettings item;
                switch (reader.TokenType)
                {
                    case NewUp.JsonToken.StartObject:
                        item = ReadBubbleSeries(reader, err);
                        break;

                    case NewUp.JsonToken.Null:
                        item = null;
                        break;

                    // Leaving without an Add keeps the entry count equal to the number of
                    // elements.
                    case NewUp.JsonToken.EndArray:
                        // End of array
                        return;

                    default:
                        err.SkipUnknownValue(
                            "IReadOnlyListOfSjsCtBubbleSer", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                list.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of legend entry objects into ChartFormatLink values. It returns null when
        /// the value is not an array, an empty list for [], and leaves the reader on EndArray.
        /// </summary>
        private static global::System.Collections.Generic.IReadOnlyList<global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartFormatLink> ReadLegendEntryList(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None && !reader.Read())
            {
                throw err.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (reader.TokenType != NewUp.JsonToken.StartArray)
            {
                err.SkipUnknownValue(
                    "IReadOnlyListOfSjsCtLegendEntry", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }

            global::System.Collections.Generic.List<global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartFormatLink> result =
                new global::System.Collections.Generic.List<
                    global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartFormatLink>();
            // Captured on StartArray so the check below can confirm that the walk ended on the
            // matching EndArray.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw err.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillLegendEntryList(reader, result, err);
            // Any mismatch means an element reader or the handler left the reader at a different
            // nesting level, and reading stops with an exception.
            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Walks the array from its first element. Each object goes to ReadLegendEntry, and null or
        /// unknown elements become null entries so index n in the list is element n in the JSON.
        /// </summary>
        private static void FillLegendEntryList(
            NewUp.JsonReader reader,
            global::System.Collections.Generic.List<global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartFormatLink> list,
            UnknownValueHandler err)
        {
            do
            {
                global::GrapeCity.Documents.Excel.AutoIo.Chart.ChartFormatLink item;
                switch (reader.TokenType)
                {
                    case NewUp.JsonToken.StartObject:
                        item = ReadLegendEntry(reader, err);
                        break;

                    case NewUp.JsonToken.Null:
                        item = null;
                        break;

                    case NewUp.JsonToken.EndArray:
                        // End of array
                        return;

                    // For example, a nested array inside this list is handed to the handler and
                    // counts as one null entry.
                    default:
                        err.SkipUnknownValue(
                            "IReadOnlyListOfSjsCtLegendEntry", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                list.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of path objects into ChartSeriesEntry values. It returns null for a
        /// non-array value and an empty list for [], and on success the reader sits on EndArray.
        /// </summary>
        private static global::System.Collections.Generic.IReadOnlyList<global::GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeriesEntry> ReadPath2DList(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None && !reader.Read())
            {
                throw err.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (reader.TokenType != NewUp.JsonToken.StartArray)
            {
                err.SkipUnknownValue(
                    "IReadOnlyListOfSjsCtPath2d", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }

            global::System.Collections.Generic.List<global::GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeriesEntry> result =
                new global::System.Collections.Generic.List<
                    global::GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeriesEntry>();
            // Recorded before advancing; the EndArray reached by FillPath2DList must report this
            // same depth.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw err.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // Elements are added in their JSON order; the method does not filter out nulls
            // afterwards.
            FillPath2DList(reader, result, err);
            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Reads each element starting at the current token. Objects go to ReadPath2d, while JSON
        /// null and unknown tokens add null, so [ {…}, {…}, null ] gives three entries.
        /// </summary>
        private static void FillPath2DList(
            NewUp.JsonReader reader,
            global::System.Collections.Generic.List<global::GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeriesEntry> list,
            UnknownValueHandler err)
        {
            do
            {
                global::GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeriesEntry item;
                switch (reader.TokenType)
                {
                    case NewUp.JsonToken.StartObject:
                        // ReadPath2d is expected to finish on the object's last token so that the
                        // loop's Read lands on the next element.
                        item = ReadPath2d(reader, err);
                        break;

                    case NewUp.JsonToken.Null:
                        item = null;
                        break;

                    case NewUp.JsonToken.EndArray:
                        // End of array
                        return;

                    default:
                        err.SkipUnknownValue(
                            "IReadOnlyListOfSjsCtPath2d", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                list.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of adjust point objects into DataPoint2 values, following the same
        /// contract as the other list readers: null for a non-array value, empty for [], reader
        /// left on EndArray.
        /// </summary>
        private static global::System.Collections.Generic.IReadOnlyList<global::GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint2> ReadAdjustPoint2DList(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None && !reader.Read())
            {
                throw err.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (reader.TokenType != NewUp.JsonToken.StartArray)
            {
                err.SkipUnknownValue(
                    "IReadOnlyListOfSjsCtAdjPoint2d", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }

            global::System.Collections.Generic.List<global::GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint2> result =
                new global::System.Collections.Generic.List<
                    global::GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint2>();
            // The value is taken while on StartArray; the check after the fill compares against
            // it.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw err.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // Entries are added in element order, with null placeholders where elements were null
            // or unrecognised.
            FillAdjustPoint2DList(reader, result, err);
            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Each object is read by ReadAdjPoint2d; null and unknown elements take null slots, so [
        /// {…}, 1, {…} ] gives a point, null and a point.
        /// </summary>
        private static void FillAdjustPoint2DList(
            NewUp.JsonReader reader,
            global::System.Collections.Generic.List<global::GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint2> list,
            UnknownValueHandler err)
        {
            do
            {
                global::GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint2 item;
                switch (reader.TokenType)
                {
                    case NewUp.JsonToken.StartObject:
                        item = ReadAdjPoint2d(reader, err);
                        break;

                    case NewUp.JsonToken.Null:
                        item = null;
                        break;

                    case NewUp.JsonToken.EndArray:
                        // End of array
                        return;

                    // The handler deals with the unexpected element and the loop continues with
                    // the next token.
                    default:
                        err.SkipUnknownValue(
                            "IReadOnlyListOfSjsCtAdjPoint2d", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                list.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of connection site objects into DataLabel values via
        /// FillConnectionSiteList. It returns null when the value is not an array and an empty list
        /// for [].
        /// </summary>
        private static global::System.Collections.Generic.IReadOnlyList<global::GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabel> ReadConnectionSiteList2(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None && !reader.Read())
            {
                throw err.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (reader.TokenType != NewUp.JsonToken.StartArray)
            {
                err.SkipUnknownValue(
                    "IReadOnlyListOfSjsCtConnectionSite", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }

            global::System.Collections.Generic.List<global::GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabel> result =
                new global::System.Collections.Generic.List<
                    global::GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabel>();
            // Depth of the opening bracket, checked again once the fill stops on the closing
            // bracket.
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw err.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // On return the reader should be on EndArray; the check below rejects any other depth.
            FillConnectionSiteList(reader, result, err);
            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Walks the connection site elements from the current token, one entry per element.
        /// Objects are read by ReadConnectionSite, and null or unknown elements are stored as null.
        /// </summary>
        private static void FillConnectionSiteList(
            NewUp.JsonReader reader,
            global::System.Collections.Generic.List<global::GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabel> list,
            UnknownValueHandler err)
        {
            do
            {
                global::GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabel item;
                switch (reader.TokenType)
                {
                    case NewUp.JsonToken.StartObject:
                        item = ReadConnectionSite(reader, err);
                        break;

                    case NewUp.JsonToken.Null:
                        item = null;
                        break;

                    // The closing bracket ends the array without adding an entry.
                    case NewUp.JsonToken.EndArray:
                        // End of array
                        return;

                    default:
                        err.SkipUnknownValue(
                            "IReadOnlyListOfSjsCtConnectionSite", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }

                list.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a value that may be a JSON integer or a string and returns a new IntegerValue in
        /// every case. An integer sets LongValue, a string sets TextValue, and null or unknown
        /// tokens leave both unset. Example: 42 gives LongValue 42 with TextValue untouched.
        /// </summary>
        private static IntegerValue ReadIntegerValue(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            // Unlike the list readers, the result of this Read is not checked, so no truncation
            // exception is raised here; whatever token is current then goes through the switch.
            if (reader.TokenType == NewUp.JsonToken.None)
            {
                reader.Read();
            }

            // For scalar tokens the depth does not change, so the later comparison mainly guards
            // the handler's skip of an object or array.
            int depth = reader.Depth;
            IntegerValue result = new IntegerValue();
            switch (reader.TokenType)
            {
                case NewUp.JsonToken.Integer:
                    // reader.Value is converted to a 64-bit integer.
                    result.LongValue = global::System.Convert.ToInt64(reader.Value);
                    break;

                case NewUp.JsonToken.String:
                    // Strings are stored as text after passing through the converter parameterised
                    // with XmlEntityEscaper, not parsed into LongValue even when they hold digits.
                    result.TextValue = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
                    break;

                // A JSON null still yields a non-null IntegerValue, with neither field set.
                case NewUp.JsonToken.Null:
                    break;

                // Objects, arrays, floats and booleans are handed to the handler with
                // JTokenDiscriminatorMarker, because none of them matches any of the accepted
                // shapes.
                default:
                    err.SkipUnknownValue(
                        "SjsInteger", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            // If the handler skipped an object or array, it must leave the reader on that value's
            // last token at the starting depth; otherwise this throws.
            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Accepts either one string value object or an array of them. An object sets SingleItem
        /// through ReadStrVal and an array sets ItemList through ReadStrValList, so at most one of
        /// the two is filled. Null or unknown tokens leave both unset but still return a
        /// DataPointList.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.DataPointList ReadStringValueOrArray(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None)
            {
                reader.Read();
            }

            // On StartObject or StartArray this is the opening token's depth; the nested reader
            // must finish on the matching closing token at the same depth.
            int depth = reader.Depth;
            GrapeCity.Documents.Excel.AutoIo.Chart.DataPointList result = new GrapeCity.Documents.Excel.AutoIo.Chart.DataPointList();
            switch (reader.TokenType)
            {
                case NewUp.JsonToken.StartObject:
                    result.SingleItem = ReadStrVal(reader, err);
                    break;

                case NewUp.JsonToken.StartArray:
                    // ReadStrValList is expected to leave the reader on the array's EndArray,
                    // which keeps the depth equal.
                    result.ItemList = ReadStrValList(reader, err);
                    break;

                case NewUp.JsonToken.Null:
                    break;

                // A bare string or number is not accepted here and goes to the handler.
                default:
                    err.SkipUnknownValue(
                        "SjsCtStrValOrArray", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Accepts one extension object or an array of them, filling SingleItem or ItemList
        /// respectively. A null or unknown value returns an ExtensionItemList with neither set.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ExtensionItemList ReadExtensionOrArray(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None)
            {
                reader.Read();
            }

            // Compared after the nested read to confirm the reader stopped on the closing brace or
            // bracket of this value.
            int depth = reader.Depth;
            GrapeCity.Documents.Excel.AutoIo.Chart.ExtensionItemList result = new GrapeCity.Documents.Excel.AutoIo.Chart.ExtensionItemList();
            switch (reader.TokenType)
            {
                case NewUp.JsonToken.StartObject:
                    result.SingleItem = ReadExtensionEntry(reader, err);
                    break;

                case NewUp.JsonToken.StartArray:
                    // The array form is read as a whole by ReadExtensionList, which receives the
                    // reader still on StartArray.
                    result.ItemList = ReadExtensionList(reader, err);
                    break;

                case NewUp.JsonToken.Null:
                    break;

                default:
                    err.SkipUnknownValue(
                        "SjsCtExtensionOrArray", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Accepts either an array of text paragraphs, stored in ItemList, or a single paragraph
        /// object, stored in SingleItem. The array case is tested first here, but only the token
        /// type matters, so the order of cases has no effect.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.StyleCollection ReadTextParagraphsValue(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None)
            {
                reader.Read();
            }

            // Taken before delegating; both nested readers must return to this depth.
            int depth = reader.Depth;

            GrapeCity.Documents.Excel.AutoIo.Drawing.StyleCollection result =
                new GrapeCity.Documents.Excel.AutoIo.Drawing.StyleCollection();

            switch (reader.TokenType)
            {
                case NewUp.JsonToken.StartArray:
                    result.ItemList = ReadTextParagraphList(reader, err);
                    break;

                case NewUp.JsonToken.StartObject:
                    result.SingleItem = ReadTextParagraph(reader, err);
                    break;

                // A JSON null leaves both ItemList and SingleItem unset on the returned
                // StyleCollection.
                case NewUp.JsonToken.Null:
                    break;

                // Strings or numbers are not paragraph shapes and are passed to the handler.
                default:
                    err.SkipUnknownValue(
                        "SjsCtTextParagraphs", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Accepts either an object, read by ReadByRefString into Run, or a plain string, stored in
        /// Position after the XmlEntityEscaper conversion. Exactly one of the two is set for those
        /// shapes, and neither is set for null or unknown tokens.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.GradientStop2 ReadTextRunValue(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None)
            {
                reader.Read();
            }

            // For the string case the depth stays the same; for the object case ReadByRefString
            // must end on the object's EndObject.
            int depth = reader.Depth;
            GrapeCity.Documents.Excel.AutoIo.Drawing.GradientStop2 result = new GrapeCity.Documents.Excel.AutoIo.Drawing.GradientStop2();
            switch (reader.TokenType)
            {
                case NewUp.JsonToken.StartObject:
                    result.Run = ReadByRefString(reader, err);
                    break;

                case NewUp.JsonToken.String:
                    // The converted string goes to Position; Run stays unset in this case.
                    result.Position = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
                    break;

                case NewUp.JsonToken.Null:
                    break;

                // Numbers, booleans and arrays fall through to the handler with
                // JTokenDiscriminatorMarker.
                default:
                    err.SkipUnknownValue(
                        "SjsTextRunString", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Reads a percentage given either as a number or as text. Integer and float tokens both
        /// fill DoubleValue, so 25 and 25.0 give the same result, while a string fills TextValue
        /// without any numeric parsing.
        /// </summary>
        private static PercentValue ReadPercentageValue(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None)
            {
                reader.Read();
            }

            // Scalars do not change depth; the check matters only when the handler skipped an
            // object or array.
            int depth = reader.Depth;
            PercentValue result = new PercentValue();
            switch (reader.TokenType)
            {
                case NewUp.JsonToken.Integer:
                case NewUp.JsonToken.Float:
                    // Json.NET gives integer tokens as a long and float tokens as a double; both
                    // are widened to double here.
                    result.DoubleValue = global::System.Convert.ToDouble(reader.Value);
                    break;

                case NewUp.JsonToken.String:
                    // A string is stored as text even if it holds digits; DoubleValue stays unset.
                    result.TextValue = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
                    break;

                case NewUp.JsonToken.Null:
                    break;

                // Objects, arrays and booleans are not accepted as percentages and go to the
                // handler.
                default:
                    err.SkipUnknownValue(
                        "SjsStPercentage", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Accepts an object or an array and fills one SpacingInfo property from reader methods in
        /// other classes. An object is read by DrawingJsonReader2.ReadDuotone into TabStops, and an
        /// array by DrawingJsonReader.ReadColorChoices into Paragraphs.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.SpacingInfo ReadDuotoneValue(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None)
            {
                reader.Read();
            }

            // Depth of the opening token; whichever reader is called must return the reader to the
            // matching closing token.
            int depth = reader.Depth;

            GrapeCity.Documents.Excel.AutoIo.Drawing.SpacingInfo result =
                new GrapeCity.Documents.Excel.AutoIo.Drawing.SpacingInfo();

            switch (reader.TokenType)
            {
                case NewUp.JsonToken.StartObject:
                    result.TabStops = DrawingJsonReader2.ReadDuotone(reader, err);
                    break;

                case NewUp.JsonToken.StartArray:
                    result.Paragraphs = DrawingJsonReader.ReadColorChoices(reader, err);
                    break;

                // A null value returns a SpacingInfo with neither property set.
                case NewUp.JsonToken.Null:
                    break;

                // Scalar values have no matching branch and are passed to the handler.
                default:
                    err.SkipUnknownValue(
                        "SjsDuotone", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Accepts one extension object, stored in Current by
        /// DrawingJsonReader.ReadOfficeArtExtension, or an array stored in Items by
        /// DrawingJsonReader2.ReadOfficeArtExtensions. Null and unknown tokens leave both
        /// properties unset.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.OptionList ReadOfficeArtExtensionValue(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None)
            {
                reader.Read();
            }

            // The nested readers are expected to finish at this depth, on the value's closing
            // token.
            int depth = reader.Depth;

            GrapeCity.Documents.Excel.AutoIo.Drawing.OptionList result =
                new GrapeCity.Documents.Excel.AutoIo.Drawing.OptionList();

            switch (reader.TokenType)
            {
                case NewUp.JsonToken.StartObject:
                    result.Current = DrawingJsonReader.ReadOfficeArtExtension(reader, err);
                    break;

                case NewUp.JsonToken.StartArray:
                    result.Items = DrawingJsonReader2.ReadOfficeArtExtensions(reader, err);
                    break;

                case NewUp.JsonToken.Null:
                    break;

                // A string or number in this position goes to the handler and the returned
                // OptionList stays empty.
                default:
                    err.SkipUnknownValue(
                        "SjsEgOfficeArtExtension", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Reads a number given as a JSON number or as text. Integer and float tokens become
        /// DoubleValue, so 3 gives 3.0, while strings become TextValue after the XmlEntityEscaper
        /// conversion. It returns a new DoubleOrTextValue even for null.
        /// </summary>
        private static DoubleOrTextValue ReadNumberValue(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None)
            {
                reader.Read();
            }

            // Scalar tokens leave the depth unchanged, so the check guards only the handler's skip
            // of a compound value.
            int depth = reader.Depth;
            DoubleOrTextValue result = new DoubleOrTextValue();
            switch (reader.TokenType)
            {
                case NewUp.JsonToken.Integer:
                case NewUp.JsonToken.Float:
                    result.DoubleValue = global::System.Convert.ToDouble(reader.Value);
                    break;

                case NewUp.JsonToken.String:
                    // The text form is kept apart from DoubleValue; no attempt is made to parse
                    // it.
                    result.TextValue = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
                    break;

                case NewUp.JsonToken.Null:
                    break;

                default:
                    err.SkipUnknownValue(
                        "SjsNumber", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Accepts either an object, read by ReadColorTransformObject into Root, or an array, read
        /// by DrawingJsonReader.ReadEffects into Children. Only one of the two is set for a given
        /// value.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeGroup ReadEffectContainerValue(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None)
            {
                reader.Read();
            }

            // Recorded on the opening brace or bracket; the delegated reader must end on its
            // partner.
            int depth = reader.Depth;

            GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeGroup result =
                new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeGroup();

            switch (reader.TokenType)
            {
                case NewUp.JsonToken.StartObject:
                    result.Root = ReadColorTransformObject(reader, err);
                    break;

                case NewUp.JsonToken.StartArray:
                    result.Children = DrawingJsonReader.ReadEffects(reader, err);
                    break;

                case NewUp.JsonToken.Null:
                    break;

                // Scalars are not effect containers and are passed to the handler.
                default:
                    err.SkipUnknownValue(
                        "SjsCtEffectContainer", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Accepts three shapes: an integer fills Value, a string fills Text after the
        /// XmlEntityEscaper conversion, and an object read by ReadPositiveFixedAngle fills
        /// Reference. A null or unknown token returns an IntValueSource with none of them set.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.IntValueSource ReadFixedAngleValue(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None)
            {
                reader.Read();
            }

            // For the object case this is the StartObject depth, which ReadPositiveFixedAngle must
            // return to.
            int depth = reader.Depth;

            GrapeCity.Documents.Excel.AutoIo.Drawing.IntValueSource result =
                new GrapeCity.Documents.Excel.AutoIo.Drawing.IntValueSource();

            switch (reader.TokenType)
            {
                case NewUp.JsonToken.Integer:
                    // Convert.ToInt32 narrows the token's value to 32 bits; 5400000 fits, but an
                    // integer outside the Int32 range makes Convert throw an OverflowException
                    // rather than clamp.
                    result.Value = global::System.Convert.ToInt32(reader.Value);
                    break;

                case NewUp.JsonToken.String:
                    result.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
                    break;

                // The object form is delegated as a whole, so nested properties are never
                // inspected here.
                case NewUp.JsonToken.StartObject:
                    result.Reference = ReadPositiveFixedAngle(reader, err);
                    break;

                case NewUp.JsonToken.Null:
                    break;

                // Floats, booleans and arrays match none of the three shapes and are passed to the
                // handler.
                default:
                    err.SkipUnknownValue(
                        "SjsInt32StringCtPositiveFixedAngle", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Accepts three shapes: a number (integer or float) fills Value as a double, a string
        /// fills Text, and an object read by ReadPercentage fills Reference. Example: 50 gives
        /// Value 50.0 with Text and Reference unset.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.DoubleValueSource ReadPercentageOrNumber(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None)
            {
                reader.Read();
            }

            // Compared after the switch; ReadPercentage must end on the object's EndObject for the
            // depths to match.
            int depth = reader.Depth;

            GrapeCity.Documents.Excel.AutoIo.Drawing.DoubleValueSource result =
                new GrapeCity.Documents.Excel.AutoIo.Drawing.DoubleValueSource();

            switch (reader.TokenType)
            {
                case NewUp.JsonToken.Integer:
                case NewUp.JsonToken.Float:
                    // Integer and float tokens share this branch, so no separate integer storage
                    // exists for this value.
                    result.Value = global::System.Convert.ToDouble(reader.Value);
                    break;

                case NewUp.JsonToken.String:
                    result.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(global::System.Convert.ToString(reader.Value));
                    break;

                case NewUp.JsonToken.StartObject:
                    result.Reference = ReadPercentage(reader, err);
                    break;

                case NewUp.JsonToken.Null:
                    break;

                // Arrays and booleans do not match and go to the handler.
                default:
                    err.SkipUnknownValue(
                        "SjsDoubleStringCtPercentage", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Accepts one area chart object or an array of them, setting SingleItem through
        /// ReadAreaChart or ItemList through ReadAreaChartArray. At most one is filled, and a null
        /// value returns an AreaChartCollection with both unset.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.AreaChartCollection ReadAreaChartOrArray(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None)
            {
                reader.Read();
            }

            // The delegated reader must leave the reader on the closing token at this same depth.
            int depth = reader.Depth;

            GrapeCity.Documents.Excel.AutoIo.Chart.AreaChartCollection result =
                new GrapeCity.Documents.Excel.AutoIo.Chart.AreaChartCollection();

            switch (reader.TokenType)
            {
                case NewUp.JsonToken.StartObject:
                    result.SingleItem = ReadAreaChart(reader, err);
                    break;

                case NewUp.JsonToken.StartArray:
                    result.ItemList = ReadAreaChartArray(reader, err);
                    break;

                case NewUp.JsonToken.Null:
                    break;

                // A scalar where a chart was expected is skipped through the handler.
                default:
                    err.SkipUnknownValue(
                        "SjsCtAreaChartOrArray", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Accepts an array of bar charts, stored in Items by ReadBarChartArray, or a single bar
        /// chart object, stored in Head by ReadBarChart4. The array case is listed first, but only
        /// the token type decides which property is set.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.SeriesCollection ReadBarChartOrArray(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None)
            {
                reader.Read();
            }

            // Recorded on the opening token and checked once the nested reader has finished.
            int depth = reader.Depth;

            GrapeCity.Documents.Excel.AutoIo.Chart.SeriesCollection result =
                new GrapeCity.Documents.Excel.AutoIo.Chart.SeriesCollection();

            switch (reader.TokenType)
            {
                case NewUp.JsonToken.StartArray:
                    result.Items = ReadBarChartArray(reader, err);
                    break;

                case NewUp.JsonToken.StartObject:
                    result.Head = ReadBarChart4(reader, err);
                    break;

                // A null value leaves both Items and Head unset on the returned SeriesCollection.
                case NewUp.JsonToken.Null:
                    break;

                default:
                    err.SkipUnknownValue(
                        "SjsCtBarCharts", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Accepts one line chart object, read by ReadLineChart2 into SingleItem, or an array, read
        /// by ReadLineChartArray into ItemList. A null or unknown value returns a
        /// LineChartCollection with neither set.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.LineChartCollection ReadLineChartOrArray(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None)
            {
                reader.Read();
            }

            // Both nested readers are expected to finish at this depth, on the value's closing
            // token.
            int depth = reader.Depth;

            GrapeCity.Documents.Excel.AutoIo.Chart.LineChartCollection result =
                new GrapeCity.Documents.Excel.AutoIo.Chart.LineChartCollection();

            switch (reader.TokenType)
            {
                case NewUp.JsonToken.StartObject:
                    result.SingleItem = ReadLineChart2(reader, err);
                    break;

                case NewUp.JsonToken.StartArray:
                    result.ItemList = ReadLineChartArray(reader, err);
                    break;

                case NewUp.JsonToken.Null:
                    break;

                // Scalars in this position are passed to the handler with
                // JTokenDiscriminatorMarker.
                default:
                    err.SkipUnknownValue(
                        "SjsCtLineChartOrArray", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Accepts one stock chart object, read by ReadStockChart2 into SingleItem, or an array,
        /// read by ReadStockChartArray into ItemList. At most one of the two is set.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.StockChartCollection ReadStockChartOrArray(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None)
            {
                reader.Read();
            }

            // The StartObject or StartArray depth, compared once the delegated reader returns.
            int depth = reader.Depth;

            GrapeCity.Documents.Excel.AutoIo.Chart.StockChartCollection result =
                new GrapeCity.Documents.Excel.AutoIo.Chart.StockChartCollection();

            switch (reader.TokenType)
            {
                case NewUp.JsonToken.StartObject:
                    result.SingleItem = ReadStockChart2(reader, err);
                    break;

                case NewUp.JsonToken.StartArray:
                    result.ItemList = ReadStockChartArray(reader, err);
                    break;

                case NewUp.JsonToken.Null:
                    break;

                // Anything other than an object, an array or null goes to the handler.
                default:
                    err.SkipUnknownValue(
                        "SjsCtStockChartOrArray", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Accepts one scatter chart object, read by ReadScatterChart2 into SingleItem, or an
        /// array, read by ReadScatterChartArray into ItemList. A null value returns a
        /// ScatterChartCollection with both unset.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ScatterChartCollection ReadScatterChartOrArray(NewUp.JsonReader reader, UnknownValueHandler err)
        {
            if (reader.TokenType == NewUp.JsonToken.None)
            {
                reader.Read();
            }

            // The nested reader must finish on the matching closing token at this depth, or the
            // check below throws.
            int depth = reader.Depth;

            GrapeCity.Documents.Excel.AutoIo.Chart.ScatterChartCollection result =
                new GrapeCity.Documents.Excel.AutoIo.Chart.ScatterChartCollection();

            switch (reader.TokenType)
            {
                case NewUp.JsonToken.StartObject:
                    result.SingleItem = ReadScatterChart2(reader, err);
                    break;

                case NewUp.JsonToken.StartArray:
                    result.ItemList = ReadScatterChartArray(reader, err);
                    break;

                case NewUp.JsonToken.Null:
                    break;

                // Strings, numbers and booleans are skipped through the handler, and the returned
                // collection stays empty.
                default:
                    err.SkipUnknownValue(
                        "SjsCtScatterChartOrArray", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw err.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }
    }
}
