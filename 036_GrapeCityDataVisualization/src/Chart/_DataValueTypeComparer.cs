/*
 * Orders nullable DataValueType values for sorting. Null sorts below any value, and two values of
 * the same kind compare natively: numbers (with NaN lowest), strings by locale, booleans with
 * false before true, and dates by time value. Other cases log a warning and then fall back to the
 * _valueOf rules.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DataValueTypeComparer : IComparer<DataValueType?>
    {
        public static readonly _DataValueTypeComparer _defaultDataValueTypeComparer = new _DataValueTypeComparer();

        /// <summary>
        /// Returns a double whose sign gives the order. For numbers it is the actual difference, so
        /// comparing 3 with 5 gives -2.
        /// </summary>
        public double _compare(DataValueType? a, DataValueType? b)
        {
            bool isNaNA;
            bool isNaNB;

            if (a == null && b == null)
            {
                return 0;
            }

            if (a != null && b == null)
            {
                return 1;
            }

            if (a == null && b != null)
            {
                return -1;
            }

            // NaN sorts below every other number, and two NaNs are equal.
            if (Functions.TypeOf(a) == "number" && Functions.TypeOf(b) == "number")
            {
                isNaNA = Functions.isNaN((double)a!);
                isNaNB = Functions.isNaN((double)b!);

                if (isNaNA && isNaNB)
                {
                    return 0;
                }

                return isNaNA ? -1 : (isNaNB ? 1 : ((double)a! - (double)b!));
            }

            if (Functions.TypeOf(a) == "string" && Functions.TypeOf(b) == "string")
            {
                return StringExtension.localeCompare((string)a!, (string)b!);
            }

            if (Functions.TypeOf(a) == "boolean" && Functions.TypeOf(b) == "boolean")
            {
                // Gives false before true: false against true gives -1.
                return a == b ? 0 : (a == true ? 1 : -1);
            }

            if (a!.Value is Date && b!.Value is Date)
            {
                // The difference between the time values of the two dates sets the order.
                return a.valueOf() - b.valueOf();
            }

            // The warning is logged before any of the fallback checks below run.
            _NativeExtension._ConsoleWarning("Cann't compare values of DataValueType, " + "DataValueType has not default field 'value', please use comparer with specific type.");

            // A NaN number sorts first even against a value of another kind.
            if (Functions.TypeOf(a) == "number" && Functions.isNaN(a))
            {
                return -1;
            }

            if (Functions.TypeOf(b) == "number" && Functions.isNaN(b))
            {
                return 1;
            }

            if (Functions.TypeOf(a) != Functions.TypeOf(b))
            {
                return -1;
            }

            return _valueOf(a) - _valueOf(b);
        }

        /// <summary>
        /// Maps a value to a number for the fallback: a number stays itself, any string becomes 0,
        /// true is 1 and false is 0, and a date becomes its time value. Any other kind throws.
        /// </summary>
        private double _valueOf(DataValueType? a)
        {
            if (Functions.TypeOf(a) == "number")
            {
                return (double)a!;
            }

            if (Functions.TypeOf(a) == "string")
            {
                return 0;
            }

            if (Functions.TypeOf(a) == "boolean")
            {
                return a == true ? 1 : 0;
            }

            if (a!.Value is Date)
            {
                return a.valueOf();
            }

            throw new RuntimeError(ErrorCode._Unknown, a!);
        }
    }
}
