/*
 * Normalizes every line break in a script to CRLF.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.Tools
{
    internal static class ScriptUtils
    {
        /// <summary>
        /// CRLF pairs are split first so they stay whole, then lone CR and LF are split, and all
        /// pieces are joined with CRLF: "a\nb\r\nc" becomes "a\r\nb\r\nc", while "\n\r" becomes two
        /// breaks.
        /// </summary>
        internal static string FixScript(string script)
        {
            var newNextLine = "\r\n";
            return String.Join(newNextLine, script.Split(new[] {newNextLine}, StringSplitOptions.None)
                .SelectMany(s => s.Split(new[] { "\r", "\n" }, StringSplitOptions.None)).ToArray());
        }
    }
}
