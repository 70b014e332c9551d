/*
 * Formats text against an input mask through one lazily created filter shared by all static calls.
 * FormatText sets the filter's Format and AutoConvert, applies the AllowSpace rule, and then
 * passes the other characters through the filter, keeping spaces and flagging rejected characters.
 * Other helpers check a format by assigning it to the filter, or strip chosen characters from a
 * string.
 */
using System.Text;
using GrapeCity.Win.Text.Filters;

namespace GrapeCity.Win.Spread.InputMan.CellType.FormatHelper
{
	internal class FormatHelper
	{
		/// <summary>
		/// Shared across calls: each public entry sets Format before using the filter, which
		/// overwrites whatever the previous call left behind.
		/// </summary>
		private static TextCompositeFilter2012 _filter;
		private static TextCompositeFilter2012 Filter
		{
			get
			{
				if (_filter == null)
					_filter = new TextCompositeFilter2012();
				return _filter;
			}
		}

		/// <summary>
		/// The check consists only of assigning to Filter.Format; any rejection has to come from
		/// that setter.
		/// </summary>
		internal static void ValidateFormat(string format)
		{
			Filter.Format = format;
		}

		internal static void CharMaskValidateFormat(string format)
		{
			// A format containing the full-width 'Ｔ' is rejected with a plain Exception before the
			// filter sees it.
			if (format != null && format.IndexOf('Ｔ') != -1)
				throw new System.Exception();
			ValidateFormat(format);
		}

		public static string FormatText(string format, string text)
		{
			bool tmp;
			return FormatText(format, AllowSpace.Both, text, true, out tmp);
		}

		public static string FormatText(string format, AllowSpace allowSpace, string text, bool autoConvert, out bool existUnacceptedChar)
		{
			Filter.Format = format;
			Filter.AutoConvert = autoConvert;
			existUnacceptedChar = false;
			// Null or empty text comes back unchanged, but only after the filter settings have
			// been applied.
			if (string.IsNullOrEmpty(text))
				return text;
			text = ProcessAllowSpace(text, allowSpace, autoConvert);
			text = ProcessFormat(format, text, out existUnacceptedChar, allowSpace);
			return text;
		}

		internal static string ProcessAllowSpace(string text, AllowSpace allowSpace, bool allowAutoConvert)
		{
			// For example, with Narrow and auto-convert on, a full-width space becomes ' ', and
			// with auto-convert off it is dropped; Wide does the same to ASCII spaces.
			switch (allowSpace)
			{
				case AllowSpace.None:
					text = text.Replace(' '.ToString(), "");
					text = text.Replace('　'.ToString(), "");
					return text;

				case AllowSpace.Narrow:
					if (allowAutoConvert)
						text = text.Replace('　', ' ');
					else
						text = text.Replace('　'.ToString(), "");
					return text;
				case AllowSpace.Wide:

					if (allowAutoConvert)
						text = text.Replace(' ', '　');
					else
						text = text.Replace(' '.ToString(), "");
					return text;
				case AllowSpace.Both:
				default:
					return text;
			}
		}

		private static string ProcessFormat(string format, string text, out bool existUnacceptedChar, AllowSpace allowSpace)
		{

			bool exist = true;
			System.Text.StringBuilder sb = new StringBuilder();
			existUnacceptedChar = false;
			if (string.IsNullOrEmpty(format))
				return text;
			for (int i = 0; i < text.Length; i++)
			{
				if (IsSpace(text[i]))
				{
					sb.Append(text[i]);
				}
				else
				{
					int index = i;
					string c = Filter.Check(text, ref index);

					if (c != null && c != string.Empty)
					{
						sb.Append(c);
						// Check moves index past the characters it consumed, and i = index - 1
						// lets the loop increment land on the next unread one; an empty result
						// drops the character and sets the flag.
						i = index - 1;
					}
					else
						existUnacceptedChar |= exist;
				}
			}
			return sb.ToString();
		}

		private static bool IsSpace(char ch)
		{
			return ch == ' ' || ch == '　';
		}

		/// <summary>
		/// Removes every occurrence of each listed char, one per recursive call; for example,
		/// "1-2-3" with '-' gives "123", and a null source becomes empty once any char is listed.
		/// </summary>
		internal static string FilterSpecialChar(string sourceString, char[] specialChars)
		{
			foreach (char item in specialChars)
			{
				sourceString = FilterSpecialChar(sourceString, item);
			}
			return sourceString;
		}

		private static string FilterSpecialChar(string sourceString, char specialChar)
		{
			if (sourceString == null)
				return string.Empty;
			if (sourceString.IndexOf(specialChar) != -1)
			{
				return FilterSpecialChar(sourceString.Remove(sourceString.IndexOf(specialChar), 1), specialChar);
			}
			else
				return sourceString;
		}
	}
}
