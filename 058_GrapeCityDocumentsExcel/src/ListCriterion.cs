/*
 * Accepts a cell whose value appears in a list produced by the condition. Each Accept re-evaluates
 * the condition with reference ranges expanded, flattens the result into one comma-separated
 * string, splits it and rebuilds two lookup lists in SetList: numbers and dates as doubles,
 * everything else as text.
 */
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class ListCriterion : IRowFilter
    {
        private readonly ValidationCell value;
        private List<string> _list = new List<string>();
        private List<double> _doubleList = new List<double>();

        public ListCriterion(ValidationCell value)
        {
            this.value = value;
        }

        public bool Accept(CalcContext3 ctx, int row, int column, object data, bool ignoreBlank)
        {
            object result;
            try
            {
                result = value.Evaluate(ctx, row, column, true);
            }
            catch (InvalidFormulaException ex)
            {
                throw new InvalidFormulaException("The list condition's formula in " + new CellRange4(row, column, 1, 1).ToString() + " is invalid! [" + ex.Message + "]");
            }
            // Array results, such as a referenced range, have their non-null items joined with
            // commas; a null result leaves the string empty, which yields a single empty text
            // entry.
            string ss = string.Empty;
            var arr = result as Array;
            if (arr != null)
            {
                foreach (var obj in arr)
                {
                    if (obj != null)
                    {
                        if (ss.Length > 0)
                            ss += ",";
                        ss += obj.ToString();
                    }
                }
            }
            else if (result != null)
            {
                ss = result.ToString();
            }
            // A leading quote drops both the first and last characters, so a quoted a,b becomes
            // a,b.
            if (ss.StartsWith("\"", StringComparison.Ordinal))
            {
                ss = ss.Substring(1, ss.Length - 2);
            }
            SetList(ss.Split(',') );

            // Text cells match only text entries, case-sensitively, and double cells match only
            // numeric entries exactly, so the text 5 does not match a list entry 5; other types
            // are rejected.
            if (data is string)
                return _list.Contains(data.ToString());
            if (data is double)
                return _doubleList.Contains((double)data);
            return false;
        }

        private void SetList(string[] args)
        {
            _list = new List<string>();
            _doubleList = new List<double>();
            foreach (string s in args)
            {
                // Only leading spaces are trimmed. Dates are stored as serial numbers so they
                // match date cells held as doubles.
                var sValue = s.TrimStart();
                DateTime d;
                double ds;
                if (double.TryParse(sValue, out ds))
                    _doubleList.Add(ds);
                else if (DateTime.TryParse(sValue, null, System.Globalization.DateTimeStyles.NoCurrentDateDefault, out d))
                    _doubleList.Add(DateSerial.DateTimeToSerialRounded(d));
                else
                    _list.Add(sValue);
            }
        }
    }
}
