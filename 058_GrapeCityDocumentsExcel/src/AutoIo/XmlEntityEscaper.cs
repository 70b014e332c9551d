/*
 * Decodes the five predefined XML entities in text and encodes text back with
 * SecurityElement.Escape. Unescape scans for each '&', copies the text before it, and asks
 * GetEntityString for the character that the entity at that position stands for. GetEntityString
 * also reports where scanning resumes. If the text has no '&', the same string instance is
 * returned.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using System.Security;
    using System.Text;

    internal class XmlEntityEscaper: ValueConverter<string, string, XmlEntityEscaper>
    {
        /// <summary>
        /// Stored as flat pairs: the even index holds the literal character and the odd index holds
        /// its entity, which is why the lookup steps by two.
        /// </summary>
        private static readonly string[] entities = new string[]
        {
            "<",
            "&lt;",
            ">",
            "&gt;",
            "\"",
            "&quot;",
            "'",
            "&apos;",
            "&",
            "&amp;"
        };

        public override string ConvertTo(string value)
        {
            return Unescape(value);
        }

        public override string ConvertBack(string value)
        {
            return SecurityElement.Escape(value);
        }

        private static string GetEntityString(string str, int startIndex, out int nextIndex)
        {
            int num = str.Length - startIndex;
            int num2 = entities.Length;
            for (int i = 0; i < num2; i += 2)
            {
                var text = entities[i];
                string text2 = entities[i + 1];
                int length = text2.Length;
                // Matching is ordinal and case-sensitive, so "&AMP;" and numeric references such
                // as "&#60;" are not decoded. The length check rejects an entity longer than the
                // rest of the string.
                if (length <= num && string.Compare(text2, 0, str, startIndex, length, StringComparison.Ordinal) == 0)
                {
                    nextIndex = startIndex + text2.Length;
                    return text;
                }
            }
            // When no entity matches, only the '&' is emitted and scanning moves one character on,
            // so "&x" stays "&x".
            nextIndex = startIndex + 1;
            return str[startIndex].ToString();
        }

        private static string Unescape(string str)
        {
            if (str == null)
            {
                return null;
            }
            StringBuilder stringBuilder = null;
            int length = str.Length;
            int num = 0;
            while (true)
            {
                var num2 = str.IndexOf('&', num);
                if (num2 < 0)
                {
                    break;
                }
                stringBuilder = stringBuilder ?? new StringBuilder();
                stringBuilder.Append(str, num, num2 - num);
                // The out argument moves num past the consumed entity. For "a&lt;b" this appends
                // "a", then "<", sets num to 5, and the tail append then adds "b".
                stringBuilder.Append(GetEntityString(str, num2, out num));
            }
            if (stringBuilder == null)
            {
                return str;
            }
            stringBuilder.Append(str, num, length - num);
            return stringBuilder.ToString();
        }

        public override bool SupportsLanguage(ScriptLanguage language)
        {
            return language == ScriptLanguage.CSharp || language == ScriptLanguage.Java;
        }
    }

}
