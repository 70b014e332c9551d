/*
 * Holds a parsed CSV value and its number format; both are settable, but the constructor is
 * internal.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    public class CsvParseResult
    {
        public Object Value { get; set; }
        public string NumberFormat { get; set; }
        internal CsvParseResult(object value, string format)
        {
            Value = value;
            NumberFormat = format;
        }
    }
}
