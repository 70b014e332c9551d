using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    internal static class TextExt
    {
        /// <summary>
        /// Splits text into Unicode characters and adds them to a unicode character set.
        /// </summary>
        public static void CollectChars(this HashSet<int> unicodeChars, string text)
        {
            if (text == null)
                return;

            int len = text.Length;
            for (int i = 0; i < len; i++)
            {
                char c = text[i];
                if (char.IsHighSurrogate(c))
                {
                    // Surrogate pair is converted as 32-bit code point.
                    i++;
                    // A high surrogate at the end of the string is dropped. When the unit that
                    // follows is not a low surrogate, both units are skipped.
                    if (i < len)
                    {
                        char c2 = text[i];
                        if (char.IsLowSurrogate(c2))
                            unicodeChars.Add(char.ConvertToUtf32(c, c2));
                    }
                }
                else if(!char.IsControl(c))
                {
                    unicodeChars.Add(c);
                }
            }
        }
    }
}
