namespace GrapeCity.DataVisualization.TypeScript
{
    public sealed class String
    {
        /**
          * Returns a string created from the specified sequence of UTF-16 code units.
          * 
          * @param charCodes..., An sequence of numbers that are UTF-16 code units. The range is between '0' and '0xFFFF'.
          * 
          */
        public static string fromCharCode(params int[] charCodes)
        {
            string result = "";
            for (int i = 0; i < charCodes.Length; i++)
            {
                int c = charCodes[i];
                if (11 <= c && c <= 12)
                {
                    result += "" + (char)c;
                }
                else
                {
                    result += char.ConvertFromUtf32(c);
                }
            }
            return result;
        }

        /**
         * Returns a string created from the specified sequence of UTF-32 code unit.
         * @param codePoints A sequence of numbers that are  UTF-32 code points.
         */
        public static string fromCodePoint(int num)
        {
          return char.ConvertFromUtf32(num);
        }

        internal static int Compare(string a, string b)
        {
            return string.Compare(a, b, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.CompareOptions.OrdinalIgnoreCase);
        }
    }
}
