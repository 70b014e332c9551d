using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Normalizes line breaks in text.
	/// </summary>
	static class TextNormalizer
	{
		/// <summary>
		/// Replaces every line break with "\r\n".
		/// </summary>
		/// <param name="script">The text to normalize.</param>
		/// <returns>The normalized text.</returns>
		internal static String NormalizeLineEndings(String script)
		{
			// Splits on CRLF first so it counts as one break, then on lone CR or LF. For example,
			// "a\r\nb\nc\rd" becomes a, b, c and d joined by CRLF.
			return String.Join("\r\n", script.Split(new[] {"\r\n"}, StringSplitOptions.None).SelectMany(s => s.Split(new[] {"\r", "\n"}, StringSplitOptions.None)).ToArray());
		}
	}
}
