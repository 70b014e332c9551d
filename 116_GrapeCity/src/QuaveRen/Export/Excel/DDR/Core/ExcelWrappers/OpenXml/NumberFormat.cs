/*
 * Pairs a number format string with its id. Equality and hashing use only the string, so the same
 * format with different Index values compares equal, and a null format hashes to 0.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
    internal sealed class NumberFormat : INumberFormat
    {
        public NumberFormat(string format, int index)
        {
            Format = format;
            Index = index;
        }

        public string Format { get; }
        public int Index { get; }

        public override bool Equals(object obj)
        {
            return obj is INumberFormat numberFormat && Equals(numberFormat);
        }

        private bool Equals(INumberFormat other)
        {
            return Format == other.Format;
        }

        public override int GetHashCode()
        {
            return Format?.GetHashCode() ?? 0;
        }
    }
}
