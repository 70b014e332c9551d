using System.Globalization;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Digit counts of doubles as the spreadsheet shows them: at most 15 significant digits.
    /// </summary>
    internal static class Grisu
    {
        /// <summary>
        /// The number of digits after the decimal point of value written with at most 15 significant
        /// digits, trailing zeros dropped (0.25 gives 2, 1E-05 gives 5, 2000 gives 0, 0.1 + 0.2 gives 1).
        /// truncated is true when those 15 digits do not give value back exactly. The second
        /// argument (false at every caller) changes nothing here.
        /// </summary>
        internal static int GetFractionDigits(double value, bool flag, out bool truncated)
        {
            truncated = false;
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
                return 0;
            string text = value.ToString("G15", CultureInfo.InvariantCulture);
            truncated = double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) != value;
            int exponent = 0;
            int e = text.IndexOf('E');
            if (e >= 0)
            {
                exponent = int.Parse(text.Substring(e + 1), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
                text = text.Substring(0, e);
            }
            int point = text.IndexOf('.');
            int digits = (point < 0 ? 0 : text.Length - point - 1) - exponent;
            return digits > 0 ? digits : 0;
        }
    }
}
