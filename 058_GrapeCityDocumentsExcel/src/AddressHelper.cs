/*
 * Converts between zero-based row and column indexes and A1-style cell text. ToAddress joins a
 * column name to a one-based row number. TryParseAddress splits text such as "$B$3" into letters
 * and digits with one pattern, then passes each part to ParseRow or ParseColumn, which check that
 * part again and enforce the worksheet limits.
 */
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Text.RegularExpressions;

namespace GrapeCity.Documents.Excel
{
    internal static class AddressHelper
    {
        public static string ToAddress(int row, int column)
        {
            // The row is written one-based, so row 0 appears as 1.
            return CellAddressing.ToColumnName(column) + (row + 1).ToString();
        }

        public static bool TryParseAddress(string address, out int row, out int column)
        {
            Match match = Regex.Match(address, @"^\$?([a-zA-Z]+)\$?(\d+)$", RegexOptions.CultureInvariant);
            if (!match.Success)
            {
                row = -1;
                column = -1;
                return false;
            }

            string invariant = match.Groups[1].Value;
            string val = match.Groups[2].Value;

            // Only a pattern mismatch returns false. A part that is out of range still throws:
            // "A0" raises ArgumentOutOfRangeException from ParseRow instead of returning false.
            row = AddressHelper.ParseRow(val);
            column = AddressHelper.ParseColumn(invariant);
            return true;
        }

        private static int ParseRow(string val)
        {
            Match match = Regex.Match(val, @"^\$?(\d+)$", RegexOptions.CultureInvariant);
            if (!match.Success)
            {
                throw new ArgumentException(ResourceStrings.ExceptionInvalidRowName2);
            }
            // The text is one-based, so valid input is 1 to 1048576, giving rows 0 to 1048575.
            // Input "0" becomes -1 and throws, and a digit run too long for an int throws from
            // int.Parse.
            int row = int.Parse(match.Groups[1].Value, InvariantFormats.e) - 1;
            if (row < 0 || row >= 1048576)
            {
                throw new ArgumentOutOfRangeException();
            }
            return row;
        }

        private static int ParseColumn(string valueString)
        {
            Match match = Regex.Match(valueString, @"^\$?([a-zA-Z]+)$", RegexOptions.CultureInvariant);
            if (!match.Success)
            {
                throw new ArgumentException(ResourceStrings.ExceptionInvalidColumnName2);
            }
            int col = CellAddressing.GetColumnIndex(match.Groups[1].Value);
            // Valid column indexes run from 0 to 16383.
            if (col < 0 || col >= 16384)
            {
                throw new ArgumentOutOfRangeException();
            }
            return col;
        }
    }
}
