/*
 * Turns every CR LF, lone CR and lone LF into CR LF, splitting on CR LF first, so "a\rb\n" becomes
 * "a\r\nb\r\n".
 */
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal static class LineEndingHelper
	{
		internal static string NormalizeLineEndings(string text)
		{
			return string.Join("\r\n", text.Split(new string[]
			{
				"\r\n"
			}, StringSplitOptions.None)
				.SelectMany(line => line.Split(new string[]
				{
					"\r",
					"\n"
				}, StringSplitOptions.None))
				.ToArray());
		}
	}
}
