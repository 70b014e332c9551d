/*
 * Maps underline style names to Word underline elements, and puts the current section's bookmark
 * around the first item rendered in that section. Any value other than the two names handled,
 * including null or empty, gives an explicit None underline.
 */
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using D = DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	internal static class UnderlineFactory
	{
		internal static D.Underline GetUnderline(string underlineValue)
		{
			if (!string.IsNullOrEmpty(underlineValue))
			{
				switch (underlineValue)
				{
					case "Underline":
						return new D.Underline() { Val = D.UnderlineValues.Single };
					case "DoubleUnderline":
						return new D.Underline() { Val = D.UnderlineValues.Double };
				}
			}

			return new D.Underline() { Val = D.UnderlineValues.None };
		}

		/// <summary>
		/// The bookmark is applied once per section: IsFirstItemRendered is set only after an
		/// insertion. An item of an unhandled type leaves the flag unset, so the next item can
		/// still take the bookmark.
		/// </summary>
		internal static void ApplyBookmarkLink<T>(T item, PageContext context)
		{
			if (context == null)
			{
				return;
			}

			if (context.IsFirstItemRendered)
			{
				return;
			}

			if (string.IsNullOrEmpty(context.CurrentSectionLabel))
			{
				return;
			}

			if (string.IsNullOrEmpty(context.BookmarkLink))
			{
				return;
			}

			if (item is D.Paragraph paragraph)
			{
				BookmarkWriter.InsertBookmark(context.BookmarkLink, paragraph);
			}
			else if (item is List<OpenXmlElement> list)
			{
				// For a list, the start and end markers go around the list entries instead of
				// inside an element.
				BookmarkWriter.InsertBookmarkIntoList(context.BookmarkLink, list);
			}
			else if (item is OpenXmlElement oxmlElement)
			{
				BookmarkWriter.InsertBookmark(context.BookmarkLink, oxmlElement);
			}
			else
			{
				return;
			}

			context.IsFirstItemRendered = true;
		}
	}
}
