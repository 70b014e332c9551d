/*
 * Replaces characters that XML cannot hold with the _xHHHH_ form from XmlConvert.EncodeName, so
 * U+0001 becomes _x0001_, and keeps valid surrogate pairs.
 */
using System.Text;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal static class XmlStringExtensions
	{
		public static string EncodeXmlUnsafeChars(this string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}
			StringBuilder stringBuilder = null;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (XmlConvert.IsXmlChar(c))
				{
					stringBuilder?.Append(c);
				}
				else if (char.IsHighSurrogate(c) && i + 1 < text.Length && XmlConvert.IsXmlSurrogatePair(text[i + 1], c))
				{
					stringBuilder?.Append(c).Append(text[i + 1]);
					i++;
				}
				else
				{
					// The builder is created only at the first bad character; it copies the valid
					// prefix, so clean input is returned as the same string.
					if (stringBuilder == null)
					{
						stringBuilder = new StringBuilder(text.Length);
						stringBuilder.Append(text, 0, i);
					}
					stringBuilder.Append(XmlConvert.EncodeName(c.ToString()));
				}
			}
			return stringBuilder?.ToString() ?? text;
		}
	}
}
