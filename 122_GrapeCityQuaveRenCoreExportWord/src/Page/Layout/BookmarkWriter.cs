using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using DocumentFormat.OpenXml;
using D = DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	/// <summary>
	/// Wraps generated Word content in bookmark start/end pairs that share one id, so links can
	/// target the content.
	/// </summary>
	internal static class BookmarkWriter
	{
		private static int _lastBookmarkId;

		private static string NextBookmarkId()
		{
			return Interlocked.Increment(ref _lastBookmarkId).ToString(CultureInfo.InvariantCulture);
		}
		internal static void InsertBookmark(string bookmarkName, OpenXmlElement element)
		{
			if (string.IsNullOrEmpty(bookmarkName))
			{
				return;
			}

			// Each call gets a fresh decimal integer id, so two bookmarks never share a start/end
			// pairing.
			var bookmarkId = NextBookmarkId();

			InsertBookmarkAround(bookmarkName, element, bookmarkId);
		}

		internal static void InsertBookmarkAround(string bookmarkName, OpenXmlElement element, string bookmarkId)
		{
			var bookmarkStart = new D.BookmarkStart() {Name = bookmarkName, Id = bookmarkId};

			var bookmarkEnd = new D.BookmarkEnd() {Id = bookmarkId};

			// The element must already have at least one child, otherwise FirstChild is null and
			// this throws. A paragraph's properties stay its first child.
			if (element.FirstChild is D.ParagraphProperties properties)
				properties.InsertAfterSelf(bookmarkStart);
			else
				element.FirstChild.InsertBeforeSelf(bookmarkStart);
			element.LastChild.InsertAfterSelf(bookmarkEnd);
		}

		internal static void InsertBookmarkIntoList(string bookmarkName, List<OpenXmlElement> elements)
		{
			if (string.IsNullOrEmpty(bookmarkName))
			{
				return;
			}

			var bookmarkId = NextBookmarkId();

			var bookmarkStart = new D.BookmarkStart() {Name = bookmarkName, Id = bookmarkId};

			var bookmarkEnd = new D.BookmarkEnd() {Id = bookmarkId};

			// The start goes before the first element and the end after the last, so the bookmark
			// spans the whole list.
			elements.Insert(0, bookmarkStart);
			elements.Add(bookmarkEnd);
		}
	}
}
