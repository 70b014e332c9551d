/*
 * Normalizes a script's line breaks to CRLF. It splits on CRLF first so each pair stays one break,
 * then splits on lone CR or LF. For example, "a\nb\r\nc" becomes "a\r\nb\r\nc".
 */
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.Tools
{
    internal static class ScriptUtils
    {
        internal static string FixScript(string script)
        {
            return string.Join("\r\n",
                script.Split(new []{"\r\n"}, StringSplitOptions.None)
                    .SelectMany(s => s.Split(new [] { "\r", "\n" }, StringSplitOptions.None))
                    .ToArray());
        }
    }
}
