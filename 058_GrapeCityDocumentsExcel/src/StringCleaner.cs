using System.Text;
using System.Xml;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Removes the characters that XML 1.0 cannot hold from text written to a package part.
    /// </summary>
    internal static class StringCleaner
    {
        /// <summary>
        /// The text without the characters XML cannot hold (a lone surrogate counts as one); null
        /// stays null.
        /// </summary>
        public static string Clean(string text)
        {
            if (text == null) return null;
            StringBuilder result = null;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                int length = char.IsHighSurrogate(c) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]) ? 2 : 1;
                bool valid = length == 2 || XmlConvert.IsXmlChar(c);
                if (!valid && result == null) result = new StringBuilder(text, 0, i, text.Length);
                if (valid && result != null) result.Append(text, i, length);
                i += length - 1;
            }
            return result == null ? text : result.ToString();
        }
    }
}
