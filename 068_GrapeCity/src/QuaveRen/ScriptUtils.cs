using System.Linq;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Utils for the scripts.
	/// </summary>
	internal static class ScriptUtils
	{
		/// <summary>
		/// Removes extra CR from script's lines.
		/// </summary>
		/// <param name="script">Input script.</param>
		/// <returns>Script without extra CR.</returns>
		internal static string FixScript(string script)
		{
			// Every lone CR or LF becomes CRLF, so "a\rb\nc" gives "a\r\nb\r\nc". A null script
			// throws.
			return string.Join("\r\n", script.Split(new[] { "\r\n" }, System.StringSplitOptions.None).SelectMany(s => s.Split(new[] { "\r", "\n" }, System.StringSplitOptions.None)).ToArray());
		}
	}
}
