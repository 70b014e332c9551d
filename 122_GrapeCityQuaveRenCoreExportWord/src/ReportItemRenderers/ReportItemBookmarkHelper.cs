/*
 * Wraps rendered Word content in a named bookmark by putting a BookmarkStart before the first
 * child and a BookmarkEnd after the last child, either inside one element or around a list of
 * elements. The start and end markers share one id, which is a 32-digit hex GUID when the caller
 * supplies none.
 */
using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using GrapeCity.QuaveRen.Core.Export.Word.Layout;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.QuaveRen.Core.Export.Word.ReportItemRenderers
{
	internal static class ReportItemBookmarkHelper
	{
		internal static void AppendBookmarks(string bookmark, OpenXmlElement parent)
		{
			// A null or empty bookmark adds nothing, so callers can pass a missing bookmark
			// without checking it first.
			if (string.IsNullOrEmpty(bookmark))
				return;
			string id = Guid.NewGuid().ToString("N");
			AppendBookmarks(bookmark, parent, id);
		}

		internal static void AppendBookmarks(string bookmark, OpenXmlElement parent, string id)
		{
			W.BookmarkStart bookmarkStart1 = new W.BookmarkStart()
			{
				Name = (StringValue)bookmark,
				Id = (StringValue)id
			};
			W.BookmarkEnd bookmarkEnd1 = new W.BookmarkEnd() { Id = (StringValue)id };


			// parent must already have a child, because both markers are placed relative to its
			// first and last children and so stay inside parent.
			parent.FirstChild.InsertBeforeSelf(bookmarkStart1);
			parent.LastChild.InsertAfterSelf(bookmarkEnd1);
		}

		internal static void AppendBookmarks(string bookmark, List<OpenXmlElement> parentList)
		{
			if (string.IsNullOrEmpty(bookmark))
				return;
			string id = Guid.NewGuid().ToString("N");

			W.BookmarkStart b = new W.BookmarkStart()
			{
				Name = (StringValue)bookmark,
				Id = (StringValue)id
			};
			W.BookmarkEnd e = new W.BookmarkEnd() { Id = (StringValue)id };

			// The markers become separate list entries at both ends, so they enclose every
			// rendered element rather than sitting inside one.
			parentList.Insert(0, b);
			parentList.Add(e);
		}
	}
}
