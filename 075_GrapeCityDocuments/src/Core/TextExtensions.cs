/*
 * Splits a string on a separator, with an escape character making the next character literal:
 * "a\,b,c" with ',' and '\' gives "a,b" and "c".
 */
using System.Collections.Generic;
using System.Text;
namespace GrapeCity.Documents.Core
{
	internal static class TextExtensions
	{
		public static IEnumerable<string> SplitEscaped(this string source, char separator, char escape)
		{
			if (source != null)
			{
				StringBuilder stringBuilder = new StringBuilder();
				bool flag2 = false;
				string text = source;
				int i = 0;
				while (i < text.Length)
				{
					char ch = text[i];
					if (flag2)
					{
						stringBuilder.Append(ch);
						flag2 = false;
					}
					else if (ch == escape)
					{
						flag2 = true;
					}
					else if (ch == separator)
					{
						yield return stringBuilder.TakeText();
					}
					else
					{
						stringBuilder.Append(ch);
					}
					i++;
					continue;
				}
				text = null;
				// A trailing separator yields a final empty piece, so "a," gives "a" and ""; an
				// empty source yields nothing.
				if (stringBuilder.Length > 0 || (source.Length > 0 && source[source.Length - 1] == separator))
				{
					yield return stringBuilder.TakeText();
				}
			}
			yield break;
		}

		/// <summary>
		/// Returns the builder's text and clears the builder for reuse.
		/// </summary>
		public static string TakeText(this StringBuilder builder)
		{
			string @string = builder.ToString();
			builder.Clear();
			return @string;
		}
	}
}
