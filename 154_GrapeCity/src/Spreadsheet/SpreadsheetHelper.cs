/*
 * Shared helpers for the spreadsheet engine. They cover period start dates, splitting and merging
 * cell rectangles, runs of visible rows or columns, filling gaps in forecast series, finding
 * column breaks in fixed-width text, resolving defined names, and working out scroll targets. The
 * methods do not call each other, apart from the private helpers behind interpolation and text
 * splitting. The only static state is one HttpClient, built once by the static constructor. The
 * methods that borrow the calc engine's evaluation context either restore its error afterwards or
 * enter and exit it in pairs, so the surrounding calculation still sees its own state.
 */
using GrapeCity.CalcEngine;
using GrapeCity.CalcEngine.BuiltInFunctions;
using GrapeCity.CalcEngine.Forecast;
using GrapeCity.Spreadsheet.Slicers;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;

namespace GrapeCity.Spreadsheet
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class SpreadsheetHelper
    {
        #region const
        internal const string DsDocLicenseKey = "<license-key>";
        internal static CultureInfo InvariantCultureInfo = System.Globalization.CultureInfo.InvariantCulture;
        internal const int DEFAULT_COLUMN_WIDTH = 60;
        internal const int STRING_LIMITATION = 32767;
        private const int LCID_JAPANESE = 1041;

        #endregion

        /// <summary>
        /// Runs once, before the first use of any static member, so every caller shares the single
        /// client stored below.
        /// </summary>
        static SpreadsheetHelper()
        {
            // net48 has no SocketsHttpHandler (nor its HTTP/2 and HTTP/3 connection options): the
            // framework's HttpClientHandler does the requests.
            var handler = new HttpClientHandler();
            // Create an HttpClient that uses the handler
            HttpClient = new HttpClient(handler);
        }

        /// <summary>
        /// Readonly, and assigned only in the static constructor, so the same instance is reused
        /// for the life of the process.
        /// </summary>
        internal static readonly HttpClient HttpClient;

        /// <summary>
        /// Steps back one day at a time from today's weekday until it reaches the current culture's
        /// first day of the week. For example, a Wednesday in a culture that starts on Sunday gives
        /// count -3. A Sunday in a culture that starts on Monday walks through six days and gives
        /// -6. The result depends on the thread's current culture.
        /// </summary>
        internal static DateTime GetFirstDateOfWeek(DateTime today)
        {
            var day = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            var day1 = today.DayOfWeek;
            if (day1 != day)
            {
                var count = 0;
                do
                {
                    count--;
                    // The DayOfWeek enum runs from Sunday = 0 to Saturday = 6, so stepping back
                    // from Sunday must wrap to Saturday by hand.
                    if (day1 == 0)
                    {
                        day1 = DayOfWeek.Saturday;
                    }
                    else
                    {
                        day1 = day1 - 1;
                    }
                } while (day1 != day);
                // AddDays keeps today's time of day, unlike the month, quarter and year helpers
                // below, which all return midnight.
                return today.AddDays(count);
            }
            return today;
        }

        /// <summary>
        /// Only the name and its formula are supplied; every other argument to CreateInternal is
        /// null or zero.
        /// </summary>
        public static IName CreateDefinedName(Workbook workbook, string name, string refersTo)
        {
            return workbook._names.CreateInternal(name, refersTo, null, null, 0, 0, null);
        }

        internal static DateTime GetFirstDateOfMonth(DateTime today)
        {
            return new DateTime(today.Year, today.Month, 1);
        }

        internal static DateTime GetFirstDateOfQuarter(DateTime today)
        {
            // Integer division maps each month to the first month of its quarter: August gives (8
            // - 1) / 3 * 3 + 1 = 7, so the result is July 1.
            return new DateTime(today.Year, (today.Month - 1) / 3 * 3 + 1, 1);
        }

        internal static DateTime GetFirstDateOfYear(DateTime today)
        {
            return new DateTime(today.Year, 1, 1);
        }

        /// <summary>
        /// Sums each range's area on its own, so a cell covered by two overlapping ranges is
        /// counted twice.
        /// </summary>
        internal static int CountCells(Reference[] ranges)
        {
            int num = 0;
            for (int i = 0; i < ranges.Length; i++)
            {
                num += ranges[i].RowCount * ranges[i].ColumnCount;
            }

            return num;
        }

        /// <summary>
        /// Appends the parts of range that lie outside intersectedRange, which should lie inside
        /// range, as up to four rectangles. The top and bottom bands span range's full width; the
        /// left and right bands cover only the intersected rows. Example: range rows 0-9 by columns
        /// 0-9 with the intersection at rows 3-5, columns 2-4 gives (0,0)-(2,9), (3,0)-(5,1),
        /// (3,5)-(5,9) and (6,0)-(9,9). newRanges is appended to and never cleared.
        /// </summary>
        internal static void SplitRange(ref RangeReference range, ref RangeReference intersectedRange, ref DynamicArray<RangeReference> newRanges)
        {
            if (range.Row < intersectedRange.Row)
            {
                newRanges.Add(new RangeReference(range.Row, range.Column, intersectedRange.Row - 1, range.Column2));
            }

            if (range.Column < intersectedRange.Column)
            {
                newRanges.Add(new RangeReference(intersectedRange.Row, range.Column, intersectedRange.Row2, intersectedRange.Column - 1));
            }

            if (range.Column2 > intersectedRange.Column2)
            {
                newRanges.Add(new RangeReference(intersectedRange.Row, intersectedRange.Column2 + 1, intersectedRange.Row2, range.Column2));
            }

            if (range.Row2 > intersectedRange.Row2)
            {
                newRanges.Add(new RangeReference(intersectedRange.Row2 + 1, range.Column, range.Row2, range.Column2));
            }
        }

        /// <summary>
        /// The same four-band split as the RangeReference overload, written for Reference values.
        /// </summary>
        internal static void SplitRange(ref Reference range, ref Reference intersectedRange, ref DynamicArray<Reference> newRanges)
        {
            if (range.Row < intersectedRange.Row)
            {
                newRanges.Add(new Reference(range.Row, range.Column, intersectedRange.Row - 1, range.Column2));
            }

            if (range.Column < intersectedRange.Column)
            {
                newRanges.Add(new Reference(intersectedRange.Row, range.Column, intersectedRange.Row2, intersectedRange.Column - 1));
            }

            if (range.Column2 > intersectedRange.Column2)
            {
                newRanges.Add(new Reference(intersectedRange.Row, intersectedRange.Column2 + 1, intersectedRange.Row2, range.Column2));
            }

            if (range.Row2 > intersectedRange.Row2)
            {
                newRanges.Add(new Reference(intersectedRange.Row2 + 1, range.Column, range.Row2, range.Column2));
            }
        }

        /// <summary>
        /// Merges two blocks of the same size, rowCount by columnCount, at (row, column) and
        /// (toRow, toColumn). Example: row 2 and toRow 5 in the same column with rowCount 3 satisfy
        /// 5 &lt;= 5 and 2 &lt;= 8, so the merged block covers rows 2 to 7. When the columns match,
        /// only vertical merging is tried.
        /// </summary>
        internal static bool CombineRectangle(int row, int column, int toRow, int toColumn, int rowCount, int columnCount, out Reference combinedRef)
        {
            if (column == toColumn)
            {
                // The blocks touch or overlap when each start is no later than the row just after
                // the other block's last row; adjacent blocks count as well, since toRow may equal row + rowCount.
                if (toRow <= row + rowCount && row <= toRow + rowCount)
                {
                    var newRow = Math.Min(row, toRow);
                    var newRow2 = Math.Max(row, toRow) + rowCount - 1;
                    combinedRef = new Reference(newRow, column, newRow2, column + columnCount - 1);
                    return true;
                }
            }
            else
            {
                // For a horizontal merge the blocks must share their top row, and the start
                // columns must be at most columnCount apart.
                if (row == toRow && toColumn <= column + columnCount && column <= toColumn + columnCount)
                {
                    var newColumn = Math.Min(column, toColumn);
                    var newColumn2 = Math.Max(column, toColumn) + columnCount - 1;
                    combinedRef = new Reference(row, newColumn, row + rowCount - 1, newColumn2);
                    return true;
                }
            }

            // On failure the out value is Reference.Empty, so callers can rely on the bool alone.
            combinedRef = Reference.Empty;
            return false;
        }

        internal static WorksheetReference CombineReferences(WorksheetReference[] references, ref Direction direction)
        {
            return CombineReferences(references.Length, ref direction, (index) => references[index]);
        }

        /// <summary>
        /// Folds the references into one union, in order. An empty union ends the loop, and it
        /// arises from a sheet mismatch, a piece that is not adjacent, or a leading empty entry.
        /// The direction chosen by the first adjacent pair is written back through ref, and every
        /// later piece must extend the union the same way.
        /// </summary>
        internal static WorksheetReference CombineReferences(int count, ref Direction direction, Func<int, WorksheetReference> GetRef)
        {
            var unionRef = WorksheetReference.Empty;
            for (int i = 0; i < count; i++)
            {
                var dataRef = GetRef(i);
                unionRef = CombineReferences(unionRef, dataRef, ref direction);
                if (unionRef.IsEmpty)
                {
                    break;
                }
            }
            return unionRef;
        }

        /// <summary>
        /// An empty dataRef leaves the union unchanged, and an empty union adopts dataRef as is.
        /// Otherwise dataRef must sit directly against the union on the side given by direction,
        /// with the same span on the other axis.
        /// </summary>
        internal static WorksheetReference CombineReferences(WorksheetReference unionRef, WorksheetReference dataRef, ref Direction direction)
        {
            if (dataRef.IsEmpty)
            {
                return unionRef;
            }

            if (unionRef.IsEmpty)
            {
                return dataRef;
            }

            // References on different worksheets can never combine, and the empty result ends the
            // caller's fold.
            if (unionRef.WorksheetInternal != dataRef.WorksheetInternal)
            {
                return WorksheetReference.Empty;
            }

            switch (direction)
            {
                case Direction.Left:
                    if ((unionRef.Row == dataRef.Row) && (unionRef.Row2 == dataRef.Row2) && (unionRef.Column == dataRef.Column2 + 1))
                    {
                        // Union widens unionRef's range to cover dataRef; the adjacency test above
                        // guarantees the result is still one rectangle.
                        unionRef._range.Union(ref dataRef._range);
                        return unionRef;
                    }
                    break;
                case Direction.Right:
                    if ((unionRef.Row == dataRef.Row) && (unionRef.Row2 == dataRef.Row2) && (unionRef.Column2 + 1 == dataRef.Column))
                    {
                        unionRef._range.Union(ref dataRef._range);
                        return unionRef;
                    }
                    break;
                case Direction.Down:
                    if ((unionRef.Column == dataRef.Column) && (unionRef.Column2 == dataRef.Column2) && (unionRef.Row2 + 1 == dataRef.Row))
                    {
                        unionRef._range.Union(ref dataRef._range);
                        return unionRef;
                    }
                    break;
                case Direction.Up:
                    if ((unionRef.Column == dataRef.Column) && (unionRef.Column2 == dataRef.Column2) && (unionRef.Row == dataRef.Row2 + 1))
                    {
                        unionRef._range.Union(ref dataRef._range);
                        return unionRef;
                    }
                    break;
                // No direction is fixed yet, so this case picks one. Example: a union of rows 0-2
                // in column 0 and data of rows 0-2 in column 1 satisfy Column2 + 1 == Column, so
                // the direction becomes Right. The recursive call then lets that case perform the
                // union, and the direction chosen here is reported back to the caller.
                default:
                    if ((unionRef.Row == dataRef.Row) && (unionRef.Row2 == dataRef.Row2))
                    {
                        if (unionRef.Column2 + 1 == dataRef.Column)
                        {
                            direction = Direction.Right;
                            return CombineReferences(unionRef, dataRef, ref direction);
                        }
                        else if (unionRef.Column == dataRef.Column2 + 1)
                        {
                            direction = Direction.Left;
                            return CombineReferences(unionRef, dataRef, ref direction);
                        }
                    }
                    else if ((unionRef.Column == dataRef.Column) && (unionRef.Column2 == dataRef.Column2))
                    {
                        if (unionRef.Row2 + 1 == dataRef.Row)
                        {
                            direction = Direction.Down;
                            return CombineReferences(unionRef, dataRef, ref direction);
                        }
                        else if (unionRef.Row == dataRef.Row2 + 1)
                        {
                            direction = Direction.Up;
                            return CombineReferences(unionRef, dataRef, ref direction);
                        }
                    }
                    break;
            }
            // Reached when the pieces do not touch, their extents differ, or dataRef lies against
            // the fixed direction.
            return WorksheetReference.Empty;
        }

        /// <summary>
        /// Boolean values return directly. Anything else is converted through the evaluation
        /// context, with the context's error saved first.
        /// </summary>
        internal static bool GetLogical(this PrimitiveValue resultValue, Worksheet worksheet)
        {
            if (resultValue._valueType == GrapeCity.CalcEngine.ValueType.Boolean)
                return resultValue._boolean;

            var context = worksheet._workbookSet._calcEngine._evaluationContext;
            var oldError = context._calcError;
            var result = resultValue.GetLogical(context);
            // Restoring the saved error keeps a failed conversion from changing the error state of
            // the calculation in progress.
            context.SetErrorDirect(oldError);
            return result;
        }

        /// <summary>
        /// A tick is 100 ns, or 1E-07 s, and a day has 86400 s, so the result is a fraction of a
        /// day. One hour is 36,000,000,000 ticks, which gives 3600 / 86400 = 0.041666... after
        /// rounding to 15 decimal places, with midpoints rounded away from zero.
        /// </summary>
        internal static double ToTimeSpanNumber(this long ticks)
        {
            return Math.Round(ticks * (1E-07 / (24 * 3600)), 15, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Keeps only the time-of-day part of date; the date itself is dropped.
        /// </summary>
        internal static TimeSpan ToTime(DateTime date)
        {
            return TimeSpan.FromDays(date.TimeOfDay.TotalDays);
        }

        /// <summary>
        /// Only a FileStream exposes a path; every other stream type, and null, gives null.
        /// </summary>
        internal static string GetFilePathFromStream(Stream s)
        {
            if (s is FileStream)
            {
                return (s as FileStream).Name;
            }
            return null;
        }

        /// <summary>
        /// Tells whether any slicer cache is bound to a table found by the tables query over the
        /// given cells.
        /// </summary>
        public static bool ContainsSlicer(Worksheet worksheet, int row, int column, int row2, int column2)
        {
            // A negative row means whole columns, so the rows are widened to the full sheet; a
            // negative column does the same for whole rows.
            if (row < 0)
            {
                row = 0;
                row2 = worksheet.RowCount - 1;
            }
            if (column < 0)
            {
                column = 0;
                column2 = worksheet.ColumnCount - 1;
            }
            var tables = worksheet.Tables.Query(row, column, row2, column2, false);
            if (tables != null)
            {
                var slicerCaches = worksheet._workbook._slicerCaches;
                if (slicerCaches != null)
                {
                    var cacheCount = slicerCaches.Count;
                    if (cacheCount > 0)
                    {
                        for (var i = 0; i < cacheCount; i++)
                        {
                            var cache = slicerCaches[i];
                            // A match requires the cache's ListObject to be one of the queried
                            // table instances.
                            if (Array.IndexOf(tables, cache.ListObject) >= 0)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Treats NaN as an empty point. It fills only interior runs of NaN, drawing straight lines
        /// between the nearest known values, and leaves leading and trailing NaN untouched.
        /// Example: [NaN, 2, NaN, NaN, 8, NaN] becomes [NaN, 2, 4, 6, 8, NaN].
        /// </summary>
        internal static void InterpolateValues(double[] values)
        {
            //https://support.office.com/en-us/article/Forecast-FORECAST-function-50CA49C9-7B33-4F37-AC35-086F2CACA5E2
            //Empty cells or cells with text in the known_x's and known_y's are ignored. (By interpolation algorithm)
            //If either endpoint of the range is empty, it is ignored.
            var length = values.Length;
            var count = length - 1;
            // Trailing empty points are cut off by lowering length to one past the last known
            // value. An all-NaN array ends with count -1 and returns without changes.
            if (double.IsNaN(values[count]))
            {
                do
                {
                    count--;
                }
                while (count >= 0 && double.IsNaN(values[count]));
                length = count + 1;
            }

            // count is now the index of the last known value, so at least three slots must lie at
            // or before it.
            if (count > 1)
            {   // values MUST has at least three points to interpolate. first point and last point may be empty.
                // Leading empty points are skipped, so filling starts after the first known value
                // and every gap filled has a known value before it.
                if (double.IsNaN(values[0]))
                {
                    count = 1;
                    for (; count < length && double.IsNaN(values[count]); count++)
                    {
                        // skip empty point.
                    }
                    if (count >= length)
                    {   // sample has less than 2 points, can not interpolate.
                        return;
                    }
                }
                else
                {
                    count = 1;
                }
                // After this, length is the index of the last known value, so the loop below never
                // reaches past it and every gap has a known value after it.
                length--;
                for (; count < length; count++)
                {
                    if (double.IsNaN(values[count]))
                    {
                        Interpolate(values, count, out int endPos);
                        // Jumps to the known value that closed the gap; the loop's increment then
                        // moves past it.
                        count = endPos;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the nearest known value on each side of startPos and fills positions startPos up
        /// to endPos - 1 along the line joining them. endPos comes back as the index of the
        /// right-hand known value. InterpolateValues only calls this for gaps bounded on both
        /// sides.
        /// </summary>
        private static void Interpolate(double[] values, int startPos, out int endPos)
        {
            double before = double.NaN, after = double.NaN;
            var beforePoints = 0;
            var afterPoints = 0;
            endPos = startPos + 1;
            for (var i = startPos - 1; i >= 0; i--)
            {
                var v = values[i];
                if (!double.IsNaN(v))
                {
                    before = v;
                    beforePoints = startPos - i;
                    break;
                }
            }
            var count = values.Length;
            for (var i = startPos + 1; i < count; i++)
            {
                var v = values[i];
                if (!double.IsNaN(v))
                {
                    after = v;
                    afterPoints = i - startPos;
                    endPos = i;
                    break;
                }
            }

            for (var i = startPos; i < endPos; i++)
            {
                // The slope is the change divided by the total step count from the before point to
                // the after point. With before 2, one step back, and after 8, two steps ahead,
                // index startPos gets 6 / 3 * 1 + 2 = 4.
                values[i] = ((after - before) / (afterPoints + beforePoints)) * (i - startPos + beforePoints) + before;
            }
        }

        /// <summary>
        /// Collects the visible blocks that begin at or before endIndex, reading hiddenBitmap from
        /// index onwards and cutting the last block off at endIndex.
        /// </summary>
        internal static bool GetVisibleBlocks(Worksheet targetWorksheet, int index, int endIndex, IntervalBitmap hiddenBitmap, out DynamicArray<Chunk> visibleBlocks)
        {
            var i = hiddenBitmap.FirstVisibleBlock(true, index, out var visStart, out var visStop);
            visibleBlocks = new DynamicArray<Chunk>(8);
            // The list is already allocated, so even a false result hands back an empty, usable
            // visibleBlocks.
            if (visStart > endIndex)
            {
                return false;
            }

            do
            {
                // The inclusive end is clipped to endIndex, so no chunk extends past the requested
                // range.
                if (visStop >= endIndex)
                {
                    visibleBlocks.Add(new Chunk(visStart, endIndex));
                }
                else
                {
                    visibleBlocks.Add(new Chunk(visStart, visStop));
                }

                i = hiddenBitmap.NextVisibleBlock(i, out visStart, out visStop);
            } while (visStart <= endIndex);

            return true;
        }

        /// <summary>
        /// Gathers count positions starting at index, splitting them into chunks by the boundaries
        /// NextDifferenceVisible reports and never going past maxCount. Example: if the reports are
        /// 2 from start 0, 4 from end 2, and 7 or more from 4, then count 5 gives chunks 0-1 and
        /// 4-6.
        /// </summary>
        internal static bool GetVisibleBlocks(Worksheet targetWorksheet, int index, int count, int maxCount, IntervalBitmap hiddenBitmap, out DynamicArray<Chunk> visibleBlocks)
        {
            var m_layoutManager = targetWorksheet._layoutManager;

            // A hidden starting position is first moved to the next boundary the layout manager
            // reports.
            if (hiddenBitmap.Get(index))
            {
                index = m_layoutManager.NextDifferenceVisible(hiddenBitmap, index);
            }

            var restCount = count;
            var start = index;
            visibleBlocks = new DynamicArray<Chunk>(8);
            while (true)
            {
                var end = m_layoutManager.NextDifferenceVisible(hiddenBitmap, start);
                // A negative report means no further boundary, so the current run is taken to last
                // up to maxCount.
                if (end < 0) end = maxCount;
                var currentCount = end - start;
                if (currentCount >= restCount)
                {
                    break;
                }
                else
                {
                    restCount -= currentCount;
                    var next = m_layoutManager.NextDifferenceVisible(hiddenBitmap, end);
                    // There is no next run inside maxCount, so the request cannot be fully met.
                    // The part collected so far is kept.
                    if (next < 0 || next >= maxCount)
                    {
                        if (start < end)
                        {
                            visibleBlocks.Add(new Chunk(start, end - 1));
                        }
                        // A partial result counts as success only when the workbook allows pasting
                        // beyond the available cells and at least one chunk was gathered.
                        return targetWorksheet.Workbook.Features.PastingExceededValues == PastingExceededValues.Enabled && visibleBlocks._size > 0;
                    }
                    else
                    {
                        visibleBlocks.Add(new Chunk(start, end - 1));
                        start = next;
                    }
                }
            }

            // The final run holds enough positions, so only the first restCount of them are used.
            visibleBlocks.Add(new Chunk(start, start + restCount - 1));
            return true;
        }

        /// <summary>
        /// Unboxes every built-in integer and floating type, plus decimal, to double; long, ulong
        /// and decimal values may lose precision. Null, strings, booleans, chars and anything else
        /// give NaN.
        /// </summary>
        internal static double GetNumericValue(object value)
        {
            if (value is double doubleValue)
            {
                return doubleValue;
            }
            else if (value is int intValue)
            {
                return intValue;
            }
            else if (value is long longValue)
            {
                return longValue;
            }
            else if (value is decimal decimalValue)
            {
                return (double)decimalValue;
            }
            else if (value is float floatValue)
            {
                return floatValue;
            }
            else if (value is sbyte sbyteValue)
            {
                return sbyteValue;
            }
            else if (value is byte byteValue)
            {
                return byteValue;
            }
            else if (value is short shortValue)
            {
                return shortValue;
            }
            else if (value is ushort ushortValue)
            {
                return ushortValue;
            }
            else if (value is uint uintValue)
            {
                return uintValue;
            }
            else if (value is ulong ulongValue)
            {
                return ulongValue;
            }

            return double.NaN;
        }

        /// <summary>
        /// Builds an ETS model from a value range and a timeline range. The error that comes back
        /// is only the one raised by this call.
        /// </summary>
        public static IEtsModel GenerateEtsModel(WorksheetReference valueRange, WorksheetReference timelineRange,
            int dataCompletion, AggregateFunction aggregation, out CalcError error)
        {
            var worksheet = valueRange.WorksheetInternal;
            var context = worksheet.Workbook.EvaluationContext;
            var oldError = context._calcError;
            // The context's error is cleared before the call and the old one is restored after it,
            // so earlier errors neither leak into the result nor get lost.
            context._calcError = CalcError.Null;

            var values = new Value();
            values.SetReference((RangeReference)valueRange.Range, worksheet);

            var timelines = new Value();
            // The timeline reference is bound to its own worksheet, which may differ from the
            // value range's sheet.
            timelines.SetReference((RangeReference)timelineRange.Range, timelineRange.WorksheetInternal);

            Forecast_Ets_SeasonalityFunctionExpression.GetSeasonality(context, values, timelines, dataCompletion, aggregation, out EtsModel model, out _, out _);

            // The model is returned even when an error was raised, so callers should check error
            // first.
            error = context._calcError;
            context._calcError = oldError;

            return model;
        }

        /// <summary>
        /// Finds column break positions in fixed-width text. A position qualifies only when it is
        /// blank in every line that has content, with the area past the end of a shorter line
        /// counting as blank. Example: "ab  cd" and "abc de" share only the blank at index 3, so
        /// the result is [3]. Null means no break was found.
        /// </summary>
        public static int[] SplitTextPosition(string[] texts)
        {
            DynamicArray<IndexSpan> rulers = new DynamicArray<IndexSpan>(0);
            var textsCount = texts.Length;
            var maxTextLength = 0;
            for (int i = 0; i < textsCount; i++)
            {
                // Trailing spaces are removed first, so they never become breaks, and lines left
                // empty are ignored entirely.
                var text = texts[i].TrimEnd();
                var length = text.Length;
                if (length == 0)
                {
                    continue;
                }
                maxTextLength = Math.Max(maxTextLength, length);
                DynamicArray<IndexSpan> currentRulers = new DynamicArray<IndexSpan>(0);
                var j = 0;
                while (j < length)
                {
                    if (text[j] != ' ')
                    {
                        j++;
                        continue;
                    }

                    var start = j;
                    var end = j + 1;
                    while (end < length && text[end] == ' ')
                    {
                        end++;
                    }
                    currentRulers.Add(new IndexSpan(start, end - 1));
                    j = end;
                }

                // The parameterless constructor ends this span at int.MaxValue, so everything past
                // a line's end acts as one open-ended blank run.
                currentRulers.Add(new IndexSpan() { _startIndex = length });
                rulers = UnionSpacePositionRuler(rulers, currentRulers);
            }

            // The shared spans come out in increasing order, and each break lies at the midpoint
            // of its span.
            if (rulers._size > 0)
            {
                var size = rulers._size;
                var positions = new DynamicArray<int>(0);
                for (int i = 0; i < size; i++)
                {
                    var startIndex = rulers._innerArray[i]._startIndex;
                    // A span starting at 0 is leading blank space, and one starting at
                    // maxTextLength is the area past the longest line; neither is a break between
                    // columns.
                    if (startIndex == maxTextLength || startIndex <= 0) continue;
                    positions.Add((rulers._innerArray[i]._startIndex + rulers._innerArray[i]._endIndex) / 2);
                }
                if (positions._size > 0)
                {
                    return positions.ToArray();
                }
            }

            return null;
        }

        /// <summary>
        /// An inclusive span of character indexes, both ends counted.
        /// </summary>
        private struct IndexSpan
        {
            internal int _startIndex;
            internal int _endIndex;

            /// <summary>
            /// Writing new IndexSpan() runs this constructor and gives an open-ended span, while
            /// default(IndexSpan) bypasses it and is [0, 0].
            /// </summary>
            public IndexSpan()
            {
                _startIndex = 0;
                _endIndex = int.MaxValue;
            }

            public IndexSpan(int start, int end)
            {
                _startIndex = start;
                _endIndex = end;
            }

            /// <summary>
            /// The ends are inclusive, so spans that only share one index, such as [1, 2] and [2,
            /// 5], count as intersecting.
            /// </summary>
            internal bool IsIntersect(IndexSpan other)
            {
                return other._startIndex <= this._endIndex && other._endIndex >= this._startIndex;
            }
            /// <summary>
            /// Disjoint spans give default, which is [0, 0]; the caller below only asks after
            /// IsIntersect has returned true.
            /// </summary>
            internal IndexSpan IntersectWith(IndexSpan other)
            {
                if (!IsIntersect(other))
                {
                    return default;
                }
                return new IndexSpan() { _startIndex = Math.Max(this._startIndex, other._startIndex), _endIndex = Math.Min(this._endIndex, other._endIndex) };
            }
        }

        /// <summary>
        /// Returns the overlaps between two ordered span lists, each ending with an open-ended
        /// span. The first line's list is returned as is, because there is nothing to intersect it
        /// with yet. A cursor walks from the smallest start to the larger of the two final starts,
        /// recording each overlap and advancing through a list once the cursor passes its current
        /// span's end.
        /// </summary>
        private static DynamicArray<IndexSpan> UnionSpacePositionRuler(DynamicArray<IndexSpan> a, DynamicArray<IndexSpan> b)
        {
            if (a._size == 0)
            {
                return b;
            }
            DynamicArray<IndexSpan> result = new DynamicArray<IndexSpan>(0);
            int aSize = a._size;
            int bSize = b._size;
            // The walk stops at the start of the later final span, because past it both lists are
            // blank to the end.
            var endIndex = Math.Max(a._innerArray[aSize - 1]._startIndex, b._innerArray[bSize - 1]._startIndex);
            var startIndex = Math.Min(a._innerArray[0]._startIndex, b._innerArray[0]._startIndex);
            var i = 0;
            var j = 0;
            // Example: [2,3],[6,Max] against [3,3],[6,Max] records [3,3], jumps the cursor to 4,
            // moves both lists on, then records [6,Max] and stops.
            while (startIndex < endIndex)
            {
                var aItem = a._innerArray[i];
                var bItem = b._innerArray[j];
                if (aItem.IsIntersect(bItem))
                {
                    result.Add(aItem.IntersectWith(bItem));
                    if (i == aSize - 1 && j == bSize - 1)
                    {
                        break;
                    }
                    // After an overlap, the cursor jumps past the span that ends first, so the
                    // next overlap cannot repeat this one.
                    startIndex = Math.Min(a._innerArray[i]._endIndex, b._innerArray[j]._endIndex) + 1;
                }
                else
                {
                    // With no overlap, the cursor moves one index at a time until one of the
                    // current spans ends behind it.
                    startIndex++;
                }
                // A list moves on only once its current span lies wholly behind the cursor.
                if (startIndex > a._innerArray[i]._endIndex)
                {
                    i++;
                }
                if (startIndex > b._innerArray[j]._endIndex)
                {
                    j++;
                }
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static bool IsJapanese(CultureInfo cultureInfo)
        {
            return cultureInfo.LCID == LCID_JAPANESE;
        }

        /// <summary>
        /// Resolves a defined name to a range and the worksheet it points at. A null name gives an
        /// empty range, and targetWorksheet stays null when the source is not a Worksheet.
        /// </summary>
        internal static RangeReference GetDefinedNameRef(DefinedName definedName, WorkbookBase workbook, Worksheet worksheet, out Worksheet targetWorksheet)
        {
            targetWorksheet = null;
            if (definedName == null)
            {
                return RangeReference.EmptyInternal;
            }

            Expression referExpression = definedName._expression;
            // A constant reference can be read directly without evaluating anything.
            if (referExpression is SourceConstantOperatorExpression sourceConstantOperatorExpression)
            {
                targetWorksheet = sourceConstantOperatorExpression._source as Worksheet;
                var rangeRefInternal = sourceConstantOperatorExpression._rangeRef;
                // References that are not absolute are wrapped to fit the passing worksheet's row
                // and column counts.
                if (!rangeRefInternal.IsAbsolute())
                {
                    CalcHelper.WrapReference(ref rangeRefInternal, worksheet._rowCount, worksheet._columnCount);
                }
                return rangeRefInternal;
            }

            // Any other expression is evaluated in the shared context. EnterContext is matched by
            // ExitContext and AllocValue by DeallocValue on both the success and error paths.
            var context = workbook._workbookSet._calcEngine._evaluationContext;
            context.EnterContext(worksheet, 0, 0, true);
            var rv = context.AllocValue();
            referExpression.EvaluateCore(context, rv);
            RangeReference refRange;
            if (context._calcError == CalcError.Null)
            {
                targetWorksheet = rv.GetReferenceSource(context, 0) as Worksheet;
                refRange = rv.GetReference();
            }
            else
            {
                refRange = RangeReference.EmptyInternal;
            }
            // The value is released before the context is left, in the reverse order of setup.
            context.DeallocValue();
            context.ExitContext(true);
            return refRange;
        }

        /// <summary>
        /// Check whether the range to which the RemoveDuplicates method applies is the table.
        /// If true, the table and the data range are output; false, no output.
        /// </summary>
        public static void GetRemoveDuplicatesRange(IWorksheet worksheet, ref Reference reference, out Table table,
            bool preferTableHeader = false)
        {
            // The query is given true as its last argument, unlike the call in ContainsSlicer.
            var sheet = (Worksheet)worksheet;
            var tables = sheet.Tables.Query(reference.Row, reference.Column, reference.Row2, reference.Column2, true);
            // Only a single matching table is used; if none or several match, reference is left
            // unchanged and table comes back null.
            if (tables.Length == 1)
            {
                table = tables[0];
                var tableRef = table._rangeRef;
                if (tableRef.Overlaps(ref reference))
                {
                    reference = preferTableHeader ? table.HeaderDataRangeRef : table.DataRangeRef;
                    return;
                }
            }

            // Also reached when the one table found does not overlap reference, so the tables[0]
            // assignment above is undone.
            table = null;
        }

        /// <summary>
        /// The row and column groups in the range, without overlapping.
        /// The grouping order is from top to bottom and left to right
        /// </summary>
        /// <param name="references">Array of range to be grouped</param>
        /// <param name="refineRow">Group by row or column</param>
        /// <param name="startIndices">Start row index of each group or start column index for each group</param>
        /// <param name="endIndices">End row index of each group or end column index for each group</param>
        public static int GetDistinctRange(Reference[] references, bool refineRow, out int[] startIndices, out int[] endIndices)
        {
            // Fills row spans when refineRow is true and column spans otherwise, then returns the
            // bitmap's internal arrays directly. Callers should read only the first returned-count
            // entries of startIndices and endIndices.
            var intervals = new IntervalBitmap();
            if (!refineRow)
            {
                foreach (var reference in references)
                {
                    intervals.Fill(reference.Column, reference.ColumnCount);
                }
            }
            else
            {
                foreach (var reference in references)
                {
                    intervals.Fill(reference.Row, reference.RowCount);
                }
            }

            startIndices = intervals._startIndexes;
            endIndices = intervals._endIndexes;
            return intervals._elementCount;
        }

        /// <summary>
        /// Builds text repeated count times. A count of 0 returns text unchanged, not an empty
        /// string.
        /// </summary>
        internal static string Duplicate(string text, int count)
        {
            switch (count)
            {
                // Counts from 2 to 4 are concatenated directly, and a one-character text uses the
                // char-repeating string constructor.
                case 0:
                case 1:
                    return text;
                case 2:
                    return text.Length == 1 ? new string(text[0], 2) : text + text;
                case 3:
                    return text.Length == 1 ? new string(text[0], 3) : text + text + text;
                case 4:
                    return text.Length == 1 ? new string(text[0], 4) : text + text + text + text;
                default:
                    // A single character of any length is repeated without a StringBuilder.
                    if (text.Length == 1)
                    {
                        return new string(text[0], count);
                    }

                    // The builder is sized exactly, as text.Length * count, and must be returned
                    // through GetStringAndRelease so the cached instance can be reused.
                    StringBuilder stringBuilder = StringBuilderCache.Acquire(text.Length * count);
                    for (var i = 0; i != count; i++)
                    {
                        stringBuilder.Append(text);
                    }

                    return StringBuilderCache.GetStringAndRelease(stringBuilder);
            }
        }

        // whether a range is formatted with date.
        internal static bool IsFormattedWithDate(Worksheet worksheet, int row, int column, int row2, int column2)
        {
            // True only when every cell visited either has a date number format, or holds a
            // TimeSpan or Instant value under the General format. The first cell that meets
            // neither condition returns false, and a range with no cells visited also gives false.
            var result = false;
            var formatters = worksheet._workbook._styles._workbookStyleStorage._numberFormats;
            var context = worksheet._workbookSet.Culture;
            var package = worksheet._workbookSet.LanguagePackage;

            // Init returns the first column's data; MoveNext walks that column's cells, and
            // MoveNextNonEmptyColumn advances until it returns null.
            var jumper = new ColumnDataJumper();
            var data = jumper.Init(worksheet, column, column2, row, row2);
            while (data != null)
            {
                var column3 = data.ColumnIndex;
                while (jumper.MoveNext())
                {

                    // Each cell's format is resolved with the workbook set's culture and language
                    // package, so the date test follows those settings.
                    var formatter = worksheet.GetNumberFormat(jumper.RowIndex, column3).GetFormatterInternal(formatters, context, package);
                    if (formatter.ContainsDateFormat())
                    {
                        result = true;
                        continue;
                    }
                    // The break inside this switch only leaves the switch; the while loop then
                    // goes on to the next cell.
                    switch (jumper.DataType)
                    {
                        case ColumnData.DataType.TimeSpan:
                        case ColumnData.DataType.Instant:
                            if (formatter.IsGeneral())
                            {
                                result = true;
                                break;
                            }

                            return false;
                        default:
                            return false;
                    }
                }
                data = jumper.MoveNextNonEmptyColumn();
            }
            return result;
        }

        /// <summary>
        /// Calculate the target anchor of the ScrollView, move x, y.
        /// If the geometry of the object contains invisible row areas, the geometry of the object can exceed paneWidth, paneHeight.
        /// At this time, to ensure that the geometry of the object is in paneWidth, need to move (moveX, 0).
        /// Same for vertical direction.
        /// </summary>
        public static GrapeCity.Spreadsheet.Drawing.AnchorPoint CalculateScrollViewTarget(Worksheet worksheet, 
            GrapeCity.Spreadsheet.Drawing.AnchorPoint origin, int left, int top, int width, int height, 
            double paneWidth, double paneHeight, 
            out int moveX, out int moveY, double zoomFactor = 1)
        {
            var right = left + width;
            var bottom = top + height;
            // For example, left -30 and width 50 in a 100-wide pane gives right 20, so moveX is
            // Max(-30, -80) = -30, which brings the left edge to 0. If the box reaches past both
            // edges, no horizontal move is made.
            if (left < 0)
            {
                if (!double.IsNaN(paneWidth))
                {
                    // When right > paneWidth (and left < 0), the box overflows both edges at once,
                    // so moveX is 0.
                    moveX = right > paneWidth ? 0 : (int)Math.Round(Math.Max(left, right - paneWidth), MidpointRounding.AwayFromZero);
                }
                else
                {
                    moveX = left;
                }
            }
            else
            {
                // For example, left 80 and width 50 in a 100-wide pane gives Min(80, 30) = 30,
                // which aligns the right edge. A box wider than the pane gives Min(left, ...) =
                // left, so its left edge is kept.
                if (!double.IsNaN(paneWidth))
                {
                    moveX = right > paneWidth ? (int)Math.Round(Math.Min(left, right - paneWidth), MidpointRounding.AwayFromZero) : 0;
                }
                else
                {
                    moveX = left;
                }
            }
            if (top < 0)
            {
                if (!double.IsNaN(paneHeight))
                {
                    moveY = bottom > paneHeight ? 0 : (int)Math.Round(Math.Max(top, bottom - paneHeight), MidpointRounding.AwayFromZero);
                }
                else
                {
                    moveY = top;
                }
            }
            else
            {
                if (!double.IsNaN(paneHeight))
                {
                    moveY = bottom > paneHeight ? (int)Math.Round(Math.Min(top, bottom - paneHeight), MidpointRounding.AwayFromZero) : 0;
                }
                else
                {
                    moveY = top;
                }
            }

            // With no shift on either axis, AnchorPoint.Empty is returned and MoveBy is never
            // called.
            if (moveX == 0 && moveY == 0)
            {
                return GrapeCity.Spreadsheet.Drawing.AnchorPoint.Empty;
            }
            return worksheet.Drawing.MoveBy(origin, moveX, moveY, zoomFactor);
        }

        /// <summary>
        /// Jump to the row/column index delta away from the index. delta range [-row number; row number].
        /// If the jump object is the anchor point, you need to move to ensure that the anchor point has a row/column index offset of 0.
        /// </summary>
        public static int CalculateTargetScrollIndex(Worksheet worksheet, int index, int delta, bool isRow)
        {
            if (delta == 0)
            {
                return index;
            }

            var layoutManager = worksheet.LayoutManager;
            // A set entry in visibilities means hidden; the maxLimit checks below rely on this.
            var visibilities = isRow ? layoutManager.GetRowAxisVisibility() : layoutManager.GetColumnAxisVisibility();
            int minLimit;
            int maxLimit;
            if (isRow)
            {
                minLimit = layoutManager.FirstVisibleRow();
                maxLimit = worksheet.RowCount - 1;
                if (visibilities.Get(maxLimit))//last one is hidden.
                {
                    maxLimit = layoutManager.PreviousVisibleRow(maxLimit);
                }
            }
            else
            {
                minLimit = layoutManager.FirstVisibleColumn();
                maxLimit = worksheet.ColumnCount - 1;
                if (visibilities.Get(maxLimit))//last one is hidden.
                {
                    maxLimit = layoutManager.PreviousVisibleColumn(maxLimit);
                }
            }
            // A first-visible result of -1 means every row or column is hidden.
            if (minLimit == -1)
            {
                return -1;
            }

            var restDelta = Math.Abs(delta);
            var currentIndex = index;
            var positive = delta > 0;
            while (restDelta > 0)
            {
                // Jumps by the remaining count of raw indexes, then clamps to the limits and, if
                // needed, moves onto a visible entry.
                var toIndex = positive ? currentIndex + restDelta : currentIndex - restDelta;//toIndex has not been checked for visibility.
                toIndex = Math.Max(minLimit, Math.Min(toIndex, maxLimit));
                if (visibilities.Get(toIndex))
                {
                    if (isRow)
                    {
                        toIndex = positive ? layoutManager.NextVisibleRow(toIndex) : layoutManager.PreviousVisibleRow(toIndex);
                    }
                    else
                    {
                        toIndex = positive ? layoutManager.NextVisibleColumn(toIndex) : layoutManager.PreviousVisibleColumn(toIndex);
                    }
                }
                // Reaching either limit ends the move, even if some of the delta remains.
                if (toIndex == minLimit || toIndex == maxLimit)
                {
                    return toIndex;
                }

                // Subtracts the hidden entries crossed, so only visible steps count. Example: from
                // 5 with delta 3 and row 7 hidden, the jump lands on 8 at a cost of 2; one more
                // step gives 9. That crosses rows 6, 8 and 9.
                var diff = positive ? toIndex - currentIndex - visibilities.GetItemCount(currentIndex, toIndex - 1) : currentIndex - toIndex - visibilities.GetItemCount(toIndex + 1, currentIndex);
                restDelta -= diff;
                currentIndex = toIndex;
            }
            return currentIndex;
        }

        /// <summary>
        /// Calculate the target anchor of the ScrollPage, move to the wholeNumber multiple of the historical cell offset
        /// </summary>
        public static GrapeCity.Spreadsheet.Drawing.AnchorPoint CalculateTargetScrollPage(Worksheet worksheet, 
            GrapeCity.Spreadsheet.Drawing.AnchorPoint anchorPoint, int horizontal, int vertical, 
            double paneWidth, double paneHeight, double zoomFactor = 1)
        {
            var layoutManager = worksheet.LayoutManager;
            if (horizontal != 0)
            {
                var sign = horizontal < 0 ? -1 : 1;
                var oneStepWidth = sign * paneWidth;
                var current = 0;
                while (current != horizontal)
                {
                    // Each step moves exactly one pane width, and MoveBy converts that pixel
                    // distance into a new anchor.
                    anchorPoint = worksheet.Drawing.MoveBy(anchorPoint, oneStepWidth, 0, zoomFactor);
                    if (sign > 0)
                    {
                        // Going forward, an anchor on the last pixel of a column moves on to the
                        // next column; any smaller offset snaps back to the start of its column.
                        if (anchorPoint.ColumnOffset == layoutManager.GetColumnWidth(anchorPoint.Column) - 1)
                        {
                            anchorPoint.Column++;
                        }
                    }
                    else
                    {
                        // Going backward, a partial offset rounds up to the next column, so the
                        // step never goes back further than one pane.
                        if (anchorPoint.ColumnOffset > 0)
                        {
                            anchorPoint.Column++;
                        }
                    }
                    anchorPoint.ColumnOffset = 0;
                    // The edge check runs after snapping, so a page that lands on column 0 or the
                    // last column ends the paging.
                    if (anchorPoint.Column == 0 || anchorPoint.Column == worksheet.ColumnCount - 1)
                    {
                        break;
                    }
                    current += sign;
                }
            }
            if (vertical != 0)
            {
                var sign = vertical < 0 ? -1 : 1;
                var oneStepHeight = sign * paneHeight;
                var current = 0;
                while (current != vertical)
                {
                    // The vertical pass repeats the same snapping rules using row heights, and
                    // starts from the anchor left by the horizontal pass.
                    anchorPoint = worksheet.Drawing.MoveBy(anchorPoint, 0, oneStepHeight, zoomFactor);
                    if (sign > 0)
                    {
                        if (anchorPoint.RowOffset == layoutManager.GetRowHeight(anchorPoint.Row) - 1)
                        {
                            anchorPoint.Row++;
                        }
                    }
                    else
                    {
                        if (anchorPoint.RowOffset > 0)
                        {
                            anchorPoint.Row++;
                        }
                    }
                    anchorPoint.RowOffset = 0;
                    if (anchorPoint.Row == 0 || anchorPoint.Row == worksheet.RowCount - 1)
                    {
                        break;
                    }
                    current += sign;
                }
            }
            return anchorPoint;
        }
    }
}
