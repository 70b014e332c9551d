/*
 * Strips '*' fill markers, each with the character that follows it, from a number format pattern
 * in one left-to-right pass. The pass tracks whether it is inside double quotes and copies each
 * backslash escape as two characters.
 */
using System.Text;

namespace GrapeCity.Documents.Excel
{
    internal static class FormatPatternCleaner
    {
        /// <summary>
        /// Removes the fill markers (a '*' followed by the fill character) that stand
        /// outside quoted text, keeping escaped characters as they are.
        /// </summary>
        /// <param name="pattern">The string to process.</param>
        /// <returns>The processed string.</returns>
        public static string RemoveFillMarkers(string pattern)
        {
            if (string.IsNullOrEmpty(pattern))
                return pattern;
            // A pattern without '*' is returned unchanged, and no builder is taken.
            if (!pattern.Contains("*"))
                return pattern;
            // An unescaped '*' or '\' at the very end is returned as is, because the loop reads
            // one character past it. "0\*" ends in an escaped '*' and goes on.
            char ch1 = pattern[pattern.Length - 1];
            if (ch1 == '*' || ch1 == '\\')
            {
                if (pattern.Length == 1 || pattern[pattern.Length - 2] != '\\')
                    return pattern;
            }

            StringBuilder builder = StringBuilderCache.Acquire(16);
            bool flag = false;
            int index1 = 0;
            while (index1 < pattern.Length)
            {
                char ch2 = pattern[index1];
                switch (ch2)
                {
                    case '"':
                        builder.Append(ch2);
                        flag = !flag;
                        break;
                    // Outside quotes, this increment plus the one at the loop end skip both '*'
                    // and its fill character, so "0*-" becomes "0".
                    case '*':
                        if (flag)
                        {
                            builder.Append(ch2);
                            break;
                        }

                        ++index1;
                        break;
                    default:
                        if (ch2 == '\\')
                        {
                            builder.Append(ch2);
                            builder.Append(pattern[index1 = index1 + 1]);
                            break;
                        }

                        builder.Append(ch2);
                        break;
                }

                ++index1;
            }

            return StringBuilderCache.ReleaseToString(builder);
        }
    }
}
