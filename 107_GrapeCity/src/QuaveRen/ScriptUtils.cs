/*
 * Rewrites every line break in script text as CRLF.
 */
using System.Linq;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Provides helper methods for report scripts.
    /// </summary>
    internal static class ScriptUtils
    {
        internal static string FixScript(string script)
        {
            // CRLF is split first so each pair stays one break, then lone CR or LF splits further:
            // "a\rb\nc" becomes "a\r\nb\r\nc".
            return string.Join("\r\n",
                script.Split(new string[] {"\r\n"}, System.StringSplitOptions.None)
                    .SelectMany(s => s.Split(new[] {"\r", "\n"}, System.StringSplitOptions.None))
                    .ToArray());
        }
    }
}
