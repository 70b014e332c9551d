using System;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// Per-cell argument reading of the array-shaping functions (TOROW, TOCOL, TAKE, DROP,
    /// CHOOSEROWS, CHOOSECOLS, EXPAND, WRAPROWS, WRAPCOLS, TEXTSPLIT) and the Thai number words of
    /// BAHTTEXT. Written from the callers. An argument given as an array is read at the result
    /// cell's position; a single value is read for every position.
    /// </summary>
    internal static class ArrayHelpers
    {
        /// <summary>How a logical value is read where a number is asked for.</summary>
        public enum MatchMode
        {
            /// <summary>TRUE reads as 1 and FALSE as 0.</summary>
            None,
            /// <summary>A logical value gives #VALUE!.</summary>
            LogicalIsInvalid,
        }

        /// <summary>Every cell of the grid becomes the error.</summary>
        public static void FillWithError(ref CellMatrix grid, CalcError error)
        {
            for (int row = 0; row < grid.RowCount; ++row)
                for (int column = 0; column < grid.ColumnCount; ++column)
                    grid[row, column] = new CalcValue { ErrorValue = error };
        }

        /// <summary>
        /// The argument's cell at the position; a single row or column is repeated along the other
        /// direction, and a position past the argument's size gives #N/A.
        /// </summary>
        public static CalcValue GetCellValue(CalcReferenceBase argument, int row, int column)
        {
            int rows = argument.RowCount, columns = argument.ColumnCount;
            if (rows == 1)
                row = 0;
            if (columns == 1)
                column = 0;
            if (row >= rows || column >= columns)
                return new CalcValue { ErrorValue = CalcError.NA };
            return argument.GetCell(row, column);
        }

        /// <summary>
        /// The argument at the position as a whole number (truncated toward zero). An omitted
        /// argument or an empty cell reads as 0; text must parse as a number; an error cell is
        /// reported through error. The result is 0 whenever error is set.
        /// </summary>
        public static int GetInteger(EvalContext context, CalcReferenceBase argument, ref CalcError error, int row, int column, MatchMode mode)
        {
            if (argument == null)
                return 0;
            CalcValue value = GetCellValue(argument, row, column);
            double number;
            switch (value.Type)
            {
                case ValueKind2.Empty:
                    return 0;
                case ValueKind2.Number:
                    number = value.NumberValue;
                    break;
                case ValueKind2.Logical:
                    if (mode == MatchMode.LogicalIsInvalid)
                    {
                        error = CalcError.Value;
                        return 0;
                    }
                    number = value.LogicalValue ? 1.0 : 0.0;
                    break;
                case ValueKind2.Text:
                    CalcError parseError = CalcError.None;
                    if (!ValueConversion.TryParseNumeric(ref parseError, value.GetText(argument.Context), out number, context.Context.Culture))
                    {
                        error = parseError != CalcError.None ? parseError : CalcError.Value;
                        return 0;
                    }
                    break;
                case ValueKind2.Error:
                    error = value.ErrorValue;
                    return 0;
                default:
                    error = CalcError.Value;
                    return 0;
            }
            if (double.IsNaN(number) || number >= int.MaxValue + 1.0 || number <= int.MinValue - 1.0)
            {
                error = CalcError.Num;
                return 0;
            }
            return (int)number;
        }

        /// <summary>
        /// The argument at the position as a logical value: a number is true when not 0, the texts
        /// TRUE/FALSE are read, other text gives #VALUE!, an omitted argument or empty cell is false.
        /// </summary>
        public static bool GetBoolean(EvalContext context, CalcReferenceBase argument, ref CalcError error, int row, int column)
        {
            if (argument == null)
                return false;
            CalcValue value = GetCellValue(argument, row, column);
            if (value.Type == ValueKind2.Empty)
                return false;
            if (value.Type == ValueKind2.Error)
            {
                error = value.ErrorValue;
                return false;
            }
            CalcError conversionError = CalcError.None;
            bool result = ValueConversion.ToBool(value, ref conversionError, argument.Context);
            if (conversionError != CalcError.None)
            {
                error = conversionError;
                return false;
            }
            return result;
        }

        /// <summary>
        /// The result size of per-cell arguments: the largest row and column counts of the given
        /// ones, at least 1 x 1.
        /// </summary>
        public static (int rows, int columns) GetDimensions(EvalContext context, IEnumerable<CalcReferenceBase> arguments)
        {
            int rows = 1, columns = 1;
            foreach (CalcReferenceBase argument in arguments)
            {
                if (argument == null)
                    continue;
                rows = Math.Max(rows, argument.RowCount);
                columns = Math.Max(columns, argument.ColumnCount);
            }
            return (rows, columns);
        }

        /// <summary>True when a given argument is a reference of more than one area.</summary>
        public static bool HasMultipleAreas(IEnumerable<CalcReferenceBase> arguments)
        {
            foreach (CalcReferenceBase argument in arguments)
                if (argument != null && argument.AreaCount > 1)
                    return true;
            return false;
        }

        /// <summary>The text cut at every occurrence of any delimiter; empty pieces are kept when keepEmpty.</summary>
        public static string[] SplitText(string text, string[] delimiters, bool keepEmpty)
        {
            return text.Split(delimiters, keepEmpty ? StringSplitOptions.None : StringSplitOptions.RemoveEmptyEntries);
        }

        private static readonly string[] ThaiDigits = { "", "หนึ่ง", "สอง", "สาม", "สี่", "ห้า", "หก", "เจ็ด", "แปด", "เก้า" };
        private static readonly string[] ThaiPlaces = { "", "สิบ", "ร้อย", "พัน", "หมื่น", "แสน" };

        /// <summary>
        /// A whole number in Thai words, in groups of six digits joined by ล้าน (million): a 1 in
        /// the tens is สิบ, a 2 in the tens is ยี่สิบ, and a final 1 after other digits is เอ็ด.
        /// </summary>
        public static string l(long number)
        {
            if (number == 0)
                return "ศูนย์";
            var words = new StringBuilder();
            long millions = number / 1000000;
            if (millions > 0)
                words.Append(l(millions)).Append("ล้าน");
            int rest = (int)(number % 1000000);
            string digits = rest.ToString();
            for (int i = 0; i < digits.Length; ++i)
            {
                int digit = digits[i] - '0';
                int place = digits.Length - 1 - i;
                if (digit == 0)
                    continue;
                if (place == 1 && digit == 1)
                    words.Append("สิบ");
                else if (place == 1 && digit == 2)
                    words.Append("ยี่สิบ");
                else if (place == 0 && digit == 1 && (digits.Length > 1 || millions > 0))
                    words.Append("เอ็ด");
                else
                    words.Append(ThaiDigits[digit]).Append(ThaiPlaces[place]);
            }
            return words.ToString();
        }
    }
}
