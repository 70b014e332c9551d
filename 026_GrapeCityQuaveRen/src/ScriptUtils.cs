/*
 * Normalizes every line break in a script, whether CR, LF or CRLF, to CRLF, so "a\nb" becomes
 * "a\r\nb".
 */
namespace GrapeCity.QuaveRen
{
	using System;
	using System.Linq;

	internal static class ScriptUtils
	{
		internal static string FixScript(string script)
		{
			return String.Join("\r\n", script.Split(new[] {"\r\n"}, StringSplitOptions.None)
				.SelectMany(s => s.Split(new[] {"\r", "\n"}, StringSplitOptions.None))
				.ToArray());
		}
	}
}
