/*
 * Normalizes every line break to CRLF, e.g. "a\nb\rc" becomes "a\r\nb\r\nc".
 */
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Rdl.Tools
{
	internal static class ScriptUtils
	{
		internal static string FixScript(string script)
		{
			// CRLF is split first so it isn't counted as two breaks.
			var splitted = script.Split(new string[] { "\r\n" }, StringSplitOptions.None)
				.SelectMany(s => s.Split(new string[] { "\r", "\n" }, StringSplitOptions.None))
				.ToArray();
			return string.Join("\r\n", splitted);
		}
	}
}
