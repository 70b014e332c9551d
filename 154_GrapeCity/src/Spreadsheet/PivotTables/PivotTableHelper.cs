/*
 * Aggregates the values of pivot-cache records for value fields and answers layout and UI queries
 * about pivot tables. For totals, CalculateTotalInternal resolves a group field to its base field,
 * lets calculated fields compute themselves, and otherwise sends the record indexes of one
 * intersection to one aggregate routine. Each routine follows shared-item indexes to real values
 * and returns the first error value it meets. Most other members cast the public interfaces to the
 * internal PivotTable types and read their built Layout: filter buttons, overflow, collapse
 * buttons, moving, sorting, base field and item, grouping settings and number formats. The helper
 * holds no state of its own.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.API.PivotTables;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables.API;
using GrapeCity.Spreadsheet.PivotTables.CalcEngine;
using GrapeCity.Spreadsheet.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Range = GrapeCity.Spreadsheet.API.Range;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// Hidden from editor completion, but public so that UI code can query pivot-table cell
    /// behaviour and compute value-field totals without reaching into the internal types itself.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class PivotTableHelper
    {
        internal const int NAME_LOOKUP_THRESHOLD = 16;
        /// <summary>The field index that stands for the data (values) field in layouts and pivot areas.</summary>
        internal const int DATA_FIELD_INDEX = PivotTable.TOTAL_SUM_VALUES_COLUMN_FIELD;
        public const int SHOW_VALUES_AS_PREVIOUS = 1048828;
        public const int SHOW_VALUES_AS_NEXT = 1048829;

        /// <summary>
        /// Returns only the value from CalculateTotalInternal and drops its flag. It passes no
        /// calculated-field context, so a calculated field is evaluated with a null context.
        /// </summary>
        internal static PivotValue CalculateTotal(PivotCacheDefinition pivotCache, int cacheDataFieldIndex, ConsolidationFunction function, int[] intersectedIndexes, int intersectedCount)
        {
            return CalculateTotalInternal(pivotCache, cacheDataFieldIndex, function, intersectedIndexes, intersectedCount, null).Item1;
        }

        /// <summary>
        /// Computes one aggregate for a data field over a set of cache records. A null
        /// intersectedIndexes means every record in the cache; otherwise only the first
        /// intersectedCount entries are read. The bool in the result is true only when the value
        /// came from a calculated field. When the cache is unavailable or the function has no case
        /// here, the result is (default PivotValue, false).
        /// </summary>
        internal static (PivotValue, bool) CalculateTotalInternal(
            PivotCacheDefinition pivotCache,
            int cacheDataFieldIndex,
            ConsolidationFunction function,
            int[] intersectedIndexes,
            int intersectedCount,
            CalculatedFieldCalculationContext calculatedFieldContext)
        {
            (PivotCacheField cacheField, int fieldIndex) = GetCacheFieldFromDataField(pivotCache, cacheDataFieldIndex);

            // The calculated-field check runs before the availability check, so a calculated field
            // still gets a value when the cache records are not available.
            if (cacheField.IsCalculatedField)
            {
                return (pivotCache.GetCalculatedFieldValue(cacheField, intersectedIndexes, intersectedCount, calculatedFieldContext), true);
            }

            // Every aggregate routine below indexes pivotCache.Records directly, so they are only
            // reached once the cache reports that it is available.
            if (!pivotCache.IsAvailable())
            {
                return default;
            }

            // Each case returns false as the flag, because the value came from the raw records and
            // not from a calculated field.
            switch (function)
            {
                case ConsolidationFunction.Average:
                    return (_Average(pivotCache, cacheField, fieldIndex, intersectedIndexes, intersectedCount), false);
                case ConsolidationFunction.Count:
                    return (_Count(pivotCache, cacheField, fieldIndex, intersectedIndexes, intersectedCount), false);
                case ConsolidationFunction.CountNumbers:
                    return (new PivotValue(_CountNumbers(pivotCache, cacheField, fieldIndex, intersectedIndexes, intersectedCount)), false);
                case ConsolidationFunction.Max:
                    return (_Max(pivotCache, cacheField, fieldIndex, intersectedIndexes, intersectedCount), false);
                case ConsolidationFunction.Min:
                    return (_Min(pivotCache, cacheField, fieldIndex, intersectedIndexes, intersectedCount), false);
                case ConsolidationFunction.Product:
                    return (_Product(pivotCache, cacheField, fieldIndex, intersectedIndexes, intersectedCount), false);
                case ConsolidationFunction.StdDev:
                    return (_StdDev(pivotCache, cacheField, fieldIndex, intersectedIndexes, intersectedCount), false);
                case ConsolidationFunction.StdDevP:
                    return (_StdDevP(pivotCache, cacheField, fieldIndex, intersectedIndexes, intersectedCount), false);
                // Automatic is summed here, the same as an explicit Sum.
                case ConsolidationFunction.Automatic:
                case ConsolidationFunction.Sum:
                    return (Sum(pivotCache, cacheField, fieldIndex, intersectedIndexes, intersectedCount), false);
                case ConsolidationFunction.Var:
                    return (_Var(pivotCache, cacheField, fieldIndex, intersectedIndexes, intersectedCount), false);
                case ConsolidationFunction.VarP:
                    return (_VarP(pivotCache, cacheField, fieldIndex, intersectedIndexes, intersectedCount), false);
                default:
                    return default;
            }
        }

        /// <summary>
        /// Sum entry point that takes a data-field index instead of a resolved cache field. A group
        /// field is redirected to its base field. A calculated field is evaluated directly with a
        /// null context and never reaches the record loop.
        /// </summary>
        internal static PivotValue Sum(PivotCacheDefinition pivotCache, int baseDataField, int[] intersectedIndexes, int intersectedCount)
        {
            (PivotCacheField cacheField, int fieldIndex) = GetCacheFieldFromDataField(pivotCache, baseDataField);
            if (cacheField.IsCalculatedField)
            {
                return pivotCache.GetCalculatedFieldValue(cacheField, intersectedIndexes, intersectedCount, null);
            }

            return Sum(pivotCache, cacheField, fieldIndex, intersectedIndexes, intersectedCount);
        }

        /// <summary>
        /// Adds up the numeric values of the data field. DateTime values are added as OLE
        /// Automation dates. Text, logical and any other non-empty values add nothing, but they
        /// mark the result as having data. The first error value found is returned as the result.
        /// Example: values 2, a shared index that resolves to 3, "x" and an empty value give 5.
        /// Only "x" gives 0, and only empty values give PivotValue.Empty.
        /// </summary>
        internal static PivotValue Sum(PivotCacheDefinition pivotCache, PivotCacheField dataCacheField, int dataFieldIndex, int[] intersectedIndexes, int intersectedCount)
        {
            var hasData = false;
            var result = 0.0;
            PivotCacheRecords cacheRecords = pivotCache.Records;
            // The two branches differ only in which records they visit: the listed intersection
            // indexes, or every record in the cache in order.
            if (intersectedIndexes != null)
            {
                for (int i = 0; i < intersectedCount; i++)
                {
                    int recordIndex = intersectedIndexes[i];
                    PivotCacheRecord record = cacheRecords[recordIndex];
                    var value = record[dataFieldIndex];
                    // The loop lets a SharedIndex value be replaced by the shared item it points
                    // to and then switched on again. A plain break only leaves the switch, so the
                    // break after the switch is what ends the while loop once a real value has
                    // been handled.
                    while (true)
                    {
                        switch (value.Type)
                        {
                            // An empty value neither adds to the sum nor counts as data.
                            case PivotValueType.Empty:
                                break;
                            case PivotValueType.Logical:
                            case PivotValueType.Text:
                            default:
                                hasData = true;
                                break;
                            case PivotValueType.Number:
                                result += value.Number;
                                hasData = true;
                                break;
                            case PivotValueType.DateTime:
                                result += value.DateTime.ToOADate();
                                hasData = true;
                                break;
                            // The first error value aborts the whole sum and is returned as is, so
                            // one error cell makes the total an error.
                            case PivotValueType.Error:
                                return value;
                            case PivotValueType.SharedIndex:
                                value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                                continue;
                        }
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0, count = cacheRecords.Count; i < count; i++)
                {
                    PivotCacheRecord record = cacheRecords[i];

                    var value = record[dataFieldIndex];
                    while (true)
                    {
                        switch (value.Type)
                        {
                            case PivotValueType.Empty:
                                break;
                            case PivotValueType.Logical:
                            case PivotValueType.Text:
                            default:
                                hasData = true;
                                break;
                            case PivotValueType.Number:
                                result += value.Number;
                                hasData = true;
                                break;
                            case PivotValueType.DateTime:
                                result += value.DateTime.ToOADate();
                                hasData = true;
                                break;
                            case PivotValueType.Error:
                                return value;
                            case PivotValueType.SharedIndex:
                                value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                                continue;
                        }
                        break;
                    }
                }
            }

            // Empty, not zero, when no record held any non-empty value, so the cell can show as
            // blank instead of 0.
            if (!hasData)
            {
                return PivotValue.Empty;
            }

            return new PivotValue(result);
        }

        /// <summary>
        /// Maps a data-field index to the cache field that holds its values. A group field is
        /// replaced by its BaseField, and that index is returned as well. Example: if field 5 is a
        /// group field with BaseField 2, the result is (field 2, 2). Only one level of redirection
        /// is applied.
        /// </summary>
        internal static (PivotCacheField field, int fieldIndex) GetCacheFieldFromDataField(PivotCacheDefinition pivotCache, int baseDataField)
        {
            PivotCacheField cacheField = pivotCache[baseDataField];
            if (cacheField.IsGroupField)
            {
                baseDataField = cacheField.BaseField;
                cacheField = pivotCache[baseDataField];
            }

            return (cacheField, baseDataField);
        }

        /// <summary>
        /// Counts the non-empty values of the data field: numbers, dates, text, logical values and
        /// errors all add one, and errors are counted, not returned. Shared indexes are resolved
        /// first. Empty values and any other type are skipped. A count of zero is returned as
        /// PivotValue.Empty, not as 0. Example: 5, "a", #DIV/0! and an empty value give 3.
        /// </summary>
        private static PivotValue _Count(PivotCacheDefinition pivotCache, PivotCacheField dataCacheField, int dataFieldIndex, int[] intersectedIndexes, int intersectedCount)
        {
            PivotCacheRecords cacheRecords = pivotCache.Records;
            var count = 0d;
            if (intersectedIndexes != null)
            {
                for (int i = 0; i < intersectedCount; i++)
                {
                    int recordIndex = intersectedIndexes[i];
                    PivotCacheRecord record = cacheRecords[recordIndex];
                    var value = record[dataFieldIndex];
                    while (true)
                    {
                        switch (value.Type)
                        {
                            case PivotValueType.Number:
                            case PivotValueType.DateTime:
                            case PivotValueType.Text:
                            case PivotValueType.Logical:
                            // Unlike the other aggregates, Count does not stop at an error value
                            // and counts it like any other value.
                            case PivotValueType.Error:
                                count++;
                                break;
                            case PivotValueType.SharedIndex:
                                value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                                continue;
                        }
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0, length = cacheRecords.Count; i < length; i++)
                {
                    PivotCacheRecord record = cacheRecords[i];

                    var value = record[dataFieldIndex];
                    while (true)
                    {
                        switch (value.Type)
                        {
                            case PivotValueType.Number:
                            case PivotValueType.DateTime:
                            case PivotValueType.Text:
                            case PivotValueType.Logical:
                            case PivotValueType.Error:
                                count++;
                                break;
                            case PivotValueType.SharedIndex:
                                value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                                continue;
                        }
                        break;
                    }
                }
            }

            // A zero count is reported as Empty, so an intersection with only blank records shows
            // as a blank cell.
            if (count != 0)
            {
                return new PivotValue(count);
            }

            return PivotValue.Empty;
        }

        /// <summary>
        /// Counts only values of type Number once shared indexes are resolved. DateTime, text,
        /// logical and error values are all ignored here. The raw double is returned, so zero stays
        /// 0; CalculateTotalInternal wraps it in a PivotValue.
        /// </summary>
        private static double _CountNumbers(PivotCacheDefinition pivotCache, PivotCacheField dataCacheField, int dataFieldIndex, int[] intersectedIndexes, int intersectedCount)
        {
            PivotCacheRecords cacheRecords = pivotCache.Records;
            var count = 0d;
            if (intersectedIndexes != null)
            {
                for (int i = 0; i < intersectedCount; i++)
                {
                    int recordIndex = intersectedIndexes[i];
                    PivotCacheRecord record = cacheRecords[recordIndex];
                    var value = record[dataFieldIndex];
                    while (true)
                    {
                        switch (value.Type)
                        {
                            case PivotValueType.Number:
                                count++;
                                break;
                            case PivotValueType.SharedIndex:
                                value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                                continue;
                        }
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0, length = cacheRecords.Count; i < length; i++)
                {
                    PivotCacheRecord record = cacheRecords[i];
                    var value = record[dataFieldIndex];
                    while (true)
                    {
                        switch (value.Type)
                        {
                            case PivotValueType.Number:
                                count++;
                                break;
                            case PivotValueType.SharedIndex:
                                value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                                continue;
                        }
                        break;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Averages the numeric and DateTime values. itemCount counts only those values, while
        /// hasData also becomes true for text or logical values. Example: 4, 6 and "a" give (4 + 6)
        /// / 2 = 5. A set with only text gives a DivisionByZero error, a set with nothing non-empty
        /// gives Empty, and any error value is returned at once.
        /// </summary>
        private static PivotValue _Average(PivotCacheDefinition pivotCache, PivotCacheField dataCacheField, int dataFieldIndex, int[] intersectedIndexes, int intersectedCount)
        {
            PivotCacheRecords cacheRecords = pivotCache.Records;
            var result = 0d;
            var itemCount = 0;
            var hasData = false;
            if (intersectedIndexes != null)
            {
                for (int i = 0; i < intersectedCount; i++)
                {
                    int recordIndex = intersectedIndexes[i];
                    PivotCacheRecord record = cacheRecords[recordIndex];
                    var value = record[dataFieldIndex];
                    while (true)
                    {
                        switch (value.Type)
                        {
                            case PivotValueType.Empty:
                                break;
                            case PivotValueType.Logical:
                            case PivotValueType.Text:
                            default:
                                hasData = true;
                                break;
                            case PivotValueType.Number:
                                result += value.Number;
                                itemCount++;
                                hasData = true;
                                break;
                            case PivotValueType.DateTime:
                                result += value.DateTime.ToOADate();
                                itemCount++;
                                hasData = true;
                                break;
                            case PivotValueType.Error:
                                return value;
                            case PivotValueType.SharedIndex:
                                value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                                continue;
                        }
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0, length = cacheRecords.Count; i < length; i++)
                {
                    PivotCacheRecord record = cacheRecords[i];

                    var value = record[dataFieldIndex];
                    while (true)
                    {
                        switch (value.Type)
                        {
                            case PivotValueType.Empty:
                                break;
                            case PivotValueType.Logical:
                            case PivotValueType.Text:
                            default:
                                hasData = true;
                                break;
                            case PivotValueType.Number:
                                result += value.Number;
                                itemCount++;
                                hasData = true;
                                break;
                            case PivotValueType.DateTime:
                                result += value.DateTime.ToOADate();
                                itemCount++;
                                hasData = true;
                                break;
                            case PivotValueType.Error:
                                return value;
                            case PivotValueType.SharedIndex:
                                value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                                continue;
                        }
                        break;
                    }
                }
            }

            // Order matters: first no data at all (Empty), then data with at least one number (the
            // mean), else only non-numeric data (division by zero).
            if (!hasData)
            {
                return PivotValue.Empty;
            }

            if (itemCount != 0)
            {
                return new PivotValue(result / itemCount);
            }

            return new PivotValue(CalcError.DivisionByZero);
        }

        /// <summary>
        /// Finds the largest numeric or DateTime value in two phases. The first loop takes the
        /// first numeric value as the seed, so the starting 0 cannot beat an all-negative set. The
        /// second loop compares the rest against it. Example: -5, -2 and -9 seed -5, then -2
        /// replaces it, giving -2. Text and logical values only mark data, and any error value is
        /// returned at once.
        /// </summary>
        private static PivotValue _Max(PivotCacheDefinition pivotCache, PivotCacheField dataCacheField, int dataFieldIndex, int[] intersectedIndexes, int intersectedCount)
        {
            PivotCacheRecords cacheRecords = pivotCache.Records;
            var result = 0d;
            var hasData = false;
            var hasNumber = false;
            if (intersectedIndexes != null)
            {
                // i is declared outside the loop so that the second phase resumes from the seed
                // record. break skips the increment, so the seed is read once more, which cannot
                // change the maximum.
                int i = 0;
                for (; i < intersectedCount; i++)
                {
                    int recordIndex = intersectedIndexes[i];
                    PivotCacheRecord record = cacheRecords[recordIndex];
                    var value = record[dataFieldIndex];
                    while (true)
                    {
                        switch (value.Type)
                        {
                            case PivotValueType.Empty:
                                break;
                            case PivotValueType.Logical:
                            case PivotValueType.Text:
                            default:
                                hasData = true;
                                break;
                            case PivotValueType.Number:
                                result = value.Number;
                                hasNumber = true;
                                break;
                            case PivotValueType.DateTime:
                                result = value.DateTime.ToOADate();
                                hasNumber = true;
                                break;
                            case PivotValueType.Error:
                                return value;
                            case PivotValueType.SharedIndex:
                                value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                                continue;
                        }
                        break;
                    }

                    // Leaves the seed loop as soon as a number is found. hasData is set here
                    // because the Number and DateTime cases only set hasNumber.
                    if (hasNumber)
                    {
                        hasData = true;
                        break;
                    }
                }

                // For listed intersections with no numeric value: Zero if some text or logical
                // value was present, Empty if everything was blank.
                if (!hasNumber)
                {
                    if (!hasData)
                    {
                        return PivotValue.Empty;
                    }

                    return PivotValue.Zero;
                }

                for (; i < intersectedCount; i++)
                {
                    int recordIndex = intersectedIndexes[i];
                    PivotCacheRecord record = cacheRecords[recordIndex];
                    var value = record[dataFieldIndex];
                    // Shared indexes are resolved before the switch here, so the switch below only
                    // sees real value types.
                    while (value.Type == PivotValueType.SharedIndex)
                    {
                        value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                    }

                    double number;
                    switch (value.Type)
                    {
                        case PivotValueType.Empty:
                            continue;
                        case PivotValueType.Number:
                            number = value.Number;
                            break;
                        case PivotValueType.DateTime:
                            number = value.DateTime.ToOADate();
                            break;
                        case PivotValueType.Error:
                            return value;
                        // Text, logical and other values cannot take part in the comparison; they
                        // only record that the intersection had data.
                        default:
                            hasData = true;
                            continue;
                    }

                    if (result < number)
                    {
                        result = number;
                    }

                    hasData = true;
                }
            }
            else
            {
                // The whole-cache branch uses the same two-phase seed-then-compare scheme over
                // every record.
                int i = 0;
                int length = cacheRecords.Count;
                for (; i < length; i++)
                {
                    PivotCacheRecord record = cacheRecords[i];

                    var value = record[dataFieldIndex];
                    while (true)
                    {
                        switch (value.Type)
                        {
                            case PivotValueType.Empty:
                                break;
                            case PivotValueType.Logical:
                            case PivotValueType.Text:
                            default:
                                hasData = true;
                                break;
                            case PivotValueType.Number:
                                result = value.Number;
                                hasNumber = true;
                                break;
                            case PivotValueType.DateTime:
                                result = value.DateTime.ToOADate();
                                hasNumber = true;
                                break;
                            case PivotValueType.Error:
                                return value;
                            case PivotValueType.SharedIndex:
                                value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                                continue;
                        }
                        break;
                    }

                    if (hasNumber)
                    {
                        hasData = true;
                        break;
                    }
                }

                // Unlike the intersection branch, with no numeric value this branch returns Empty
                // even when text or logical values were present.
                if (!hasNumber)
                {
                    return PivotValue.Empty;
                }

                for (; i < length; i++)
                {
                    PivotCacheRecord record = cacheRecords[i];

                    var value = record[dataFieldIndex];
                    while (value.Type == PivotValueType.SharedIndex)
                    {
                        value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                    }

                    double number;
                    switch (value.Type)
                    {
                        case PivotValueType.Empty:
                            continue;
                        case PivotValueType.Number:
                            number = value.Number;
                            break;
                        case PivotValueType.DateTime:
                            number = value.DateTime.ToOADate();
                            break;
                        case PivotValueType.Error:
                            return value;
                        default:
                            hasData = true;
                            continue;
                    }

                    if (result < number)
                    {
                        result = number;
                    }

                    hasData = true;
                }
            }

            // hasData is always true once a seed was found, so this Empty check only matters if
            // the code above changes.
            if (!hasData)
            {
                return PivotValue.Empty;
            }

            return new PivotValue(result);
        }

        /// <summary>
        /// Smallest numeric or DateTime value, using the same two-phase scheme as _Max with the
        /// comparison reversed. Example: 3, 1 and 7 seed 3, then 1 replaces it, giving 1. Any error
        /// value is returned at once.
        /// </summary>
        private static PivotValue _Min(PivotCacheDefinition pivotCache, PivotCacheField dataCacheField, int dataFieldIndex, int[] intersectedIndexes, int intersectedCount)
        {
            PivotCacheRecords cacheRecords = pivotCache.Records;
            var result = 0d;
            var hasData = false;
            var hasNumber = false;
            if (intersectedIndexes != null)
            {
                int i = 0;
                for (; i < intersectedCount; i++)
                {
                    int recordIndex = intersectedIndexes[i];
                    PivotCacheRecord record = cacheRecords[recordIndex];
                    var value = record[dataFieldIndex];
                    while (true)
                    {
                        switch (value.Type)
                        {
                            case PivotValueType.Empty:
                                break;
                            case PivotValueType.Logical:
                            case PivotValueType.Text:
                            default:
                                hasData = true;
                                break;
                            case PivotValueType.Number:
                                result = value.Number;
                                hasNumber = true;
                                break;
                            case PivotValueType.DateTime:
                                result = value.DateTime.ToOADate();
                                hasNumber = true;
                                break;
                            case PivotValueType.Error:
                                return value;
                            case PivotValueType.SharedIndex:
                                value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                                continue;
                        }
                        break;
                    }

                    if (hasNumber)
                    {
                        hasData = true;
                        break;
                    }
                }

                // As in _Max, the intersection branch gives Zero when only non-numeric data was
                // seen and Empty when everything was blank.
                if (!hasNumber)
                {
                    if (!hasData)
                    {
                        return PivotValue.Empty;
                    }

                    return PivotValue.Zero;
                }

                // Continues from the seed record. Re-reading the seed cannot lower the minimum.
                for (; i < intersectedCount; i++)
                {
                    int recordIndex = intersectedIndexes[i];
                    PivotCacheRecord record = cacheRecords[recordIndex];

                    var value = record[dataFieldIndex];
                    while (value.Type == PivotValueType.SharedIndex)
                    {
                        value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                    }

                    double number;
                    switch (value.Type)
                    {
                        case PivotValueType.Empty:
                            continue;
                        case PivotValueType.Number:
                            number = value.Number;
                            break;
                        case PivotValueType.DateTime:
                            number = value.DateTime.ToOADate();
                            break;
                        case PivotValueType.Error:
                            return value;
                        default:
                            hasData = true;
                            continue;
                    }

                    if (result > number)
                    {
                        result = number;
                    }

                    hasData = true;
                }
            }
            else
            {
                int i = 0;
                int length = cacheRecords.Count;
                for (; i < length; i++)
                {
                    PivotCacheRecord record = cacheRecords[i];

                    var value = record[dataFieldIndex];
                    while (true)
                    {
                        switch (value.Type)
                        {
                            case PivotValueType.Empty:
                                break;
                            case PivotValueType.Logical:
                            case PivotValueType.Text:
                            default:
                                hasData = true;
                                break;
                            case PivotValueType.Number:
                                result = value.Number;
                                hasNumber = true;
                                break;
                            case PivotValueType.DateTime:
                                result = value.DateTime.ToOADate();
                                hasNumber = true;
                                break;
                            case PivotValueType.Error:
                                return value;
                            case PivotValueType.SharedIndex:
                                value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                                continue;
                        }
                        break;
                    }

                    if (hasNumber)
                    {
                        hasData = true;
                        break;
                    }
                }

                // The whole-cache branch returns Empty whenever no numeric value exists, whatever
                // text was seen.
                if (!hasNumber)
                {
                    return PivotValue.Empty;
                }

                for (; i < length; i++)
                {
                    PivotCacheRecord record = cacheRecords[i];

                    var value = record[dataFieldIndex];
                    while (value.Type == PivotValueType.SharedIndex)
                    {
                        value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                    }

                    double number;
                    switch (value.Type)
                    {
                        case PivotValueType.Empty:
                            continue;
                        case PivotValueType.Number:
                            number = value.Number;
                            break;
                        case PivotValueType.DateTime:
                            number = value.DateTime.ToOADate();
                            break;
                        case PivotValueType.Error:
                            return value;
                        default:
                            hasData = true;
                            continue;
                    }

                    if (result > number)
                    {
                        result = number;
                    }

                    hasData = true;
                }
            }

            if (!hasData)
            {
                return PivotValue.Empty;
            }

            return new PivotValue(result);
        }

        /// <summary>
        /// Multiplies only values of type Number, with the result starting at 1. DateTime, text,
        /// logical and empty values are skipped, and the first error value is returned. Example: 2,
        /// 3 and a shared index resolving to 4 give 24. With no number at all the result is 0, not
        /// Empty.
        /// </summary>
        private static PivotValue _Product(PivotCacheDefinition pivotCache, PivotCacheField dataCacheField, int dataFieldIndex, int[] intersectedIndexes, int intersectedCount)
        {
            PivotCacheRecords cacheRecords = pivotCache.Records;
            var hasData = false;
            var result = 1d;
            if (intersectedIndexes != null)
            {
                for (int i = 0; i < intersectedCount; i++)
                {
                    int recordIndex = intersectedIndexes[i];
                    PivotCacheRecord record = cacheRecords[recordIndex];
                    var value = record[dataFieldIndex];
                    while (true)
                    {
                        switch (value.Type)
                        {
                            // Returned as soon as it is seen, so the product of a set that holds
                            // an error is that error.
                            case PivotValueType.Error:
                                return value;
                            case PivotValueType.Number:
                                result *= value.Number;
                                hasData = true;
                                break;
                            case PivotValueType.SharedIndex:
                                value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                                continue;
                        }
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0, length = cacheRecords.Count; i < length; i++)
                {
                    PivotCacheRecord record = cacheRecords[i];

                    var value = record[dataFieldIndex];
                    while (true)
                    {
                        switch (value.Type)
                        {
                            case PivotValueType.Error:
                                return value;
                            case PivotValueType.Number:
                                result *= value.Number;
                                hasData = true;
                                break;
                            case PivotValueType.SharedIndex:
                                value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                                continue;
                        }
                        break;
                    }
                }
            }

            // With no factor the neutral 1 is never reported; the result is 0 instead.
            return new PivotValue(hasData ? result : 0.0);
        }

        /// <summary>
        /// Sample standard deviation, computed by _StdVar.
        /// </summary>
        private static PivotValue _StdDev(PivotCacheDefinition pivotCache, PivotCacheField dataCacheField, int dataFieldIndex, int[] intersectedIndexes, int intersectedCount)
        {
            return _StdVar(pivotCache, dataCacheField, dataFieldIndex, intersectedIndexes, intersectedCount, ConsolidationFunction.StdDev);
        }

        /// <summary>
        /// Population standard deviation, computed by _StdVar.
        /// </summary>
        private static PivotValue _StdDevP(PivotCacheDefinition pivotCache, PivotCacheField dataCacheField, int dataFieldIndex, int[] intersectedIndexes, int intersectedCount)
        {
            return _StdVar(pivotCache, dataCacheField, dataFieldIndex, intersectedIndexes, intersectedCount, ConsolidationFunction.StdDevP);
        }

        /// <summary>
        /// Sample variance, computed by _StdVar.
        /// </summary>
        private static PivotValue _Var(PivotCacheDefinition pivotCache, PivotCacheField dataCacheField, int dataFieldIndex, int[] intersectedIndexes, int intersectedCount)
        {
            return _StdVar(pivotCache, dataCacheField, dataFieldIndex, intersectedIndexes, intersectedCount, ConsolidationFunction.Var);
        }

        /// <summary>
        /// Population variance, computed by _StdVar.
        /// </summary>
        private static PivotValue _VarP(PivotCacheDefinition pivotCache, PivotCacheField dataCacheField, int dataFieldIndex, int[] intersectedIndexes, int intersectedCount)
        {
            return _StdVar(pivotCache, dataCacheField, dataFieldIndex, intersectedIndexes, intersectedCount, ConsolidationFunction.VarP);
        }

        /// <summary>
        /// Collects n, the sum and the sum of squares in one pass, then applies the chosen formula.
        /// Only Number and DateTime values take part; the default case's continue skips to the next
        /// record for any other type, and the first error value is returned. Example: 2, 4 and 6
        /// give n = 3, sum = 12 and squares = 56, so 3 × 56 − 144 = 24. The sample variance is 24 /
        /// 6 = 4 (standard deviation 2), and the population variance is 24 / 9 ≈ 2.667.
        /// </summary>
        private static PivotValue _StdVar(PivotCacheDefinition pivotCache, PivotCacheField dataCacheField, int dataFieldIndex, int[] intersectedIndexes, int intersectedCount, ConsolidationFunction function)
        {
            PivotCacheRecords cacheRecords = pivotCache.Records;
            double sum = 0, squareSum = 0;
            var itemCount = 0;
            if (intersectedIndexes != null)
            {
                for (int i = 0; i < intersectedCount; i++)
                {
                    int recordIndex = intersectedIndexes[i];
                    PivotCacheRecord record = cacheRecords[recordIndex];
                    var value = record[dataFieldIndex];
                    while (value.Type == PivotValueType.SharedIndex)
                    {
                        value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                    }

                    double number;
                    switch (value.Type)
                    {
                        case PivotValueType.Number:
                            number = value.Number;
                            break;
                        case PivotValueType.DateTime:
                            number = value.DateTime.ToOADate();
                            break;
                        case PivotValueType.Error:
                            return value;
                        default:
                            // This continue belongs to the for loop and not to a switch, so the
                            // non-numeric value is left out of n, the sum and the squares.
                            continue;
                    }

                    sum += number;
                    squareSum += number * number;
                    itemCount++;
                }
            }
            else
            {
                for (int i = 0, length = cacheRecords.Count; i < length; i++)
                {
                    PivotCacheRecord record = cacheRecords[i];
                    var value = record[dataFieldIndex];
                    while (value.Type == PivotValueType.SharedIndex)
                    {
                        value = dataCacheField.GetSharedItemValue(value.SharedItemIndex);
                    }

                    double number;
                    switch (value.Type)
                    {
                        case PivotValueType.Number:
                            number = value.Number;
                            break;
                        case PivotValueType.DateTime:
                            number = value.DateTime.ToOADate();
                            break;
                        case PivotValueType.Error:
                            return value;
                        default:
                            continue;
                    }

                    sum += number;
                    squareSum += number * number;
                    itemCount++;
                }
            }

            // Both formulas share the numerator n·Σx² − (Σx)². The sample forms divide by n(n−1)
            // and need at least two values; the population forms divide by n² and need at least
            // one. Math.Max(0, …) clamps a slightly negative numerator from floating-point
            // cancellation, which would otherwise give NaN from Math.Sqrt.
            switch (function)
            {
                case ConsolidationFunction.StdDev:
                    if (itemCount > 1)
                    {
                        return new PivotValue(
                            Math.Sqrt(
                                Math.Max(
                                    0,
                                    (itemCount * squareSum - sum * sum) / (itemCount * (itemCount - 1.0)))));
                    }
                    break;
                case ConsolidationFunction.StdDevP:
                    if (itemCount > 0)
                    {
                        return new PivotValue(
                            Math.Sqrt(
                                Math.Max(
                                    0,
                                    (itemCount * squareSum - sum * sum) / ((double)itemCount * itemCount))));
                    }
                    break;
                case ConsolidationFunction.Var:
                    if (itemCount > 1)
                    {
                        return new PivotValue(
                            Math.Max(
                                0,
                                (itemCount * squareSum - sum * sum) / (itemCount * (itemCount - 1.0))));
                    }
                    break;
                case ConsolidationFunction.VarP:
                    if (itemCount > 0)
                    {
                        return new PivotValue(
                            Math.Max(
                                0,
                                (itemCount * squareSum - sum * sum) / ((double)itemCount * itemCount)));
                    }
                    break;
                // Any other function passed in gives NaN instead of an error value.
                default:
                    return new PivotValue(double.NaN);
            }

            // Reached when there are too few values for the chosen formula, for example a single
            // value for StdDev or Var, or none at all.
            return new PivotValue(CalcError.DivisionByZero);
        }

        /// <summary>
        /// Reports true for Automatic, Sum, Count, Max, Min, Product and CountNumbers, and false
        /// for Average and the dispersion functions.
        /// </summary>
        private static bool IsSupported(ConsolidationFunction consolidationFunction)
        {
            switch (consolidationFunction)
            {
                case ConsolidationFunction.Automatic:
                case ConsolidationFunction.Sum:
                case ConsolidationFunction.Count:
                case ConsolidationFunction.Max:
                case ConsolidationFunction.Min:
                case ConsolidationFunction.Product:
                case ConsolidationFunction.CountNumbers:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds a unique display name for a data field. fieldIndex selects a data field, whose
        /// DataFieldIndex leads to the source pivot field. The localized template for the function
        /// is formatted with that field's name. If the name is already used by a data field,
        /// numeric suffixes from 2 upward are tried. Example: if the formatted text is N and N is
        /// taken, N2 is tried, then N3.
        /// </summary>
        public static string GenerateValueFieldCustomName(IPivotTable pivotTable, int fieldIndex, ConsolidationFunction function)
        {
            PivotTable pt = (PivotTable)pivotTable;
            PivotField pivotField = pt.PivotFields[pt.GetDataField(fieldIndex).DataFieldIndex];
            string text = GetFunctionName(function);
            text = string.Format(text, pivotField.Name);
            int suffix = 1;
            string name = text;
            while (pt.GetDataField(name) != null)
            {
                suffix++;
                // Invariant culture keeps the suffix digits in the same form whatever the current
                // culture.
                name = text + suffix.ToString(SpreadsheetHelper.InvariantCultureInfo);
            }
            return name;
        }

        /// <summary>
        /// Maps a function to its localized name template, later used as a format string with the
        /// field name as its argument. Automatic, None and any function without a case here give an
        /// empty string.
        /// </summary>
        public static string GetFunctionName(ConsolidationFunction function)
        {
            string functionName = string.Empty;
            switch (function)
            {
                case ConsolidationFunction.Sum:
                    functionName = Localizer.ResourceStrings.GetLocalizedText(
                        "PivotValueField.SummaryValueField.FieldBy.Sum");
                    break;
                case ConsolidationFunction.Count:
                    functionName = Localizer.ResourceStrings.GetLocalizedText(
                        "PivotValueField.SummaryValueField.FieldBy.Count");
                    break;
                case ConsolidationFunction.Average:
                    functionName = Localizer.ResourceStrings.GetLocalizedText(
                        "PivotValueField.SummaryValueField.FieldBy.Average");
                    break;
                case ConsolidationFunction.Max:
                    functionName = Localizer.ResourceStrings.GetLocalizedText(
                        "PivotValueField.SummaryValueField.FieldBy.Max");
                    break;
                case ConsolidationFunction.Min:
                    functionName = Localizer.ResourceStrings.GetLocalizedText(
                        "PivotValueField.SummaryValueField.FieldBy.Min");
                    break;
                case ConsolidationFunction.Product:
                    functionName = Localizer.ResourceStrings.GetLocalizedText(
                        "PivotValueField.SummaryValueField.FieldBy.Product");
                    break;
                case ConsolidationFunction.CountNumbers:
                    functionName = Localizer.ResourceStrings.GetLocalizedText(
                        "PivotValueField.SummaryValueField.FieldBy.CountA");
                    break;
                case ConsolidationFunction.StdDev:
                    functionName = Localizer.ResourceStrings.GetLocalizedText(
                        "PivotValueField.SummaryValueField.FieldBy.StdDev");
                    break;
                case ConsolidationFunction.StdDevP:
                    functionName = Localizer.ResourceStrings.GetLocalizedText(
                        "PivotValueField.SummaryValueField.FieldBy.StdDevP");
                    break;
                case ConsolidationFunction.Var:
                    functionName = Localizer.ResourceStrings.GetLocalizedText(
                        "PivotValueField.SummaryValueField.FieldBy.Var");
                    break;
                case ConsolidationFunction.VarP:
                    functionName = Localizer.ResourceStrings.GetLocalizedText(
                        "PivotValueField.SummaryValueField.FieldBy.VarP");
                    break;
            }

            return functionName;
        }

        /// <summary>
        /// Collects the index of every pivot cache that is flagged to refresh on open and refreshes
        /// them together. The list is only created once a flagged cache is found. When no cache is
        /// flagged, no command is built or run.
        /// </summary>
        public static void RefreshOnFileOpen(Workbook workbook)
        {
            IPivotCaches caches = ((IWorkbook)workbook).PivotCaches;

            List<int> refreshCacheIndexItems = null;
            for (int i = 0, length = caches.Count; i < length; i++)
            {
                IPivotCache pivotCache = caches[i];
                if (pivotCache.RefreshOnFileOpen)
                {
                    if (refreshCacheIndexItems == null)
                    {
                        refreshCacheIndexItems = new List<int>();
                    }

                    refreshCacheIndexItems.Add(i);
                }
            }
            
            if (refreshCacheIndexItems != null)
            {
                // All flagged caches go into one command run through the workbook set's
                // CommandManager, not refreshed one by one.
                Command command = PivotTableCommand.RefreshCaches(workbook, refreshCacheIndexItems);
                workbook.WorkbookSet.CommandManager.Execute(command, workbook, true);
            }
        }

        /// <summary>
        /// Maps a subtotal item type to the matching pivot-area subtotal option. Any other item
        /// type falls back to Selected.
        /// </summary>
        internal static PivotAreaReferenceOptions ToPivotAreaReferenceOptions(PivotItemType type)
        {
            switch (type)
            {
                case PivotItemType.Average:
                    return PivotAreaReferenceOptions.AvgSubtotal;
                case PivotItemType.Count:
                    return PivotAreaReferenceOptions.CountSubtotal;
                case PivotItemType.CountA:
                    return PivotAreaReferenceOptions.CountASubtotal;
                case PivotItemType.Max:
                    return PivotAreaReferenceOptions.MaxSubtotal;
                case PivotItemType.Min:
                    return PivotAreaReferenceOptions.MinSubtotal;
                case PivotItemType.Product:
                    return PivotAreaReferenceOptions.ProductSubtotal;
                case PivotItemType.StdDev:
                    return PivotAreaReferenceOptions.StdDevSubtotal;
                case PivotItemType.StdDevP:
                    return PivotAreaReferenceOptions.StdDevPSubtotal;
                case PivotItemType.Sum:
                    return PivotAreaReferenceOptions.SumSubtotal;
                case PivotItemType.Var:
                    return PivotAreaReferenceOptions.VarSubtotal;
                case PivotItemType.VarP:
                    return PivotAreaReferenceOptions.VarPSubtotal;
            }

            return PivotAreaReferenceOptions.Selected;
        }

        /// <summary>
        /// Reverse mapping from a subtotal option to a consolidation function. CountSubtotal and
        /// CountASubtotal both give Count. Any option without a case here gives None.
        /// </summary>
        internal static ConsolidationFunction ToConsolidationFunction(PivotAreaReferenceOptions options)
        {
            switch (options)
            {
                case PivotAreaReferenceOptions.AvgSubtotal:
                    return ConsolidationFunction.Average;
                case PivotAreaReferenceOptions.CountSubtotal:
                    return ConsolidationFunction.Count;
                case PivotAreaReferenceOptions.CountASubtotal:
                    return ConsolidationFunction.Count;
                case PivotAreaReferenceOptions.MaxSubtotal:
                    return ConsolidationFunction.Max;
                case PivotAreaReferenceOptions.MinSubtotal:
                    return ConsolidationFunction.Min;
                case PivotAreaReferenceOptions.ProductSubtotal:
                    return ConsolidationFunction.Product;
                case PivotAreaReferenceOptions.StdDevSubtotal:
                    return ConsolidationFunction.StdDev;
                case PivotAreaReferenceOptions.StdDevPSubtotal:
                    return ConsolidationFunction.StdDevP;
                case PivotAreaReferenceOptions.SumSubtotal:
                    return ConsolidationFunction.Sum;
                case PivotAreaReferenceOptions.VarSubtotal:
                    return ConsolidationFunction.Var;
                case PivotAreaReferenceOptions.VarPSubtotal:
                    return ConsolidationFunction.VarP;
            }

            return ConsolidationFunction.None;
        }

        /// <summary>
        /// Returns true only when the cell carries no pivot cell; every cell that belongs to a
        /// pivot table reports false.
        /// </summary>
        public static bool IsEditable(IPivotCell cell)
        {
            if (cell == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Decides whether the text of a worksheet cell may spill into neighbouring cells. Item,
        /// subtotal, grand total, page-item and custom-subtotal labels may spill, and so may
        /// data-field cells. The exception is the top-left cell of the layout range when the data
        /// field is shown at the corner. Cells outside a pivot table and other pivot cell types
        /// return false.
        /// </summary>
        public static bool CanOverflow(IWorksheet worksheet, int row, int column)
        {
            IRange range = worksheet.Cells[row, column];
            IPivotCell pivotCell = range.PivotCell;
            if (pivotCell != null)
            {
                switch (pivotCell.PivotCellType)
                {
                    case PivotCellType.PivotItem:
                    case PivotCellType.Subtotal:
                    case PivotCellType.GrandTotal:
                    case PivotCellType.PageFieldItem:
                    case PivotCellType.CustomSubtotal:
                        return true;
                    case PivotCellType.DataField:
                        {
                            // The public PivotTable is cast to the internal type to read its
                            // Layout, which holds the corner setting and the table range.
                            PivotTable pt = (PivotTable)range.PivotTable;
                            PivotLayout dr = pt.Layout;
                            if (dr.ShowDataFieldAtCorner)
                            {
                                if (row == dr.Range.Row && column == dr.Range.Column)
                                {
                                    return false;
                                }
                            }

                            return true;
                        }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the pivot fields whose filter applies to the button at this cell, or null. For a
        /// blank row or column header cell, every field on that axis with a non-negative Index is
        /// returned. For any other cell of a row or column field, and for a page field, only the
        /// field itself is returned. Other orientations, and cells without a field, give null.
        /// </summary>
        public static IPivotField[] GetFilterPivotFields(IWorksheet worksheet, int row, int column)
        {
            IRange range = worksheet.Cells[row, column];
            IPivotTable pivotTable = range.PivotTable;
            IPivotField pivotField = range.PivotField;
            if (pivotField != null)
            {
                if (pivotField.Orientation == PivotFieldOrientation.Column ||
                    pivotField.Orientation == PivotFieldOrientation.Row)
                {
                    // PivotCell is read without a null check; a cell that reports a PivotField is
                    // expected to also report a PivotCell.
                    if (range.PivotCell.PivotCellType == PivotCellType.BlankCell)
                    {
                        IPivotFields pivotFields = pivotField.Orientation == PivotFieldOrientation.Column
                                                       ? pivotTable.ColumnFields
                                                       : pivotTable.RowFields;
                        List<IPivotField> result = new List<IPivotField>();

                        for (int i = 0; i < pivotFields.Count; i++)
                        {
                            IPivotField field = pivotFields[i];
                            // Skips fields with a negative Index, so only fields backed by the
                            // cache are offered for filtering.
                            if (field.Index >= 0)
                            {
                                result.Add(field);
                            }
                        }

                        return result.ToArray();
                    }
                    else
                    {
                        IPivotField pivotItem = worksheet.Cells[row, column].PivotField;
                        if (pivotItem != null)
                        {
                            return new[] { pivotField };
                        }
                    }
                }
                else if (pivotField.Orientation == PivotFieldOrientation.Page)
                {
                    return new[] { pivotField };
                }
            }

            return null;
        }

        /// <summary>
        /// Decides whether a cell shows a drop-down filter button. Cells in the data range never
        /// do, and neither does a table without a layout. A blank header cell shows one when it
        /// belongs to the first row or column field (position 0) with headers shown and no item of
        /// its own. A field-caption cell shows one for a row or column field with a non-negative
        /// Index when headers are shown. Page-field items always show one.
        /// </summary>
        public static bool HasFilterButton(IWorksheet worksheet, int row, int column)
        {
            IRange range = worksheet.Cells[row, column];
            IPivotCell pivotCell = range.PivotCell;
            if (pivotCell != null)
            {
                PivotTable pt = (PivotTable)((PivotCellImpl)pivotCell).PivotTable;
                PivotLayout dr = pt.Layout;
                if (dr == null || dr.DataRange.Contains(row, column))
                {
                    return false;
                }

                switch (pivotCell.PivotCellType)
                {
                    case PivotCellType.BlankCell:
                        IPivotField field = range.PivotField;
                        if (field != null && pivotCell.PivotItem == null)
                        {
                            switch (field.Orientation)
                            {
                                case PivotFieldOrientation.Column:
                                case PivotFieldOrientation.Row:
                                    if (pt.ShowHeaders && field.Position == 0)
                                    {
                                        // When the first field on the axis is the values field,
                                        // the button only appears from the start of the row-fields
                                        // range (for rows) or the column-fields range (for
                                        // columns) onward.
                                        if (field.Index == DATA_FIELD_INDEX)
                                        {
                                            if (field.Orientation == PivotFieldOrientation.Row)
                                            {
                                                return row >= dr.RowFieldsRange.Row;
                                            }

                                            return column >= dr.ColumnFieldsRange.Column;
                                        }

                                        return true;
                                    }
                                    break;
                            }
                        }

                        break;
                    case PivotCellType.PivotField:
                        {
                            field = range.PivotField;
                            // Here field is read without a null check, so a PivotField cell is
                            // expected to always report its field.
                            if (field.Index >= 0)
                            {
                                switch (field.Orientation)
                                {
                                    case PivotFieldOrientation.Column:
                                    case PivotFieldOrientation.Row:
                                        return pt.ShowHeaders;
                                }
                            }
                            break;
                        }
                    case PivotCellType.PageFieldItem:
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A field counts as filtered when any one of three conditions holds: it is not a page
        /// field and has at least one pivot filter; it has a hidden item; or it is a non-page,
        /// non-data field over a group field without mapping indexes whose base field has a filter
        /// with no DataField. Page fields are only judged by hidden items.
        /// </summary>
        public static bool IsFiltered(IPivotField pivotField)
        {
            if (pivotField.Orientation != PivotFieldOrientation.Page && pivotField.PivotFilters.Count > 0)
            {
                return true;
            }

            if (((IPivotFieldInternal)pivotField).PivotField.ContainsHiddenItem())
            {
                return true;
            }

            if (pivotField.Orientation != PivotFieldOrientation.Page && pivotField.Orientation != PivotFieldOrientation.Data)
            {
                PivotField field = ((IPivotFieldInternal)pivotField).PivotField;
                PivotCacheField cacheField = field.CacheField;
                // The group check only applies to group fields without mapping indexes. Their base
                // field's filters are checked, and only filters with no DataField count.
                if (cacheField is { IsGroupField: true } && cacheField.GetMappingIndexes() == null)
                {
                    IPivotField baseField = pivotField.PivotTable.PivotFields[cacheField.BaseField];
                    if (baseField != null)
                    {
                        IPivotFilters pivotFlts = baseField.PivotFilters;
                        int count = pivotFlts.Count;
                        for (int i = 0; i < count; i++)
                        {
                            if (pivotFlts[i].DataField == null)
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
        /// Merges the state of every field that GetFilterPivotFields returns for the cell. The
        /// first field with a sort order other than Manual sets sortType. isFiltered becomes true
        /// under the same rules as IsFiltered, except that the base-field check here only applies
        /// to row and column fields. The loop stops as soon as both a non-manual sort and a filter
        /// have been found. With no fields both outputs keep their defaults: not filtered, Manual.
        /// </summary>
        public static void GetFilterButtonState(IWorksheet worksheet, int row, int column, out bool isFiltered, out FieldSortType sortType)
        {
            isFiltered = false;
            sortType = FieldSortType.Manual;
            IPivotField[] pivotFields = PivotTableHelper.GetFilterPivotFields(worksheet, row, column);
            for (int i = 0, length = pivotFields == null ? 0 : pivotFields.Length; i < length; i++)
            {
                IPivotField pivotField = pivotFields[i];

                // Only the first non-manual sort order is kept; later fields cannot overwrite it.
                if (sortType == FieldSortType.Manual && pivotField.AutoSortOrder != FieldSortType.Manual)
                {
                    sortType = pivotField.AutoSortOrder;
                    if (isFiltered)
                    {
                        break;
                    }
                }

                // Once a field is known to be filtered, later fields are only examined for their
                // sort order.
                if (!isFiltered)
                {
                    if (pivotField.Orientation != PivotFieldOrientation.Page && pivotField.PivotFilters.Count > 0)
                    {
                        isFiltered = true;
                        if (sortType != FieldSortType.Manual)
                        {
                            return;
                        }
                    }

                    if (((IPivotFieldInternal)pivotField).PivotField.ContainsHiddenItem())
                    {
                        isFiltered = true;
                        if (sortType != FieldSortType.Manual)
                        {
                            return;
                        }
                    }

                    if (pivotField.Orientation == PivotFieldOrientation.Column || pivotField.Orientation == PivotFieldOrientation.Row)
                    {
                        PivotField field = ((IPivotFieldInternal)pivotField).PivotField;
                        PivotCacheField cacheField = field.CacheField;
                        if (cacheField is { IsGroupField: true } && cacheField.GetMappingIndexes() == null)
                        {
                            IPivotField baseField = pivotField.PivotTable.PivotFields[cacheField.BaseField];
                            if (baseField != null)
                            {
                                IPivotFilters pivotFlts = baseField.PivotFilters;
                                int count = pivotFlts.Count;
                                for (int j = 0; j < count; j++)
                                {
                                    if (pivotFlts[j].DataField == null)
                                    {
                                        isFiltered = true;
                                        if (sortType != FieldSortType.Manual)
                                        {
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the item whose expand/collapse button belongs at the given cell, or null when
        /// the cell has none. When no item is passed, it is looked up from the cell. Blank,
        /// page-label, page-item and custom-subtotal cells never carry the button. When layout is
        /// true, more cases qualify, such as repeated labels and compact rows.
        /// </summary>
        public static IPivotItem GetCollapsePivotItem(IWorksheet worksheet, int row, int column, IPivotItem pivotItem, bool layout = false)
        {
            if (pivotItem == null)
            {
                pivotItem = Range.GetPivotTableItem((Worksheet)worksheet, row, column);
            }
            if (pivotItem != null)
            {
                // PivotCell is read without a null check here; an item was found for the cell, so
                // the cell is expected to be part of a pivot table.
                PivotCellType pcType = worksheet.Cells[row, column].PivotCell.PivotCellType;
                switch (pcType)
                {
                    case PivotCellType.BlankCell:
                    case PivotCellType.PageFieldsLabel:
                    case PivotCellType.PageFieldItem:
                    case PivotCellType.CustomSubtotal:
                        return null;
                }

                IRange range = pivotItem.LabelRange;
                if (range != null)
                {
                    IPivotField field = pivotItem.Field;
                    PivotFieldOrientation orientation = field.Orientation;
                    bool dataOrient = orientation == PivotFieldOrientation.Data;
                    IPivotField dataField = field.PivotTable.DataPivotField;
                    // For an item of the values field, the axis it lies on is taken from the
                    // table's DataPivotField, so the rules below treat it as a row or column
                    // field.
                    if (dataOrient && dataField != null)
                    {
                        if (dataField == null)
                        {
                            return null;
                        }

                        orientation = dataField.Orientation;
                    }
                    bool column2 = orientation == PivotFieldOrientation.Column;
                    if (column2 || orientation == PivotFieldOrientation.Row)
                    {
                        // repeat marks a repeated copy of the label. For a column field the copy
                        // is on the label's row but in another column; for a row field it is in
                        // the label's column but on another row. It is only possible when the
                        // field repeats its labels.
                        bool repeat = field.RepeatLabels && (column2 ? row == range.Row && column != range.Column : row != range.Row && column == range.Column);
                        // The cell must be the label's own cell, or one of its repeated copies
                        // when labels repeat; any other cell of the label range gets no button.
                        if (column2)
                        {
                            if (row != range.Row || column != range.Column && !field.RepeatLabels)
                            {
                                return null;
                            }
                        }
                        else if (column != range.Column || row != range.Row && !field.RepeatLabels)
                        {
                            return null;
                        }

                        // A repeated row label that falls on a subtotal row gets no button.
                        if (repeat && !column2 && BelongToSubtotal(field.PivotTable, row))
                        {
                            return null;
                        }

                        // headerFieldsCount is the position of the last field on the axis. Only
                        // fields before the last one have children to collapse. Example: with 3
                        // row fields, positions 0 and 1 qualify and position 2 does not.
                        int rowFieldsCount = field.PivotTable.RowFields.Count;
                        int headerFieldsCount = (column2 ? field.PivotTable.ColumnFields.Count : rowFieldsCount) - 1;
                        int fieldPosition = dataOrient ? dataField.Position : field.Position;
                        if (fieldPosition < headerFieldsCount)
                        {
                            // When the values field lies on the same axis, it takes a position
                            // there, and the rules below depend on where the field sits relative
                            // to it.
                            if (dataField != null && dataField.Orientation == orientation)
                            {
                                int dataFieldPos = dataField.Position;
                                // The values field itself gets a button only for a compact row
                                // layout queried with layout set.
                                if (fieldPosition == dataFieldPos)
                                {
                                    if (!column2 && layout && dataField.LayoutCompactRow)
                                    {
                                        return pivotItem;
                                    }

                                    return null;
                                }
                                else if (column2)
                                {
                                    // On the column axis, a repeated label of a field before the
                                    // values field only qualifies in layout mode, and then only
                                    // when rowFieldsCount is greater than fieldPosition + 1.
                                    if (fieldPosition < dataField.Position && repeat)
                                    {
                                        if (layout && rowFieldsCount > fieldPosition + 1)
                                        {
                                            return pivotItem;
                                        }

                                        return null;
                                    }
                                    else if (fieldPosition == dataFieldPos - 1)
                                    {
                                        // If the values field is the last field on the axis, the
                                        // field just before it has nothing below it to collapse.
                                        if (dataFieldPos + 1 > headerFieldsCount)
                                        {
                                            return null;
                                        }

                                        return pivotItem;
                                    }
                                }
                                else if (fieldPosition == dataFieldPos - 1)
                                {
                                    if (repeat)
                                    {
                                        if (!layout)
                                        {
                                            return null;
                                        }

                                        return pivotItem;
                                    }

                                    // Example: row fields [A, Values] give headerFieldsCount 1 and
                                    // dataFieldPos 1. A is at position 0 and dataFieldPos + 1 = 2
                                    // > 1, so A gets a button only in layout mode with a
                                    // compact-row values field.
                                    if (dataFieldPos + 1 > headerFieldsCount)
                                    {
                                        if (!layout || dataFieldPos != 1 || !dataField.LayoutCompactRow)
                                        {
                                            return null;
                                        }
                                    }

                                    return pivotItem;
                                }
                            }

                            // With no values field in the way, column labels qualify unless they
                            // are repeats outside layout mode or rowFieldsCount ≤ fieldPosition +
                            // 1. Row labels qualify unless they are repeats outside layout mode.
                            if (column2)
                            {
                                if (repeat)
                                {
                                    if (!layout || rowFieldsCount <= fieldPosition + 1)
                                    {
                                        return null;
                                    }
                                }

                                return pivotItem;
                            }
                            else if (repeat && !layout)
                            {
                                return null;
                            }

                            return pivotItem;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// True when the worksheet row maps to a row layout node and the layout places that row in
        /// a subtotal of that node. Rows with no layout node return false.
        /// </summary>
        public static bool BelongToSubtotal(IPivotTable pivotTable, int row)
        {
            PivotTable pt = (PivotTable)pivotTable;
            PivotLayout layout = pt.Layout;
            PivotLayoutNode node = layout.GetRowLayoutNode(row);
            if (node != null && layout.BelongToSubtotal(node, row))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when any pivot table on the worksheet is found for the given rectangle.
        /// </summary>
        public static bool IsPivotTableAvailable(IWorksheet worksheet, int row, int column, int row2, int column2)
        {
            return ((Worksheet)worksheet).FindPivotTable(row, column, row2, column2) != null;
        }

        /// <summary>
        /// Public form that reads the field's current calculation and function and casts the field
        /// to the internal data-field type. The field must be a value field, since the cast is to
        /// PivotDataFieldImpl.
        /// </summary>
        public static NumberFormat GetUpdateNumberFormat(
            IWorkbook workbook,
            IPivotField pivotField,
            PivotFieldCalculation updateCalc,
            ConsolidationFunction updateFunc)
        {
            PivotField iPivotField = ((PivotDataFieldImpl)pivotField).PivotField;
            Workbook wb = (Workbook)workbook;

            return GetUpdateNumberFormat(wb, iPivotField, pivotField.Calculation, updateCalc, pivotField.Function, updateFunc);
        }

        /// <summary>
        /// Chooses the number format to apply when a value field's calculation or function changes.
        /// Automatic is treated as Sum on both sides, so switching between them is no change. A
        /// change of calculation decides alone and returns at once; otherwise a function change is
        /// handled. NumberFormat.Empty is returned whenever no case applies.
        /// </summary>
        internal static NumberFormat GetUpdateNumberFormat(
            Workbook workbook,
            PivotField sourceField,
            PivotFieldCalculation currentCalc,
            PivotFieldCalculation updateCalc,
            ConsolidationFunction currentFunc,
            ConsolidationFunction updateFunc)
        {
            NumberFormat numberFormat = NumberFormat.Empty;
            if (currentFunc == ConsolidationFunction.Automatic)
            {
                currentFunc = ConsolidationFunction.Sum;
            }

            updateFunc = updateFunc == ConsolidationFunction.Automatic ? ConsolidationFunction.Sum : updateFunc;

            // Count and CountNumbers give counts, which take the General format instead of the
            // source field's format.
            bool isCountFunction = updateFunc == ConsolidationFunction.Count
                                || updateFunc == ConsolidationFunction.CountNumbers;
            if (updateCalc != currentCalc)
            {
                switch (updateCalc)
                {
                    // Going back to a plain, difference or running-total calculation from a
                    // percentage calculation restores the field's display format. Counts, or a
                    // field with no format id, get General instead. From any other calculation,
                    // counts get General and other functions get Empty.
                    case PivotFieldCalculation.NoCalculation:
                    case PivotFieldCalculation.DifferenceFrom:
                    case PivotFieldCalculation.RunningTotal:
                        switch (currentCalc)
                        {
                            case PivotFieldCalculation.PercentOf:
                            case PivotFieldCalculation.PercentDifferenceFrom:
                            case PivotFieldCalculation.PercentOfRow:
                            case PivotFieldCalculation.PercentOfColumn:
                            case PivotFieldCalculation.PercentOfTotal:
                            case PivotFieldCalculation.PercentOfParentRow:
                            case PivotFieldCalculation.PercentOfParentColumn:
                            case PivotFieldCalculation.PercentOfParent:
                            case PivotFieldCalculation.PercentRunningTotal:
                                {
                                    var numId = sourceField.DisplayNumberFormatId;
                                    // A non-positive DisplayNumberFormatId is treated as no stored
                                    // format, so General is used instead of a lookup in the
                                    // workbook's number formats.
                                    numberFormat = isCountFunction || numId <= 0
                                        ? NumberFormat.General
                                        : workbook._styles._workbookStyleStorage._numberFormats.Get(numId);
                                    break;
                                }
                            default:
                                numberFormat = isCountFunction ? NumberFormat.General : NumberFormat.Empty;
                                break;
                        }

                        break;
                    // Switching to Index or a rank calculation from a calculation outside that
                    // group gives General. Switching within the group gives Empty.
                    case PivotFieldCalculation.Index:
                    case PivotFieldCalculation.RankAscending:
                    case PivotFieldCalculation.RankDescending:
                        if (currentCalc != PivotFieldCalculation.Index
                                && currentCalc != PivotFieldCalculation.RankAscending
                                && currentCalc != PivotFieldCalculation.RankDescending)
                        {
                            numberFormat = NumberFormat.General;
                        }

                        break;
                    // Any other target calculation reached here, such as the percentage kinds,
                    // gets built-in format 10 when it comes from a plain, difference,
                    // running-total, index or rank calculation. Switching between two of the other
                    // calculations gives Empty.
                    default:
                        switch (currentCalc)
                        {
                            case PivotFieldCalculation.NoCalculation:
                            case PivotFieldCalculation.DifferenceFrom:
                            case PivotFieldCalculation.RunningTotal:
                            case PivotFieldCalculation.Index:
                            case PivotFieldCalculation.RankAscending:
                            case PivotFieldCalculation.RankDescending:
                                numberFormat = BuiltInNumberFormats.GetBuiltInNumberFormat(10, null);
                                break;
                        }

                        break;
                }

                return numberFormat;
            }

            // Reached only when the calculation did not change. A function change re-derives the
            // format only for plain, running-total and difference calculations.
            if (updateFunc != currentFunc)
            {
                switch (updateCalc)
                {
                    case PivotFieldCalculation.NoCalculation:
                    case PivotFieldCalculation.RunningTotal:
                    case PivotFieldCalculation.DifferenceFrom:
                        var numId = sourceField.DisplayNumberFormatId;
                        numberFormat = isCountFunction || numId <= 0
                            ? NumberFormat.General
                            : workbook._styles._workbookStyleStorage._numberFormats.Get(numId);
                        break;
                }
            }

            return numberFormat;
        }

        /// <summary>
        /// Reports whether an item can move up or down among its siblings in the layout. The layout
        /// node is found at the item's label cell. Its siblings are its parent's children, or the
        /// root nodes of the axis when it has no parent. moveUp is true when the item is not the
        /// first sibling, moveDown when it is not the last. Example: siblings with item indexes [3,
        /// 1, 4] let item 1 move both ways, but item 3 only down. Without a label range or node,
        /// both flags are false.
        /// </summary>
        public static bool IsMoveable(IPivotItem pivotItem, out bool moveUp, out bool moveDown)
        {
            moveUp = false;
            moveDown = false;
            IPivotField pivotField = pivotItem.Field;
            int index = pivotItem.Index;

            PivotLayoutNode[] nodes = null;
            int length = 0;

            PivotLayoutNode node;
            PivotLayout layout = ((PivotTable)pivotField.PivotTable).Layout;
            IRange labelRange = pivotItem.LabelRange;
            if (labelRange != null)
            {
                if (pivotField.Orientation == PivotFieldOrientation.Row)
                {
                    node = layout.GetRowHeaderNode(labelRange.Row, labelRange.Column, false);
                    if (node != null)
                    {
                        if (node.Parent != null)
                        {
                            (nodes, length) = node.Parent.GetChildNodes();
                        }
                        else
                        {
                            // The root list is read through its backing array and _size, because
                            // the array can be longer than the number of nodes.
                            nodes = layout.RowLayoutNodes._innerArray;
                            length = layout.RowLayoutNodes._size;
                        }
                    }
                }
                else
                {
                    node = layout.GetColumnHeaderNode(labelRange.Row, labelRange.Column, false);
                    if (node != null)
                    {
                        if (node.Parent != null)
                        {
                            (nodes, length) = node.Parent.GetChildNodes();
                        }
                        else
                        {
                            nodes = layout.ColumnLayoutNodes._innerArray;
                            length = layout.ColumnLayoutNodes._size;
                        }
                    }
                }
            }

            // A single sibling is both first and last, so neither move is allowed.
            if (length > 0)
            {
                moveUp = nodes[0].ItemIndex != index;
                moveDown = nodes[length - 1].ItemIndex != index;
            }

            return moveDown | moveUp;
        }

        /// <summary>
        /// Page and hidden fields are never sortable, and in a non-compact layout every other field
        /// is. In a compact layout the field counts as sortable only if some leaf of its axis,
        /// after stepping up out of collapsed nodes, belongs to a field at or below this field's
        /// position.
        /// </summary>
        public static bool IsSortable(IPivotField pivotField)
        {
            PivotFieldOrientation orientation = pivotField.Orientation;
            switch (orientation)
            {
                case PivotFieldOrientation.Page:
                case PivotFieldOrientation.Hidden:
                    return false;
            }

            PivotLayout layout = ((PivotTable)pivotField.PivotTable).Layout;
            if (layout.IsCompactLayout)
            {
                DynamicArray<PivotLayoutNode> leafNodes;
                if (orientation == PivotFieldOrientation.Row)
                {
                    leafNodes = layout.RowLayoutLeafNodes;
                }
                else
                {
                    leafNodes = layout.ColumnLayoutLeafNodes;
                }

                int fieldPosition = pivotField.Position;
                // With no leaf nodes on the axis there is nothing to sort.
                if (leafNodes.IsEmpty())
                {
                    return false;
                }

                for (int i = 0, length = leafNodes._size; i < length; i++)
                {
                    PivotLayoutNode node = leafNodes._innerArray[i];
                    // A leaf inside a collapsed region is replaced by its first ancestor that is
                    // not in a collapsed node, since that is the node actually shown.
                    if (node.BelongToCollapsedNode)
                    {
                        while (node.Parent != null)
                        {
                            node = node.Parent;
                            if (!node.BelongToCollapsedNode)
                            {
                                break;
                            }
                        }
                    }

                    if (node.Field != null)
                    {
                        // The shown node is above this field's level, so nothing of this field
                        // appears under it. The code walks to that node's last descendant and
                        // moves i to where that descendant appears in the leaf list, skipping the
                        // rest of that subtree.
                        if (node.Field.Position < fieldPosition)
                        {
                            while (true)
                            {
                                if (node.Count == 0)
                                {
                                    int index = Array.IndexOf(leafNodes._innerArray, node, i, length - i);
                                    if (index >= 0 && index != i)
                                    {
                                        // Set to index - 1 because the for loop's increment
                                        // follows, which brings i to that leaf.
                                        i = index - 1;
                                    }
                                    break;
                                }

                                node = node[node.Count - 1];
                            }
                        }
                        else
                        {
                            // A shown node at or below this field's position proves that the
                            // field's items appear in the layout.
                            return true;
                        }
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Casts the public pivot table to the internal type to reach its cache.
        /// </summary>
        public static bool CanChangeFieldFunction(IPivotTable pivotTable, ConsolidationFunction function)
        {
            return CanChangeFieldFunction(((SpreadsheetPivotTable)pivotTable).PivotCache, function);
        }

        /// <summary>
        /// When the cache holds calculated items, Average, StdDev, StdDevP, Var and VarP are not
        /// allowed. Every other function, and every function on a cache without calculated items,
        /// is allowed.
        /// </summary>
        internal static bool CanChangeFieldFunction(
            PivotCacheDefinition pivotCache,
            ConsolidationFunction function)
        {
            if (pivotCache.CalculatedItemCount > 0)
            {
                switch (function)
                {
                    case ConsolidationFunction.Average:
                    case ConsolidationFunction.StdDev:
                    case ConsolidationFunction.StdDevP:
                    case ConsolidationFunction.Var:
                    case ConsolidationFunction.VarP:
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the internal field by its Index and lets it choose its automatic function from the
        /// table's cache.
        /// </summary>
        public static ConsolidationFunction GetAutoConsolidationFunction(IPivotField pivotField)
        {
            PivotTable pt = (PivotTable)pivotField.PivotTable;
            PivotField field = pt.GetField(pivotField.Index);
            return field.GetAutoConsolidationFunction(pt.PivotCache);
        }

        /// <summary>
        /// Checks whether a pivot cache could be built from the source text. The text is tried in
        /// order: as a table name on the active sheet, as a workbook table, then as a formula. A
        /// structured reference must point to a table and keeps its column range. Any other
        /// reference is evaluated to find its sheet, and the same text is then looked up as a range
        /// on that sheet. Resolution failures return false with errorMsg left null; only a
        /// rejection by PivotCaches.CanCreate sets a localized message.
        /// </summary>
        public static bool CanCreatePivotCacheSource(Workbook workbook, string sourceRef, out string errorMsg)
        {
            errorMsg = null;
            var sheet = workbook.ActiveSheet;
            // The sheet-level table lookup comes first, so a table on the active sheet is used
            // ahead of a workbook table with the same name.
            ITable table = sheet.Tables[sourceRef] ?? workbook.GetTable(sourceRef);
            WorksheetPivotCacheSource source = null;
            if (table != null)
            {
                source = new WorksheetPivotCacheSource((Table)table);
            }
            else
            {
                var ws = workbook.ActiveSheet;
                Expression expr = ws.ParseFormula(sourceRef, 0, 0, true, true);
                if (expr._exprType == ExpressionTypes.StructuredReferenceRef)
                {
                    StructuredReferenceExpression sre = expr as StructuredReferenceExpression;
                    if (sre.StructuredObject is Table tab)
                    {
                        source = new WorksheetPivotCacheSource(
                            tab,
                            sre.ColumnId,
                            sre.ColumnId2);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // Evaluation is only used to find which worksheet the reference points to; a
                    // reference with no source sheet is rejected.
                    ws.Evaluate(0, 0, expr, out IValue value, true);
                    Worksheet refSheet = (Worksheet)value.GetReferenceSource(null);
                    if (refSheet == null)
                    {
                        return false;
                    }

                    IRange range = refSheet.Cells[sourceRef];
                    if (range == null)
                    {
                        return false;
                    }

                    source = new WorksheetPivotCacheSource((Worksheet)range.Worksheet, new Reference(range.Row, range.Column, range.Row2, range.Column2));
                }
            }

            if (workbook.PivotCaches.CanCreate(source) == false)
            {
                errorMsg = Localizer.Exceptions.GetLocalizedText("PivotTable.FieldNameNotValid");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up the field's default format id for the function and returns that number format's
        /// format code string.
        /// </summary>
        public static string GetDefaultNumberFormat(Workbook workbook, IPivotField pivotField, ConsolidationFunction function)
        {
            int defNumFmt = ((IPivotFieldInternal)pivotField).PivotField.GetDefaultNumberFormat(function);
            return workbook._styles._workbookStyleStorage._numberFormats.Get(defNumFmt).FormatCode;
        }

        /// <summary>
        /// Resolves the internal field by Index and asks PivotFieldImpl for its data type.
        /// </summary>
        public static PivotFieldDataType GetDataType(IPivotField pivotField)
        {
            PivotTable pivotTable = (PivotTable)pivotField.PivotTable;
            PivotField field = pivotTable.GetField(pivotField.Index);
            return PivotFieldImpl.GetDataType(field, true);
        }

        /// <summary>
        /// Picks the base field and item for a calculation from the worksheet's active cell. The
        /// row axis is used when it has fields and is not just the lone values field; otherwise the
        /// column axis is used under the same rule. Defaults are field 0 and item -1, which also
        /// remain when neither axis qualifies.
        /// </summary>
        public static void GetBaseFieldItemIndexes(IWorksheet worksheet, IPivotTable pivotTable, out int baseFieldIndex, out int baseItemIndex)
        {
            IPivotCell pivotCell = worksheet.ActiveCell.PivotCell;
            PivotTable pt = (PivotTable)pivotTable;
            PivotLayout layout = pt.Layout;
            baseFieldIndex = 0;
            baseItemIndex = -1;

            if (pivotTable.RowFields.Count > 0 &&
                    (pt.RowFieldCount != 1
                    || !layout.IsSummationValuesPivotFieldInRow))
            {
                // Finds the layout node for the active cell's row, falling back to the first row
                // of the data range when the cell is outside the row layout.
                PivotLayoutNode layoutNode = layout.GetRowLayoutNode(pivotCell.Range.Row);
                if (layoutNode == null && !layout.DataRange.IsEmpty())
                {
                    layoutNode = layout.GetRowLayoutNode(layout.DataRange.Row);
                }

                if (layoutNode?.Field != null)
                {
                    // A node of the values field is replaced by its parent, so the base is a real
                    // field. A values node without a parent falls through to the fallback below.
                    if (layoutNode.Field.IsSummationValuesField)
                    {
                        layoutNode = layoutNode.Parent;
                    }

                    if (layoutNode != null)
                    {
                        baseFieldIndex = layoutNode.Field.FieldIndex;
                        baseItemIndex = layoutNode.ItemIndex;
                        return;
                    }
                }

                // Without a usable node, the first real field on the axis is used: position 1 when
                // the values field is visible at position 0, else position 0. In that case
                // baseItemIndex stays -1.
                if (pt.SummationValuesPivotField.Orientation != PivotFieldOrientation.Hidden &&
                        pt.SummationValuesPivotField.Position == 0)
                {
                    baseFieldIndex = pivotTable.RowFields[1].Index;
                }
                else
                {
                    baseFieldIndex = pivotTable.RowFields[0].Index;
                }
            }
            else if (pivotTable.ColumnFields.Count > 0 &&
                    (pt.ColumnFieldCount != 1 ||
                    !layout.IsSummationValuesPivotFieldInColumn))
            {
                // Same steps on the column axis, using the active cell's column and falling back
                // to the first column of the data range.
                PivotLayoutNode layoutNode = layout.GetColumnLayoutNode(pivotCell.Range.Column);
                if (layoutNode == null && !layout.DataRange.IsEmpty())
                {
                    layoutNode = layout.GetColumnLayoutNode(layout.DataRange.Column);
                }

                if (layoutNode?.Field != null)
                {
                    if (layoutNode.Field.IsSummationValuesField)
                    {
                        layoutNode = layoutNode.Parent;
                    }

                    if (layoutNode != null)
                    {
                        baseFieldIndex = layoutNode.Field.FieldIndex;
                        baseItemIndex = layoutNode.ItemIndex;
                        return;
                    }
                }

                if (pt.SummationValuesPivotField.Orientation != PivotFieldOrientation.Hidden &&
                     pt.SummationValuesPivotField.Position == 0)
                {
                    baseFieldIndex = pivotTable.ColumnFields[1].Index;
                }
                else
                {
                    baseFieldIndex = pivotTable.ColumnFields[0].Index;
                }
            }
        }

        /// <summary>
        /// Returns true for calculations that need a base field. hasBaseItemSettings is also set
        /// for DifferenceFrom, PercentOf and PercentDifferenceFrom, which also need a base item.
        /// Other calculations return false with no base item.
        /// </summary>
        internal static bool HasBaseFieldSettings(PivotFieldCalculation calculation, out bool hasBaseItemSettings)
        {
            hasBaseItemSettings = false;
            switch (calculation)
            {
                case PivotFieldCalculation.DifferenceFrom:
                case PivotFieldCalculation.PercentOf:
                case PivotFieldCalculation.PercentDifferenceFrom:
                    hasBaseItemSettings = true;
                    return true;

                case PivotFieldCalculation.RunningTotal:
                case PivotFieldCalculation.PercentOfParent:
                case PivotFieldCalculation.PercentRunningTotal:
                case PivotFieldCalculation.RankAscending:
                case PivotFieldCalculation.RankDescending:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reports the group field and the number of its items that the selected range covers. Both
        /// outputs are -1 when the selection does not map to a group field.
        /// </summary>
        public static void GetSelectionGroupData(IRange selections, out int fieldIndex, out int selectItemCount)
        {
            (PivotField field, DynamicArray<int> itemIndexes) = ((Range)selections).GetGroupFieldItems();
            if (field != null)
            {
                fieldIndex = field.FieldIndex;
                selectItemCount = itemIndexes.Length;
            }
            else
            {
                fieldIndex = -1;
                selectItemCount = -1;
            }
        }

        /// <summary>
        /// Reads the grouping settings of a field for a grouping dialog. isGroupField is true only
        /// for a group field without mapping indexes. For a date group, or a date field not yet
        /// grouped, periods has 8 slots indexed by GroupBy. It marks every group field built over
        /// the same base field. Start and end are null when automatic, and interval is 0 for a
        /// field that is not grouped.
        /// </summary>
        public static void GetGroupFieldSettings(IPivotField pivotField, out bool isGroupField, out double? start, out double? end, out double interval, out double itemMin, out double itemMax, out bool[] periods)
        {
            SpreadsheetPivotTable pt = (SpreadsheetPivotTable)pivotField.PivotTable;
            PivotField field = pt.GetField(pivotField.Index);
            PivotCacheField cacheField = field.CacheField;
            isGroupField = cacheField is { IsGroupField: true } && cacheField.GetMappingIndexes() == null;
            if ((isGroupField && cacheField.IsGroupOfDate)
                || (!isGroupField && PivotFieldImpl.GetDataType(field, true) == PivotFieldDataType.Date))
            {
                // A date field that is not grouped is its own base, so periods shows which
                // groupings already exist over it.
                int baseFieldIndex = isGroupField ? cacheField.BaseField : pivotField.Index;
                periods = new bool[8];
                for (int i = 0, length = pt.FieldCount; i < length; i++)
                {
                    PivotCacheField cf = pt.GetField(i).CacheField;
                    if (cf != null && cf.IsGroupField && cf.BaseField == baseFieldIndex)
                    {
                        // GroupBy is used as an array index, so its values must stay within the 8
                        // slots allocated above.
                        periods[(int)cf.FieldGroup.GroupBy] = true;
                    }
                }
            }
            else
            {
                periods = null;
            }

            if (isGroupField)
            {
                PivotFieldGroup group;
                // Date group settings live on the base field's group, not on the group field.
                // Reassigning cacheField also makes the final min/max lookup read the base field's
                // shared items.
                if (cacheField.IsGroupOfDate)
                {
                    cacheField = pt.GetField(cacheField.BaseField).CacheField;
                    group = cacheField.FieldGroup;
                }
                else
                {
                    group = cacheField.FieldGroup;
                    // A numeric range group has no date periods, so periods is cleared even if it
                    // was filled above.
                    periods = null;
                }

                // An automatic bound is reported as null, so the caller can tell it apart from a
                // fixed value.
                start = group.AutoStart ? null : group.Start;
                interval = group.Interval;
                end = group.AutoEnd ? null : group.End;
            }
            else
            {
                start = end = null;
                interval = 0;
            }

            (itemMin, itemMax) = cacheField.GetSharedItemMinMaxValue();
        }
    }
}
