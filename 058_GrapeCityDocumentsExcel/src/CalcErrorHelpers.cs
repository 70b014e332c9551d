/*
 * Converts between CalcError codes and their spreadsheet display strings, and sorts codes into one
 * group. ToDisplayText and TryParseErrorText cover the same thirteen codes with the same
 * spellings, so display text produced for any of them parses back to the same code. CalcError.None
 * maps to an empty string in one direction and is the failure result in the other.
 * IsRetryableError is a separate predicate over five of those codes.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    static class CalcErrorHelpers
    {
        /// <summary>
        /// Any enum value not listed below falls through to the default branch and is shown by its
        /// enum name rather than as a "#...!" string.
        /// </summary>
        public static string ToDisplayText(CalcError error)
        {
            switch (error)
            {
                case CalcError.None:
                    return string.Empty;
                case CalcError.Null:
                    return "#NULL!";
                case CalcError.Div0:
                    return "#DIV/0!";
                case CalcError.Value:
                    return "#VALUE!";
                case CalcError.Ref:
                    return "#REF!";
                case CalcError.Name:
                    return "#NAME?";
                case CalcError.Num:
                    return "#NUM!";
                case CalcError.NA:
                    return "#N/A";
                case CalcError.GettingData:
                    return "#GETTING_DATA";
                case CalcError.Spill:
                    return "#SPILL!";
                case CalcError.Calc:
                    return "#CALC!";
                case CalcError.Connect:
                    return "#CONNECT!";
                case CalcError.Blocked:
                    return "#BLOCKED!";
                case CalcError.Busy:
                    return "#BUSY!";
                default:
                    return error.ToString();
            }
        }

        /// <summary>
        /// Returns false with error set to None for null or for any unrecognised text, so callers
        /// must check the return value and not the out value alone.
        /// </summary>
        public static bool TryParseErrorText(string text, out CalcError error)
        {
            if (text == null)
            {
                error = CalcError.None;
                return false;
            }

            // Upper-casing makes the match case-insensitive, so "#n/a" parses as NA. No trimming
            // is done, so surrounding spaces make the match fail.
            text = text.ToUpperInvariant();
            if (text == "#NULL!")
                error = CalcError.Null;
            else if (text == "#DIV/0!")
                error = CalcError.Div0;
            else if (text == "#VALUE!")
                error = CalcError.Value;
            else if (text == "#REF!")
                error = CalcError.Ref;
            else if (text == "#NAME?")
                error = CalcError.Name;
            else if (text == "#NUM!")
                error = CalcError.Num;
            else if (text == "#N/A")
                error = CalcError.NA;
            else if (text == "#GETTING_DATA")
                error = CalcError.GettingData;
            else if (text == "#SPILL!")
                error = CalcError.Spill;
            else if (text == "#CALC!")
                error = CalcError.Calc;
            else if (text == "#BLOCKED!")
                error = CalcError.Blocked;
            else if (text == "#CONNECT!")
                error = CalcError.Connect;
            else if (text == "#BUSY!")
                error = CalcError.Busy;
            else
            {
                error = CalcError.None;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only for Spill, Calc, Busy, Connect and Blocked; every other code,
        /// including None, gives false.
        /// </summary>
        public static bool IsRetryableError(CalcError error)
        {
            if (error == CalcError.Spill
                || error == CalcError.Calc
                || error == CalcError.Busy
                || error == CalcError.Connect
                || error == CalcError.Blocked)
                return true;
            return false;
        }
    }
}
